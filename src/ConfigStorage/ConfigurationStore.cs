/*
 * Stores one ConfigurationItem as JSON in a file at the constructor's path plus a suffix taken
 * from the string table. Load and Save rethrow any failure as a new Exception whose message is
 * table text plus the original message, with the original kept as the inner exception.
 */
using System;
using System.IO;
using System.Text;
using ElviVel.AddressGlobal;
using Newtonsoft.Json;

namespace ConfigStorage
{
	internal partial class ConfigurationStore
	{
		/// <summary>
		/// This field is static, so each new store overwrites it, while each instance's FilePath
		/// stays fixed at construction.
		/// </summary>
		private static string basePath;

		public static string FileSuffix;

		public string FilePath;

		static ConfigurationStore()
		{
			basePath = "";
			FileSuffix = GetLocalizedText(3906);
		}

		public ConfigurationStore(string path)
		{
			FilePath = "";
			kh(this);
			basePath = path;
			FilePath = basePath + FileSuffix;
		}

		public ConfigurationItem Load()
		{
			try
			{
				// A missing file returns null rather than throwing, so the caller must supply
				// defaults.
				if (!File.Exists(FilePath))
				{
					return null;
				}
				string content = "";
				using (StreamReader reader = new StreamReader(FilePath, Encoding.UTF8))
				{
					string line;
					// ReadLine strips line breaks, so the lines are joined without them.
					while ((line = reader.ReadLine()) != null)
					{
						content += line;
					}
				}
				return JsonConvert.DeserializeObject<ConfigurationItem>(content);
			}
			catch (Exception ex)
			{
				throw new Exception(GetLocalizedText(3752) + ex.Message, ex);
			}
		}

		public bool Save(ConfigurationItem configItem)
		{
			try
			{
				string json = JsonConvert.SerializeObject(configItem);
				if (File.Exists(FilePath))
				{
					File.Delete(FilePath);
				}
				using (TextWriter writer = File.CreateText(FilePath))
				{
					writer.Write(json);
				}
				// Returns true or throws; it never returns false.
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception(GetLocalizedText(3832) + ex.Message, ex);
			}
		}

		private static string GetLocalizedText(int id)
		{
			return Resources2.StringTable.ps(id);
		}
	}
}
