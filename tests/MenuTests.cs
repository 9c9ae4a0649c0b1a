/*
 * MenuRig assembles the main level's menu objects in scene order through EngineHost.Build calls,
 * for these tests and the other UI tests: the controller singletons, the Esc menu with its sliders
 * and dropdowns, the Tab menu and the objective log. Fill stands in for inspector wiring by giving
 * each empty UI or GameObject field a child object. MenuTests drives the Esc menu through button
 * presses, engine time and direct calls. It reads back static flags on MenuHold, Player,
 * SmoothZoom and NewCrouch, as well as Time.timeScale, AudioListener, the mixer and Screen. The
 * settings test then resets the host and GameStatics and builds the menu again to check what was
 * stored.
 */
using System;
using System.IO;
using System.Reflection;
using Station;
using Station.Interaction;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu objects of the main level, as its scene holds them (shared by the menu, map, objective, localization and controller tests).</summary>
static class MenuRig
{
	/// <summary>Gives every unset Text, Image, Slider and GameObject field of the script its own object below it, as the inspector does.</summary>
	public static void Fill(MonoBehaviour script)
	{
		// Only public instance fields are visited; a field of any other type, or one already
		// holding an object, is left alone, so references set before Fill are kept.
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			bool ui = f.FieldType == typeof(Text) || f.FieldType == typeof(Image) || f.FieldType == typeof(Slider);
			// The cast makes the null test use UnityEngine.Object equality, so a field whose
			// object was destroyed also counts as empty.
			if ((ui || f.FieldType == typeof(GameObject)) && f.GetValue(script) as UnityEngine.Object == null)
			{
				GameObject go = new GameObject(f.Name);
				go.transform.SetParent(script.transform, false);
				// UI fields get the component added to the new child, and GameObject fields get
				// the child itself, named after the field.
				f.SetValue(script, ui ? go.AddComponent(f.FieldType) : go);
			}
		}
	}

	/// <summary>
	/// The level's singletons: the pool of one-shot sources that sound cues play through, the event system,
	/// SaveGameMaster and SinglePuzzleEvent; then the controller handler.
	/// </summary>
	public static ControllerUIHandler Controller(Action<ControllerUIHandler> setup = null)
	{
		// The singletons are built in one Build call and the handler in a later one, so the
		// handler is created with them already present; setup runs inside that second call on the
		// new handler.
		EngineHost.Build(() =>
		{
			Rigs.OneShotPool(1);
			GameObject events = new GameObject("EventSystem");
			events.AddComponent<EventSystem>();
			events.AddComponent<StandaloneInputModule>();
			new GameObject("SaveGameMaster").AddComponent<SaveGameMaster>();
			new GameObject("Puzzles").AddComponent<SinglePuzzleEvent>();
		});
		ControllerUIHandler handler = null;
		EngineHost.Build(() =>
		{
			handler = new GameObject("ControllerUI").AddComponent<ControllerUIHandler>();
			setup?.Invoke(handler);
		});
		return handler;
	}

	/// <summary>
	/// The player with its zoom, the camera effects, and the Esc menu object holding MenuHold and MenuControl with every
	/// page, label and slider (the sliders with their ranges), after the localization and controller handler.
	/// </summary>
	public static MenuHold EscMenu(out MenuControl settings, Action<LocalizedTextBox> localize = null)
	{
		// Localization and the controller handler come first, then the player and camera effects,
		// then the menu, so each later Build has the objects of the earlier ones.
		Rigs.Localization(1, t => { t.isMainGame = true; localize?.Invoke(t); });
		Controller();
		Player player = Rigs.Player(Vector3.zero);
		Camera camera = Camera.main;
		EngineHost.Build(() =>
		{
			SmoothZoom zoom = player.gameObject.AddComponent<SmoothZoom>();
			zoom.mainCam = camera;
			zoom.smoothSpeed = zoom.zoomOutSpeed = 10f;
			camera.gameObject.AddComponent<ScreenSpaceReflection2>();
			camera.gameObject.AddComponent<CTAA_PC>();
			camera.gameObject.AddComponent<UnityStandardAssets.CinematicEffects.AntiAliasing>();
			camera.gameObject.AddComponent<SSAOPro>();
			camera.gameObject.AddComponent<BeautifyEffect.Beautify>();
		});
		MenuControl control = null;
		MenuHold hold = null;
		EngineHost.Build(() =>
		{
			GameObject menu = new GameObject("EscMenu");
			control = menu.AddComponent<MenuControl>();
			hold = menu.AddComponent<MenuHold>();
			// Fill gives each script its own page objects; the assignments below then point
			// control's page fields at hold's, so both scripts switch the same pages.
			Fill(control);
			Fill(hold);
			control.player = hold.player = player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
			hold.reticleControl = player;
			hold.escapeMenu = control;
			control.MainMenu = hold.Main;
			control.OptionsMenu = hold.Options;
			control.VideoMenu = hold.Video;
			control.AdvVidMenu = hold.Adv;
			control.GameContMenu = hold.Gameplay;
			control.controlLayoutMenu = hold.GameControl;
			control.AudioMenu = hold.Audio;
			control.areYouSure = hold.areYouSure;
			control.mainCamera = camera;
			// The settings test reads this mixer's Master_Main, Master_VO and Master_SFX floats.
			control.masterAudioMixer = new AudioMixer("Master");
			// The settings test writes a file of this name into dataPath to make the Load button
			// usable.
			control.fileName = "save.dat";
			control.resolutionDropdown = new GameObject("Resolution").AddComponent<Dropdown>();
			control.languageDropdown = new GameObject("Language").AddComponent<Dropdown>();
			// Seven languages in this order; the settings test selects index 1 and expects Spanish
			// labels.
			foreach (string option in new[] { "English", "Español", "Français", "Deutsch", "Italiano", "Русский", "Português" })
				control.languageDropdown.options.Add(new Dropdown.OptionData(option));
			control.resolutionDropdown.options.Add(new Dropdown.OptionData("1920x1080"));
			control.languageDropdown.onValueChanged.AddListener(_ => control.GetLanguageSelected());
			control.loadButton = new GameObject("Load").AddComponent<Button>();
			// The Load button's label, whose colour the settings test expects to be grey while no
			// save file exists.
			new GameObject("Label").AddComponent<Text>().transform.SetParent(control.loadButton.transform, false);
			// Ranges are set before values because a Slider clamps its value into [minValue,
			// maxValue]; with the default maximum of 1, a sensitivity of 14 would be stored as 1.
			control.MouseSensitivitySlider.maxValue = 100f;
			control.FieldOfViewSlider.minValue = 40f;
			control.FieldOfViewSlider.maxValue = 100f;
			control.BrightnessSlider.maxValue = 2f;
			control.MasterAudioSlider.value = control.VoiceAudioSlider.value = control.EffectAudioSlider.value = 1f;
			control.MouseSensitivitySlider.value = 14f;
			control.FieldOfViewSlider.value = 65f;
			control.BrightnessSlider.value = 1f;
		});
		settings = control;
		return hold;
	}
	/// <summary>A sound cue of one clip with that name.</summary>
	public static Station.Audio.SoundCue Cue(string clip)
	{
		// 4800 samples at 48000 Hz make a 0.1 s mono clip; the name is set so that Played can find
		// it.
		AudioClip audio = AudioClip.Create(clip, 4800, 1, 48000, false);
		audio.name = clip;
		return new Station.Audio.SoundCue(new[] { audio });
	}

	public static bool Played(string clip)
	{
		// Matches by clip name only, so any played clip with that name counts, whichever cue it
		// came from.
		return AudioSource.PlayedClips.Exists(c => c.name == clip);
	}

	/// <summary>
	/// The Tab menu: the placer under the camera holds the start and target markers and the world-space canvas (a trigger),
	/// with the menu panel below it; the PlayerMenu has its panels and labels, an audio-log list and six inventory slots.
	/// </summary>
	public static PlayerMenu TabMenu(Player player, int audioLogs)
	{
		Transform cam = Camera.main.transform;
		PlayerMenu menu = null;
		EngineHost.Build(() =>
		{
			// The placer hangs under the camera, so the start marker (0.3 ahead) and the target
			// marker (1.5 ahead) move with the view.
			GameObject placer = new GameObject("MenuPlacer");
			placer.transform.SetParent(cam, false);
			GameObject start = new GameObject("Start"), target = new GameObject("Target");
			start.transform.SetParent(placer.transform, false);
			start.transform.localPosition = new Vector3(0f, 0f, 0.3f);
			target.transform.SetParent(placer.transform, false);
			target.transform.localPosition = new Vector3(0f, 0f, 1.5f);
			GameObject canvas = new GameObject("Canvas");
			canvas.transform.SetParent(placer.transform, false);
			canvas.AddComponent<BoxCollider>().isTrigger = true;
			WorldSpaceCanvasHelper helper = canvas.AddComponent<WorldSpaceCanvasHelper>();
			helper.startPosition = start;
			helper.targetPosition = target;
			helper.speed = 5f;
			helper.warningMessage = new GameObject("Warning");
			helper.warningMessage.SetActive(false);
			GameObject panel = new GameObject("TabMenu");
			panel.transform.SetParent(canvas.transform, false);
			panel.SetActive(false);

			menu = new GameObject("PlayerMenu").AddComponent<PlayerMenu>();
			Fill(menu);
			helper.tabMenuObject = menu.TabMenu = panel;
			helper.tabMenu = menu;
			menu.moveCanvas = helper;
			menu.MenuPlacer = placer;
			menu.Cam = cam;
			menu.player = player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
			menu.menuAnim = panel.AddComponent<Animator>();
			menu.audioLogScroll = new GameObject("Logs").AddComponent<ScrollRect>();
			menu.gameObject.AddComponent<AudioSource>();
			Rigs.Set(menu, "as_TabMenu", menu.gameObject.AddComponent<Station.Audio.AudioSourceInfluencer>());
			Rigs.Set(menu, "sc_TabMenuOpen", Cue("TabOpen"));
			Rigs.Set(menu, "sc_TabMenuClose", Cue("TabClose"));
			// The four audio-log arrays share the audioLogs length, so index i refers to the same
			// log in each; every button gets a collider, an Image and a ButtonInteractive greyed
			// by disabledColor.
			menu.haveAudioLog = new bool[audioLogs];
			menu.audioLogTitles = new string[audioLogs];
			menu.audioLogTextBox = new Text[audioLogs];
			menu.audioLogButtons = new Station.Interaction.AR.ButtonInteractive[audioLogs];
			for (int i = 0; i < audioLogs; i++)
			{
				menu.audioLogTextBox[i] = new GameObject("LogTitle" + i).AddComponent<Text>();
				menu.audioLogTextBox[i].text = "Log " + i;
				GameObject button = new GameObject("LogButton" + i);
				button.AddComponent<BoxCollider>();
				button.AddComponent<Image>();
				menu.audioLogButtons[i] = button.AddComponent<Station.Interaction.AR.ButtonInteractive>();
				menu.audioLogButtons[i].disabledColor = Color.gray;
			}
			// Six inventory slots, each with an item image and an inspect image that start hidden.
			menu.haveItem = new bool[6];
			menu.inventoryItem = new Image[6];
			menu.InspectImages = new Image[6];
			for (int i = 0; i < 6; i++)
			{
				(menu.inventoryItem[i] = new GameObject("Item" + i).AddComponent<Image>()).enabled = false;
				(menu.InspectImages[i] = new GameObject("Inspect" + i).AddComponent<Image>()).enabled = false;
			}
		});
		return menu;
	}

	/// <summary>
	/// The objective log of six slots with its labels, banner animator and cues, the first objective already placed in
	/// slot 0 as the level starts.
	/// </summary>
	public static ObjectiveList Objectives(string first)
	{
		ObjectiveList list = null;
		EngineHost.Build(() =>
		{
			list = new GameObject("Objectives").AddComponent<ObjectiveList>();
			// Fill must run first: newItemText and gradient2 are GameObject fields that only exist
			// once Fill has made them, and the next two lines hide them.
			Fill(list);
			list.newItemText.SetActive(false);
			list.gradient2.SetActive(false);
			list.isObjectiveActive = new bool[6];
			list.isObjectiveCompleted = new bool[6];
			// Slot 0's data and its label both hold the first objective; the five other slots hold
			// empty strings rather than null.
			list.activeObjectiveText = new[] { first, "", "", "", "", "" };
			list.completedObjectiveText = new[] { "", "", "", "", "", "" };
			list.activeObjectives = new Text[6];
			list.completedObjectives = new Text[6];
			for (int i = 0; i < 6; i++)
			{
				list.activeObjectives[i] = new GameObject("Active" + i).AddComponent<Text>();
				list.completedObjectives[i] = new GameObject("Completed" + i).AddComponent<Text>();
			}
			list.activeObjectives[0].text = first;
			list.newObjectiveAnimation = list.gameObject.AddComponent<Animator>();
			list.activeObjectiveScroll = new GameObject("ActiveScroll").AddComponent<ScrollRect>();
			list.completeObjectiveScroll = new GameObject("CompletedScroll").AddComponent<ScrollRect>();
			Rigs.Set(list, "audioSource", list.gameObject.AddComponent<AudioSource>());
			Rigs.Set(list, "sc_newObjective", Cue("NewObjective"));
			Rigs.Set(list, "sc_completeObjective", Cue("CompletedObjective"));
			Rigs.Set(list, "delay_newObjective", 0.1f);
			Rigs.Set(list, "delay_completeObjective", 0.1f);
		});
		return list;
	}
}

