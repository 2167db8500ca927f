/*
 * Reads the monitored application's local state. Platform, partner and campaign come from JSON
 * option files under the common application data folder, and the install id from a statistics
 * file. The machine id and the installed flag come from HKLM registry keys. Each file reader
 * rereads and parses its file on every call and returns null when the file is missing.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace wchealthmon
{
	internal static class WcUtils
	{
		/// <summary>
		/// The registry key read first for the machine id.
		/// </summary>
		private const string ApplicationMainDataKey = @"SOFTWARE\Melraria\Web Companion";
		/// <summary>
		/// The Wow6432Node key, used as the machine-id fallback and by IsInstalled on 64-bit
		/// processor architectures.
		/// </summary>
		private const string ApplicationMainDataKey64 = @"SOFTWARE\Wow6432Node\Melraria\Web Companion";
		/// <summary>
		/// Recomputed on each read from CommonApplicationData, so all the option file paths below
		/// follow that folder.
		/// </summary>
		private static string AppCommonOptionsFolder { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Melraria\Web Companion\Options"); } }
		private static string StatOptionsFile { get { return Path.Combine(AppCommonOptionsFolder, "Statistics.txt"); } }
		private static string PartnerOptionsFile { get { return Path.Combine(AppCommonOptionsFolder, "partner.txt"); } }

		public static string UpdateServerOptionsFile { get { return Path.Combine(AppCommonOptionsFolder, "UpdateServer.txt"); } }

		private class UpdateServerInfo
		{
			[JsonProperty("platform")]
			public string Platform { get; set; }
		}

		/// <summary>
		/// Only the "platform" JSON field is read; Newtonsoft ignores other members by default.
		/// </summary>
		internal static string GetPlatform()
		{
			if (File.Exists(UpdateServerOptionsFile))
			{
				var content = File.ReadAllText(UpdateServerOptionsFile);
				var info = JsonConvert.DeserializeObject<UpdateServerInfo>(content);

				return info.Platform;
			}
			else
				return null;
		}

		private class PartnerInfo {
			[JsonProperty("campaign")]
			public string Campaign { get; set; }
			[JsonProperty("partner")]
			public string Partner { get; set; }
		}

		/// <summary>
		/// Reads the same partner.txt as GetCampaignID, so GetProductInfo parses that file twice.
		/// </summary>
		internal static string GetPartnerID()
		{
			if(File.Exists(PartnerOptionsFile))
			{
				var content = File.ReadAllText(PartnerOptionsFile);
				var info = JsonConvert.DeserializeObject<PartnerInfo>(content);

				return info.Partner;
			}
			else 
				return null;
		}

		internal static string GetCampaignID()
		{
			if(File.Exists(PartnerOptionsFile))
			{
				var content = File.ReadAllText(PartnerOptionsFile);
				var info = JsonConvert.DeserializeObject<PartnerInfo>(content);

				return info.Campaign;
			} 
			else 
				return null;
		}

		private class StatisticsInfo
		{
			[JsonProperty("install_id")]
			public string InstallID { get; set; }
		}

		internal static string GetUserInstallID()
		{
			if(File.Exists(StatOptionsFile))
			{
				var content = File.ReadAllText(StatOptionsFile);
				var info = JsonConvert.DeserializeObject<StatisticsInfo>(content);

				return info.InstallID;
			}
			else
				return null;
		}

		/// <summary>
		/// Tries the native key first and the Wow6432Node key only when that yields nothing. A
		/// DWORD value becomes its decimal text through ToString.
		/// </summary>
		internal static string GetUserMachineUniqueID()
		{
			string machineID = string.Empty;
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApplicationMainDataKey, false))
			{
				if (key != null)
					machineID = key.GetValue("MachineID", string.Empty).ToString();
			}

			if (string.IsNullOrEmpty(machineID))
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ApplicationMainDataKey64, false))
				{
					if (key != null)
						machineID = key.GetValue("MachineID", string.Empty).ToString();
				}
			}

			return machineID;
		}

		internal static bool IsInstalled()
		{
			var arch = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") ;
			string key = ApplicationMainDataKey;
			// IndexOf must be above zero, so "64" has to appear after the first character. AMD64
			// qualifies (index 3); x86 gives -1 and keeps the native key.
			if (arch.IndexOf("64") > 0) key = ApplicationMainDataKey64;

			using (RegistryKey k = Registry.LocalMachine.OpenSubKey(key, false))
			{
				if(k != null)
				{
					var val = k.GetValue("Installed");
					// A DWORD 1 becomes "1" and gives true. A 0, a missing value (Convert.ToString
					// gives "") or non-numeric text gives false.
					return int.TryParse(Convert.ToString(val), out var installed) && installed != 0;
				}
			}

			return false;
		}
	}
}
