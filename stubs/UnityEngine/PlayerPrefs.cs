// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store store;
		static string loadedFrom;
		static bool dirty;

		// Read from the file of the current data folder (it follows BRARORIA_DATA).
		static Store Values
		{
			get
			{
				string file = Path.Combine(Application.DataPath(), "PlayerPrefs.json");
				if (store is null || file != loadedFrom)
				{
					Flush();
					store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) : new Store();
					loadedFrom = file;
				}
				return store;
			}
		}

		public static bool HasKey(string key) { Store s = Values; return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0) { int v; return Values.ints.TryGetValue(key, out v) ? v : defaultValue; }

		public static float GetFloat(string key, float defaultValue = 0f) { float v; return Values.floats.TryGetValue(key, out v) ? v : defaultValue; }

		public static string GetString(string key, string defaultValue = "") { string v; return Values.strings.TryGetValue(key, out v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { DeleteKey(key); store.ints[key] = value; }

		public static void SetFloat(string key, float value) { DeleteKey(key); store.floats[key] = value; }

		public static void SetString(string key, string value) { DeleteKey(key); store.strings[key] = value; }

		public static void DeleteKey(string key)
		{
			Store s = Values;
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
			dirty = true;
		}

		public static void Save() { Flush(); }

		// Written on Save, at the end of each frame that changed it, and on quit.
		internal static void Flush()
		{
			if (!dirty || store is null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, options));
			dirty = false;
		}

		// Forgets what was read, so the next access reads the file again.
		internal static void Unload() { store = null; }
	}
}
