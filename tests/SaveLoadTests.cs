/*
 * Runs the game's save, load, new-game, free-explore and quit-to-title flows end to end by
 * clicking their menu buttons. The constructor builds the title scene's save master and menu, then
 * registers a builder per build index that the engine host runs whenever that scene loads. Scene
 * 2's builder replaces the `station` field, so after every load a test must read `station` again
 * rather than keep older references. Furnish and Piece fill each part's unset serialized fields
 * with child objects, which lets components wake without empty references. Each test clicks a
 * button, runs frames until loading or the overlay ends, then checks the rebuilt scene or the save
 * file read back through BinaryFormatter.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Station;
using Station.Audio;
using Station.Audio.Mixer;
using Station.Interaction;
using Station.Level.Lounge;
using Station.Level.Maintenence.Puzzles;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>
/// Saving and loading and the records each object keeps, through the save master's buttons, on the build
/// list the game ships: 0 title, 1, 2 station, "IntroImages", 3, "EndingImages".
/// </summary>
public class SaveLoadTests : SceneTest
{
	/// <summary>What the station scene holds, rebuilt at each load of build index 2.</summary>
	sealed class StationScene
	{
		/// <summary>
		/// Each load of scene 2 builds a fresh instance, so the fields of an older instance point
		/// at the earlier build's objects.
		/// </summary>
		public Player player;
		public SinglePuzzleEvent hub;
		public Pickupable[] items;
		public SwingPull drawer;
		public InteractiveDoor[] doors;
		public Keypad keypad;
		public ShakeTriggerNew shake;
		public AudioLogTransition log;
		public TurnOffLights lights;
		public TurbulenceObject debris;
		public LightSwitch lightSwitch;
		public Button save, load;
		/// <summary>
		/// freeRoamOn objects start inactive and freeRoamOff objects active, so the free-explore
		/// test can see both sets flip.
		/// </summary>
		public GameObject[] freeRoamOn, freeRoamOff;
	}

	/// <summary>
	/// Built once by the constructor; after a return to the title, which runs Master() again, the
	/// title test still expects this one instance to be the only save master.
	/// </summary>
	SaveGameMaster master;
	StationScene station;
	/// <summary>
	/// Persistent data path plus the same "StationSaveData" that the station's MenuControl gets as
	/// its file name, so Read opens the file the save button writes.
	/// </summary>
	readonly string savePath;

	public SaveLoadTests()
	{
		savePath = Path.Combine(Application.persistentDataPath, "StationSaveData");
		// The title scene is built at once, as if scene 0 were already open when each test starts.
		master = Master();
		Title();
		EngineHost.RegisterScene(0, "Title", () =>
		{
			Master();
			Title();
		});
		// Nothing is built for the loading scene; it only has to appear in the load order, as 1
		// before 0 when quitting to the title.
		EngineHost.RegisterScene(1, "Loading", null);
		EngineHost.RegisterScene(2, "Station", () => station = Station());
		// Build index -1 marks the two image scenes that the build list holds by name only; the
		// new-game test expects the order Station, IntroImages, StationLower.
		EngineHost.RegisterScene(-1, "IntroImages", () => new GameObject("IntroImages"));
		EngineHost.RegisterScene(3, "StationLower", () =>
		{
			// The lower deck scene holds only a code disabler with two inactive roots; the
			// new-game test expects both active afterwards and SceneDisabler.codeEnabled set.
			SceneDisabler disabler = new GameObject("CodeDisabler").AddComponent<SceneDisabler>();
			disabler.isCodeObjectDisabler = true;
			disabler.itemsToDisable = new[] { Inactive("LowerDeck"), Inactive("Hangar") };
		});
		EngineHost.RegisterScene(-1, "EndingImages", null);
	}

	// ---- Rigs ----

	/// <summary>The title scene's save master: its overlay lives under a loading screen that keeps itself across loads.</summary>
	static SaveGameMaster Master()
	{
		SaveGameMaster master = null;
		EngineHost.Build(() =>
		{
			GameObject screen = new GameObject("LoadingScreen");
			// The loading screen's listener starts disabled; after one frame the new-game test
			// expects it enabled, and disabled again once the station's player listener takes
			// over.
			screen.AddComponent<AudioListener>().enabled = false;
			screen.AddComponent<LoadingScreenSingleton>();
			master = new GameObject("SaveGameMaster").AddComponent<SaveGameMaster>();
			master.loadingScreen = screen;
			master.alphaSpeed = 4f;
			// The completion test looks for a file of this name under dataPath.
			master.completedGameFile = "StationComplete";
			// Furnish puts the master's UI pieces under the master itself; the loop then moves all
			// of them under the loading screen so they share its lifetime.
			Furnish(master);
			// ToArray copies the children first, because reparenting while walking a transform's
			// children would change the sequence being walked.
			foreach (Transform part in master.transform.Cast<Transform>().ToArray())
				part.SetParent(screen.transform, false);
			// Hidden at start, so the corruption test can see the load make it visible.
			master.corruptionWindow.SetActive(false);
			// All three overlay graphics start fully transparent; the save test sets its own
			// colour with alpha 0 and expects the red, green and blue to survive the fade.
			master.loadingBackground.color = master.savingBackground.color = master.savingText.color = new Color(0f, 0f, 0f, 0f);
		});
		return master;
	}

	/// <summary>The title scene's menu: its controller handler and event system.</summary>
	static void Title()
	{
		EngineHost.Build(() =>
		{
			GameObject menu = new GameObject("TitleMenu");
			menu.AddComponent<ControllerUIHandler>().isMouse = true;
			// Gives the scene a current EventSystem, whose selected object the corruption test
			// reads.
			menu.AddComponent<UnityEngine.EventSystems.EventSystem>();
		});
	}

	/// <summary>The station: the player, the story hub with the puzzles it reads, the room culling, the UI singletons the
	/// save reads, and two or one of each kind of saved object.</summary>
	static StationScene Station()
	{
		StationScene s = new StationScene();
		EngineHost.Build(() =>
		{
			// The player stands at (0, 1, 0), so any saved position other than that shows the load
			// moved it.
			s.player = Rigs.Player(new Vector3(0f, 1f, 0f));
			SinglePuzzleEvent hub = s.hub = new GameObject("SinglePuzzleEvent").AddComponent<SinglePuzzleEvent>();
			hub.player = s.player.gameObject;
			// The player root has no Camera, so this finds the head object, which sits above
			// UICamera in the hierarchy.
			hub.playerCamera = s.player.GetComponentInChildren<Camera>().gameObject;
			hub.toolrackPuzzle = Part<ToolRack>("ToolRack");
			hub.toolrackPuzzle.rivetSlot.AddComponent<Rigidbody>();
			hub.cranePuzzle = Part<WillCranePuzzle>("Crane");
			new GameObject("GammaBeam").transform.SetParent(hub.cranePuzzle.transform, false);
			hub.shadowTrigger = Part<AstronautShadow>("Shadow");
			hub.robot = Part<MaintenanceRobot>("Robot");
			// The magnet slot's renderer starts off; loading with magOnce false is expected to
			// turn it on.
			hub.robot.magSlot.AddComponent<MeshRenderer>().enabled = false;
			hub.tabMenu = Part<PlayerMenu>("TabMenu");
			// Twelve audio log buttons, each with a collider; loading haveAudioLog[2] is expected
			// to enable button 2's collider.
			hub.tabMenu.audioLogButtons = Enumerable.Range(0, 12).Select(i => Part<Station.Interaction.AR.ButtonInteractive>("Log" + i)).ToArray();
			foreach (Station.Interaction.AR.ButtonInteractive button in hub.tabMenu.audioLogButtons)
				button.gameObject.AddComponent<BoxCollider>();
			hub.objectives = Part<ObjectiveList>("Objectives");
			hub.gameMap = Part<MapLoad>("Map");
			hub.engine = Part<EngineeringPuzzle>("Engine");
			hub.combination = Part<EngineeringCombination>("Combination");
			hub.milaDeath = new GameObject("MilaDeath").AddComponent<MilaDeathSequence>();
			// The death sequence's collider starts disabled, and loading a save with scene2Enabled
			// is expected to enable it.
			hub.milaDeath.isSender = true;
			hub.milaDeath.secretDoor = hub.milaDeath.gameObject.AddComponent<Animation>();
			hub.milaDeath.gameObject.AddComponent<BoxCollider>().enabled = false;
			hub.astronautLounge = Part<AstronautAppear>("Astronaut");
			UniqueARCardFunction cards = hub.uniqueARCards = Part<UniqueARCardFunction>("ARCards");
			cards.bridgeTrigger = new GameObject("BridgeCard").AddComponent<ArTrigger>();
			cards.robotTrigger = new GameObject("RobotCard").AddComponent<ArTrigger>();
			cards.gravityChanger = new GameObject("HangarGravity").AddComponent<GravityVolume>();
			cards.hangarDoor = Door("HangarDoor", 22);
			cards.engineeringDoor = Door("EngineeringDoor", 23);
			// The robot and the hub share one UniqueARCardFunction, so both reach the same cards
			// and doors 22 and 23.
			hub.robot.card = cards;
			hub.entranceScanner = Part<EntranceScan>("Scanner");
			hub.tutorialTriggers = Part<LoungeTutorial>("Tutorial");
			hub.maintenanceHologram = Part<ScaleUp>("Hologram");
			hub.planetPlacer = Part<PlanetPosition>("Planet");
			hub.planetPlacer.lightSource.AddComponent<Light>();
			hub.planetPlacer.earthGround.AddComponent<MeshRenderer>();
			hub.colBuddy = Part<CollisionBuddy>("Buddy");
			// Furnish runs after the hand-set fields and fills only unset ones, so the assignments
			// above are kept and the remaining fields get pieces that later lines such as the end
			// position setting reach.
			Furnish(hub);
			FreeExploreHelper freeExplore = new GameObject("FreeExplore").AddComponent<FreeExploreHelper>();
			freeExplore.enableObjects = s.freeRoamOn = new[] { Inactive("SecretPassage"), Inactive("FinalLog") };
			freeExplore.disableObjects = s.freeRoamOff = new[] { new GameObject("EscapePod"), new GameObject("Credits") };
			// Both arrays are replaced by two empty slots each.
			hub.enableObjects = new GameObject[2];
			hub.disableObjects = new GameObject[2];

			// Save ids 5 and 6; the save tests expect exactly these as pickupable keys.
			s.items = new[] { Item("Wrench", 5), Item("Canister", 6) };
			s.drawer = Part<SwingPull>("Drawer");
			s.drawer.saveID = 10;
			// Door ids 20 and 21; with only the lounge door unlocked, the saved lock states come
			// back as false and true.
			s.doors = new[] { Door("LoungeDoor", 20), Door("BridgeDoor", 21) };
			hub.unlockDoors = s.doors;
			hub.milaDeath.lockDoor = s.doors[0];
			hub.milaDeath.bridgeDoor = s.doors[1];
			// The death-scene test expects a load after scene2Enabled to place the player here.
			hub.playerEndPosition.transform.position = new Vector3(-5f, 1f, 8f);
			s.keypad = Part<Keypad>("Keypad");
			s.keypad.saveID = 30;
			s.shake = Part<ShakeTriggerNew>("Quake");
			// Each saved kind gets its own id (10, 30, 40, 50, 60, 70, 80), which the save test
			// checks are the only key in that kind's list.
			s.shake.isStaticSender = true;
			s.shake.saveID = 40;
			s.log = Part<AudioLogTransition>("AudioLog");
			s.log.saveID = 50;
			// The log is marked as a scene log with a collider and a Waveform child; a load with
			// isDestroyed set is expected to leave it inactive.
			s.log.gameObject.AddComponent<AudioLogSphere>().isSceneLog = true;
			s.log.gameObject.AddComponent<SphereCollider>();
			new GameObject("Waveform").transform.SetParent(s.log.transform, false);
			s.lights = Part<TurnOffLights>("LoungeLights");
			s.lights.isStaticSender = true;
			s.lights.saveID = 60;
			hub.milaDeath.turnLightsOut = s.lights;
			s.debris = new GameObject("Debris").AddComponent<TurbulenceObject>();
			s.debris.saveID = 70;
			hub.inventoryObjects = s.items;
			hub.keypadPuzzles = new[] { s.keypad };
			hub.audioLogs = new[] { s.log };
			s.lightSwitch = new GameObject("Breaker").AddComponent<LightSwitch>();
			// A renderer piece named Glow is made under the switch and its GameObject becomes the
			// only glowing object; Furnish runs after, so this array stays as set.
			s.lightSwitch.glowingObjects = new[] { ((Renderer)Piece(s.lightSwitch, "Glow", typeof(Renderer))).gameObject };
			Furnish(s.lightSwitch);
			s.lightSwitch.gameObject.AddComponent<Image>();
			s.lightSwitch.saveID = 80;
			hub.lightSwitches = new[] { s.lightSwitch.gameObject };

			// Master and helper cullers; the tests read SceneCulling's static flags such as
			// cullLounge and cullEscapePod after loads.
			new GameObject("CullingMaster").AddComponent<SceneCulling>().isMasterSceneCuller = true;
			new GameObject("CullingHelper").AddComponent<SceneCulling>().isHelperCuller = true;
			AudioController audio = new GameObject("Audio").AddComponent<AudioController>();
			// The mixer and four ambience clips are set by reflection; the round-trip test adds
			// zone 2 and expects track 2 to be playing after the load.
			Rigs.Set(audio.TheMixer, "mixer", new UnityEngine.Audio.AudioMixer("Master"));
			Rigs.Set(audio.Ambience, "zoneTracks", Enumerable.Range(0, 4).Select(i => AudioClip.Create("Ambience" + i, 44100, 1, 44100, false)).ToArray());
			// Localization in language 1, with the six shipped XML files.
			Rigs.Localization();
			new GameObject("UIHandler").AddComponent<ControllerUIHandler>().isMouse = true;
			// The pause menu's own start is the menus' job; here the save reads its instance, file name and load button.
			MenuControl menu = new GameObject("Menu").AddComponent<MenuControl>();
			// Must match the file name inside savePath.
			menu.fileName = "StationSaveData";
			// Disabled so its own start never runs; its instance is set by hand below instead.
			menu.enabled = false;
			MenuControl.instance = menu;
			// The save button is handed to the hub and the load button to the pause menu; each
			// carries a SaveButtonHelper flag for its action.
			s.save = MenuButton("SaveButton", h => h.saveButton = true);
			s.load = MenuButton("LoadButton", h => h.loadButton = true);
			hub.saveButton = s.save;
			menu.loadButton = s.load;
		});
		return s;
	}

	/// <summary>
	/// A furnished pickupable with a Rigidbody and a save id.
	/// </summary>
	static Pickupable Item(string name, int saveID)
	{
		Pickupable item = Part<Pickupable>(name);
		item.gameObject.AddComponent<Rigidbody>();
		item.saveID = saveID;
		return item;
	}

	/// <summary>
	/// A furnished door with an Animator, muted, with a save id.
	/// </summary>
	static InteractiveDoor Door(string name, int saveID)
	{
		InteractiveDoor door = Part<InteractiveDoor>(name);
		door.gameObject.AddComponent<Animator>();
		door.muteDoorSounds = true;
		door.saveID = saveID;
		return door;
	}

	/// <summary>
	/// The flag callback marks which action the helper's button takes, such as newButton or
	/// titleButton; the Text child is the label a menu button has.
	/// </summary>
	static Button MenuButton(string name, Action<SaveButtonHelper> flag)
	{
		GameObject go = new GameObject(name);
		new GameObject("Text").AddComponent<Text>().transform.SetParent(go.transform, false);
		Button button = go.AddComponent<Button>();
		flag(go.AddComponent<SaveButtonHelper>());
		return button;
	}

	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Adds T to a new object of that name and furnishes its fields.
	/// </summary>
	static T Part<T>(string name) where T : Component
	{
		return Furnish(new GameObject(name).AddComponent<T>());
	}

	/// <summary>Gives every unset engine-object field of the part (GameObject, Image, Animator...) an object of its own
	/// under it, and every empty array of them or of plain values 12 entries, as the scene's inspector holds them.</summary>
	static T Furnish<T>(T part) where T : Component
	{
		// Walks from the part's own type up to, but not including, MonoBehaviour; DeclaredOnly
		// makes each level list only its own fields, so no field is visited twice.
		for (Type t = part.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				// Only GameObject or a Component type from the same assembly as GameObject counts,
				// so fields typed with the game's own scripts are left unset.
				bool engineObject = type.Assembly == typeof(GameObject).Assembly && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type));
				// Skips fields the inspector would not show (not public and not [SerializeField]),
				// and any field that is neither an engine object nor an array of primitives or
				// strings; a lone int or string is never touched.
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !(engineObject || f.FieldType.IsArray && (type.IsPrimitive || type == typeof(string))))
					continue;
				if (!f.FieldType.IsArray)
				{
					// The UnityEngine.Object conversion treats a null reference and a destroyed
					// object alike as unset.
					if (engineObject && !(f.GetValue(part) as UnityEngine.Object))
						f.SetValue(part, Piece(part, f.Name, type));
				}
				else if (((Array)f.GetValue(part)).Length == 0)
				{
					Array items = Array.CreateInstance(type, 12);
					for (int i = 0; i < 12; i++)
						items.SetValue(engineObject ? Piece(part, f.Name + i, type) : type == typeof(string) ? "" : null, i);
					f.SetValue(part, items);
				}
			}
		return part;
	}

	/// <summary>
	/// Makes a child of the owner with the field's name and returns the object, its transform or a
	/// component of the asked type.
	/// </summary>
	static object Piece(Component owner, string name, Type type)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(owner.transform, false);
		if (type == typeof(GameObject))
			return go;
		if (type == typeof(Transform))
			return go.transform;
		// A Button gets a Text child, as MenuButton gives one.
		if (type == typeof(Button))
			new GameObject("Text").AddComponent<Text>().transform.SetParent(go.transform, false);
		// Renderer is abstract, so a MeshRenderer with its own Standard material stands in;
		// Collider is abstract too and becomes a BoxCollider below.
		if (type == typeof(Renderer) || type == typeof(MeshRenderer))
		{
			MeshRenderer renderer = go.AddComponent<MeshRenderer>();
			renderer.sharedMaterial = new Material(Shader.Find("Standard"));
			return renderer;
		}
		return go.AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
	}

	/// <summary>Clicks a title-menu button (made with its SaveButtonHelper flag) and waits until the loading is over.</summary>
	void ClickTitleButton(Action<SaveButtonHelper> flag)
	{
		Button button = null;
		// The button is built inside Build and gets one frame to start before it is clicked.
		EngineHost.Build(() => button = MenuButton("TitleButton", flag));
		Frames(1);
		button.onClick.Invoke();
		RunUntil(() => !master.isLoading, 20f);
	}

	void NewGame()
	{
		ClickTitleButton(h => h.newButton = true);
	}

	static void RunUntil(Func<bool> done, float seconds)
	{
		// 60 frames are allowed per second of budget, so 20 seconds means up to 1200 frames; the
		// check runs before each frame, so nothing runs when the condition already holds.
		for (int i = 0; i < seconds * 60 && !done(); i++)
			EngineHost.RunFrame();
		// On timeout the message carries up to three logged engine errors.
		Assert.True(done(), "timed out\n" + string.Join("\n", EngineHost.Errors.Take(3)));
	}

	/// <summary>Clicks the station's save button and waits until the overlay is gone.</summary>
	void Save()
	{
		station.save.onClick.Invoke();
		// Saving is over once the overlay object is inactive again.
		RunUntil(() => !master.loadingScreen.activeSelf, 10f);
	}

	/// <summary>Clicks the station's load button and waits until the loading screen has faded.</summary>
	void Load()
	{
		station.load.onClick.Invoke();
		RunUntil(() => !master.isLoading, 20f);
	}

	static AllSavedInfo Read(string path)
	{
		// The save file is one BinaryFormatter-serialized AllSavedInfo.
		using (FileStream file = File.OpenRead(path))
			return (AllSavedInfo)new BinaryFormatter().Deserialize(file);
	}

	// ---- Tests ----

	[Fact]
	public void SaveButton_WritesEveryRecordToTheSaveFileUnderTheSavingOverlay()
	{
		NewGame();
		station.player.transform.position = new Vector3(4f, 1f, -2f);
		station.items[0].transform.position = new Vector3(1f, 0.5f, 2f);
		station.doors[0].Locked = false;
		station.keypad.unlocked = true;
		// Alpha 0 with a visible colour: the asserts compare only red, green and blue, since alpha
		// is what fades.
		master.savingText.color = new Color(0.9f, 0.6f, 0.2f, 0f);

		station.save.onClick.Invoke();
		Assert.Equal("Saving...", master.savingText.text);
		Assert.Equal(new Color(0.9f, 0.6f, 0.2f), new Color(master.savingText.color.r, master.savingText.color.g, master.savingText.color.b));
		// After one frame, a second click finds the overlay up and the player's controller
		// disabled.
		Frames(1);
		station.save.onClick.Invoke();
		Assert.True(master.loadingScreen.activeSelf);
		Assert.True(station.player.GetComponent<FirstPersonController>().disableFunction);
		RunUntil(() => !master.loadingScreen.activeSelf, 10f);

		Assert.Equal("Game Saved", master.savingText.text);
		Assert.Equal(new Color(0.9f, 0.6f, 0.2f), new Color(master.savingText.color.r, master.savingText.color.g, master.savingText.color.b));
		Assert.False(station.player.GetComponent<FirstPersonController>().disableFunction);
		Assert.True(station.load.interactable);
		AllSavedInfo saved = Read(savePath);
		// 626 is the marker every save writes; the corruption test writes a different value and
		// expects 626 again after the next save.
		Assert.Equal(626, saved.savedSinglePuzzleEvent.saveCorruptionCheck);
		Assert.Equal(4f, saved.savedSinglePuzzleEvent.positionX);
		// Sorted, because the key order in the file is not checked.
		Assert.Equal(new[] { 5, 6 }, saved.savedPickupableKeys.OrderBy(k => k));
		Assert.Equal(1f, saved.savedPickupable[saved.savedPickupableKeys.IndexOf(5)].positionX, 3);
		Assert.Equal(new[] { false, true }, new[] { 20, 21 }.Select(k => saved.savedInteractiveDoor[saved.savedInteractiveDoorKeys.IndexOf(k)].isLocked));
		Assert.True(saved.savedKeypad[saved.savedKeypadKeys.IndexOf(30)].isLocked);
		// Single throws unless each key list holds exactly one distinct id, so each kind saved
		// only its own part.
		Assert.Equal(new[] { 10, 30, 40, 50, 60, 70, 80 }, new[] { saved.savedSwingPullKeys, saved.savedKeypadKeys, saved.savedShakeTriggerNewKeys,
			saved.savedAudioLogTransitionKeys, saved.savedTurnOffLightsKeys, saved.savedTurbulenceObjectKeys, saved.savedLightSwitchKeys }.Select(k => k.Distinct().Single()));
		AssertNoErrors();
	}

	[Fact]
	public void LoadButton_RebuildsTheStationAndPutsThePlayerBack()
	{
		NewGame();
		station.player.transform.position = new Vector3(4f, 1f, -2f);
		station.player.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		station.hub.playerCamera.transform.localEulerAngles = new Vector3(30f, 0f, 0f);
		Save();
		// Kept to prove the load built a new scene rather than reusing this one.
		StationScene before = station;
		// The player is moved away so the restored position can only come from the file.
		station.player.transform.position = Vector3.zero;

		int loads = 0;
		SceneManager.sceneLoaded += (scene, mode) => loads++;
		station.load.onClick.Invoke();
		Frames(1);
		Assert.True(master.loadingScreen.activeSelf);
		station.load.onClick.Invoke();
		RunUntil(() => !master.isLoading, 20f);

		Assert.NotSame(before, station);
		// Two sceneLoaded events, with build index 3 among the scenes loaded.
		Assert.Equal(2, loads);
		Assert.True(SceneManager.GetSceneByBuildIndex(3).isLoaded);
		Assert.False(master.loadingScreen.activeSelf);
		Assert.Equal(new Vector3(4f, 1f, -2f), station.player.transform.position);
		Assert.Equal(90f, station.player.transform.eulerAngles.y, 2);
		Assert.Equal(30f, station.hub.playerCamera.transform.localEulerAngles.x, 2);
		Assert.False(station.player.GetComponent<FirstPersonController>().disableFunction);
		AssertNoErrors();
	}

	[Fact]
	public void SaveThenLoad_GivesBackEveryRecordAndTheStoryState()
	{
		NewGame();
		StationScene s = station;
		s.items[0].transform.position = new Vector3(1f, 0.5f, 2f);
		s.items[0].transform.eulerAngles = new Vector3(0f, 45f, 0f);
		// Item 1 is placed in a crate: crateNum 1, parented to otherCrates[0], with a local offset
		// that the load must restore under the same parent.
		s.items[1].crateNum = 1;
		s.items[1].transform.SetParent(s.hub.otherCrates[0].transform, false);
		s.items[1].transform.localPosition = new Vector3(0f, 0.2f, 0f);
		s.drawer.focalObject.transform.localPosition = new Vector3(0f, 0f, 0.3f);
		s.drawer.pulled = 0.3f;
		s.doors[0].Locked = false;
		s.keypad.unlocked = true;
		s.shake.alreadyFired = s.shake.flicker = true;
		s.log.isDestroyed = true;
		s.lights.firstTime = true;
		s.lights.canLight = false;
		s.debris.transform.localPosition = new Vector3(2f, 0f, 1f);
		s.lightSwitch.isOff = true;
		s.lightSwitch.transform.position = new Vector3(3f, 1f, 0f);
		s.hub.robotArmActivated = s.hub.upperHallTriggered = s.hub.aidenLocker = true;
		s.hub.toolrackPuzzle.haveRivet = true;
		s.hub.robot.magOnce = false;
		s.hub.tabMenu.haveAudioLog[2] = true;
		s.hub.objectives.isObjectiveActive[1] = true;
		s.hub.objectives.activeObjectiveText[1] = "Find the crew";
		s.hub.gameMap.allImages[5].SetActive(true);
		// Statics are set before saving and flipped after (setAct3 stays false), so the asserts
		// see values that only the load could have put back.
		ObjectiveList.isCrew = RoomNames.namedLounge = true;
		SceneCulling.cullLounge = PlanetPosition.setAct3 = false;
		AudioController.TheAudioController.Ambience.AddZone(new SoundZoneProperties(SoundType.Ambience, 2, 1f, 1f));
		Save();
		ObjectiveList.isCrew = RoomNames.namedLounge = false;
		SceneCulling.cullLounge = true;

		Load();

		s = station;
		Assert.Equal(new Vector3(1f, 0.5f, 2f), s.items[0].transform.position);
		Assert.Equal(45f, s.items[0].transform.eulerAngles.y, 3);
		Assert.Same(s.hub.otherCrates[0].transform, s.items[1].transform.parent);
		Assert.Equal(new Vector3(0f, 0.2f, 0f), s.items[1].transform.localPosition);
		Assert.Equal(new Vector3(0f, 0f, 0.3f), s.drawer.focalObject.transform.localPosition);
		Assert.Equal(0.3f, s.drawer.pulled);
		Assert.Equal(new[] { false, true }, s.doors.Select(d => d.Locked));
		// A solved keypad loads as its completedPuzzle object shown and the keypad itself hidden.
		Assert.True(s.keypad.unlocked && s.keypad.completedPuzzle.activeSelf && !s.keypad.gameObject.activeSelf);
		Assert.True(s.shake.alreadyFired && s.shake.flicker);
		Assert.False(s.log.gameObject.activeSelf);
		Assert.True(s.lights.firstTime);
		Assert.False(s.lights.canLight);
		Assert.Equal(new Vector3(2f, 0f, 1f), s.debris.transform.localPosition);
		Assert.True(s.lightSwitch.isOff && s.lightSwitch.canTurnOn && s.lightSwitch.offGradient.activeSelf);
		Assert.Equal(new Vector3(3f, 1f, 0f), s.lightSwitch.transform.position);
		Assert.False(s.hub.robotArmTrigger.activeSelf || s.hub.upperHallVolume.activeSelf);
		Assert.True(s.hub.aidenLocker);
		Assert.Equal(s.hub.toolrackPuzzle.rivetStop.position, s.hub.toolrackPuzzle.rivetSlot.transform.position);
		Assert.True(s.hub.robot.magSlot.GetComponent<MeshRenderer>().enabled);
		Assert.True(s.hub.tabMenu.audioLogButtons[2].GetComponent<BoxCollider>().enabled);
		Assert.Equal("Find the crew", s.hub.objectives.activeObjectives[1].text);
		Assert.True(s.hub.gameMap.allImages[5].activeSelf);
		Assert.True(ObjectiveList.isCrew && RoomNames.namedLounge);
		Assert.False(SceneCulling.cullLounge || PlanetPosition.setAct3);
		Assert.Equal(2, AudioController.TheAudioController.Ambience.CurrentlyPlayingTrack);
		AssertNoErrors();
	}

	[Fact]
	public void NewGameButton_LoadsTheStationTheIntroAndTheLowerDeck()
	{
		var loaded = new System.Collections.Generic.List<string>();
		SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
		// One frame lets the loading screen start, which is when its listener turns on.
		Frames(1);
		Assert.True(master.loadingScreen.GetComponent<AudioListener>().enabled);

		NewGame();

		Assert.Equal(new[] { "Station", "IntroImages", "StationLower" }, loaded);
		Assert.True(SceneDisabler.codeEnabled);
		Assert.True(GameObject.Find("LowerDeck").activeSelf && GameObject.Find("Hangar").activeSelf);
		Assert.False(master.loadingScreen.activeSelf || master.isNewGame || SaveGameMaster.loadingSavedGame);
		Assert.Equal(0f, master.loadingBackground.color.a);
		Assert.False(master.loadingScreen.GetComponent<AudioListener>().enabled);
		Assert.True(station.player.GetComponentInChildren<AudioListener>().enabled);
		float ambience;
		Assert.True(MasterMixer.theAudioMixer.GetFloat("Ambience", out ambience));
		// The ambience level the mixer holds after a new game.
		Assert.Equal(-3.51f, ambience);
		AssertNoErrors();
	}

	[Fact]
	public void TitleButton_GoesThroughScene1BackToTheTitle()
	{
		NewGame();
		var loaded = new System.Collections.Generic.List<int>();
		SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.buildIndex);
		Button title = null;
		EngineHost.Build(() => title = MenuButton("QuitToTitle", h => h.titleButton = true));
		Frames(1);

		title.onClick.Invoke();
		RunUntil(() => !master.isLoading, 20f);

		// One more frame after loading ends, before the title scene is inspected.
		Frames(1);

		Assert.Equal(new[] { 1, 0 }, loaded);
		Assert.NotNull(GameObject.Find("TitleMenu"));
		Assert.Null(GameObject.Find("SinglePuzzleEvent"));
		Assert.False(master.isMainMenu);
		// Assert.Single fails if the title builder's second master or loading screen survived
		// beside the first.
		Assert.Same(master, Assert.Single(UnityEngine.Object.FindObjectsOfType<SaveGameMaster>()));
		Assert.Same(master.loadingScreen, Assert.Single(UnityEngine.Object.FindObjectsOfType<LoadingScreenSingleton>()).gameObject);
		AssertNoErrors();
	}

	[Fact]
	public void LoadButton_WithAWrongMarker_ShowsTheCorruptionWindowAndLaterSavesStillWrite()
	{
		// The shipped free-explore save is copied with a marker other than 626 and written as the
		// player's save file.
		AllSavedInfo info = (AllSavedInfo)new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(FreeExploreSave)));
		info.savedSinglePuzzleEvent.saveCorruptionCheck = 1001;
		using (FileStream file = File.Create(savePath))
			new BinaryFormatter().Serialize(file, info);

		ClickTitleButton(h => h.loadButton = true);
		Frames(2);

		Assert.True(master.corruptionWindow.activeSelf);
		Assert.True(master.isMainMenu);
		Assert.False(SceneManager.GetSceneByBuildIndex(2).isLoaded);
		Assert.Same(master.corruptionButton, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

		// The title's buttons call IsLoad before their own action.
		ClickTitleButton(h => { h.newButton = true; h.GetComponent<Button>().onClick.AddListener(h.IsLoad); });
		Save();
		// A save made after the corruption window still writes the usual marker.
		Assert.Equal(626, Read(savePath).savedSinglePuzzleEvent.saveCorruptionCheck);
		AssertNoErrors();
	}

	static string FreeExploreSave { get { return Path.Combine(AppContext.BaseDirectory, "data", "Saves", "FreeExplore.bytes"); } }

	[Fact]
	public void FreeExploreButton_LoadsTheShippedSaveAndOpensTheStation()
	{
		// The free-explore load reads the shipped bytes from this asset; the last assert expects
		// nothing written at savePath.
		master.freeExploreSave = EngineHost.BytesAsset(File.ReadAllBytes(FreeExploreSave));

		ClickTitleButton(h => h.freeExploreButton = true);
		Frames(2);

		Assert.True(station.hub.freeRoam);
		Assert.False(master.isFreeExplore);
		Assert.True(station.freeRoamOn.All(o => o.activeSelf));
		Assert.DoesNotContain(station.freeRoamOff, o => o.activeSelf);
		Assert.DoesNotContain(station.doors, d => d.Locked);
		Assert.False(station.save.interactable);
		Assert.True(station.hub.secretDoor.enabled);
		Assert.False(File.Exists(savePath));
		AssertNoErrors();
	}

	[Fact]
	public void GameComplete_WritesTheEmptyCompletionFile()
	{
		// The completion file is written under dataPath with the master's completedGameFile name
		// and zero length.
		StationExplosion explosion = Make<StationExplosion>("StationExplosion");
		Frames(1);

		explosion.GameComplete();

		Assert.Equal(0, new FileInfo(Path.Combine(dataPath, "StationComplete")).Length);
	}

	[Fact]
	public void SaveAfterLoad_KeepsTheTakenItemTheSolvedKeypadAndThePlayedLogHidden()
	{
		NewGame();
		// The taken item, the solved keypad and the played log must stay hidden through two
		// save-and-load rounds, as a second save reads state that a load restored.
		station.items[1].DestroyThis();
		station.keypad.unlocked = true;
		station.log.isDestroyed = true;
		Save();
		Load();
		Assert.False(station.items[1].gameObject.activeSelf || station.keypad.gameObject.activeSelf || station.log.gameObject.activeSelf);

		Save();
		Load();

		Assert.False(station.items[1].gameObject.activeSelf || station.keypad.gameObject.activeSelf || station.log.gameObject.activeSelf);
		Assert.True(station.items[0].gameObject.activeSelf);
		Assert.True(station.keypad.completedPuzzle.activeSelf);
		AllSavedInfo saved = Read(savePath);
		// The taken item's key is still saved next to the other's.
		Assert.Equal(new[] { 5, 6 }, saved.savedPickupableKeys.OrderBy(k => k));
		AssertNoErrors();
	}

	[Fact]
	public void SaveAfterMilasDeath_LoadsIntoTheDeathSceneAtTheEndPosition()
	{
		NewGame();
		// With scene2Enabled saved, the load is expected to enter the death scene: scene1 also
		// enabled, the lounge door locked, the bridge door open, the player at the end position
		// and the culling flags changed.
		station.hub.milaDeath.scene2Enabled = true;
		Save();

		Load();

		MilaDeathSequence death = station.hub.milaDeath;
		Assert.True(death.scene1Enabled && death.scene2Enabled);
		Assert.True(death.GetComponent<BoxCollider>().enabled);
		Assert.True(station.doors[0].Locked);
		Assert.False(station.doors[1].Locked);
		Assert.Equal(new Vector3(-5f, 1f, 8f), station.player.transform.position);
		Assert.False(SceneCulling.cullConferenceRoom);
		Assert.True(SceneCulling.cullEscapePod);
		AssertNoErrors();
	}
}
