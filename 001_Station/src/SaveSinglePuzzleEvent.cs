/*
 * Captures the station's progress into a serializable snapshot and later writes it back into the
 * running scene. Save reads the singleton SinglePuzzleEvent.Instance, static flags on
 * ObjectiveList, PlanetPosition, SceneCulling and RoomNames, and console settings, copying each
 * into a public field, then stores a reference to itself in SaveGameMaster.Instance.SavedInfo.
 * Load takes a snapshot and pushes the same values back onto those objects, calling each system's
 * refresh method (UpdateTools, OnLoadGame, LoadEngineState, LoadInformation and others) only after
 * that system's fields are assigned. Light-switch state travels separately through SaveLightSwitch
 * and the savedLightSwitch list, and an integer marker written at the end of Save lets Load flag a
 * mismatched save.
 */
using UnityEngine;

/// <summary>
/// Marks the class serializable so its public fields can be persisted; Save and Load must keep
/// writing and reading matching fields, or a value saved under one name will never come back.
/// </summary>
[System.Serializable]
public class SaveSinglePuzzleEvent {

	/// <summary>
	/// World-space player position copied from the player's transform in Save; Load copies these
	/// onto the instance's own positionX/Y/Z fields rather than moving the transform itself.
	/// </summary>
	public float positionX;
	public float positionY;
	public float positionZ;

	/// <summary>
	/// rotationY is the player body's world yaw and rotationX the camera's local pitch, both in
	/// degrees taken from eulerAngles, so a camera tilted 30 degrees up is stored as 330 rather
	/// than -30.
	/// </summary>
	public float rotationY;
	public float rotationX;

	/// <summary>
	/// Mirrors the four tool flags on toolrackPuzzle; Load assigns all four before calling
	/// UpdateTools so the rack refreshes from a complete set.
	/// </summary>
	public bool haveRivet;
	public bool haveSaw;
	public bool haveWelding;
	public bool haveLaser;
	/// <summary>
	/// Mirrors cranePuzzle.firstTime; when Load sees false it replays the crate setup, detaching
	/// the crate pieces and posing the crate Animator.
	/// </summary>
	public bool firstTime;
	public bool isfinished;
	public bool magOnce;
	public bool glowOnce;

	/// <summary>
	/// Per-index copies of the tab menu's audio-log and item arrays; Save reallocates each to the
	/// live array's length, so its size follows the scene at save time.
	/// </summary>
	public bool[] haveAudioLog;
	public bool[] haveItem;

	/// <summary>
	/// Objective state as four parallel arrays copied element by element from the objectives
	/// component, so index i in each refers to the same objective.
	/// </summary>
	public bool[] isObjectiveActive;
	public bool[] isObjectiveCompleted;

	public string[] activeObjectiveText;
	public string[] completedObjectiveText;

	/// <summary>
	/// Read from static fields on ObjectiveList rather than from the instance's objectives
	/// component, so they survive independently of that component.
	/// </summary>
	public bool isCrew;
	public bool isBridgeDoor;
	public bool isAiden;
	public bool isMila;
	public bool isSilas;
	public bool isLifeSupport;
	public bool isMilaBracelet;

	/// <summary>
	/// Mirrors the objectives component's checked flags under reversed names, e.g. checkedCrew
	/// pairs with crewChecked and checkedMilaBracelet with milaBraceletChecked.
	/// </summary>
	public bool checkedCrew;
	public bool checkedBridgeDoor;
	public bool checkedAiden;
	public bool checkedMila;
	public bool checkedSilas;
	public bool checkedLifeSupport;
	public bool checkedMilaBracelet;

	/// <summary>
	/// One entry per map image, true when that image's GameObject had activeSelf set at save time;
	/// Load feeds each back to SetActive by the same index.
	/// </summary>
	public bool[] mapPieces;
	public bool onFloor2;
	public bool isFloor2Active;

	/// <summary>
	/// hasBeenLogged for each entry of thisInstance.objectiveObjects, in the same order as that
	/// array.
	/// </summary>
	public bool[] objectiveObjects;

	/// <summary>
	/// Three unread counters per terminal, indexed by the terminal's position in
	/// thisInstance.terminals; unlike the other arrays these are allocated at ten entries up front
	/// and are not resized in Save.
	/// </summary>
	public int[] unread1 = new int[10];
	public int[] unread2 = new int[10];
	public int[] unread3 = new int[10];

	/// <summary>
	/// Copies of static PlanetPosition flags; Load sets both before calling
	/// planetPlacer.ChangePlanet.
	/// </summary>
	public bool setAct2;
	public bool setAct3;

	public bool puzzleComplete;

	public bool isPrimed;
	public bool isInSlot1;
	public bool isInSlot2;

	/// <summary>
	/// Engine priming counters; Load restores them together with puzzleComplete and the slot flags
	/// before calling LoadEngineState.
	/// </summary>
	public int canister1Priming;
	public int canister2Priming;

	public bool canister1Set;
	public bool canister2Set;

	/// <summary>
	/// scene1Dead stores milaDeath.scene2Enabled and scene2Dead stores scene1Enabled; Load writes
	/// them back crosswise in the same way, so each milaDeath flag returns to the field it came
	/// from. scene1Dead also decides whether Load restores saved culling or applies a fixed preset.
	/// </summary>
	public bool scene1Dead;
	public bool scene2Dead;

	public bool breachStarted;
	public bool canTriggerDoors;
	public bool warningLights;
	public bool milaStartAnim;
	public bool escapePodOpen;
	public bool milaDoorStart;
	public bool bridgeDoorStart; 

	/// <summary>
	/// astroLounge comes from astronautLounge.alreadyFired and hasAlreadyArrived from the instance;
	/// most of the rest mirror uniqueARCards, where haveAidenBracelet pairs with haveBraceletAiden.
	/// </summary>
	public bool astroLounge;
	public bool hasAlreadyArrived;
	public bool loungeIsPowered;
	public bool haveBraceletMila;
	public bool lifeSupport;
	public bool hasMagnetic;
	public bool hasGlow;
	public bool haveAidenBracelet;
	public bool isPowerRestored;
	public bool hasSilasBracelet;
	public bool isOpen;
	public bool open1Hangar;
	public bool open2Hangar;
	public bool hasScienceWingKey;
	public bool openLowerScienceDoor;
	public bool milaRoomUnlocked;
	public bool lowerLabUnlocked;
	public bool stairwellUnlocked;

	/// <summary>
	/// Also mirrors uniqueARCards, restored before LoadInformation runs.
	/// </summary>
	public bool isGravityChanged;

	/// <summary>
	/// Flags for one-shot trigger volumes; a true value makes Load deactivate the matching volume
	/// GameObject so the event cannot fire again.
	/// </summary>
	public bool upperHallTriggered;
	public bool lowerLabTriggered;
	public bool bridgeTriggered;
	/// <summary>
	/// When true, Load sets PoseRobo on the engineering robot's Animator, enables it and hides its
	/// trigger object.
	/// </summary>
	public bool engineeringRobo;

