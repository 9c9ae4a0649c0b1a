/*
 * Tests for the platform-facing code. They cover the benchmark, which steps through scenes and
 * quality levels, writes an XML result file and quits, and the -fpslock command-line switch. They
 * also cover Steam achievements from trigger zones, puzzle state and static calls, and the menu
 * language taken from Steam's UI language. The last three check SceneAdvance timing on Xbox, the
 * Xbox and PS4 helpers with no manager present, and the PS4 on-screen log. SettingsMenu builds a
 * settings menu by reflection for the benchmark and language tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CodeStage.AdvancedFPSCounter;
using Station;
using Station.Benchmark;
using Station.CommandLine;
using Station.Interaction;
using Steamworks;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The benchmark run and the FPS lock; the Steam, Xbox and PS4 layers.</summary>
public class PlatformTests : SceneTest
{
	/// <summary>The settings menu as the scenes hold it, with the localized settings texts. Its own Start (the
	/// options menu's job) isn't what these jobs run, so it is left disabled; the calls here reach it directly.</summary>
	static MenuControl SettingsMenu()
	{
		// Every public Text field gets a new Text, and every GameObject field whose name ends in
		// "Control" gets a new object. The dropdown's option index is the language's position in
		// the list, so French is 2 and Russian is 5.
		MenuControl menu = null;
		EngineHost.Build(() =>
		{
			Rigs.Localization();

			menu = new GameObject("Menu").AddComponent<MenuControl>();
			menu.enabled = false;
			foreach (FieldInfo f in typeof(MenuControl).GetFields())
				if (f.FieldType == typeof(Text))
					f.SetValue(menu, new GameObject(f.Name).AddComponent<Text>());
				else if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Control"))
					f.SetValue(menu, new GameObject(f.Name));
			menu.languageDropdown = new GameObject("Language").AddComponent<Dropdown>();
			foreach (string language in new[] { "English", "Spanish", "French", "German", "Italian", "Russian" })
				menu.languageDropdown.options.Add(new Dropdown.OptionData { text = language });
		});
		return menu;
	}

	[Fact]
	public void BenchmarkRunsEveryCameraRunAtEachGraphicsLevelWritesItsResultsAndQuits()
	{
		// The result file is written to the working directory, so the test moves into its own
		// folder and moves back in finally.
		string folder = Path.Combine(dataPath, "bench");
		Directory.CreateDirectory(folder);
		string workingDirectory = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(folder);
		try
		{
			Player player = Rigs.Player(Vector3.zero);
			player.gameObject.AddComponent<Rigidbody>();
			player.gameObject.AddComponent<SmoothZoom>().mainCam = player.GetComponentInChildren<Camera>();
			MenuControl menu = SettingsMenu();
			// The stored quality is Low with reflections switched on, as the menu's Start loads it.
			menu.GraphicsQuality = MenuControl.currentQuality = 1;
			menu.isCustom = menu.SSR = 1;
			EngineHost.RegisterScene(1, "Station_1.00A", () => new GameObject("Lounge"));
			List<string> measured = new List<string>();
			UnityEvent onRun = new UnityEvent();
			// Each run records the graphics label and SSR setting at the moment it starts, giving
			// one entry per run per level.
			onRun.AddListener(() => measured.Add(menu.GraphicsText.text + " SSR " + menu.SSR));
			BenchmarkRun[] runs = { new BenchmarkRun(), new BenchmarkRun() };
			string[] states = { "Lounge path", "Hallway path" };
			for (int i = 0; i < 2; i++)
			{
				// Each run plays one state. With clips of 1 s and 0.5 s, that is 1.5 s per level.
				Rigs.Set(runs[i], "animationStates", new[] { states[i] });
				Rigs.Set(runs[i], "fadeInTime", 0.2f);
				Rigs.Set(runs[i], "fadeOutTime", 0.2f);
				Rigs.Set(runs[i], "eventToInvoke", onRun);
			}
			Image black = null;
			BenchmarkMaster master = Make<BenchmarkMaster>("Benchmark", b =>
			{
				PerformanceHUD hud = new GameObject("HUD").AddComponent<PerformanceHUD>();
				black = new GameObject("Black").AddComponent<Image>();
				Rigs.Set(hud, "blackScreen", black);
				b.hud = hud;
				Rigs.Set(b, "sceneName", "Station_1.00A");
				Rigs.Set(b, "notMergedScenes", true);
				Rigs.Set(b, "cameraRuns", runs);
				Rigs.Set(b, "animatorControllerOverride", new RuntimeAnimatorController("Benchmark",
					new AnimationClip(states[0], 1f), new AnimationClip(states[1], 0.5f)));
			});
			// A second start while one runs is ignored.
			master.StartBenchmarkSystem();

			// Frames run until quit is requested, with a cap of 1200 so a stalled benchmark fails
			// instead of hanging.
			for (int frame = 0; frame < 1200 && !EngineHost.QuitRequested; frame++)
				Frames(1);

			Assert.True(EngineHost.QuitRequested);
			// The player is expected to end up parented under the benchmark animator, with only
			// the benchmark scene loaded.
			Assert.Equal("BENCHMARK ANIMATOR", player.transform.parent.name);
			Assert.Equal(1, SceneManager.sceneCount);
			Assert.Equal("Station_1.00A", SceneManager.GetSceneAt(0).name);
			// Levels 0..3 ran at the presets Low..Ultra, and the last step up wrapped back to Low.
			Assert.Equal(new[] { "Low SSR 0", "Low SSR 0", "Medium SSR 0", "Medium SSR 0", "High SSR 0", "High SSR 0", "Ultra SSR 1", "Ultra SSR 1" }, measured);
			Assert.Equal(1, menu.GraphicsQuality);
			Assert.Equal("Low", menu.GraphicsText.text);
			// The quality goes back to the stored Low and the screen is left fully black.
			Assert.Equal(1f, black.color.a);

			string file = Assert.Single(Directory.GetFiles(folder, "BenchResult v1.2.0 *.txt"));
			XElement[] rows = XElement.Load(file).Elements("data").ToArray();
			// Distinct keeps the first-seen order, so the levels must appear as 0 to 3.
			Assert.Equal(new[] { "0", "1", "2", "3" }, rows.Select(r => r.Element("graphicsLevel").Value).Distinct());
			// About ten rows a second: 1.5 s of paths per level.
			Assert.InRange(rows.Length, 4 * 12, 4 * 16);
			// Every row reports 60 FPS, rounded to one decimal place, and a positive memory total.
			Assert.All(rows, r => Assert.Equal(60f, float.Parse(r.Element("AvgFps").Value), 1));
			Assert.All(rows, r => Assert.True(float.Parse(r.Element("memTotal").Value) > 0f));
			AssertNoErrors();
		}
		finally
		{
			Directory.SetCurrentDirectory(workingDirectory);
		}
	}

	[Fact]
	public void FpsLockFromTheCommandLineSetsTheFrameRate()
	{
		// The runtime's stored command-line arguments are swapped by reflection. The finally block
		// restores them along with the frame rate and vSync.
		FieldInfo commandLine = typeof(Environment).GetField("s_commandLineArgs", BindingFlags.Static | BindingFlags.NonPublic);
		string[] original = Environment.GetCommandLineArgs();
		int targetFrameRate = Application.targetFrameRate, vSyncCount = QualitySettings.vSyncCount;
		try
		{
			// A count that isn't a number changes nothing.
			commandLine.SetValue(null, new[] { "Station.exe", "-fpslock", "fast" });
			AFPSCounter counter = new GameObject("Counter").AddComponent<AFPSCounter>();
			counter.enabled = false;
			Make<ForceFPS>("Lock", f => Rigs.Set(f, "counter", counter));
			Frames(1);
			// A non-numeric count leaves the counter off and the frame rate unchanged.
			Assert.False(counter.enabled);
			Assert.Equal(targetFrameRate, Application.targetFrameRate);

			commandLine.SetValue(null, new[] { "Station.exe", "-fpslock", "30" });
			// A second ForceFPS reads the new arguments. It should enable the counter, force 30
			// FPS and turn vSync off.
			Make<ForceFPS>("Lock", f => Rigs.Set(f, "counter", counter));
			Frames(1);
			Assert.True(counter.enabled);
			Assert.Equal(30, counter.ForcedFrameRate);
			Assert.Equal(30, Application.targetFrameRate);
			Assert.Equal(0, QualitySettings.vSyncCount);
		}
		finally
		{
			commandLine.SetValue(null, original);
			Application.targetFrameRate = targetFrameRate;
			QualitySettings.vSyncCount = vSyncCount;
		}
	}

	[Theory]
	[InlineData("3", "INTO_THE_UNKNOWN")]
	[InlineData("4", "MASTER_MECHANIC_1")]
	[InlineData("5", "MASTER_MECHANIC_2")]
	[InlineData("8", "SUSPECT_AIDEN")]
	[InlineData("9", "SUSPECT_MILA")]
	[InlineData("2", null)]
	public void TriggerZonesGrantTheirSteamAchievementOutsideFreeRoam(string field, string achievement)
	{
		Player player = Rigs.Player(Vector3.zero);
		SinglePuzzleEvent story = Make<SinglePuzzleEvent>("Story");
		XboxRichPresenceHelper zone = Make<XboxRichPresenceHelper>("Zone", z => z.fieldName = field);
		Frames(1);
		// A collider with no player grants nothing.
		zone.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		Assert.Empty(SteamUserStats.Achievements);

		// In free roam nothing is granted; in the story the zone grants its achievement.
		story.freeRoam = true;
		zone.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		Assert.Empty(SteamUserStats.Achievements);
		story.freeRoam = false;
		zone.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		// Field "2" grants nothing even outside free roam.
		Assert.Equal(achievement == null ? new string[0] : new[] { achievement }, SteamUserStats.Achievements);
		AssertNoErrors();
	}

	[Fact]
	public void TheOtherCallersReachSteamWithTheirAchievements()
	{
		SinglePuzzleEvent story = Make<SinglePuzzleEvent>("Story");
		Frames(1);
		story.aidenLocker = story.milaLocker = story.aidenBrace = true;
		// Three of the four flags are not enough. The achievement comes only once silasBrace is
		// also set.
		story.CheckAchievement();
		Assert.Empty(SteamUserStats.Achievements);
		story.silasBrace = true;
		story.CheckAchievement();
		SteamAchievements.AudioAchievement();
		SteamAchievements.FinishGameAchievemnet();
		SteamAchievements.AccessGranted1Achievemnet();
		SteamAchievements.AccessGranted2Achievemnet();
		SteamAchievements.AccessGranted3Achievemnet();
		// The puzzle achievement comes first, then the five static calls in the order they were
		// made.
		Assert.Equal(new[] { "PUZZLE_MASTER", "IN_DEPTH_RESEARCH", "SECRET_KEEPER", "ACCESS_GRANTED_1", "ACCESS_GRANTED_2", "ACCESS_GRANTED_3" },
			SteamUserStats.Achievements);

		// ResetStats clears every achievement granted so far.
		new GameObject("Steam").AddComponent<SteamAchievements>().ResetStats();
		Assert.Empty(SteamUserStats.Achievements);
	}

	[Theory]
	[InlineData("french", 2)]
	[InlineData("russian", 5)]
	[InlineData("english", 0)]
	public void SaveGameMasterSetsTheLanguageFromSteams(string steamLanguage, int option)
	{
		MenuControl.instance = SettingsMenu();
		SteamUtils.SetSteamUILanguage(steamLanguage);
		Make<SaveGameMaster>("SaveGameMaster");
		Frames(5);
		// After five frames the language is still at option 0. By frame fifteen it has switched to
		// Steam's language.
		Assert.Equal(0, MenuControl.instance.languageDropdown.value);
		Frames(10);
		Assert.Equal(option, MenuControl.instance.languageDropdown.value);
		AssertNoErrors();
	}

	[Fact]
	public void SceneAdvanceLoadsSceneOneOnXboxOnly()
	{
		EngineHost.RegisterScene(1, "Station_1.00A", null);
		Make<SceneAdvance>("PC", s => s.isPC = true);
		Make<SceneAdvance>("Xbox", s => s.isXbox = true);
		// Only the Xbox instance loads scene 1, sometime between 2.9 s and 3.1 s. The count stays
		// at two afterwards, so the PC instance never loads it.
		Seconds(2.9f);
		Assert.Equal(1, SceneManager.sceneCount);
		Seconds(0.2f);
		Assert.Equal(2, SceneManager.sceneCount);
		Assert.Equal("Station_1.00A", SceneManager.GetSceneAt(1).name);
		Seconds(4f);
		Assert.Equal(2, SceneManager.sceneCount);
	}

	[Fact]
	public void ConsoleHelpersStayInertWithoutTheirManagers()
	{
		GameObject quit = new GameObject("Quit"), title = new GameObject("Title");
		Button load = new GameObject("Load").AddComponent<Button>();
		XboxUIHelper ui = Make<XboxUIHelper>("XboxUI", u =>
		{
			u.isTitle = true;
			u.quitButton = quit;
			u.title = title;
			u.loadButton = load;
		});
		Frames(1);
		ui.ActivateLoadButton();
		ui.AcceptInput();
		ui.AcceptInputTitle();
		// With no Xbox or PS4 manager present, the helper's calls must leave the quit button,
		// title and load button as they were.
		Assert.True(quit.activeSelf && title.activeSelf && load.interactable);
		Assert.Null(XBoxManager.instance);
		Assert.Null(PS4Mananger.instance);
		AssertNoErrors();
	}

	[Fact]
	public void WriteToScreenPS4KeepsTheLastTwentyLines()
	{
		RectTransform lines = new GameObject("Lines").AddComponent<RectTransform>();
		WriteToScreenPS4 screen = Make<WriteToScreenPS4>("Screen", w => Rigs.Set(w, "parent", lines));
		for (int i = 0; i < 22; i++)
		{
			screen.WriteString("line " + i);
			Frames(1);
		}
		Assert.Equal(20, lines.childCount);
		Assert.Equal("line 2", lines.GetChild(0).GetComponent<Text>().text);
		Assert.Equal(Color.red, lines.GetChild(19).GetComponent<Text>().color);
	}
}
