// Stand-in for UnityEngine.PlayerPrefs: ints and strings kept in PlayerPrefs.txt in
// Application.persistentDataPath, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Read() {
			var values = new Dictionary<string, string>();
			if (!System.IO.File.Exists(File)) return values;
			foreach (string line in System.IO.File.ReadAllLines(File)) {
				int tab = line.IndexOf('\t');
				if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
			}
			return values;
		}

		static void Write(string key, string value) {
			Dictionary<string, string> values = Read();
			values[key] = value;
			System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) {
			return Read().TryGetValue(key, out string v) && v.StartsWith("i:") && int.TryParse(v.Substring(2), out int i) ? i : defaultValue;
		}
		public static void SetInt(string key, int value) { Write(key, "i:" + value); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) {
			return Read().TryGetValue(key, out string v) && v.StartsWith("s:") ? v.Substring(2) : defaultValue;
		}
		public static void SetString(string key, string value) { Write(key, "s:" + value); }
	}
}