	public bool isFinishedScan;

	/// <summary>
	/// robotArmTriggered holds the instance's robotArmActivated; the remaining flags mirror
	/// tutorialTriggers and are copied back without any refresh call.
	/// </summary>
	public bool robotArmTriggered;
	public bool armDeviceTriggered;
	public bool runTriggered;
	public bool crouchTriggered;
	public bool pickupTriggered;
	public bool dragTriggered;
	public bool audioLogTriggered;
	public bool manifestTriggered;

	/// <summary>
	/// isScaled triggers maintenanceHologram.ScaleObject on load only when true; isStepsActive
	/// stores animatedSteps.activeInHierarchy and Load passes it straight to SetActive.
	/// </summary>
	public bool isScaled;
	public bool isStepsActive;

	/// <summary>
	/// Bracelet and locker flags copied directly to and from same-named fields on the instance.
	/// </summary>
	public bool aidenBrace;
	public bool silasBrace;
	public bool milaLocker;
	public bool aidenLocker;

	/// <summary>
	/// Track index from the ambience controller's CurrentlyPlayingTrack; Load adds an ambience
	/// sound zone using this index.
	/// </summary>
	public int ambienceNumber;
	/// <summary>
	/// Save always writes 626 here; Load marks the save corrupted whenever the value read back
	/// differs.
	/// </summary>
	public int saveCorruptionCheck;

	//saving bools for re-entering and re-exiting sound triggers.
	public bool[] hasEntered;
	/// <summary>
	/// Parallel to thisInstance.soundTriggers, so index i in hasEntered, hasExited and hasStayed
	/// holds that trigger's playedEnter, playedExit and playedStay.
	/// </summary>
	public bool[] hasExited;
	public bool[] hasStayed;

	//For multiple sound triggers - making sure that they've already played when unloading a trigger.
	public bool[] hasEnteredMultiple;

	/// <summary>
	/// Per-area culling flags copied from static SceneCulling fields; Load restores them only when
	/// scene1Dead is false and otherwise applies a fixed preset.
	/// </summary>
	public bool cullLounge;
	public bool cullDiningRoom;
	public bool cullMedical;
	public bool cullLockerRoom;
	public bool cullBridge;
	public bool cullMaintenance;
	public bool cullUpperHallway;
	public bool cullMilasRoom;
	public bool cullAidensRoom;
	public bool cullSilasRoom;
	public bool cullUpperViewing;
	public bool cullUpperLab;
	public bool cullEntrance;
	public bool cullSecretRoom;
	public bool cullLowerLab;
	public bool cullConferenceRoom;
	public bool cullScienceWing;
	public bool cullHangar;
	public bool cullMilasOffice;
	public bool cullLowerHallway;
	public bool cullEngineering;
	public bool cullViewingRoomB;
	public bool cullPlanet;
	public bool cullEscapePod;
	public bool cullStairwell;

	public bool cull;

	public bool cullStationFront;
	public bool cullStationBack;
	public bool cullStationLeft;
	public bool cullStationRight;
	public bool cullStationTop;
	public bool cullStationBottom;

	public bool cullUpperLights;
	public bool cullLowerLights;

	/// <summary>
	/// Flags copied to and from static RoomNames fields, one per room, with no refresh call after
	/// loading.
	/// </summary>
	public bool namedLounge;
	public bool namedDiningRoom;
	public bool namedMedical;
	public bool namedLockerRoom;
	public bool namedBridge;
	public bool namedMaintenance;
	public bool namedUpperHallway;
	public bool namedMilasRoom;
	public bool namedAidensRoom;
	public bool namedSilasRoom;
	public bool namedUpperViewing;
	public bool namedUpperLab;
	public bool namedEntrance;
	public bool namedSecretRoom;
	public bool namedLowerLab;
	public bool namedConferenceRoom;
	public bool namedScienceWing;
	public bool namedHangar;
	public bool namedMilasOffice;
	public bool namedLowerHallway;
	public bool namedEngineering;
	public bool namedViewingRoomB;

	/// <summary>
	/// freeRoam is copied from the instance and Load writes it back onto the instance.
	/// </summary>
	public bool freeRoam;
	public bool enableWarpAndCull;

	/// <summary>
	/// Filled only when an XBoxManager instance exists; Load hands it back to
	/// XboxRichPresenceHelper and XBoxManager.SetPresence under the same check.
	/// </summary>
	public string richPresence;

	//EXTRA VARIABLES FOR CONSOLE OPTIONS
	public float mouseSensVal;
	/// <summary>
	/// Settings are stored as floats; Load casts invert, headbob, bloom, handedness and subtitles
	/// back with (int), which truncates, e.g. 1.0 becomes 1. They are captured only on a console
	/// with a consoleController, so elsewhere they keep their previous values.
	/// </summary>
	public float yInvertVal;
	public float fovVal;
	public float bloomVal;
	public float brightnessVal;
	public float lrHandedVal;
	public float headbobVal;
	public float subtitlesVal;
	public float mainVolVal;
	public float effectVolVal;
	public float voiceVolVal;

