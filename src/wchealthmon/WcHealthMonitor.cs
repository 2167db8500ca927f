/*
 * Monitors and maintains one installed desktop application. It reads the application's identity
 * from the registry, from option files and from its executable's file version. It asks a SOAP
 * update service for the current component, then launches the application, its installer or its
 * uninstaller as separate processes. The constructor takes a snapshot of the product info into
 * _info, and only the Info getter refreshes it, so Verify, Update and Install compare against that
 * snapshot. Monitor and Stop do nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using HealthMonitor;
using Interfaces;

namespace wchealthmon
{
	using wc_update_service;

	public class WcHealthMonitor : IProductMonitor, IHealthMonitor
	{
		private IProductInfo _info = null;
		/// <summary>
		/// Treats the presence of the ProgramFiles(x86) environment variable as meaning 64-bit
		/// Windows, which picks the Program Files folder below.
		/// </summary>
		private static bool Is64BitOs()
		{
			return (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramFiles(x86)")));
		}

		/// <summary>
		/// On 64-bit Windows this resolves under "Program Files (x86)", otherwise under "Program
		/// Files". The path is fixed whatever folder the application was installed to.
		/// </summary>
		private static string WcExe { get { return String.Format(@"C:\Program Files{0}\Lavasoft\Web Companion\Application\WebCompanion.exe", Is64BitOs() ? " (x86)" : ""); } }
		private static string WcInstallerExe { get { return String.Format(@"C:\Program Files{0}\Lavasoft\Web Companion\Application\WebCompanionInstaller.exe", Is64BitOs() ? " (x86)" : ""); } }

		public WcHealthMonitor()
		{
			_info = GetProductInfo();
		}

		/// <summary>
		/// Every value may be null when its source file or registry value is missing, except
		/// MachineId, which falls back to an empty string.
		/// </summary>
		private IProductInfo GetProductInfo()
		{
			var info = new ProductInfo();

			info.MachineId = WcUtils.GetUserMachineUniqueID();
			info.InstallId = WcUtils.GetUserInstallID();
			info.Campaign = WcUtils.GetCampaignID();
			info.Partner = WcUtils.GetPartnerID();
			info.Platform = WcUtils.GetPlatform();
			info.Version = GetVersion();

			return info;
		}

		public bool Verify()
		{
			if (!IsWcInstalled()) return true;
			if(!IsWcRunning() && !StartWc())
				return false;

			var comps = GetComponents();
		
			return comps == null || comps.Version == _info.Version;
		}

		private bool IsWcInstalled()
		{
			return WcUtils.IsInstalled();
		}

		/// <summary>
		/// Gives null when the executable is absent, so the version checks then differ from any
		/// non-null service version.
		/// </summary>
		private static string GetVersion()
		{
			if (File.Exists(WcExe)) {
				var version = FileVersionInfo.GetVersionInfo(WcExe);
				return version.FileVersion;
			}
			else
				return null;
		}

		public bool Update()
		{
			var comps = GetComponents();

			// Short-circuits: with no component, or an equal version, nothing is launched and the
			// result is false.
			return comps != null && comps.Version != _info.Version && StartUpdate(comps.Version);
		}

		private bool StartUpdate(string version)
		{
			Process proc = null;
			
			try
			{
				// Platform "prod" is passed as --platform=prod. Any other platform becomes a bare
				// flag, so "beta" gives --beta.
				if(_info.Platform == "prod")
					proc = Process.Start(WcInstallerExe, string.Format("--update --platform={0} --partner={1} --campaign={2} --version={3}", _info.Platform, _info.Partner, _info.Campaign, version));
				else
					proc = Process.Start(WcInstallerExe, string.Format("--update --{0} --partner={1} --campaign={2} --version={3}", _info.Platform, _info.Partner, _info.Campaign, version));
				
				// Waits for the installer to exit. Success then rests on the application running
				// steadily afterwards, which costs another 5-second wait.
				if (proc != null)
					proc.WaitForExit();
			}
			catch (Exception) { }
			// A launch exception leaves proc null, which yields false.
			return proc != null && IsWcRunning();
		}

		public bool Uninstall()
		{
			return StartUninstaller();
		}

		public bool Install()
		{
			var comps = GetComponents();

			if (comps != null)
			{
				// 5 minutes is 300000 ms, used as the per-read timeout of the download.
				var path = new Uri(comps.DownloadUrl).DownloadToLocation((int)TimeSpan.FromMinutes(5).TotalMilliseconds);
				return StartInstaller(path, comps.Version);
			}
			
			return false;
		}

		public bool IsInstalled()
		{
			return IsWcInstalled();
		}

		public void Monitor()
		{

		}

		public void Stop()
		{

		}

		public IProductInfo Info
		{
			get { 
				// Each read re-queries the files and the registry and replaces the snapshot used
				// by Verify, Update and Install.
				_info = GetProductInfo();
				return _info;
			}
		}

		#region Internal

		private bool StartInstaller(string path, string version)
		{
			try
			{
				// The installer is not waited on, so true means only that Process.Start did not
				// throw.
				Process.Start(path, String.Format("--silent --platform={0} --partner={1} --campaign={2} --version={3} --search=0 --homepage=0", _info.Platform, _info.Partner, _info.Campaign, version));
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		private bool StartUninstaller()
		{
			Process proc = null;

			try
			{
				// The uninstaller's exit code is not read, so true means only that it was
				// launched.
				proc = Process.Start(WcInstallerExe, "--uninstall --silent");
				if (proc != null)
					proc.WaitForExit();
			}
			catch (Exception) { }
			return proc != null;
		}

		#region Wc
		private bool IsWcRunning()
		{
			var procs = Process.GetProcessesByName("WebCompanion");
			// Only the first process with that name is checked, and it must still be alive after 5
			// seconds.
			return procs.Any() && procs[0].IsRunningSteady(TimeSpan.FromSeconds(5));
		}

		private bool StartWc()
		{
			Process proc = null;

			try
			{
				var pid = new utils.Command(WcExe, "--silent") { AsUser = true }.Execute();
				// The returned id is used only when positive; otherwise proc stays null and the
				// result is false.
				if(pid > 0)
				{
					proc = Process.GetProcessById(pid);
					// If this throws, proc is already set, so the result still depends only on
					// whether the process has exited.
					proc.WaitForInputIdle();
					// The result of this check is discarded; the 10-second wait acts as a pause
					// before the final HasExited test.
					proc.IsRunningSteady(TimeSpan.FromSeconds(10));
				}
			}
			catch (Exception) { }
			return proc != null && !proc.HasExited;
		}

		/// <summary>
		/// Builds a fresh SOAP client on every call and sends campaign, platform and partner from
		/// the snapshot. Returns the fourth entry, index 3, of the Components array; the proxy is
		/// disposed after the call.
		/// </summary>
		private ComponentInfoResponse GetComponents()
		{
			// Create a basic HttpBinding.
			var binding = new System.ServiceModel.BasicHttpBinding();

			// Create the endpoint using the basic http binding.
			EndpointAddress address = new EndpointAddress("http://update-service.example/components.asmx");

			using (var proxy = new ComponentsServiceSoapClient(binding, address))
			{
				return proxy.GetComponentsInfo(new ComponentsInfoRequest() { 
					Campaign = _info.Campaign, 
					Platform = _info.Platform,
					Partner = _info.Partner
				}).Components[3];
			}
		}
		#endregion//wc

		#endregion//internal
	}
}
