// Stand-in for UnityEngine.PlayerPrefs (the engine is not in the repository): one file under EngineHost.DataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Values keep their kind: i (int), f (float), s (string).
		static Dictionary<string, KeyValuePair<char, string>> prefs;

		static string FilePath { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.txt"); } }

		internal static void Reset()
		{
			prefs = null;
		}

		static Dictionary<string, KeyValuePair<char, string>> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] f = line.Split('\t');
						if (f.Length == 3 && f[0].Length == 1) prefs[Unescape(f[1])] = new KeyValuePair<char, string>(f[0][0], Unescape(f[2]));
					}
				}
				return prefs;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		public static void Save()
		{
			Directory.CreateDirectory(EngineHost.DataPath);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> p in Prefs)
			{
				lines.Add(p.Value.Key + "\t" + Escape(p.Key) + "\t" + Escape(p.Value.Value));
			}
			File.WriteAllLines(FilePath, lines, Encoding.UTF8);
		}

		static void Set(string key, char kind, string value)
		{
			Prefs[key] = new KeyValuePair<char, string>(kind, value);
			// Each set writes the whole file at once here, as do DeleteKey and DeleteAll; Unity
			// keeps changes in memory until Save is called or the application quits.
			Save();
		}

		static string Get(string key, char kind)
		{
			KeyValuePair<char, string> v;
			return Prefs.TryGetValue(key, out v) && v.Key == kind ? v.Value : null;
		}

		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value ?? string.Empty); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Prefs.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}
	}
}