	//Saving the game here for saving/loading
	public void Save(){

		// Every read below goes through this singleton and the components it references, so Save
		// expects them to be assigned when it runs.
		var thisInstance = SinglePuzzleEvent.Instance;

		//get the player's position
		positionX = thisInstance.player.transform.position.x;
		positionY = thisInstance.player.transform.position.y;
		positionZ = thisInstance.player.transform.position.z;

		rotationY = thisInstance.player.transform.eulerAngles.y;
		rotationX = thisInstance.playerCamera.transform.localEulerAngles.x;

		robotArmTriggered = thisInstance.robotArmActivated;

		haveRivet = thisInstance.toolrackPuzzle.haveRivet;
		haveSaw = thisInstance.toolrackPuzzle.haveSaw;
		haveLaser = thisInstance.toolrackPuzzle.haveLaser;
		haveWelding = thisInstance.toolrackPuzzle.haveWelding;

		firstTime = thisInstance.cranePuzzle.firstTime;

		isfinished = thisInstance.shadowTrigger.isFinished;

		magOnce = thisInstance.robot.magOnce;
		glowOnce = thisInstance.robot.glowOnce;

		//Saving which log have been picked up
		haveItem = new bool[thisInstance.tabMenu.haveItem.Length];
		// Fresh arrays sized to the live lengths are allocated on every Save, so the snapshot
		// holds its own arrays and later changes to the live ones do not alter it.
		haveAudioLog = new bool[thisInstance.tabMenu.haveAudioLog.Length];

		for(int i = 0; i < thisInstance.tabMenu.haveAudioLog.Length; i++){
			haveAudioLog[i] = thisInstance.tabMenu.haveAudioLog[i];
		}

		for(int i = 0; i < thisInstance.tabMenu.haveItem.Length; i++){
			haveItem[i] = thisInstance.tabMenu.haveItem[i];
		}

		//Saving the objectives
		isObjectiveActive = new bool[thisInstance.objectives.isObjectiveActive.Length];
		// Same pattern for the objectives: allocate to the live length, then copy element by
		// element.
		isObjectiveCompleted = new bool[thisInstance.objectives.isObjectiveCompleted.Length];

		activeObjectiveText = new string[thisInstance.objectives.activeObjectiveText.Length];
		completedObjectiveText = new string[thisInstance.objectives.completedObjectiveText.Length];

		for(int i = 0; i < thisInstance.objectives.isObjectiveActive.Length; i++){
			isObjectiveActive[i] = thisInstance.objectives.isObjectiveActive[i];
		}

		for(int i = 0; i < thisInstance.objectives.isObjectiveCompleted.Length; i++){
			isObjectiveCompleted[i] = thisInstance.objectives.isObjectiveCompleted[i];
		}

		for(int i = 0; i < thisInstance.objectives.activeObjectiveText.Length; i++){
			activeObjectiveText[i] = thisInstance.objectives.activeObjectiveText[i];
		}

		for(int i = 0; i < thisInstance.objectives.completedObjectiveText.Length; i++){
			completedObjectiveText[i] = thisInstance.objectives.completedObjectiveText[i];
		}

		isCrew = ObjectiveList.isCrew;
		isBridgeDoor = ObjectiveList.isBridgeDoor;
		isAiden = ObjectiveList.isAiden;
		isMila = ObjectiveList.isMila;
		isSilas = ObjectiveList.isSilas;
		isLifeSupport = ObjectiveList.isLifeSupport;
		isMilaBracelet = ObjectiveList.isMilaBracelet;

		checkedCrew = thisInstance.objectives.crewChecked;
		checkedBridgeDoor = thisInstance.objectives.bridgeDoorChecked;
		checkedAiden = thisInstance.objectives.aidenChecked;
		checkedMila = thisInstance.objectives.milaChecked;
		checkedSilas = thisInstance.objectives.silasChecked;
		checkedLifeSupport = thisInstance.objectives.lifeSupportChecked;
		checkedMilaBracelet = thisInstance.objectives.milaBraceletChecked;

		//Saving the map
		mapPieces = new bool[thisInstance.gameMap.allImages.Length];

		// activeSelf records each image's own active flag regardless of whether a parent object is
		// inactive.
		for(int i = 0; i < thisInstance.gameMap.allImages.Length; i++){
			mapPieces[i] = thisInstance.gameMap.allImages[i].activeSelf;
		}

		onFloor2 = thisInstance.gameMap.onFloor2;
		isFloor2Active = thisInstance.gameMap.isFloor2Active;

		objectiveObjects = new bool[thisInstance.objectiveObjects.Length];

		for(int i = 0; i < thisInstance.objectiveObjects.Length; i++){
			objectiveObjects[i] = thisInstance.objectiveObjects[i].hasBeenLogged;
		}

		for(int i = 0; i < thisInstance.terminals.Length; i++){
			unread1[i] = thisInstance.terminals[i].unread1Count;
			unread2[i] = thisInstance.terminals[i].unread2Count;
			unread3[i] = thisInstance.terminals[i].unread3Count;
		}

		// Each light switch gets a fresh SaveLightSwitch whose Save receives the LightSwitch
		// component; nothing from it is kept in this object, and Load later reads switch state
		// from SavedInfo.savedLightSwitch by the same index.
		for(int i = 0; i < thisInstance.lightSwitches.Length; i++) {
			SaveLightSwitch sav = new SaveLightSwitch();

			sav.Save(thisInstance.lightSwitches[i].GetComponent<Station.Interaction.LightSwitch>());
		}

		setAct2 = PlanetPosition.setAct2;
		setAct3 = PlanetPosition.setAct3;

		puzzleComplete = thisInstance.engine.puzzleComplete;

		canister1Priming = thisInstance.engine.canister1Priming;
		canister2Priming = thisInstance.engine.canister2Priming;

		isInSlot1 = thisInstance.engine.isInSlot1;
		isInSlot2 = thisInstance.engine.isInSlot2;

		canister1Set = thisInstance.combination.canister1Set;
		canister2Set = thisInstance.combination.canister2Set;

		scene1Dead = thisInstance.milaDeath.scene2Enabled;
		scene2Dead = thisInstance.milaDeath.scene1Enabled;

		astroLounge = thisInstance.astronautLounge.alreadyFired;

		hasAlreadyArrived = thisInstance.hasAlreadyArrived;
		loungeIsPowered = thisInstance.uniqueARCards.loungeIsPowered;
		lifeSupport = thisInstance.uniqueARCards.lifeSupport;
		haveBraceletMila = thisInstance.uniqueARCards.haveBraceletMila;
		hasMagnetic = thisInstance.uniqueARCards.hasMagnetic;
		hasGlow = thisInstance.uniqueARCards.hasGlow;
		haveAidenBracelet = thisInstance.uniqueARCards.haveBraceletAiden;
		isPowerRestored = thisInstance.uniqueARCards.isPowerRestored;
		hasSilasBracelet = thisInstance.uniqueARCards.hasSilasBracelet;
		isOpen = thisInstance.uniqueARCards.isOpen;
		isGravityChanged = thisInstance.uniqueARCards.isGravityChanged;
		open1Hangar = thisInstance.uniqueARCards.open1Hangar;
		open2Hangar = thisInstance.uniqueARCards.open2Hangar;
		hasScienceWingKey = thisInstance.uniqueARCards.hasScienceWingKey;
		milaRoomUnlocked = thisInstance.uniqueARCards.milaRoomUnlocked;
		lowerLabUnlocked = thisInstance.uniqueARCards.lowerLabUnlocked;
		stairwellUnlocked = thisInstance.uniqueARCards.stairwellUnlocked;
		openLowerScienceDoor = thisInstance.uniqueARCards.openLowerScienceDoor;

		upperHallTriggered = thisInstance.upperHallTriggered;
		lowerLabTriggered = thisInstance.lowerLabTriggered;
		bridgeTriggered = thisInstance.bridgeTriggered;

		engineeringRobo = thisInstance.engineeringRobotActivated;

		isFinishedScan = thisInstance.entranceScanner.finishedScan;

		armDeviceTriggered = thisInstance.tutorialTriggers.armDeviceTriggered;
		runTriggered = thisInstance.tutorialTriggers.runTriggered;
		crouchTriggered = thisInstance.tutorialTriggers.crouchTriggered;
		dragTriggered = thisInstance.tutorialTriggers.dragTriggered;
		pickupTriggered = thisInstance.tutorialTriggers.pickupTriggered;
		audioLogTriggered = thisInstance.tutorialTriggers.audioLogTriggered;
		manifestTriggered = thisInstance.tutorialTriggers.manifestTriggered;

		isScaled = thisInstance.maintenanceHologram.isScaled;

		isStepsActive = thisInstance.animatedSteps.activeInHierarchy;

		aidenBrace = thisInstance.aidenBrace;
		aidenLocker = thisInstance.aidenLocker;
		milaLocker = thisInstance.milaLocker;
		silasBrace = thisInstance.silasBrace;

		// All three arrays use soundTriggers.Length so one index names the same trigger in each.
		hasStayed = new bool[thisInstance.soundTriggers.Length];
		hasEntered = new bool[thisInstance.soundTriggers.Length];
		hasExited = new bool[thisInstance.soundTriggers.Length];

		for(int i = 0; i < hasStayed.Length; i++){
			hasStayed[i] = thisInstance.soundTriggers[i].playedStay;
		}

		for(int i = 0; i < hasExited.Length; i++){
			hasExited[i] = thisInstance.soundTriggers[i].playedExit;
		}

		for(int i = 0; i < hasEntered.Length; i++){
			hasEntered[i] = thisInstance.soundTriggers[i].playedEnter;
		}

		// One flag per multiple-sound trigger, taken from its savingPlayed field.
		hasEnteredMultiple = new bool[thisInstance.multipleSoundTriggers.Length];

		for(int i = 0; i < hasEnteredMultiple.Length; i++){
			hasEnteredMultiple[i] = thisInstance.multipleSoundTriggers[i].savingPlayed;
		}

		cullLounge = SceneCulling.cullLounge;
		cullBridge = SceneCulling.cullBridge;
		cullMedical = SceneCulling.cullMedical;
		cullUpperLab = SceneCulling.cullUpperLab;
		cullDiningRoom = SceneCulling.cullDiningRoom;
		cullAidensRoom = SceneCulling.cullAidensRoom;
		cullMilasRoom = SceneCulling.cullMilasRoom;
		cullSilasRoom = SceneCulling.cullSilasRoom;
		cullUpperViewing = SceneCulling.cullUpperViewing;
		cullConferenceRoom = SceneCulling.cullConferenceRoom;
		cullHangar = SceneCulling.cullHangar;
		cullLowerLab = SceneCulling.cullLowerLab;
		cullSecretRoom = SceneCulling.cullSecretRoom;
		cullMaintenance = SceneCulling.cullMaintenance;
		cullScienceWing = SceneCulling.cullScienceWing;
		cullEngineering = SceneCulling.cullEngineering;
		cullViewingRoomB = SceneCulling.cullViewingRoomB;
		cullLowerHallway = SceneCulling.cullLowerHallway;
		cullMilasOffice = SceneCulling.cullMilasOffice;
		cullEntrance = SceneCulling.cullEntrance;
		cullLockerRoom = SceneCulling.cullLockerRoom;
		cullUpperHallway = SceneCulling.cullUpperHallway;

		cullPlanet = SceneCulling.cullPlanet;
		cullEscapePod = SceneCulling.cullEscapePod;

		cullStationTop = SceneCulling.cullStationTop;
		cullStationFront = SceneCulling.cullStationFront;
		cullStationBottom = SceneCulling.cullStationBottom;
		cullStationLeft = SceneCulling.cullStationLeft;
		cullStationRight = SceneCulling.cullStationRight;
		cullStationBack = SceneCulling.cullStationBack;

		cullLowerLights = SceneCulling.cullLowerLights;
		cullUpperLights = SceneCulling.cullUpperLights;

		namedLounge = RoomNames.namedLounge;
		namedBridge = RoomNames.namedBridge;
		namedMedical = RoomNames.namedMedical;
		namedUpperLab = RoomNames.namedUpperLab;
		namedDiningRoom = RoomNames.namedDiningRoom;
		namedAidensRoom = RoomNames.namedAidensRoom;
		namedMilasRoom = RoomNames.namedMilasRoom;
		namedSilasRoom = RoomNames.namedSilasRoom;
		namedUpperViewing = RoomNames.namedUpperViewing;
		namedConferenceRoom = RoomNames.namedConferenceRoom;
		namedHangar = RoomNames.namedHangar;
		namedLowerLab = RoomNames.namedLowerLab;
		namedSecretRoom = RoomNames.namedSecretRoom;
		namedMaintenance = RoomNames.namedMaintenance;
		namedScienceWing = RoomNames.namedScienceWing;
		namedEngineering = RoomNames.namedEngineering;
		namedViewingRoomB = RoomNames.namedViewingRoomB;
		namedLowerHallway = RoomNames.namedLowerHallway;
		namedMilasOffice = RoomNames.namedMilasOffice;
		namedEntrance = RoomNames.namedEntrance;
		namedLockerRoom = RoomNames.namedLockerRoom;
		namedUpperHallway = RoomNames.namedUpperHallway;

		freeRoam = thisInstance.freeRoam;
		enableWarpAndCull = thisInstance.enableWarpAndCull;

		// Rich presence is read only when the XBoxManager singleton exists; otherwise richPresence
		// keeps whatever it already held.
		if(XBoxManager.instance != null){
			richPresence = XboxRichPresenceHelper.currentLocation;
		}

		// Captured when either console manager singleton exists and consoleController is assigned;
		// handedness comes from the static MenuControl.isLeftHanded rather than the controller.
		if(XBoxManager.instance != null || PS4Mananger.instance != null){

			if(thisInstance.consoleController != null){
				mouseSensVal = thisInstance.consoleController.MouseSensitivity;

				mainVolVal = thisInstance.consoleController.mainAudioValue;
				effectVolVal = thisInstance.consoleController.effectAudioAmount;
				voiceVolVal = thisInstance.consoleController.voiceAudioAmount;

				fovVal = thisInstance.consoleController.fieldOfViewAmount;
				brightnessVal = thisInstance.consoleController.BrightnessSliderAmount;

				yInvertVal = thisInstance.consoleController.InvertMouse;
				headbobVal = thisInstance.consoleController.Headbob;
				bloomVal = thisInstance.consoleController.Bloom;

				lrHandedVal = MenuControl.isLeftHanded;
				subtitlesVal = thisInstance.consoleController.Subtitle;
			}
		}

		// The ambience track is read from the global AudioController rather than the instance.
		ambienceNumber = Station.Audio.AudioController.TheAudioController.Ambience.CurrentlyPlayingTrack;
		// The marker is written after every other field and just before the snapshot is handed to
		// SaveGameMaster.
		saveCorruptionCheck = 626;

		// Stores a reference to this object itself, so later changes to this snapshot are also
		// seen through SavedInfo.
		SaveGameMaster.Instance.SavedInfo.savedSinglePuzzleEvent = this;
	}

