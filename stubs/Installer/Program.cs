// Stand-in for the product's installer: logs its command line to installer.log in the current folder, then does
// the installer's visible part: --update starts the product exe again, --uninstall sets the registry value
// Installed to 0, an install (--silent) sets it to 1. stubs/machine.sh sets WC_EXE and WC_KEY.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

static class Program
{
	static void Main(string[] args)
	{
		File.AppendAllText("installer.log", string.Join(" ", args) + Environment.NewLine);
		if (args.Contains("--update"))
		{
			// Like the real one, return once the product runs: under its own name, after the stand-in re-executed.
			var exe = Environment.GetEnvironmentVariable("WC_EXE");
			var product = Process.Start(exe, "--silent");
			var name = Path.GetFileNameWithoutExtension(exe.Split('\\').Last());
			for (var i = 0; i < 100 && !Process.GetProcessesByName(name).Any(p => p.Id == product.Id); i++)
				Thread.Sleep(100);
		}
		else if (args.Contains("--silent"))
			using (var key = Registry.LocalMachine.CreateSubKey(Environment.GetEnvironmentVariable("WC_KEY")))
				key.SetValue("Installed", args.Contains("--uninstall") ? 0 : 1, RegistryValueKind.DWord);
	}
}
