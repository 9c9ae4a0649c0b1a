/*
 * Wraps Steamworks calls: it maps the Steam client's UI language to a dropdown index, resets stats
 * and sets named achievements. Every method calls SteamAPI.Init first and does nothing when it
 * fails. Each achievement is set only when a SinglePuzzleEvent instance exists and is not in free
 * roam.
 */
using Steamworks;
using UnityEngine;

public class SteamAchievements : MonoBehaviour 
{
	public static void CheckLanguage()
	{
		if (SteamAPI.Init())
		{
		  string language = SteamUtils.GetSteamUILanguage ();
		  // Spanish, French, German, Italian and Russian map to indices 1 to 5; any other language
		  // leaves the dropdown unchanged.
		  switch (language)
		  {
		  	case "spanish":
		  	MenuControl.instance.languageDropdown.value = 1;
		  	break;

		  	case "french":
		  	MenuControl.instance.languageDropdown.value = 2;
		  	break;

		  	case "german":
		  	MenuControl.instance.languageDropdown.value = 3;
		  	break;

		  	case "italian":
		  	MenuControl.instance.languageDropdown.value = 4;
		  	break;

		  	case "russian":
		  	MenuControl.instance.languageDropdown.value = 5;
		  	break;
		  }
		}
	}

	/// <summary>
	/// Unlike the other methods, this is an instance method, so it needs a component reference to
	/// call.
	/// </summary>
	public void ResetStats()
	{
		if (SteamAPI.Init())
		{
		  // Passing true also clears achievements, not only stats.
		  SteamUserStats.ResetAllStats(true);
	  	}
	}

	public static void AudioAchievement()
	{
		if (SteamAPI.Init())
		{
			// Free-roam play and scenes without a SinglePuzzleEvent never earn achievements. The
			// remaining methods repeat this guard with their own achievement name.
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("IN_DEPTH_RESEARCH");
	  	}	
	}

	public static void PuzzleAchievement()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("PUZZLE_MASTER");
	  	}
	}

	public static void FinishGameAchievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("SECRET_KEEPER");
	  	}
	}

	public static void AccessGranted1Achievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("ACCESS_GRANTED_1");
	  	}
	}

	public static void AccessGranted2Achievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("ACCESS_GRANTED_2");
	  	}
	}

	public static void AccessGranted3Achievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("ACCESS_GRANTED_3");
	  	}
	}

	public static void MasterMechanic1Achievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("MASTER_MECHANIC_1");
	  	}
	}

	public static void MasterMechanic2Achievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("MASTER_MECHANIC_2");
	  	}
	}

	public static void SuspectMilaAchievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("SUSPECT_MILA");
	  	}
	}

	public static void SuspectAidenAchievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("SUSPECT_AIDEN");
	  	}
	}

	public static void IntoTheUnknownAchievemnet()
	{
		if (SteamAPI.Init())
		{
			if (SinglePuzzleEvent.Instance != null && !SinglePuzzleEvent.Instance.freeRoam)
				SteamUserStats.SetAchievement("INTO_THE_UNKNOWN");
	  	}
	}
}
