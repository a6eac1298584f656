// Stands in for the Unity engine: PlayerPrefs, kept in a file in the folder the host chooses (EngineHost.PrefsFolder).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Every set, delete and delete-all rewrites the whole JSON file at once, unlike Unity, which
	/// keeps changes in memory until Save or quit.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(EngineHost.PrefsFolder, "playerprefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Reload() { values = null; }

		static void Set(string key, string typed) { Values[key] = typed; Save(); }
		static string Get(string key, char type) { return Values.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null; }

		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.PrefsFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
