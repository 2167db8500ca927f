/*
 * xUnit tests that drive WcHealthMonitor against real registry and file state, then check its
 * results, the product processes left running and the installer's logged arguments. The
 * constructor runs before each test. It resets MachineID and Installed=1, rewrites the install-id,
 * partner and platform files with platform prod, kills any product process and deletes
 * installer.log. Parallel runs are disabled because every test shares this machine state.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using wchealthmon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace wchealthmon.Tests
{
	// Runs on the stand-in machine (stubs/machine.sh): each test starts from the registry key and option files as the
	// product's installer leaves them, the product not running, and no installer log.
	public class WcHealthMonitorTests
	{
		private const string ProdVersion = "3.2.1.0", BetaVersion = "3.3.0.5"; // stubs/UpdateService/catalog.json
		private const string Partner = "partner-7", Campaign = "spring";
		private static readonly string Key = Environment.GetEnvironmentVariable("WC_KEY");
		/// <summary>
		/// Process name taken from the last backslash-separated segment, e.g. C:\app\wc.exe gives
		/// wc; splitting by hand works even where Path does not treat backslash as a separator.
		/// </summary>
		private static readonly string Product = Path.GetFileNameWithoutExtension(Environment.GetEnvironmentVariable("WC_EXE").Split('\\').Last());
		/// <summary>
		/// All option files sit in this folder, so deleting it removes them together.
		/// </summary>
		private static readonly string Options = Path.GetDirectoryName(WcUtils.UpdateServerOptionsFile);

		public WcHealthMonitorTests()
		{
			using (var key = Registry.LocalMachine.CreateSubKey(Key))
				key.SetValue("MachineID", "machine-1");
			SetInstalled(1);
			Directory.CreateDirectory(Options);
			File.WriteAllText(Path.Combine(Options, "Statistics.txt"), "{\"install_id\":\"install-1\"}");
			File.WriteAllText(Path.Combine(Options, "partner.txt"), "{\"partner\":\"" + Partner + "\",\"campaign\":\"" + Campaign + "\"}");
			SetPlatform("prod");
			// A product started by an earlier Verify or Update would make ProductRunning true, so
			// it is killed and awaited first.
			foreach (var proc in ProductProcesses())
			{
				proc.Kill();
				proc.WaitForExit();
			}
			// Deleting an absent file does not throw; InstallerLog then waits for a fresh log.
			File.Delete("installer.log");
		}

		private static void SetInstalled(int value)
		{
			using (var key = Registry.LocalMachine.CreateSubKey(Key))
			{
				key.SetValue("Installed", value, RegistryValueKind.DWord);
				// Flush stores the value at once, because the tests build a new monitor right
				// after.
				key.Flush();
			}
		}

		private static void SetPlatform(string platform)
		{
			File.WriteAllText(WcUtils.UpdateServerOptionsFile, "{\"platform\":\"" + platform + "\"}");
		}

		// Mono names a process that this one started by its full path, any other by its file name.
		private static Process[] ProductProcesses()
		{
			// GetFileName reduces a full-path name to its file name, so both naming forms compare
			// equal to Product.
			return Process.GetProcesses().Where(p => Path.GetFileName(p.ProcessName) == Product).ToArray();
		}

		private static bool ProductRunning()
		{
			return ProductProcesses().Any();
		}

		// Waits up to 30 s for what a started installer does.
		private static bool Eventually(Func<bool> condition)
		{
			// 300 checks 100 ms apart make the 30 s; the last call decides, so a condition met
			// during the final sleep still counts.
			for (var i = 0; i < 300 && !condition(); i++)
				Thread.Sleep(100);
			return condition();
		}

		private static string[] InstallerLog()
		{
			// Returns an empty array when no log appears, so the Equal assertion fails instead of
			// the read throwing.
			return Eventually(() => File.Exists("installer.log")) ? File.ReadAllLines("installer.log") : new string[0];
		}

		[Fact]
		public void Info_ReadsRegistryOptionFilesAndExeVersion()
		{
			var info = new WcHealthMonitor().Info;

			Assert.Equal(new[] { "wc", "machine-1", "install-1", ProdVersion, "prod", Partner, Campaign },
				new[] { info.ProductId, info.MachineId, info.InstallId, info.Version, info.Platform, info.Partner, info.Campaign });
		}

		[Fact]
		public void Info_FieldsEmptyWithoutOptionFilesOrMachineId()
		{
			Directory.Delete(Options, true);

			var info = new WcHealthMonitor().Info;

			// new string[4] is four nulls: fields read from missing option files are expected
			// null, not empty.
			Assert.Equal(new string[4], new[] { info.InstallId, info.Platform, info.Partner, info.Campaign });
			Assert.Equal("machine-1", info.MachineId);
			using (var key = Registry.LocalMachine.CreateSubKey(Key))
				key.DeleteValue("MachineID");
			// A missing MachineID registry value gives an empty string, unlike the file-based
			// fields.
			Assert.Equal("", new WcHealthMonitor().Info.MachineId);
		}

		[Fact]
		public void IsInstalled_FollowsRegistryValue()
		{
			Assert.True(new WcHealthMonitor().IsInstalled());
			SetInstalled(0);
			Assert.False(new WcHealthMonitor().IsInstalled());
			using (var key = Registry.LocalMachine.CreateSubKey(Key))
			{
				// A string value "1" also counts as installed, and a missing value as not
				// installed.
				key.SetValue("Installed", "1");
				Assert.True(new WcHealthMonitor().IsInstalled());
				key.DeleteValue("Installed");
				Assert.False(new WcHealthMonitor().IsInstalled());
			}
		}

		[Fact]
		public void Verify_StartsProductAndFindsItCurrent()
		{
			Assert.True(new WcHealthMonitor().Verify());
			Assert.True(ProductRunning());
		}

		[Fact]
		public void Verify_OtherBranches()
		{
			SetInstalled(0);
			// Expected true when not installed, but without starting the product.
			Assert.True(new WcHealthMonitor().Verify());
			Assert.False(ProductRunning());

			SetInstalled(1);
			SetPlatform("beta");
			Assert.False(new WcHealthMonitor().Verify());
		}

		[Fact]
		public void Update_RunsInstallerForNewerVersion()
		{
			// On prod the exe already matches ProdVersion, so no installer runs.
			Assert.False(new WcHealthMonitor().Update());
			Assert.False(File.Exists("installer.log"));

			SetPlatform("beta");
			Assert.True(new WcHealthMonitor().Update());
			// Update names the platform as a bare flag (--beta) and targets the catalog version.
			Assert.Equal(new[] { string.Format("--update --beta --partner={0} --campaign={1} --version={2}", Partner, Campaign, BetaVersion) }, InstallerLog());
			Assert.True(ProductRunning());
		}

		[Fact]
		public void Install_DownloadsAndStartsInstaller()
		{
			SetInstalled(0);
			var monitor = new WcHealthMonitor();

			Assert.True(monitor.Install());
			Assert.Equal(new[] { string.Format("--silent --platform=prod --partner={0} --campaign={1} --version={2} --search=0 --homepage=0", Partner, Campaign, ProdVersion) }, InstallerLog());
			// Install returns once the installer starts; Installed becomes 1 only when the
			// installer finishes, hence the wait.
			Assert.True(Eventually(monitor.IsInstalled));
		}

		[Fact]
		public void Uninstall_RunsInstallerToUninstall()
		{
			var monitor = new WcHealthMonitor();

			Assert.True(monitor.Uninstall());
			Assert.Equal(new[] { "--uninstall --silent" }, InstallerLog());
			// Checked without Eventually, so the test expects Uninstall to return only after the
			// installer has set Installed to 0.
			Assert.False(monitor.IsInstalled());
		}
	}
}
