// Stand-in for the PreviewLabs.PlayerPrefs plug-in: typed values kept in memory and written by
// Flush to a plain text file in Application.persistentDataPath, read back by a new run.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static int loadedSession = -1;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath && loadedSession == Host.Session) return values;
				values = new Dictionary<string, object>();
				loadedFrom = FilePath;
				loadedSession = Host.Session;
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] part = line.Split('\t');
						if (part.Length != 3) continue;
						if (part[1] == "int") values[part[0]] = int.Parse(part[2], CultureInfo.InvariantCulture);
						else if (part[1] == "bool") values[part[0]] = part[2] == "True";
						else values[part[0]] = part[2];
					}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static bool GetBool(string key) { object v; return Values.TryGetValue(key, out v) && v is bool && (bool)v; }
		public static void SetBool(string key, bool value) { Values[key] = value; }
		public static void DeleteAll() { Values.Clear(); }

		public static void Flush()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
				lines.Add(pair.Key + "\t" + (pair.Value is int ? "int" : pair.Value is bool ? "bool" : "string") + "\t" + pair.Value);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, lines);
		}
	}
}
