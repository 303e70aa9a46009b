// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory and saved to the file named by env var PLAYERPREFS_PATH.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, object>();
					string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
					if (!string.IsNullOrEmpty(path) && File.Exists(path))
					{
						foreach (KeyValuePair<string, string[]> entry in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)))
						{
							string value = entry.Value[1];
							prefs[entry.Key] = entry.Value[0] == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
								: entry.Value[0] == "float" ? (object)float.Parse(value, CultureInfo.InvariantCulture) : value;
						}
					}
				}
				return prefs;
			}
		}

		/// <summary>Forgets what is in memory: the next use reads the file again (a new start of the app).</summary>
		internal static void Unload()
		{
			prefs = null;
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetFloat(string key, float value)
		{
			Prefs[key] = value;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static bool HasKey(string key)
		{
			return Prefs.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Prefs.Remove(key);
		}

		public static void Save()
		{
			string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
			// Without PLAYERPREFS_PATH nothing is written and the prefs live only in memory until
			// Unload, unlike Unity, which writes them to the platform's own store.
			if (string.IsNullOrEmpty(path))
			{
				return;
			}
			Dictionary<string, string[]> file = new Dictionary<string, string[]>();
			foreach (KeyValuePair<string, object> entry in Prefs)
			{
				string type = entry.Value is int ? "int" : entry.Value is float ? "float" : "string";
				file[entry.Key] = new[] { type, Convert.ToString(entry.Value, CultureInfo.InvariantCulture) };
			}
			File.WriteAllText(path, JsonSerializer.Serialize(file));
		}
	}
}