public class MenuTests : SceneTest
{
	/// <summary>
	/// Walks one menu session: a refused open while zooming, opening, page navigation, a close
	/// blocked by an unapplied video change, and the final close.
	/// </summary>
	[Fact]
	public void EscapePausesTheGameAndClosingGivesThePlayerBack()
	{
		MenuHold hold = MenuRig.EscMenu(out MenuControl settings);
		Frames(2);

		// Not while the player zooms in.
		EngineHost.SetButton("RightClick", true);
		Frames(2);
		Press("EscapeMenu");
		Assert.False(MenuHold.MenuState);
		EngineHost.SetButton("RightClick", false);
		Seconds(1f);

		Press("EscapeMenu");
		Assert.True(MenuHold.MenuState);
		// Opening freezes time and takes movement, looking, interaction, zoom, crouch and the
		// reticle dot from the player.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Player.CanRotateCamera || Player.CanMoveCharacterPos || Player.canInteract || SmoothZoom.canZoom || NewCrouch.canCrouch);
		Assert.False(Player.dot.activeSelf);
		Assert.True(hold.Menu.activeSelf && hold.Main.activeSelf && !hold.Options.activeSelf && !hold.Audio.activeSelf);
		Assert.True(Cursor.visible);
		// The audio fades after opening: it is at about half volume after 1.5 s and paused after
		// 3.1 s in all.
		Seconds(1.5f);
		Assert.InRange(AudioListener.volume, 0.4f, 0.6f);
		Seconds(1.6f);
		Assert.True(AudioListener.pause);

		// Examine steps back a page: from a settings page to the options, then to the main page.
		settings.LoadOption();
		settings.LoadAudio();
		Press("RightClick");
		Assert.True(hold.Options.activeSelf && !hold.Audio.activeSelf);
		Press("RightClick");
		Assert.True(hold.Main.activeSelf && !hold.Options.activeSelf);

		// An unapplied video change keeps the menu open behind the apply screen.
		settings.GraphicsUp();
		Press("EscapeMenu");
		Assert.True(settings.applyScreen.activeSelf && MenuHold.MenuState);
		// UpdateVideoSettings commits the change, and only then does Escape close the menu.
		settings.UpdateVideoSettings();
		Press("EscapeMenu");
		Assert.False(MenuHold.MenuState || hold.Menu.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Player.CanRotateCamera && Player.CanMoveCharacterPos && Player.canInteract && NewCrouch.canCrouch);
		Assert.True(Player.dot.activeSelf);
		Assert.False(Cursor.visible);
		// After closing, MouseSensitivity and mouseSensVal hold the same value.
		Assert.Equal(settings.MouseSensitivity, settings.mouseSensVal);
		// Zoom and audio come back on a delay: 3.1 s after closing, zoom is allowed again, and
		// audio is unpaused at full volume.
		Seconds(3.1f);
		Assert.True(SmoothZoom.canZoom);
		Assert.False(AudioListener.pause);
		Assert.Equal(1f, AudioListener.volume);
		AssertNoErrors();
	}

