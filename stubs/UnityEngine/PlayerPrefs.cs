// Stand-in for Unity's PlayerPrefs: kept in memory, Save writes a text file in the host's folder (engine stand-in, see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Keeps values in a dictionary that Load clears and refills from tab-separated lines in the
	/// given folder; Save rewrites that file and does nothing until Load has set a folder, unlike
	/// Unity, which stores prefs without such a call.
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string folder;

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value ?? "";

		// One line a key: type, key and value, tab separated, key and text escaped.
		public static void Save()
		{
			if (folder == null) return;
			Directory.CreateDirectory(folder);
			var lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values) {
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
					: pair.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : Uri.EscapeDataString((string)pair.Value);
				lines.Add(type + "\t" + Uri.EscapeDataString(pair.Key) + "\t" + value);
			}
			File.WriteAllLines(Path.Combine(folder, FileName), lines);
		}

		internal static void Load(string prefsFolder)
		{
			values.Clear();
			folder = prefsFolder;
			string path = folder == null ? null : Path.Combine(folder, FileName);
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Uri.UnescapeDataString(parts[1]);
				if (parts[0] == "int") values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				else if (parts[0] == "float") values[key] = float.Parse(parts[2], CultureInfo.InvariantCulture);
				else values[key] = Uri.UnescapeDataString(parts[2]);
			}
		}
	}
}
