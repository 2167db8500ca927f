// Stand-in for the product's exe: stays running a few minutes, then exits by itself.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

static class Program
{
	[DllImport("libc", SetLastError = true)]
	private static extern int execv(string path, string[] argv);

	static void Main(string[] args)
	{
		// Mono names a process after /proc/PID/exe, mono's own binary for a managed exe: re-execute in place
		// (same process id) through the copy of that binary named after this exe, that stubs/machine.sh put beside it.
		var exe = Assembly.GetExecutingAssembly().Location;
		var runtime = Path.ChangeExtension(exe, null);
		if (File.ReadAllText("/proc/self/cmdline").Split('\0')[0] != runtime)
		{
			execv(runtime, new[] { runtime, exe }.Concat(args).Concat(new string[] { null }).ToArray());
			Console.Error.WriteLine("execv {0}: error {1}", runtime, Marshal.GetLastWin32Error());
		}
		Thread.Sleep(TimeSpan.FromMinutes(3));
	}
}
