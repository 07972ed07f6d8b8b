// Stands in for UnityEngine.PlayerPrefs: ints, floats and strings kept in the file playerprefs.txt
// under Application.persistentDataPath (read at first use, written on Save and on Quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[1]), v = Unescape(p[2]);
						values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void Save()
		{
			if (values == null) return;
			var b = new StringBuilder();
			foreach (var kv in values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				b.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, b.ToString());
		}

		/// Forgets what was read, so the next use reads the file again.
		internal static void Reset() { values = null; }
	}
}