	[Fact]
	public void SettingsApplyWhereTheyActAndComeBackOnTheNextStart()
	{
		MenuRig.EscMenu(out MenuControl settings);
		// Reads an exposed mixer float, giving NaN when the mixer has no parameter of that name.
		float Db(string name) { return settings.masterAudioMixer.GetFloat(name, out float db) ? db : float.NaN; }
		Camera camera = Camera.main;
		Frames(2);
		// A fresh start shows the Medium preset, under which ambient occlusion stays off.
		Assert.Equal("Medium", settings.GraphicsText.text);
		Assert.False(camera.GetComponent<SSAOPro>().enabled);
		Press("EscapeMenu");

		settings.MasterAudioSlider.value = 0.5f;
		settings.VoiceAudioSlider.value = 0.25f;
		settings.EffectAudioSlider.value = 0.75f;
		settings.MouseSensitivitySlider.value = 20f;
		settings.FieldOfViewSlider.value = 80f;
		settings.BrightnessSlider.value = 1.5f;
		settings.InvertMouseYUp();
		settings.SubTitleUp();
		settings.HeadbobUp();
		settings.ScreenFullUp();
		settings.ScreenResolutionUp();
		settings.GraphicsUp();
		settings.VsyncUp();
		settings.MonitorUp();
		Frames(1);
		// The three slider and decibel pairs fit dB = 80·value − 80: 0.5 gives −40, 0.25 gives −60
		// and 0.75 gives −20.
		Assert.Equal(new[] { -40f, -60f, -20f }, new[] { Db("Master_Main"), Db("Master_VO"), Db("Master_SFX") });
		var look = settings.player.m_MouseLook;
		// A sensitivity of 20 becomes 2 on both axes, with Y negated by the inversion toggle.
		Assert.Equal(new[] { 2f, -2f }, new[] { look.XSensitivity, look.YSensitivity });
		Assert.Equal(80f, camera.fieldOfView);
		// The zoomed field of view follows the new one: 52.8 is 0.66 of 80.
		Assert.Equal(52.8f, settings.player.GetComponent<SmoothZoom>().zoomed, 3);
		Assert.Equal(1.5f, camera.GetComponent<BeautifyEffect.Beautify>().brightness, 3);
		Assert.Equal(0.06f, camera.GetComponent<BeautifyEffect.Beautify>().bloomIntensity, 3);
		Assert.False(Station.Audio.Waveform.WaveformOptimized.voiceSubtitles || settings.player.useHeadBob);
		// One resolution step up from 1920x1080 gives 1920x1200, and the full-screen toggle makes
		// it windowed.
		Assert.Equal((1920, 1200, false), (Screen.width, Screen.height, Screen.fullScreen));
		// One display only: the second monitor falls back to the first, with the restart notice.
		Assert.True(settings.restartText.activeSelf);
		Assert.Equal(new[] { "High", "Every Frame", "On", "Off", "Off", "Windowed", "Monitor 1" }, new[] { settings.GraphicsText.text,
			settings.VsyncText.text, settings.LookInversionText.text, settings.SubtitleText.text, settings.HeadbobText.text,
			settings.FullScreenText.text, settings.CurrentMonitorText.text });

		// Video changes wait for Apply: the high preset turns on ambient occlusion and temporal anti-aliasing.
		Assert.True(settings.uncommitedChanges);
		settings.UpdateVideoSettings();
		// Only after this call do QualitySettings and the camera effects take the new preset:
		// quality level 2 and a vSync count of 1.
		Assert.Equal((2, 1), (QualitySettings.GetQualityLevel(), QualitySettings.vSyncCount));
		Assert.True(camera.GetComponent<SSAOPro>().enabled && camera.GetComponent<CTAA_PC>().CTAA_Enabled);
		Assert.False(camera.GetComponent<UnityStandardAssets.CinematicEffects.AntiAliasing>().enabled || camera.GetComponent<ScreenSpaceReflection2>().enabled);
		// A single video toggle makes the preset custom; the look inversion keeps its own label.
		settings.ToggleSSR();
		Assert.Equal(("On", "Custom", "On"), (settings.ssrText.text, settings.GraphicsText.text, settings.LookInversionText.text));
		settings.RevertVideoSettings();
		Assert.Equal("Off", settings.ssrText.text);
		Press("EscapeMenu");
		AssertNoErrors();

		// The next start reads them back (the stored sensitivity is reset to 1.4 once, on the first start that finds it).
		EngineHost.Reset();
		GameStatics.Restore();
		MenuRig.EscMenu(out settings);
		Frames(2);
		// With no save.dat, the Load button is off and its label grey; an empty file in dataPath
		// followed by UpdateLoadButton is enough to turn it on.
		Assert.False(settings.loadButton.interactable);
		Assert.Equal(Color.gray, settings.loadButton.GetComponentInChildren<Text>().color);
		File.WriteAllText(Path.Combine(dataPath, "save.dat"), "");
		settings.UpdateLoadButton();
		Assert.True(settings.loadButton.interactable);
		Assert.Equal(-40f, Db("Master_Main"));
		Assert.Equal((0.5f, 80f, 1.5f), (settings.MasterAudioSlider.value, Camera.main.fieldOfView, settings.BrightnessSlider.value));
		Assert.Equal(new[] { 1.4f, -1.4f }, new[] { settings.player.m_MouseLook.XSensitivity, settings.player.m_MouseLook.YSensitivity });
		// The toggle stored IsCustom at once, and the revert leaves it.
		Assert.Equal(new[] { "Custom", "Every Frame", "On", "Off", "Windowed" }, new[] { settings.GraphicsText.text,
			settings.VsyncText.text, settings.LookInversionText.text, settings.SubtitleText.text, settings.FullScreenText.text });
		Assert.Equal((1920, 1200), (Screen.width, Screen.height));
		// Index 1 is Español, so the preset and inversion labels switch to Spanish.
		settings.languageDropdown.value = 1;
		Assert.Equal(("Personalizada", "Activado"), (settings.GraphicsText.text, settings.LookInversionText.text));
		AssertNoErrors();
	}

	[Fact]
	public void ArrowsCycleThroughEveryChoiceAndBackWithItsLabel()
	{
		MenuRig.EscMenu(out MenuControl settings);
		Frames(2);

		// The resolution arrows wrap over all fourteen presets, back to 1920x1080.
		settings.ScreenResolutionDown();
		// 1024x768 is one step below 1920x1080, and 1920x1200 is one step above it.
		Assert.Equal((1024, 768), (Screen.width, Screen.height));
		settings.ScreenResolutionUp();
		Assert.Equal((1920, 1080), (Screen.width, Screen.height));
		settings.ScreenResolutionUp();
		Assert.Equal((1920, 1200), (Screen.width, Screen.height));

		// Anti-aliasing is on or off.
		settings.AAUp();
		Assert.Equal("Off", settings.AntiAText.text);
		settings.AAUp();
		Assert.Equal("On", settings.AntiAText.text);
		settings.AADown();
		Assert.Equal("Off", settings.AntiAText.text);
		settings.UpdateVideoSettings();
		Assert.True(Camera.main.GetComponent<UnityStandardAssets.CinematicEffects.AntiAliasing>().enabled);
		AssertNoErrors();
	}
}
