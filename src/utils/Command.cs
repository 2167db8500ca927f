/*
 * Starts an external program with a fixed file name and arguments, and returns its process id, or
 * 0 when nothing started. Execute normally uses Process.Start without the shell. When AsUser is
 * set and the process runs as LocalSystem on Windows NT, it instead takes the console session's
 * user token through the WTS APIs and calls CreateProcessAsUser on the interactive desktop. Every
 * native handle is closed before returning, so only the id comes back.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace utils
{
	public class Command
	{
		private readonly string _fileName;
		private readonly string _arguments;

		public Command(string fileName, string arguments)
		{
			_fileName = fileName;
			_arguments = arguments;
		}

		// Run under the logged-on user's account rather than the monitor's.
		public bool AsUser { get; set; }

		// Starts the program without the shell; returns its process id, 0 when nothing started.
		public int Execute()
		{
			// If any condition fails, for example off Windows or when not running as LocalSystem,
			// AsUser is ignored and the child runs under the current account.
			if (AsUser && Environment.OSVersion.Platform == PlatformID.Win32NT && WindowsIdentity.GetCurrent().IsSystem)
				return ExecuteAsConsoleUser();

			// Disposing the Process only releases its handle; the child keeps running.
			using (var proc = Process.Start(new ProcessStartInfo(_fileName, _arguments) { UseShellExecute = false }))
				return proc != null ? proc.Id : 0;
		}

		#region Win32

		// The monitor runs as the LocalSystem service: start the program with the active console session's user token.
		private int ExecuteAsConsoleUser()
		{
			IntPtr token;
			if (!WTSQueryUserToken(WTSGetActiveConsoleSessionId(), out token))
				return 0;
			try
			{
				var si = new STARTUPINFO { cb = Marshal.SizeOf(typeof(STARTUPINFO)), lpDesktop = @"winsta0\default" };
				PROCESS_INFORMATION pi;
				// The quoted file name is repeated as the first command-line token because the
				// child receives lpCommandLine unchanged and expects its own name first. A null
				// directory and a zero environment make the child inherit the caller's directory
				// and environment.
				if (!CreateProcessAsUser(token, _fileName, String.Format("\"{0}\" {1}", _fileName, _arguments), IntPtr.Zero, IntPtr.Zero, false, 0, IntPtr.Zero, null, ref si, out pi))
					return 0;
				// Both returned handles must be closed or they leak; closing them does not end the
				// child.
				CloseHandle(pi.hThread);
				CloseHandle(pi.hProcess);
				return pi.dwProcessId;
			}
			finally
			{
				CloseHandle(token);
			}
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct STARTUPINFO
		{
			public int cb;
			public string lpReserved, lpDesktop, lpTitle;
			public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
			public short wShowWindow, cbReserved2;
			public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct PROCESS_INFORMATION
		{
			public IntPtr hProcess, hThread;
			public int dwProcessId, dwThreadId;
		}

		[DllImport("kernel32.dll")]
		private static extern uint WTSGetActiveConsoleSessionId();

		[DllImport("wtsapi32.dll", SetLastError = true)]
		private static extern bool WTSQueryUserToken(uint sessionId, out IntPtr token);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool CreateProcessAsUser(IntPtr token, string applicationName, string commandLine, IntPtr processAttributes, IntPtr threadAttributes,
			bool inheritHandles, uint creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr handle);

		#endregion
	}
}
