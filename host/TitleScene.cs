// Start program: the build list the game loads, and the title scene (build index 0) as its scene file would hold it —
// the game's own classes with the field values their code reads, the buttons wired to the handlers a click calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Station.Audio;
using Station.Audio.Filters;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class TitleScene
{
	/// <summary>The save file's name: the game saves under it (SaveButtonHelper), the title looks for it.</summary>
	public const string SaveFileName = "StationSaveData";

	/// <summary>Seconds after the title camera's Animator starts at which its intro clip calls CheckButtons.</summary>
	public const float CameraEventTime = 2f;

	static XmlDocument titleXml;
	static Text[] localized;

	/// <summary>The build list: only the title has contents; the rest are loaded empty. The game names two scenes
	/// ("IntroImages", "EndingImages"); the other names are the host's.</summary>
	public static void RegisterBuildList()
	{
		EngineHost.RegisterScene(0, "Title", Build);
		EngineHost.RegisterScene(1, "Empty", null);
		EngineHost.RegisterScene(2, "Station", null);
		EngineHost.RegisterScene(3, "StationPart2", null);
		EngineHost.RegisterScene(4, "IntroImages", null);
		EngineHost.RegisterScene(5, "EndingImages", null);
	}

	/// <summary>The title scene's objects; SceneManager runs this when build index 0 loads.</summary>
	public static void Build()
	{
		TextAsset titleAsset = Data("TitleLevel.xml");
		titleXml = new XmlDocument { XmlResolver = null };
		titleXml.LoadXml(titleAsset.text);
		localized = new Text[titleXml.GetElementsByTagName("TextBox").Count];
		TextAsset settingsAsset = Data("Settings.xml");

		// The title camera: its intro clip runs once TitleMenuButtons.Start enables the Animator, and ends by calling
		// CheckButtons on this object.
		GameObject cameraObject = new GameObject("TitleCamera") { tag = "MainCamera" };
		Camera camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<BeautifyEffect.Beautify>();
		Animator cameraAnimator = cameraObject.AddComponent<Animator>();
		cameraAnimator.enabled = false;
		ClipEvent intro = cameraObject.AddComponent<ClipEvent>();
		intro.message = "CheckButtons";
		intro.time = CameraEventTime;
		TitleMenuButtons title = cameraObject.AddComponent<TitleMenuButtons>();

		Animator moon = new GameObject("Moon").AddComponent<Animator>();
		moon.enabled = false;

		GameObject music = new GameObject("Music");
		AudioSource musicSource = music.AddComponent<AudioSource>();
		musicSource.clip = Clip("TitleMusic");
		musicSource.loop = true;
		// New Game fades the music out as the loading screen fades in (1 / SaveGameMaster.alphaSpeed).
		FadeFilter musicFade = music.AddComponent<FadeFilter>();
		musicFade.defaultTime = 0.5f;

		GameObject eventSystem = new GameObject("EventSystem");
		eventSystem.AddComponent<EventSystem>();
		StandaloneInputModule inputModule = eventSystem.AddComponent<StandaloneInputModule>();

		// The title menu.
		Transform canvas = Node("TitleCanvas", null).transform;
		canvas.gameObject.AddComponent<Canvas>();
		GameObject mainMenu = Node("MainMenu", canvas);
		Button continueButton = MakeButton("Continue", mainMenu.transform, 1, null);
		continueButton.gameObject.AddComponent<SaveButtonHelper>().loadButton = true;
		Button newGame = MakeButton("NewGame", mainMenu.transform, 0, title.AreYouSure);
		Button freeExplore = MakeButton("FreeExplore", mainMenu.transform, 8, null);
		freeExplore.gameObject.AddComponent<SaveButtonHelper>().freeExploreButton = true;
		Button settings = MakeButton("Settings", mainMenu.transform, 2, title.ActivateSettings);
		Button credits = MakeButton("Credits", mainMenu.transform, 3, title.LoadCredits);
		Button quit = MakeButton("Quit", mainMenu.transform, 4, title.Exit);

		GameObject areYouSure = Node("AreYouSure", canvas, false);
		Label("Question", areYouSure.transform, 5);
		MakeButton("Yes", areYouSure.transform, 6, title.Sure);
		MakeButton("No", areYouSure.transform, 7, title.NotSure);

		GameObject sun = Node("Sun", canvas);
		sun.AddComponent<Image>();
		GameObject brightness = Node("Brightness", canvas);
		GameObject scrollImage = Node("ScrollImage", canvas, false);
		scrollImage.AddComponent<Image>();
		GameObject exitImage = Node("ExitImage", canvas, false);
		Label("Prompt", exitImage.transform, 36);
		Scrollbar creditsScroll = Node("CreditsScroll", canvas).AddComponent<Scrollbar>();
		GameObject buildNumber = Node("BuildNumber", canvas);
		buildNumber.AddComponent<Text>();
		buildNumber.AddComponent<TextBuildNumber>();

		// The credits card: an AR card whose clip opens it (the Animator's "Open" bool), three pages inside.
		GameObject cardTrigger = new GameObject("CreditsCard");
		GameObject card = Node("Card", cardTrigger.transform);
		card.AddComponent<Animator>();
		card.AddComponent<CardClip>();
		card.transform.localScale = Vector3.zero;
		GameObject page1 = Node("Page1", card.transform);
		Label("Heading1", page1.transform, 31);
		Label("Heading2", page1.transform, 32);
		GameObject page2 = Node("Page2", card.transform, false);
		Label("Heading3", page2.transform, 33);
		Label("Heading4", page2.transform, 34);
		GameObject page3 = Node("Page3", card.transform, false);
		Label("Thanks", page3.transform, 35);
		MakeButton("Next", card.transform, 37, () => title.ChangePageNum(1));
		MakeButton("Previous", card.transform, 38, () => title.ChangePageNum(-1));
		ArTrigger creditsCard = cardTrigger.AddComponent<ArTrigger>();
		creditsCard.animatedObject = card;
		Set(creditsCard, "augmentedRealityOpenSound", new SoundCue(new[] { Clip("ArOpen") }));
		Set(creditsCard, "augmentedRealityCloseSound", new SoundCue(new[] { Clip("ArClose") }));

		// The settings pages, run by MenuControl as the title's options menu; the first page is the PC settings.
		Transform settingsCanvas = Node("SettingsCanvas", null).transform;
		settingsCanvas.gameObject.AddComponent<Canvas>();
		MenuControl menu = settingsCanvas.gameObject.AddComponent<MenuControl>();
		menu.isTitleMenu = true;
		menu.fileName = SaveFileName;
		menu.mainCamera = camera;
		menu.masterAudioMixer = new AudioMixer("MasterMixer");
		menu.MainMenu = mainMenu;
		menu.areYouSure = areYouSure;
		menu.quitButton = quit.gameObject;
		// The Settings button also opens the options page through MenuControl, which hides the main menu.
		settings.onClick.AddListener(menu.LoadOption);

		Transform options = (menu.OptionsMenu = Node("Options", settingsCanvas, false)).transform;
		MakeButton("Graphics", options, 10, menu.LoadVideo);
		MakeButton("Audio", options, 11, menu.LoadAudio);
		MakeButton("Gameplay", options, 12, menu.LoadGameCont);
		MakeButton("Controls", options, 13, menu.LoadControlLayout);
		Label("Language", options, 17);
		menu.languageDropdown = MakeDropdown("LanguageDropdown", options, "English", "Español", "Français", "Deutsch", "Italiano", "Русский", "Português");
		menu.languageDropdown.onValueChanged.AddListener(v => menu.GetLanguageSelected());
		MakeButton("Back", options, 14, menu.LoadMain);

		Transform video = (menu.VideoMenu = Node("Video", settingsCanvas, false)).transform;
		menu.GraphicsText = Row("Quality", video, 18, menu.GraphicsDown, menu.GraphicsUp);
		Label("Resolution", video, 19);
		menu.resolutionDropdown = MakeDropdown("ResolutionDropdown", video, "1920x1080", "1920x1200", "2560x1600", "2560x1440", "3440x1440", "2560x1080",
			"1680x1050", "1600x1200", "1600x900", "1440x900", "1280x1024", "1280x720", "1200x900", "1024x768");
		menu.resolutionDropdown.onValueChanged.AddListener(v => menu.GetScreenResolution());
		menu.FullScreenText = Row("DisplayMode", video, 20, menu.ScreenFullDown, menu.ScreenFullUp);
		menu.VsyncText = Row("VSync", video, 21, menu.VsyncDown, menu.VsyncUp);
		menu.CurrentMonitorText = Row("Monitor", video, 40, menu.MonitorDown, menu.MonitorUp);
		menu.restartText = Node("RestartNotice", video, false);
		MakeButton("Advanced", video, 41, menu.LoadAdvVideo);
		MakeButton("Apply", video, 15, menu.UpdateVideoSettings);
		MakeButton("Revert", video, 16, menu.RevertVideoSettings);
		MakeButton("Back", video, 42, menu.LoadOption);

		Transform advanced = (menu.AdvVidMenu = Node("AdvancedVideo", settingsCanvas, false)).transform;
		menu.AntiAText = Row("AntiAliasing", advanced, 22, menu.AntiADown, menu.AntiAUp);
		menu.SsaoText = Row("SSAO", advanced, 43, menu.SSAODown, menu.SSAOUp);
		menu.ssrText = Row("SSR", advanced, 44, menu.ToggleSSR, menu.ToggleSSR);
		menu.BloomText = Row("Bloom", advanced, 45, menu.BloomDown, menu.BloomUp);
		MakeButton("Back", advanced, 46, menu.LoadVideo);

		Transform audio = (menu.AudioMenu = Node("Audio", settingsCanvas, false)).transform;
		menu.MasterAudioText = SliderRow("MasterVolume", audio, 23, 0f, 1f, 1f, out menu.MasterAudioSlider);
		menu.EffectAudioText = SliderRow("EffectsVolume", audio, 24, 0f, 1f, 1f, out menu.EffectAudioSlider);
		menu.VoiceAudioText = SliderRow("VoiceVolume", audio, 25, 0f, 1f, 1f, out menu.VoiceAudioSlider);
		MakeButton("Back", audio, 47, menu.LoadOption);

		Transform gameplay = (menu.GameContMenu = Node("Gameplay", settingsCanvas, false)).transform;
		menu.SubtitleText = Row("Subtitles", gameplay, 26, menu.SubTitleDown, menu.SubTitleUp);
		menu.MouseSensitivityText = SliderRow("MouseSensitivity", gameplay, 27, 1f, 30f, 14f, out menu.MouseSensitivitySlider);
		menu.LookInversionText = Row("InvertLook", gameplay, 28, menu.InvertMouseYDown, menu.InvertMouseYUp);
		menu.BrightnessText = SliderRow("Brightness", gameplay, 29, 0.5f, 1.5f, 1f, out menu.BrightnessSlider);
		menu.FieldOfViewText = SliderRow("FieldOfView", gameplay, 30, 50f, 90f, 65f, out menu.FieldOfViewSlider);
		menu.HeadbobText = Row("HeadBob", gameplay, 48, menu.HeadbobDown, menu.HeadbobUp);
		menu.MouseSmoothText = Row("MouseSmoothing", gameplay, 49, menu.MouseSmoothDown, menu.MouseSmoothUp);
		MakeButton("Back", gameplay, 50, menu.LoadOption);

		Transform controls = (menu.controlLayoutMenu = Node("ControlLayout", settingsCanvas, false)).transform;
		menu.leftRightHanded = Row("Handedness", controls, 51, menu.LeftRightHand, menu.LeftRightHand);
		menu.keyboardMouse = Row("Layout", controls, -1, menu.ControlPics, menu.ControlPics);
		// The scene's Text holds what ControlPics writes while the keyboard layout shows: Settings.xml's item 22.
		XmlDocument settingsXml = new XmlDocument { XmlResolver = null };
		settingsXml.LoadXml(settingsAsset.text);
		menu.keyboardMouse.text = English(settingsXml, 22);
		menu.rightHandedControl = Node("RightHandedControls", controls);
		menu.leftHandedControl = Node("LeftHandedControls", controls, false);
		menu.keyboardMouseControl = Node("KeyboardMouseControls", controls);
		menu.controllerHolder = Node("ControllerControls", controls, false);
		MakeButton("Back", controls, 52, menu.LoadOption);

		GameObject applyScreen = menu.applyScreen = Node("ApplyScreen", settingsCanvas, false);
		Label("Question", applyScreen.transform, 39);
		MakeButton("Apply", applyScreen.transform, 53, () => { menu.UpdateVideoSettings(); applyScreen.SetActive(false); });
		MakeButton("Revert", applyScreen.transform, 54, () => { menu.RevertVideoSettings(); applyScreen.SetActive(false); });

		// The loading screen, kept across loads; SaveGameMaster fades it in and out.
		GameObject loading = Node("LoadingScreen", null);
		loading.AddComponent<Canvas>();
		loading.AddComponent<AudioListener>().enabled = false;
		loading.AddComponent<LoadingScreenSingleton>();
		Image loadingBackground = Node("Background", loading.transform).AddComponent<Image>();
		loadingBackground.color = new Color(0f, 0f, 0f, 0f);
		Text loadingText = Label("LoadingText", loading.transform, 9);
		loadingText.enabled = false;
		GameObject loadingFrame = Node("Frame", loading.transform, false);
		RectTransform loadingBar = (RectTransform)Node("Bar", loadingFrame.transform).transform;
		GameObject loadingAnimation = Node("Spinner", loading.transform, false);
		Image savingBackground = Node("SavingBackground", loading.transform).AddComponent<Image>();
		savingBackground.color = new Color(0f, 0f, 0f, 0f);
		Text savingText = Node("SavingText", loading.transform).AddComponent<Text>();
		savingText.color = new Color(1f, 1f, 1f, 0f);
		GameObject corruptionWindow = Node("CorruptionWindow", loading.transform, false);
		Button corruptionButton = MakeButton("CorruptionOk", corruptionWindow.transform, -1, null);

		SaveGameMaster saveGame = new GameObject("SaveGameMaster").AddComponent<SaveGameMaster>();
		saveGame.loadingScreen = loading;
		saveGame.loadingBackground = loadingBackground;
		saveGame.loadingText = loadingText;
		saveGame.savingBackground = savingBackground;
		saveGame.savingText = savingText;
		saveGame.alphaSpeed = 2f;
		saveGame.completedGameFile = "StationCompleted";
		saveGame.freeExploreSave = EngineHost.BytesAsset(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "Saves", "FreeExplore.bytes")));
		saveGame.loadingAnimation = loadingAnimation;
		saveGame.loadingBar = loadingBar;
		saveGame.loadingFrame = loadingFrame;
		saveGame.corruptionWindow = corruptionWindow;
		saveGame.corruptionButton = corruptionButton.gameObject;

		LocalizedTextBox localization = new GameObject("Localization").AddComponent<LocalizedTextBox>();
		localization.isTitleScreen = true;
		localization.numberOfLanguages = 7;
		localization.languageIndex = 1;
		localization.mainLevelAsset = Data("MainLevel.xml");
		localization.titleLevelAsset = titleAsset;
		localization.notesAsset = Data("Notes.xml");
		localization.subtitlesAsset = Data("Subtitles.xml");
		localization.objectivesAsset = Data("Objectives.xml");
		localization.settingsAsset = settingsAsset;
		localization.textBoxes1 = localized;

		ControllerUIHandler controllerUI = new GameObject("ControllerUI").AddComponent<ControllerUIHandler>();
		controllerUI.firstSelection = new[] { continueButton, newGame, freeExplore, settings, credits, quit };
		controllerUI.activeModule = inputModule;

		title.continueButton = continueButton;
		title.continueText = continueButton.GetComponentInChildren<Text>();
		title.freeExploreButton = freeExplore;
		title.roamText = freeExplore.GetComponentInChildren<Text>();
		title.fileName = SaveFileName;
		title.completedGameFileName = saveGame.completedGameFile;
		title.areYouSure = areYouSure;
		title.disableButtons = new[] { continueButton.gameObject, newGame.gameObject, freeExplore.gameObject, settings.gameObject, credits.gameObject, quit.gameObject };
		title.creditsPage1 = page1;
		title.creditsPage2 = page2;
		title.creditsPage3 = page3;
		title.creditsCard = creditsCard;
		title.mainMenu = mainMenu;
		title.sun = sun;
		title.brightnessUI = brightness;
		title.titleCam = cameraAnimator;
		title.escMenu = moon;
		title.quitButton = quit.gameObject;
		title.pcSettings = menu.OptionsMenu;
		title.scrollImage = scrollImage;
		title.exitImage = exitImage;
		title.disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		title.creditsScroll = creditsScroll;
		title.stepCount = 10;
		Set(title, "musicFade", musicFade);
	}

	/// <summary>The active button named name (its object's name or its label, spaces and case ignored), the topmost
	/// (last made) first; null if none is showing.</summary>
	public static Button FindButton(string name)
	{
		string key = Key(name);
		return Object.FindObjectsOfType<Button>().Reverse().FirstOrDefault(b => Showing(b) && Named(b, key));
	}

	/// <summary>The showing dropdown that has an option named name, and that option's index; null if none.</summary>
	public static Dropdown FindDropdown(string name, out int option)
	{
		string key = Key(name);
		option = -1;
		foreach (Dropdown dropdown in Object.FindObjectsOfType<Dropdown>().Where(Showing))
			if ((option = dropdown.options.FindIndex(o => Key(o.text) == key)) >= 0)
				return dropdown;
		return null;
	}

	/// <summary>The slider of the showing row named name (its object's name or its label); null if none.</summary>
	public static Slider FindSlider(string name)
	{
		string key = Key(name);
		return Object.FindObjectsOfType<Slider>().FirstOrDefault(s => Showing(s) && Named(s.transform.parent, key));
	}

	/// <summary>The texts that are showing: on active objects, enabled, not transparent, not on a closed card. A
	/// button's label that can't be clicked is marked "(disabled)".</summary>
	public static IEnumerable<string> VisibleTexts()
	{
		foreach (Text text in Object.FindObjectsOfType<Text>())
			if (Showing(text) && text.text.Length > 0 && text.color.a > 0f)
			{
				Button button = text.GetComponentInParent<Button>();
				yield return button != null && !button.interactable ? text.text + " (disabled)" : text.text;
			}
	}

	/// <summary>On an active object, enabled, and not on a closed card.</summary>
	static bool Showing(Behaviour behaviour) { return behaviour.isActiveAndEnabled && behaviour.transform.lossyScale != Vector3.zero; }

	/// <summary>Whether the object's name or a label below it reads key.</summary>
	static bool Named(Component component, string key)
	{
		return Key(component.name) == key || component.GetComponentsInChildren<Text>().Any(t => Key(t.text) == key);
	}

	static string Key(string s) { return s.Replace(" ", "").ToLowerInvariant(); }

	static TextAsset Data(string file)
	{
		return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "Localization", file)));
	}

	static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

	static GameObject Node(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>A Text with the English of the title XML's TextBox index (as the scene holds it), which
	/// LocalizedTextBox relocalizes; index -1: an empty Text.</summary>
	static Text Label(string name, Transform parent, int index)
	{
		Text text = Node(name, parent).AddComponent<Text>();
		if (index >= 0)
		{
			text.text = English(titleXml, index);
			localized[index] = text;
		}
		return text;
	}

	/// <summary>The English text of a localization XML's TextBox at position item.</summary>
	static string English(XmlDocument xml, int item)
	{
		return xml.GetElementsByTagName("TextBox").Item(item).ChildNodes[1 + 7 * 2].InnerText;
	}

	static Button MakeButton(string name, Transform parent, int labelIndex, UnityAction click)
	{
		GameObject go = Node(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		if (labelIndex >= 0)
			Label("Label", go.transform, labelIndex);
		if (click != null)
			button.onClick.AddListener(click);
		return button;
	}

	static Dropdown MakeDropdown(string name, Transform parent, params string[] options)
	{
		Dropdown dropdown = Node(name, parent).AddComponent<Dropdown>();
		dropdown.options = options.Select(o => new Dropdown.OptionData(o)).ToList();
		return dropdown;
	}

	/// <summary>A setting's row: its label, the Text showing its value, and "Name Down" / "Name Up" arrow buttons.</summary>
	static Text Row(string name, Transform page, int labelIndex, UnityAction down, UnityAction up)
	{
		Transform row = Node(name, page).transform;
		Label("Label", row, labelIndex);
		Text value = Node("Value", row).AddComponent<Text>();
		MakeButton(name + "Down", row, -1, down);
		MakeButton(name + "Up", row, -1, up);
		return value;
	}

	static Text SliderRow(string name, Transform page, int labelIndex, float min, float max, float value, out Slider slider)
	{
		Transform row = Node(name, page).transform;
		Label("Label", row, labelIndex);
		slider = Node("Slider", row).AddComponent<Slider>();
		slider.minValue = min;
		slider.maxValue = max;
		slider.value = value;
		return Node("Value", row).AddComponent<Text>();
	}

	/// <summary>Sets a private serialized field, as the inspector does.</summary>
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
