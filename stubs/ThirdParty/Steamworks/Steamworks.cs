// Third-party stand-in: Steamworks.NET's SteamAPI, SteamUserStats and SteamUtils. Steam is always "running";
// achievements set are recorded where the host can read them, and the UI language is one the host sets.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() { return true; }
	}

	public static class SteamUserStats
	{
		static readonly List<string> achievements = new List<string>();

		static SteamUserStats() { EngineHost.OnReset(() => achievements.Clear()); }

		/// <summary>Stand-in only: the achievements set so far, each name once, in the order they were first set.</summary>
		public static ReadOnlyCollection<string> Achievements { get; } = achievements.AsReadOnly();

		public static bool SetAchievement(string name)
		{
			if (!achievements.Contains(name))
				achievements.Add(name);
			return true;
		}

		/// <summary>There are no stats to keep; with achievementsToo the achievements are cleared.</summary>
		public static bool ResetAllStats(bool achievementsToo)
		{
			if (achievementsToo)
				achievements.Clear();
			return true;
		}
	}

	public static class SteamUtils
	{
		const string DefaultLanguage = "english";
		static string language = DefaultLanguage;

		static SteamUtils() { EngineHost.OnReset(() => language = DefaultLanguage); }

		public static string GetSteamUILanguage() { return language; }

		/// <summary>Stand-in only: the language Steam's UI reports (Steam's lowercase names, e.g. "french"); "english" until set.</summary>
		public static void SetSteamUILanguage(string value) { language = value ?? DefaultLanguage; }
	}
}