	//Loading the game here - based on what is saved in Save()
	public void Load(SaveSinglePuzzleEvent saved){

		// Values are read from the passed snapshot but written onto the live singleton. Order
		// matters because each refresh call runs only after the fields it depends on are assigned.
		var thisInstance = SinglePuzzleEvent.Instance;

		// MovePlayer and CallPlayerPos run before the saved position and rotation are copied onto
		// the instance below.
		thisInstance.MovePlayer();
		thisInstance.CallPlayerPos();

		// Applied early; when true, introWarp.DestroyEverything runs before the rest of the state
		// is restored.
		thisInstance.hasAlreadyArrived = saved.hasAlreadyArrived;
		if(thisInstance.hasAlreadyArrived){
			thisInstance.introWarp.DestroyEverything();
		}

		thisInstance.colBuddy.MakeBuddy();

		// Only the instance's position and rotation fields are set here; this method does not move
		// the player transform directly.
		thisInstance.positionX = saved.positionX;
		thisInstance.positionY = saved.positionY;
		thisInstance.positionZ = saved.positionZ;
		thisInstance.rotationX = saved.rotationX;
		thisInstance.rotationY = saved.rotationY;

		// A robot arm already activated has its trigger object switched off so it cannot fire
		// again.
		thisInstance.robotArmActivated = saved.robotArmTriggered;
		if(thisInstance.robotArmActivated){
			thisInstance.robotArmTrigger.SetActive(false);
		}

		thisInstance.toolrackPuzzle.haveRivet = saved.haveRivet;
		thisInstance.toolrackPuzzle.haveSaw = saved.haveSaw;
		thisInstance.toolrackPuzzle.haveWelding = saved.haveWelding;
		thisInstance.toolrackPuzzle.haveLaser = saved.haveLaser;
		thisInstance.toolrackPuzzle.UpdateTools();

		thisInstance.cranePuzzle.firstTime = saved.firstTime;
		// A false firstTime makes each crate piece unparented and moved to layer 13, then the
		// crate's Animator is enabled with its Pose bool set.
		if(!saved.firstTime){
			for(int i = 0; i < thisInstance.fallingCrateObjects.Length; i++){
				thisInstance.fallingCrateObjects[i].transform.parent = null;
				thisInstance.fallingCrateObjects[i].layer = 13;
			}
			thisInstance.fallingCrate.GetComponent<Animator>().enabled = true;
			thisInstance.fallingCrate.GetComponent<Animator>().SetBool("Pose", true);
		}

		thisInstance.shadowTrigger.isFinished = saved.isfinished;

		for(int i = 0; i < thisInstance.lightSwitches.Length; i++) {
			// Light switches are restored by index from SavedInfo.savedLightSwitch, not from the
			// saved argument. If that list is shorter, e.g. 5 entries for 6 switches, switch 5 is
			// skipped and keeps its scene state.
			SaveLightSwitch sav = new SaveLightSwitch();

			//Exception handling in case a new lightswitch is added but an old save is loaded.
			if(SaveGameMaster.Instance.SavedInfo.savedLightSwitch.Count > i && SaveGameMaster.Instance.SavedInfo.savedLightSwitch[i] != null) {
				sav.Load(thisInstance.lightSwitches[i].GetComponent<Station.Interaction.LightSwitch>(), SaveGameMaster.Instance.SavedInfo.savedLightSwitch[i]);
			}
		}

		// Both robot flags are set before UpdatePieces so it sees the full restored state.
		thisInstance.robot.magOnce = saved.magOnce;
		thisInstance.robot.glowOnce = saved.glowOnce;
		thisInstance.robot.UpdatePieces();

		//Loading audio logs inside of the select menu to make sure what files have been listened to.
		for(int i = 0; i < thisInstance.tabMenu.haveAudioLog.Length; i++){
			thisInstance.tabMenu.haveAudioLog[i] = saved.haveAudioLog[i];
		}

		//Setting active if they're in your inventory.
		for (int i = 0; i < thisInstance.tabMenu.haveItem.Length; i++) {
			thisInstance.tabMenu.haveItem[i] = saved.haveItem[i];
		}

		//Updating the inventory so they actually appear in the tab menu and can be listened to.
		thisInstance.tabMenu.OnLoadGame();
		
		// These loops, like the tab-menu loops above, run to the live array lengths and index the
		// saved arrays directly, so the snapshot must hold at least as many entries as the live
		// arrays.
		for(int i = 0; i < thisInstance.objectives.isObjectiveActive.Length; i++){
			thisInstance.objectives.isObjectiveActive[i] = saved.isObjectiveActive[i];
		}

		for(int i = 0; i < thisInstance.objectives.isObjectiveCompleted.Length; i++){
			thisInstance.objectives.isObjectiveCompleted[i] = saved.isObjectiveCompleted[i];
		}

		for(int i = 0; i < thisInstance.objectives.activeObjectiveText.Length; i++){
			thisInstance.objectives.activeObjectiveText[i] = saved.activeObjectiveText[i];
		}

		for(int i = 0; i < thisInstance.objectives.completedObjectiveText.Length; i++){
			thisInstance.objectives.completedObjectiveText[i] = saved.completedObjectiveText[i];
		}

		// Static objective flags are restored before OnLoadGame runs.
		ObjectiveList.isCrew = saved.isCrew;
		ObjectiveList.isBridgeDoor = saved.isBridgeDoor;
		ObjectiveList.isAiden = saved.isAiden;
		ObjectiveList.isMila = saved.isMila;
		ObjectiveList.isSilas = saved.isSilas;
		ObjectiveList.isLifeSupport = saved.isLifeSupport;
		ObjectiveList.isMilaBracelet = saved.isMilaBracelet;

		thisInstance.objectives.crewChecked = saved.checkedCrew;
		thisInstance.objectives.bridgeDoorChecked = saved.checkedBridgeDoor;
		thisInstance.objectives.aidenChecked = saved.checkedAiden;
		thisInstance.objectives.milaChecked = saved.checkedMila;
		thisInstance.objectives.silasChecked = saved.checkedSilas;
		thisInstance.objectives.lifeSupportChecked = saved.checkedLifeSupport;
		thisInstance.objectives.milaBraceletChecked = saved.checkedMilaBracelet;

		// OnLoadGame and SetupEndObjectives run only after the arrays, static flags and checked
		// flags are all in place.
		thisInstance.objectives.OnLoadGame();
		thisInstance.objectives.SetupEndObjectives();

		// Each map image's active state is set from the saved flag at the same index, again
		// bounded by the live array length.
		for(int i = 0; i < thisInstance.gameMap.allImages.Length; i++){
			thisInstance.gameMap.allImages[i].SetActive(saved.mapPieces[i]);
		}

		thisInstance.gameMap.onFloor2 = saved.onFloor2;
		thisInstance.gameMap.isFloor2Active = saved.isFloor2Active;

		// onFloor2 picks which floor is rebuilt: true calls LoadMapF2, false calls LoadMapF1.
		if(saved.onFloor2){
			thisInstance.gameMap.LoadMapF2();
		}else{
			thisInstance.gameMap.LoadMapF1();	
		}

		for(int i = 0; i < thisInstance.objectiveObjects.Length; i++){
			thisInstance.objectiveObjects[i].hasBeenLogged = saved.objectiveObjects[i];
		}

		// Restores the unread counters for each terminal from the ten-slot saved arrays by
		// terminal index.
		for(int i = 0; i < thisInstance.terminals.Length; i++){
			thisInstance.terminals[i].unread1Count = saved.unread1[i];
			thisInstance.terminals[i].unread2Count = saved.unread2[i];
			thisInstance.terminals[i].unread3Count = saved.unread3[i];
		}
		
		// Both act flags are set before ChangePlanet so the planet placement reflects the restored
		// act.
		PlanetPosition.setAct2 = saved.setAct2;
		PlanetPosition.setAct3 = saved.setAct3;
		thisInstance.planetPlacer.ChangePlanet();

		// Completion, priming counters and slot flags are all assigned before LoadEngineState
		// rebuilds the engine from them.
		thisInstance.engine.puzzleComplete = saved.puzzleComplete;

		thisInstance.engine.canister1Priming = saved.canister1Priming;
		thisInstance.engine.canister2Priming = saved.canister2Priming;

		thisInstance.engine.isInSlot1 = saved.isInSlot1;
		thisInstance.engine.isInSlot2 = saved.isInSlot2;

		thisInstance.engine.LoadEngineState();

		// Combination canister flags are restored without a refresh call.
		thisInstance.combination.canister1Set = saved.canister1Set;
		thisInstance.combination.canister2Set = saved.canister2Set;

		// Only a true flag changes anything here; a false one leaves the robot and its trigger as
		// the scene set them.
		if(saved.engineeringRobo){
			thisInstance.engineeringRobot.SetBool("PoseRobo", true);
			thisInstance.engineeringRobot.enabled = true;
			thisInstance.engineeringRobotTrigger.SetActive(false);
		}
		thisInstance.astronautLounge.alreadyFired = saved.astroLounge;

		// All card flags are assigned first, then LoadInformation applies them in one pass.
		thisInstance.uniqueARCards.loungeIsPowered = saved.loungeIsPowered;
		thisInstance.uniqueARCards.lifeSupport = saved.lifeSupport;
		thisInstance.uniqueARCards.haveBraceletMila = saved.haveBraceletMila;
		thisInstance.uniqueARCards.hasMagnetic = saved.hasMagnetic;
		thisInstance.uniqueARCards.hasGlow = saved.hasGlow;
		thisInstance.uniqueARCards.haveBraceletAiden = saved.haveAidenBracelet;
		thisInstance.uniqueARCards.isPowerRestored = saved.isPowerRestored;
		thisInstance.uniqueARCards.hasSilasBracelet = saved.hasSilasBracelet;
		thisInstance.uniqueARCards.isOpen = saved.isOpen;
		thisInstance.uniqueARCards.isGravityChanged = saved.isGravityChanged;
		thisInstance.uniqueARCards.open1Hangar = saved.open1Hangar;
		thisInstance.uniqueARCards.open2Hangar = saved.open2Hangar;
		thisInstance.uniqueARCards.hasScienceWingKey = saved.hasScienceWingKey;
		thisInstance.uniqueARCards.milaRoomUnlocked = saved.milaRoomUnlocked;
		thisInstance.uniqueARCards.lowerLabUnlocked = saved.lowerLabUnlocked;
		thisInstance.uniqueARCards.stairwellUnlocked = saved.stairwellUnlocked;
		thisInstance.uniqueARCards.openLowerScienceDoor = saved.openLowerScienceDoor;

		thisInstance.uniqueARCards.LoadInformation();

		thisInstance.upperHallTriggered = saved.upperHallTriggered;
		thisInstance.lowerLabTriggered = saved.lowerLabTriggered;
		thisInstance.bridgeTriggered = saved.bridgeTriggered;

		// Each triggered volume is deactivated; untriggered ones are left as the scene set them.
		if(saved.upperHallTriggered){
			thisInstance.upperHallVolume.SetActive(false);
		}

		if(saved.lowerLabTriggered){
			thisInstance.lowerLabVolume.SetActive(false);
		}

		if(saved.bridgeTriggered){
			thisInstance.bridgeVolume.SetActive(false);
		}
 
		// finishedScan is set before LoadState so the scanner rebuilds from the restored value.
		thisInstance.entranceScanner.finishedScan = saved.isFinishedScan;
		thisInstance.entranceScanner.LoadState();

		thisInstance.tutorialTriggers.armDeviceTriggered = saved.armDeviceTriggered;
		thisInstance.tutorialTriggers.runTriggered = saved.runTriggered;
		thisInstance.tutorialTriggers.crouchTriggered = saved.crouchTriggered;
		thisInstance.tutorialTriggers.pickupTriggered = saved.pickupTriggered;
		thisInstance.tutorialTriggers.dragTriggered = saved.dragTriggered;
		thisInstance.tutorialTriggers.audioLogTriggered = saved.audioLogTriggered;
		thisInstance.tutorialTriggers.manifestTriggered = saved.manifestTriggered;

		// ScaleObject runs only for a true flag; false leaves the hologram at its scene scale.
		thisInstance.maintenanceHologram.isScaled = saved.isScaled;
		if(saved.isScaled){
			thisInstance.maintenanceHologram.ScaleObject();
		}

		thisInstance.animatedSteps.SetActive(saved.isStepsActive);

		thisInstance.silasBrace = saved.silasBrace;
		thisInstance.aidenBrace = saved.aidenBrace;
		thisInstance.milaLocker = saved.milaLocker;
		thisInstance.aidenLocker = saved.aidenLocker;

		// Each sound-trigger loop is bounded by saved.hasEntered.Length and also checks the paired
		// saved array and the live soundTriggers. With 8 saved entries and 10 live triggers,
		// triggers 8 and 9 keep their current flags; extra saved entries beyond the live count are
		// ignored.
		for (int i = 0; i < saved.hasEntered.Length; i++) {
			if(i < saved.hasStayed.Length && i < thisInstance.soundTriggers.Length) {
				thisInstance.soundTriggers[i].playedStay = saved.hasStayed[i];
			}

		}

		for(int i = 0; i < saved.hasEntered.Length; i++){
			if(i < saved.hasExited.Length && i < thisInstance.soundTriggers.Length){
				thisInstance.soundTriggers[i].playedExit = saved.hasExited[i];
			}
		}

		for(int i = 0; i < saved.hasEntered.Length; i++){
			if(i<saved.hasEntered.Length && i < thisInstance.soundTriggers.Length){
				thisInstance.soundTriggers[i].playedEnter = saved.hasEntered[i];
			}
		}

		// Same bounds checks for multiple-sound triggers, so saves with a different trigger count
		// still load.
		for(int i = 0; i < saved.hasEnteredMultiple.Length; i++){
			if(i<saved.hasEnteredMultiple.Length && i < thisInstance.multipleSoundTriggers.Length){
				thisInstance.multipleSoundTriggers[i].savingPlayed = saved.hasEnteredMultiple[i];
			}
		}

		// With scene1Dead false the saved flags are restored; each line sets the culling master's
		// field and the static SceneCulling field to the same value through a chained assignment.
		if(!saved.scene1Dead){
			thisInstance.sceneCullingMaster.isLounge = SceneCulling.cullLounge = saved.cullLounge;
			thisInstance.sceneCullingMaster.isBridge = SceneCulling.cullBridge = saved.cullBridge;
			thisInstance.sceneCullingMaster.isMedical = SceneCulling.cullMedical = saved.cullMedical;
			thisInstance.sceneCullingMaster.isUpperLab = SceneCulling.cullUpperLab = saved.cullUpperLab;
			thisInstance.sceneCullingMaster.isDiningRoom = SceneCulling.cullDiningRoom = saved.cullDiningRoom;
			thisInstance.sceneCullingMaster.isAidensRoom = SceneCulling.cullAidensRoom = saved.cullAidensRoom;
			thisInstance.sceneCullingMaster.isMilasRoom = SceneCulling.cullMilasRoom = saved.cullMilasRoom;
			thisInstance.sceneCullingMaster.isSilasRoom = SceneCulling.cullSilasRoom = saved.cullSilasRoom;
			thisInstance.sceneCullingMaster.isUpperViewing = SceneCulling.cullUpperViewing = saved.cullUpperViewing;
			thisInstance.sceneCullingMaster.isConferenceRoom = SceneCulling.cullConferenceRoom = saved.cullConferenceRoom;
			thisInstance.sceneCullingMaster.isHangar = SceneCulling.cullHangar = saved.cullHangar;
			thisInstance.sceneCullingMaster.isLowerLab = SceneCulling.cullLowerLab = saved.cullLowerLab;
			thisInstance.sceneCullingMaster.isSecretRoom = SceneCulling.cullSecretRoom = saved.cullSecretRoom;
			thisInstance.sceneCullingMaster.isMaintenance = SceneCulling.cullMaintenance = saved.cullMaintenance;
			thisInstance.sceneCullingMaster.isScienceWing = SceneCulling.cullScienceWing = saved.cullScienceWing;
			thisInstance.sceneCullingMaster.isEngineering = SceneCulling.cullEngineering = saved.cullEngineering;
			thisInstance.sceneCullingMaster.isViewingRoomB = SceneCulling.cullViewingRoomB = saved.cullViewingRoomB;
			thisInstance.sceneCullingMaster.isLowerHallway = SceneCulling.cullLowerHallway = saved.cullLowerHallway;
			thisInstance.sceneCullingMaster.isMilasOffice = SceneCulling.cullMilasOffice = saved.cullMilasOffice;
			thisInstance.sceneCullingMaster.isEntrance = SceneCulling.cullEntrance = saved.cullEntrance;
			thisInstance.sceneCullingMaster.isLockerRoom = SceneCulling.cullLockerRoom = saved.cullLockerRoom;
			thisInstance.sceneCullingMaster.isUpperHallway = SceneCulling.cullUpperHallway = saved.cullUpperHallway;

			thisInstance.sceneCullingMaster.isPlanet = SceneCulling.cullPlanet = saved.cullPlanet;
			thisInstance.sceneCullingMaster.isEscapePod = SceneCulling.cullEscapePod = saved.cullEscapePod; 

			thisInstance.sceneCullingMaster.isStationTop = SceneCulling.cullStationTop = saved.cullStationTop;
			thisInstance.sceneCullingMaster.isStationBottom = SceneCulling.cullStationBottom = saved.cullStationBottom;
			thisInstance.sceneCullingMaster.isStationLeft = SceneCulling.cullStationLeft = saved.cullStationLeft;
			thisInstance.sceneCullingMaster.isStationRight = SceneCulling.cullStationRight = saved.cullStationRight;
			thisInstance.sceneCullingMaster.isStationFront = SceneCulling.cullStationFront = saved.cullStationFront;
			thisInstance.sceneCullingMaster.isStationBack = SceneCulling.cullStationBack = saved.cullStationBack;

			thisInstance.sceneCullingMaster.isUpperLights = SceneCulling.cullUpperLights = saved.cullUpperLights;
			thisInstance.sceneCullingMaster.isLowerLights = SceneCulling.cullLowerLights = saved.cullLowerLights;


		}else{
			// With scene1Dead set, the saved culling is ignored and a fixed preset is applied:
			// conference room, lower lab, viewing room B, lower hallway, office, planet, lower
			// lights and every station side except the top are false, and all others are true.
			thisInstance.sceneCullingMaster.isLounge = SceneCulling.cullLounge = true;
			thisInstance.sceneCullingMaster.isBridge = SceneCulling.cullBridge = true;
			thisInstance.sceneCullingMaster.isMedical = SceneCulling.cullMedical = true;
			thisInstance.sceneCullingMaster.isUpperLab = SceneCulling.cullUpperLab = true;
			thisInstance.sceneCullingMaster.isDiningRoom = SceneCulling.cullDiningRoom = true;
			thisInstance.sceneCullingMaster.isAidensRoom = SceneCulling.cullAidensRoom = true;
			thisInstance.sceneCullingMaster.isMilasRoom = SceneCulling.cullMilasRoom = true;
			thisInstance.sceneCullingMaster.isSilasRoom = SceneCulling.cullSilasRoom = true;
			thisInstance.sceneCullingMaster.isUpperViewing = SceneCulling.cullUpperViewing = true;
			thisInstance.sceneCullingMaster.isConferenceRoom = SceneCulling.cullConferenceRoom = false;
			thisInstance.sceneCullingMaster.isHangar = SceneCulling.cullHangar = true;
			thisInstance.sceneCullingMaster.isLowerLab = SceneCulling.cullLowerLab = false;
			thisInstance.sceneCullingMaster.isSecretRoom = SceneCulling.cullSecretRoom = true;
			thisInstance.sceneCullingMaster.isMaintenance = SceneCulling.cullMaintenance = true;
			thisInstance.sceneCullingMaster.isScienceWing = SceneCulling.cullScienceWing = true;
			thisInstance.sceneCullingMaster.isEngineering = SceneCulling.cullEngineering = true;
			thisInstance.sceneCullingMaster.isViewingRoomB = SceneCulling.cullViewingRoomB = false;
			thisInstance.sceneCullingMaster.isLowerHallway = SceneCulling.cullLowerHallway = false;
			thisInstance.sceneCullingMaster.isMilasOffice = SceneCulling.cullMilasOffice = false;
			thisInstance.sceneCullingMaster.isEntrance = SceneCulling.cullEntrance = true;
			thisInstance.sceneCullingMaster.isLockerRoom = SceneCulling.cullLockerRoom = true;
			thisInstance.sceneCullingMaster.isUpperHallway = SceneCulling.cullUpperHallway = true;

			thisInstance.sceneCullingMaster.isPlanet = SceneCulling.cullPlanet = false;
			thisInstance.sceneCullingMaster.isEscapePod = SceneCulling.cullEscapePod = true;

			thisInstance.sceneCullingMaster.isStationTop = SceneCulling.cullStationTop = true;
			thisInstance.sceneCullingMaster.isStationBottom = SceneCulling.cullStationBottom = false;
			thisInstance.sceneCullingMaster.isStationLeft = SceneCulling.cullStationLeft = false;
			thisInstance.sceneCullingMaster.isStationRight = SceneCulling.cullStationRight = false;
			thisInstance.sceneCullingMaster.isStationFront = SceneCulling.cullStationFront = false;
			thisInstance.sceneCullingMaster.isStationBack = SceneCulling.cullStationBack = false;

			thisInstance.sceneCullingMaster.isUpperLights = SceneCulling.cullUpperLights = true;
			thisInstance.sceneCullingMaster.isLowerLights = SceneCulling.cullLowerLights = false;

		}

		// Room-name flags are restored straight onto the static RoomNames fields.
		RoomNames.namedLounge = saved.namedLounge;
		RoomNames.namedBridge = saved.namedBridge;
		RoomNames.namedMedical = saved.namedMedical;
		RoomNames.namedUpperLab = saved.namedUpperLab;
		RoomNames.namedDiningRoom = saved.namedDiningRoom;
		RoomNames.namedAidensRoom = saved.namedAidensRoom;
		RoomNames.namedMilasRoom = saved.namedMilasRoom;
		RoomNames.namedSilasRoom = saved.namedSilasRoom;
		RoomNames.namedUpperViewing = saved.namedUpperViewing;
		RoomNames.namedConferenceRoom = saved.namedConferenceRoom;
		RoomNames.namedHangar = saved.namedHangar;
		RoomNames.namedLowerLab = saved.namedLowerLab;
		RoomNames.namedSecretRoom = saved.namedSecretRoom;
		RoomNames.namedMaintenance = saved.namedMaintenance;
		RoomNames.namedScienceWing = saved.namedScienceWing;
		RoomNames.namedEngineering = saved.namedEngineering;
		RoomNames.namedViewingRoomB = saved.namedViewingRoomB;
		RoomNames.namedLowerHallway = saved.namedLowerHallway;
		RoomNames.namedMilasOffice = saved.namedMilasOffice;
		RoomNames.namedEntrance = saved.namedEntrance;
		RoomNames.namedLockerRoom = saved.namedLockerRoom;
		RoomNames.namedUpperHallway = saved.namedUpperHallway;

		thisInstance.freeRoam = saved.freeRoam;

		// Presence is restored only when the XBoxManager singleton exists.
		if(XBoxManager.instance != null){
			XboxRichPresenceHelper.currentLocation = saved.richPresence;
			XBoxManager.instance.SetPresence(saved.richPresence);
		}

		// Written back under the same platform and consoleController checks as in Save;
		// InitializeConsole and UpdateSettings run only after every value has been assigned.
		if(XBoxManager.instance != null || PS4Mananger.instance != null){

			if(thisInstance.consoleController != null){
				thisInstance.consoleController.MouseSensitivity = saved.mouseSensVal;

				thisInstance.consoleController.mainAudioValue = saved.mainVolVal;
				thisInstance.consoleController.effectAudioAmount = saved.effectVolVal;
				thisInstance.consoleController.voiceAudioAmount = saved.voiceVolVal;

				thisInstance.consoleController.fieldOfViewAmount = saved.fovVal;
				thisInstance.consoleController.BrightnessSliderAmount = saved.brightnessVal;

				// The (int) casts truncate toward zero, so a stored 1.0 returns as 1 and 0.0 as 0.
				thisInstance.consoleController.InvertMouse = (int)saved.yInvertVal;
				thisInstance.consoleController.Headbob = (int)saved.headbobVal;
				thisInstance.consoleController.Bloom = (int)saved.bloomVal;

				MenuControl.isLeftHanded = (int)saved.lrHandedVal;
				thisInstance.consoleController.Subtitle = (int)saved.subtitlesVal;

				thisInstance.consoleController.InitializeConsole();
				thisInstance.consoleController.UpdateSettings();
			}
		}

		// Assigned crosswise to match how Save captured them, returning each milaDeath flag to its
		// own field.
		thisInstance.milaDeath.scene2Enabled = saved.scene1Dead;
		thisInstance.milaDeath.scene1Enabled = saved.scene2Dead;

		// scene1Dead enables the death scene and then sets five exposed mixer parameters to fixed
		// values.
		if(saved.scene1Dead){
			thisInstance.milaDeath.EnableDeathScene();
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("EndingOverlay", -0.7f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("Klaxxon", -2.87f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("SecondBoom", 0f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("BridgeStinger", -1.29f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("Ambience", -3.51f);
		}
		// scene2Dead sets the same five mixer values, enables the death scene, starts
		// endSequence.InitiateMoment and adds an ambience zone with track 3.
		if(saved.scene2Dead){
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("EndingOverlay", -0.7f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("Klaxxon", -2.87f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("SecondBoom", 0f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("BridgeStinger", -1.29f);
			Station.Audio.Mixer.MasterMixer.theAudioMixer.SetFloat("Ambience", -3.51f);
			thisInstance.milaDeath.EnableDeathScene();
			thisInstance.endSequence.InitiateMoment();
			Station.Audio.AudioController.TheAudioController.Ambience.AddZone(new Station.Audio.SoundZoneProperties(Station.Audio.SoundType.Ambience, 3, 1.0f, 1.0f));
		}

		// The saved ambience track is always added last, after any track-3 zone added by the
		// scene2Dead branch.
		Station.Audio.AudioController.TheAudioController.Ambience.AddZone(new Station.Audio.SoundZoneProperties(Station.Audio.SoundType.Ambience, saved.ambienceNumber, 1.0f, 1.0f));

		// Any value other than 626, for example 0, sets isCorrupted; a match clears it, so every
		// Load overwrites the flag.
		if(saved.saveCorruptionCheck != 626){
			SaveGameMaster.Instance.isCorrupted = true;
		}else{
			SaveGameMaster.Instance.isCorrupted = false;
		}
	}
}
