/*
 * Command-line host that takes exactly one job name, builds a WcHealthMonitor and prints either
 * the seven info fields or the boolean result of the matching call. Exit code 2 means a bad
 * argument list, 1 means the monitor threw (printed to stderr), and 0 means success.
 */
using System;
using wchealthmon;

// The host's part: creates the monitor and runs the job named by the one argument.
static class Program
{
	static int Main(string[] args)
	{
		var job = args.Length == 1 ? args[0] : null;
		// With zero or several arguments, job is null, which IndexOf never matches, so those cases
		// also get the usage message.
		if (Array.IndexOf(new[] { "info", "installed", "verify", "update", "install", "uninstall" }, job) < 0)
		{
			Console.Error.WriteLine("usage: HealthMonitorHost info|installed|verify|update|install|uninstall");
			return 2;
		}
		try
		{
			// Construction is inside the try, so a failing constructor also exits with 1.
			var monitor = new WcHealthMonitor();
			switch (job)
			{
				case "info":
					var info = monitor.Info;
					Console.WriteLine("ProductId: {0}\nMachineId: {1}\nInstallId: {2}\nVersion: {3}\nPlatform: {4}\nPartner: {5}\nCampaign: {6}",
						info.ProductId, info.MachineId, info.InstallId, info.Version, info.Platform, info.Partner, info.Campaign);
					break;
				case "installed": Console.WriteLine(monitor.IsInstalled()); break;
				case "verify": Console.WriteLine(monitor.Verify()); break;
				case "update": Console.WriteLine(monitor.Update()); break;
				case "install": Console.WriteLine(monitor.Install()); break;
				case "uninstall": Console.WriteLine(monitor.Uninstall()); break;
			}
			return 0;
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e);
			return 1;
		}
	}
}
