// Engine stand-in: UnityEngine.PlayerPrefs, kept in the file "playerprefs.txt" under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each changed value is written to the file at once here, while Unity keeps changes in memory
	/// until PlayerPrefs.Save is called or the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					values = new Dictionary<string, string>();
					loadedFrom = path;
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			string old;
			if (Values.TryGetValue(key, out old) && old == value)
				return;
			Values[key] = value;
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value));
		}

		static string Get(string key, string prefix)
		{
			string value;
			return Values.TryGetValue(key, out value) && value.StartsWith(prefix) ? value.Substring(prefix.Length) : null;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string value = Get(key, "i:");
			return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string value = Get(key, "f:");
			return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		internal static void Forget() { values = null; }
	}
}
