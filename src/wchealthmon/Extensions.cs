/*
 * Two process and download helpers. The first pauses and then checks that a process is still
 * alive. The second streams a web resource into a fresh temporary folder and returns the file's
 * full path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace wchealthmon
{
	internal static class Extensions {
		internal static bool IsRunningSteady(this Process proc, TimeSpan timeout)
		{
			// Blocks the calling thread for the whole timeout and does not watch the process
			// meanwhile. Only the state at the end counts.
			Thread.Sleep(timeout);
			return !proc.HasExited;
		}

		internal static string DownloadToLocation(this Uri WebLocation, int timeout)
		{
			// A new GUID-named folder on each call keeps repeated downloads from overwriting one
			// another.
			string tempfile = Path.Combine(Path.GetTempPath(), Path.Combine(Guid.NewGuid().ToString("B"), "WcInstaller.exe"));
			Directory.CreateDirectory(Path.GetDirectoryName(tempfile));

			using (WebClient client = new WebClient())
			using (var webReadStream = client.OpenRead(WebLocation))
			{
				if(webReadStream != null)
				using (var localFileWriteStream = File.OpenWrite(tempfile))
				{
					byte[] buffer = new byte[1024];
					int read = 0;
					// ReadTimeout is in milliseconds and bounds each Read call, not the download
					// as a whole.
					webReadStream.ReadTimeout = timeout;
					while ((read = webReadStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						localFileWriteStream.Write(buffer, 0, read);
					}
				}
			}

			return tempfile;
		}
	}
}
