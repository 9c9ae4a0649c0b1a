// Engine stand-in: UnityEngine.Application. persistentDataPath is a folder the host sets (or the environment
// variable STATION_PERSISTENT_DATA), else "persistent" under the working folder; Quit() ends the host's loop.
using System;
using System.IO;

namespace UnityEngine
{
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		static string m_PersistentDataPath;

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
		public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Data"); } }

		public static string persistentDataPath
		{
			get
			{
				string path = m_PersistentDataPath ?? Environment.GetEnvironmentVariable("STATION_PERSISTENT_DATA")
					?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
			internal set { m_PersistentDataPath = value; }
		}

		public static void Quit() { EngineHost.QuitRequested = true; }
	}
}
