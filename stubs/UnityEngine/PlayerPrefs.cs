// Stand-in for the Unity engine: PlayerPrefs kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly object gate = new object();
		static Store store;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		static Store Prefs
		{
			get
			{
				if (store == null)
				{
					string path = FilePath;
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				}
				return store;
			}
		}

		internal static void Unload()
		{
			lock (gate) store = null;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			lock (gate) { int v; return Prefs.ints.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static void SetInt(string key, int value)
		{
			lock (gate) { DeleteKey(key); Prefs.ints[key] = value; }
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			lock (gate) { float v; return Prefs.floats.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static void SetFloat(string key, float value)
		{
			lock (gate) { DeleteKey(key); Prefs.floats[key] = value; }
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			lock (gate) { string v; return Prefs.strings.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static void SetString(string key, string value)
		{
			lock (gate) { DeleteKey(key); Prefs.strings[key] = value ?? ""; }
		}

		public static bool HasKey(string key)
		{
			lock (gate) return Prefs.ints.ContainsKey(key) || Prefs.floats.ContainsKey(key) || Prefs.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (gate)
			{
				Prefs.ints.Remove(key);
				Prefs.floats.Remove(key);
				Prefs.strings.Remove(key);
			}
		}

		public static void DeleteAll()
		{
			lock (gate)
			{
				store = new Store();
				if (File.Exists(FilePath)) File.Delete(FilePath);
			}
		}

		public static void Save()
		{
			lock (gate)
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				// Changes reach the file only through Save here, and Unload drops any unsaved
				// ones, unlike Unity, which also writes its prefs when the application quits.
				File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
			}
		}
	}
}
