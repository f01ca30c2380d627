// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in one file (PlayerPrefs.txt
// under Application.persistentDataPath), written at the end of each frame that changed them, so a
// second start continues from the first's saved state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static bool dirty;

		/// <summary>
		/// Unity keeps prefs in a store of its own on each platform, not in a text file under
		/// persistentDataPath.
		/// </summary>
		public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Uri.UnescapeDataString(p[1]);
					if (p[0] == "i") values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
					else if (p[0] == "f") values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
					else values[key] = Uri.UnescapeDataString(p[2]);
				}
				return values;
			}
		}

		static void Set(string key, object value) { Values[key] = value; dirty = true; }
		static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }
		public static void DeleteAll() { Values.Clear(); dirty = true; }
		public static void Save() { dirty = true; Flush(); }

		/// <summary>Every saved pair, for the Host's `prefs` command and the tests.</summary>
		public static IEnumerable<KeyValuePair<string, object>> All { get { return Values.OrderBy(p => p.Key, StringComparer.Ordinal); } }

		/// <summary>
		/// Runtime calls this at the end of every frame, so each change reaches the file within one
		/// frame, while Unity writes prefs to disk on Save and on quit.
		/// </summary>
		internal static void Flush()
		{
			if (!dirty) return;
			dirty = false;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t" +
				(p.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}

		/// <summary>Forgets what was read, so the next access reads the file again.</summary>
		public static void Reload() { values = null; dirty = false; }
	}
}
