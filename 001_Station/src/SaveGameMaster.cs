/*
 * Drives the game's save, load and scene-loading flow from one persistent object. It fades a
 * loading screen in, loads scenes by build index, and either starts a fresh game or reads an
 * AllSavedInfo from a file, a bundled text asset or a console manager, then restores each kind of
 * interactive object by matching its saveID against saved entries. Saving enables all culled
 * rooms, runs nine per-type save steps, then writes the result. The coroutines coordinate through
 * static and instance flags: isRunning guards against overlapping jobs, finishedRoutines counts
 * completed steps up to 10, and fadeIn signals a waiting loading or saving screen to fade out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Globalization;
using Station.Audio.Mixer;
using Station.Interaction;
using Station.Level.Lounge;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Path = System.IO.Path;

public class SaveGameMaster : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to reach Start; later copies destroy themselves, so this keeps
	/// pointing at the object kept across scene loads.
	/// </summary>
	public static SaveGameMaster Instance;
	/// <summary>
	/// Holds the whole save snapshot; it is cleared before each save or load and replaced by
	/// deserialization on desktop and free-explore loads.
	/// </summary>
	public AllSavedInfo SavedInfo;
	public bool activateIDGeneration;
	/// <summary>
	/// Static so other code can tell a saved-game load (true) from a new game (false) once
	/// LoadingScreen has picked its path.
	/// </summary>
	public static bool loadingSavedGame;
	public SceneCulling activateRooms;
	/// <summary>
	/// Shared busy flag: SaveData and LoadData start work only while it is false, and the ID
	/// routines, PrepSave and PostLoad each set it back to false when they finish.
	/// </summary>
	public static bool isRunning;

	/// <summary>
	/// Set after a main-menu reload and cleared after a save; nothing else in this class reads it.
	/// </summary>
	public bool hasLoaded;

	public AsyncOperation levelStream;
	public AsyncOperation additiveScene;
	public GameObject loadingScreen;
	public Image loadingBackground;
	public Text loadingText;

	public Image savingBackground;
	public Text savingText;

	/// <summary>
	/// Alpha gained or lost per second of unscaled time during fades; with 2 and 60 fps, each frame
	/// adds about 0.033, so a full fade takes about 30 frames.
	/// </summary>
	public float alphaSpeed;
	/// <summary>
	/// Handshake between a worker and a screen coroutine: LoadingScreen and SavingScreen wait while
	/// it is false, and PostLoad, PrepSave, SaveConsoleSettings or the main-menu path set it true
	/// to let the screen fade out.
	/// </summary>
	public bool fadeIn;
	public bool isNewGame;

	/// <summary>
	/// Step counter for PrepSave and PostLoad: each adds 1 after enabling rooms or loading scenes,
	/// and each of nine per-type methods adds 1, so both wait for exactly 10 before going on, then
	/// reset it to 0.
	/// </summary>
	public static int finishedRoutines;
	public string completedGameFile;
	public GameObject loadingAnimation;

	public RectTransform loadingBar;
	public GameObject loadingFrame;

	public bool isMainMenu;
	public GameObject corruptionWindow;
	public GameObject corruptionButton;
	public bool isCorrupted;
	public bool isLoading;

	/// <summary>
	/// Bundled save snapshot that LoadData deserializes instead of a file when isFreeExplore is
	/// set.
	/// </summary>
	public TextAsset freeExploreSave;
	public bool isFreeExplore;

	/// <summary>
	/// Next saveID to hand out; static and never reset here, so IDs are unique across every object
	/// type the ID routines visit.
	/// </summary>
	public static int idNum = 1;

	/// <summary>
	/// Scratch fields reused by SavingScreen while reading localized text entries.
	/// </summary>
	public System.Xml.XmlNode data;
	public System.Xml.XmlNodeList nodeList;
	/// <summary>
	/// Fired from RestoreSound, 0.75 s after a load finishes.
	/// </summary>
	[SerializeField] UnityEvent levelLoadedEvent;

	/// <summary>
	/// Keeps the first instance alive across scene changes and destroys later copies, then starts
	/// the delayed language check.
	/// </summary>
	private void Start()
	{
		if (Instance == null)
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
		else if (Instance != this)
		{
			Destroy(gameObject);
		}

		StartCoroutine(CheckLocalization());
	}

	/// <summary>
	/// Waits ten end-of-frame yields before checking the language, giving other objects' startup
	/// code several frames to run first.
	/// </summary>
	public IEnumerator CheckLocalization()
	{
		int counter = 0;
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		while (counter < 10)
		{
			counter++;
			yield return waitEnd;
		}
		SteamAchievements.CheckLanguage();

		if (XBoxManager.instance != null)
		{
		}

		if (PS4Mananger.instance != null)
		{
		}
	}

	/// <summary>
	/// Silences all audio by zeroing the global listener volume; RestoreSound sets it back to 1.
	/// </summary>
	void MuteSound()
	{
		AudioListener.volume = 0;
	}

	/// <summary>
	/// Called by name through Invoke at the end of LoadingScreen, so it also serves as the
	/// level-loaded notification.
	/// </summary>
	void RestoreSound()
	{
		AudioListener.volume = 1;
		levelLoadedEvent.Invoke();
	}

	/// <summary>
	/// Runs the full loading sequence and is started by name from LoadLevel and NewGame, which lets
	/// PostLoad stop it by that name. It freezes player input, fades the screen in, takes one of
	/// three paths (main menu, saved game, new game), waits for fadeIn, resets mixer levels, then
	/// fades out and releases input.
	/// </summary>
	public IEnumerator LoadingScreen()
	{
		WaitForSeconds waitSec = new WaitForSeconds(0.01f);
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		int counter = 0;
		// Input and interaction statics are switched off here and only some are switched back on
		// at the end; later scene setup is expected to reset the rest.
		FirstPersonController.trackWalking = false;
		fadeIn = false;
		if (FindObjectOfType<FirstPersonController>() != null)
		{
			FindObjectOfType<FirstPersonController>().disableFunction = true;
		}

		MenuHold.isEngaged = true;
		PlayerMenu.isEngaged = true;
		Station.Interaction.SmoothZoom.canZoom = false;
		Station.Level.Lounge.TurnOffLights.setLightState = false;
		CollisionBuddy.isOne = true;

		loadingScreen.SetActive(true);
		loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, 0);
		loadingText.enabled = true;
		loadingFrame.SetActive(true);
		// Fades use unscaled delta time, so they still advance if the game was paused with
		// timeScale 0 before the load began.
		while (loadingBackground.color.a < 1)
		{
			loadingBackground.color = new Color(loadingBackground.color.r, loadingBackground.color.g,
				loadingBackground.color.b, loadingBackground.color.a + alphaSpeed * Time.unscaledDeltaTime);
			loadingText.color = new Color(loadingText.color.r, loadingText.color.g,
				loadingText.color.b, loadingText.color.a + alphaSpeed * Time.unscaledDeltaTime);
			yield return waitEnd;
		}

		// Only one AudioListener should be active, so the player camera's is turned off before the
		// loading screen's listener is turned on.
		if (Station.Player.ThePlayer != null)
		{
			Station.Player.Camera.GetComponent<AudioListener>().enabled = false;
		}

		loadingScreen.GetComponent<AudioListener>().enabled = true;

		if (ControllerUIHandler.singleton.isMouse)
		{
			ControllerUIHandler.singleton.showMouse = false;
		}

		// Restores normal time so scene loading and later scaled waits, such as PostLoad's
		// WaitForSeconds, progress.
		Time.timeScale = 1;

		ItemPickup.canTrigger = false;

		loadingAnimation.SetActive(true);

		// Main-menu path reloads build index 1 and then 0, each in Single mode; the bar moves from
		// -350 to -160 and then to 0 as each load completes.
		if (isMainMenu)
		{
			levelStream = SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
			yield return new WaitUntil(() => levelStream.isDone);
			loadingBar.anchoredPosition = new Vector2(-160, loadingBar.anchoredPosition.y);

			levelStream = SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);
			yield return new WaitUntil(() => levelStream.isDone);
			loadingBar.anchoredPosition = new Vector2(0, loadingBar.anchoredPosition.y);

			hasLoaded = true;

			fadeIn = true;
			if (XBoxManager.instance != null) { XBoxManager.instance.SetPresence("mainMenu"); }
		}
		else if (!isNewGame)
		{
			loadingSavedGame = true;
			LoadData("StationSaveData");
		}
		else
		{
			loadingSavedGame = false;

			// New-game path loads scene 2 alone, then adds IntroImages and scene 3, moving the bar
			// to -200, -100 and -50 after each one.
			levelStream = SceneManager.LoadSceneAsync(2, LoadSceneMode.Single);
			yield return new WaitUntil(() => levelStream.isDone);
			loadingBar.anchoredPosition = new Vector2(-200, loadingBar.anchoredPosition.y);

			additiveScene = SceneManager.LoadSceneAsync("IntroImages", LoadSceneMode.Additive);
			yield return new WaitUntil(() => additiveScene.isDone);
			loadingBar.anchoredPosition = new Vector2(-100, loadingBar.anchoredPosition.y);

			additiveScene = SceneManager.LoadSceneAsync(3, LoadSceneMode.Additive);
			yield return new WaitUntil(() => additiveScene.isDone);
			loadingBar.anchoredPosition = new Vector2(-50, loadingBar.anchoredPosition.y);

			// Waits until a SceneDisabler in the loaded scenes reports it is ready, so fading out
			// never reveals a half-prepared level.
			while (!SceneDisabler.codeEnabled)
			{
				yield return waitEnd;
			}

			fadeIn = true;
			isNewGame = false;
			FirstPersonController.trackWalking = false;

			if (XBoxManager.instance != null) { XBoxManager.instance.SetPresence("newGame"); }
		}

		// Blocks here until whichever path ran sets fadeIn, which is PostLoad on a saved-game
		// load.
		while (!fadeIn)
		{
			yield return waitEnd;
		}

		Station.Level.Lounge.TurnOffLights.setLightState = true;

		if (MasterMixer.theAudioMixer != null)
		{
			MasterMixer.theAudioMixer.SetFloat("EndingOverlay", -0.7f);
			MasterMixer.theAudioMixer.SetFloat("Klaxxon", -2.87f);
			MasterMixer.theAudioMixer.SetFloat("SecondBoom", 0);
			MasterMixer.theAudioMixer.SetFloat("BridgeStinger", -1.29f);
			MasterMixer.theAudioMixer.SetFloat("Ambience", -3.51f);
		}

		GC.Collect();
		// Sound is restored 0.75 s after this point, while the screen is still fading out.
		Invoke("RestoreSound", 0.75f);
		loadingAnimation.SetActive(false);
		loadingText.enabled = false;
		loadingFrame.SetActive(false);
		// Resets the progress bar to its starting position for the next load.
		loadingBar.anchoredPosition = new Vector2(-350, loadingBar.anchoredPosition.y);
		// Dropdown entries are offset by one from language codes, and codes 0 and 1 are left
		// alone; for example, currentLanguage 3 selects dropdown entry 2.
		if (LocalizedTextBox.currentLanguage != 0 &&
		    LocalizedTextBox.currentLanguage != 1)
		{
			MenuControl.instance.languageDropdown.value = LocalizedTextBox.currentLanguage - 1;
		}

		yield return waitEnd;
		while (loadingBackground.color.a > 0)
		{
			loadingBackground.color = new Color(loadingBackground.color.r, loadingBackground.color.g,
				loadingBackground.color.b, loadingBackground.color.a - alphaSpeed * Time.unscaledDeltaTime);
			yield return waitEnd;
		}

		loadingBackground.color = new Color(loadingBackground.color.r, loadingBackground.color.g,
			loadingBackground.color.b, 0);
		// On the main menu the loading screen object stays active; only its background has faded
		// to transparent.
		if (!isMainMenu)
		{
			loadingScreen.SetActive(false);
		}

		// Clearing isLoading last allows LoadLevel or NewGame to start another load.
		isLoading = false;
		ItemPickup.canTrigger = true;
		isMainMenu = false;
		fadeIn = false;
	}
	
	/// <summary>
	/// Non-coroutine entry point for UI callbacks that need to start the console settings save.
	/// </summary>
	public void ConsoleSettingsCaller()
	{
		StartCoroutine(SaveConsoleSettings());
	}

	/// <summary>
	/// Shows the saving screen while a console manager saves player settings, then sets fadeIn so
	/// SavingScreen fades out; each platform block runs only when its manager exists.
	/// </summary>
	public IEnumerator SaveConsoleSettings()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		if (PS4Mananger.instance != null)
		{
			StartCoroutine(SavingScreen());
			PS4Mananger.instance.SetupPlayerSettings();
			PS4Mananger.instance.PS4SaveGame(PS4Mananger.instance.previousSavedGame);

			while (PS4Mananger.isSaving)
			{
				yield return null;
			}
			yield return waitEnd;
			fadeIn = true;
		}

		if (XBoxManager.instance != null)
		{
			StartCoroutine(SavingScreen());
			XBoxManager.instance.SetupPlayerSettings();
			XBoxManager.instance.SaveXbox(XBoxManager.instance.previousSavedGame);

			while (XBoxManager.isSaving)
			{
				yield return null;
			}
			yield return waitEnd;
			fadeIn = true;
		}
	}

	/// <summary>
	/// Fades in a localized "saving" overlay, waits for fadeIn, switches to a second localized
	/// message, holds it 0.5 s in real time, then fades out and gives control back. It sets fadeIn
	/// false on entry, so the caller must set it true once its work ends.
	/// </summary>
	public IEnumerator SavingScreen()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		fadeIn = false;

		// Each TextBox has three runs of per-language child nodes: line spacing at languageIndex,
		// font size at languageIndex plus numberOfLanguages, and text at languageIndex plus twice
		// that; with 5 languages and index 2 the items read are 2, 7 and 12.
		data = LocalizedTextBox.instance.mainLevelXML.GetElementsByTagName("TextBox").Item(85);
		nodeList = data.ChildNodes;
		// Line spacing is parsed with the invariant culture, so a value such as "1.2" reads the
		// same whatever the system locale.
		savingText.lineSpacing = float.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
		savingText.fontSize = int.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
		savingText.text = nodeList.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages*2)).InnerText;

		// Player movement and menus are only locked in-game; on the title menu there is no player
		// controller to disable.
		if (!MenuControl.instance.isTitleMenu)
		{
			FindObjectOfType<FirstPersonController>().disableFunction = true;
			MenuHold.isEngaged = true;
			PlayerMenu.isEngaged = true;
			NewCrouch.canCrouch = false;
		}

		loadingScreen.SetActive(true);

		// With a controller, UI navigation is blocked during the save instead of hiding the mouse
		// cursor.
		if (ControllerUIHandler.singleton.isMouse)
		{
			ControllerUIHandler.singleton.showMouse = false;
		}
		else
		{ 
			EventSystem.current.sendNavigationEvents = false;
		}

		
		while (savingBackground.color.a < 1)
		{
			savingBackground.color = new Color(savingBackground.color.r, savingBackground.color.g,
				savingBackground.color.b, savingBackground.color.a + alphaSpeed * Time.unscaledDeltaTime);

			savingText.color = new Color(savingText.color.r, savingText.color.g,
				savingText.color.b, savingText.color.a + alphaSpeed * Time.unscaledDeltaTime);
			yield return waitEnd;
		}

		// Waits until the save coroutine signals completion through fadeIn.
		while (!fadeIn)
		{
			yield return waitEnd;
		}

		data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(70);
		nodeList = data.ChildNodes;
		savingText.lineSpacing = float.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
		savingText.fontSize = int.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
		savingText.text = nodeList.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages*2)).InnerText;

		yield return new WaitForSecondsRealtime(0.5f);
		
		while (savingBackground.color.a > 0)
		{
			savingBackground.color = new Color(savingBackground.color.r, savingBackground.color.g,
				savingBackground.color.b, savingBackground.color.a - alphaSpeed * Time.unscaledDeltaTime);
			savingText.color = new Color(savingText.color.r, savingText.color.g,
				savingText.color.b, savingText.color.a - alphaSpeed * Time.unscaledDeltaTime);
			yield return waitEnd;
		}

		if (ControllerUIHandler.singleton.isMouse)
		{
			ControllerUIHandler.singleton.showMouse = true;
		}
		else
		{ 
			EventSystem.current.sendNavigationEvents = true;
		}
		
		loadingScreen.SetActive(false);
		// Resets the handshake flag so the next save or load starts from false.
		fadeIn = false;
		if (!MenuControl.instance.isTitleMenu)
		{
			FindObjectOfType<FirstPersonController>().disableFunction = false;
			MenuHold.isEngaged = false;
			PlayerMenu.isEngaged = false;
			NewCrouch.canCrouch = true;
		}
	}

	/// <summary>
	/// isLoading stops a second press from starting another LoadingScreen while one is running;
	/// LoadingScreen or PostLoad's corruption branch clears it.
	/// </summary>
	public void LoadLevel()
	{
		if (!isLoading)
		{
			isLoading = true;
			StartCoroutine("LoadingScreen");
		}
	}

	/// <summary>
	/// Same guard as LoadLevel, but marks the load as a new game so LoadingScreen takes the
	/// fresh-start path.
	/// </summary>
	public void NewGame()
	{
		if (!isLoading)
		{
			isNewGame = true;
			isLoading = true;
			StartCoroutine("LoadingScreen");
		}
	}
	
	/// <summary>
	/// Starts the eight per-type ID coroutines one frame apart. They run in parallel and all draw
	/// from the static idNum, so IDs of different types interleave but never repeat.
	/// </summary>
	public IEnumerator IDObjects()
	{
		WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
		int idCounter = 0;
		while (idCounter < 8)
		{
			switch (idCounter)
			{
				case 0:
					StartCoroutine(IDPickupable());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
				case 1:
					StartCoroutine(IDSwingPull());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
				case 2:
					StartCoroutine(IDInteractiveDoor());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
				case 3:
					StartCoroutine(IDShakeTriggerNew());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
				case 4:
					StartCoroutine(IDKeypad());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
				case 5:
					StartCoroutine(IDAudioLogTransition());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
				case 6:
					StartCoroutine(IDTurnOffLights());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
				case 7:
					StartCoroutine(IDTurbulenceObject());
					isRunning = true;
					idCounter++;
					yield return waitEndFrame;
					break;
			}
		}
	}

	/// <summary>
	/// Collects and writes a save. It enables every culled room so their objects can be found, runs
	/// nine per-type save steps 0.1 s apart in real time, waits for finishedRoutines to reach 10,
	/// restores culling, then writes through the console manager or to a file. SavingScreen runs
	/// alongside and fades out when fadeIn is set at the end.
	/// </summary>
	public IEnumerator PrepSave(string fileName)
	{
		WaitForSecondsRealtime waitSeconds = new WaitForSecondsRealtime(0.1f);
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();

		if (SavedInfo != null)
		{
			SavedInfo.ClearAll();
		}


		int saveCounter = 0;
		StartCoroutine(SavingScreen());
		activateRooms = SceneCulling.masterScriptInstance;
		// FindObjectsOfType only returns active objects, so rooms disabled by culling must be
		// enabled before the save steps search them, and the search must wait until culling has
		// finished.
		activateRooms.EnableAll();
		while (activateRooms.isRunning)
		{
			yield return waitFrame;
		}

		yield return new WaitForSecondsRealtime(1f);
		// This increment plus the nine from the save steps brings finishedRoutines to the 10
		// awaited below.
		finishedRoutines++;

		SinglePuzzleEvent.Instance.saveCorruptionCheck = 1001;



		// Each case runs one save step and advances the counter, yielding 0.1 s between steps, so
		// the nine steps take about 0.9 s.
		while (saveCounter < 9)
		{
			switch (saveCounter)
			{

				case 0:
					SaveTurnOffLightsM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 1:
					SaveSinglePuzzleEventM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 2:
					SavePickupableM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 3:
					SaveSwingPullM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 4:
					SaveInteractiveDoorM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 5:
					SaveShakeTriggerNewM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 6:
					SaveKeypadM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 7:
					SaveAudioLogTransitionM();
					saveCounter++;
					yield return waitSeconds;
					break;
				case 8:
					SaveTurbulenceObjectM();
					saveCounter++;
					yield return waitSeconds;
					break;
			}
		}

		while (finishedRoutines != 10)
		{
			yield return waitFrame;
		}

		// Returns the room culling to its normal state once every save step has reported in.
		activateRooms.SelectiveDisable();
		while (activateRooms.isRunning)
		{
			yield return waitFrame;
		}

		isRunning = false;
		BinaryFormatter bf = new BinaryFormatter();
		if (XBoxManager.instance != null)
		{
			XBoxManager.instance.SaveXbox(SavedInfo);
			while (XBoxManager.isSaving)
			{
				yield return null;
			}
			yield return waitFrame;
			XBoxManager.instance.UpdateItemStat();
			XBoxManager.pickedUpNum = 0;
			yield return waitFrame;
			XBoxManager.instance.UpdateWalkingStat();
			XBoxManager.metersWalked = 0;
			
		}
		else if(PS4Mananger.instance != null)
		{
			PS4Mananger.instance.PS4SaveGame(SavedInfo);
			while (PS4Mananger.isSaving)
			{
				yield return null;
			}
			yield return waitFrame;
		}
		else
		{
			// Desktop saves go to persistentDataPath joined with fileName by a plain slash.
			FileStream file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.OpenOrCreate);
			bf.Serialize(file, SavedInfo);
			file.Close();

		}

		hasLoaded = false;
		Debug.Log("Saved!");
		// Resets the shared counter for the next save or load, then releases SavingScreen through
		// fadeIn.
		finishedRoutines = 0;
		fadeIn = true;
		FindObjectOfType<MenuControl>().UpdateLoadButton();
	}

	/// <summary>
	/// Rebuilds the level from SavedInfo. After any console load completes, it checks a marker in
	/// the saved puzzle data; on a match it loads scenes 2 and 3, runs nine per-type load steps 0.1
	/// s apart, waits for finishedRoutines to reach 10, and sets fadeIn so LoadingScreen finishes.
	/// Otherwise it shows the corruption window and stops LoadingScreen.
	/// </summary>
	public IEnumerator PostLoad(string fileName)
	{
		WaitForSeconds waitSeconds = new WaitForSeconds(0.1f);
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		if (XBoxManager.instance != null)
		{
			while (XBoxManager.isLoading) { yield return null; }
		}
		if (PS4Mananger.instance != null)
		{
			while (PS4Mananger.isLoading) { yield return null; }
		}
		int loadCounter = 0;
		// Only a saved snapshot whose saveCorruptionCheck equals 626 is accepted; any other value
		// goes to the corruption branch.
		if (SavedInfo.savedSinglePuzzleEvent.saveCorruptionCheck == 626)
		{
			levelStream = SceneManager.LoadSceneAsync(2, LoadSceneMode.Single);
			yield return new WaitUntil(() => levelStream.isDone);
			loadingBar.anchoredPosition = new Vector2(-200, loadingBar.anchoredPosition.y);

			additiveScene =
				SceneManager.LoadSceneAsync(3, LoadSceneMode.Additive);
			yield return new WaitUntil(() => additiveScene.isDone);
			loadingBar.anchoredPosition = new Vector2(-150, loadingBar.anchoredPosition.y);

			// levelLoaded stays false while saved state is applied and turns true after all nine
			// load steps have run.
			SceneCulling.levelLoaded = false;
			while (!SceneDisabler.codeEnabled)
			{
				yield return waitFrame;
			}

			// Like PrepSave, this plus nine step increments brings finishedRoutines to 10.
			finishedRoutines++;
			while (loadCounter < 9)
			{
				switch (loadCounter)
				{
					case 0:
						LoadSwingPullM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 1:
						LoadPickupableM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 2:
						LoadTurnOffLightsM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 3:
						LoadInteractiveDoorM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 4:
						LoadShakeTriggerNewM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 5:
						LoadKeypadM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 6:
						LoadSinglePuzzleEventM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 7:
						LoadAudioLogTransitionM();
						loadCounter++;
						yield return waitSeconds;
						break;
					case 8:
						LoadTurbulenceObjectM();
						loadCounter++;
						yield return waitSeconds;
						break;
				}
			}

			while (finishedRoutines != 10)
			{
				yield return waitFrame;
			}

			loadingBar.anchoredPosition = new Vector2(-100, loadingBar.anchoredPosition.y);
			SceneCulling.levelLoaded = true;
			Resources.UnloadUnusedAssets();
			// Scaled wait of 2 s; LoadData has already set timeScale to 1, so it elapses normally.
			yield return new WaitForSeconds(2f);
			loadingBar.anchoredPosition = new Vector2(-50, loadingBar.anchoredPosition.y);
			Debug.Log("Loaded!");

			FirstPersonController.trackWalking = true;

			isRunning = false;

			yield return waitFrame;
			finishedRoutines = 0;
			fadeIn = true;
		}
		else
		{
			corruptionWindow.SetActive(true);
			isRunning = false;
			isLoading = false;
			isMainMenu = true;
			// StopCoroutine by name only stops coroutines started by name, which is how LoadLevel
			// and NewGame start LoadingScreen; setting isMainMenu means the next LoadLevel returns
			// to the menu.
			StopCoroutine("LoadingScreen");
			ControllerUIHandler.singleton.Highlight(corruptionButton);
		}
	}

	/// <summary>
	/// Starts PrepSave only when no other save, load or ID job has isRunning set, and then marks
	/// the job as running.
	/// </summary>
	public void SaveData(string fileName)
	{
		if (!isRunning)
		{
			StartCoroutine(PrepSave(fileName));
			isRunning = true;
		}
	}

	/// <summary>
	/// Fills SavedInfo from the first source that applies: the Xbox manager, the PS4 manager, the
	/// save file, or the free-explore asset, then starts PostLoad if nothing else is running.
	/// </summary>
	public void LoadData(string fileName)
	{
		Time.timeScale = 1;
		BinaryFormatter bf = new BinaryFormatter();
		if (SavedInfo != null)
		{
			SavedInfo.ClearAll();
		}

		if (XBoxManager.instance != null)
		{
			XBoxManager.instance.LoadGame();
		}
		else if(PS4Mananger.instance != null)
		{
			PS4Mananger.instance.LoadGame();
		}
		else if (!isFreeExplore)
		{
			// FileMode.Open throws if the file is absent, and nothing in this method catches it.
			FileStream file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open);
			SavedInfo = (AllSavedInfo) bf.Deserialize(file);
			file.Close();
		}
		else
		{
			// Free-explore loads read the bundled snapshot from memory, so no file on disk is
			// needed.
			Stream stream = new MemoryStream(freeExploreSave.bytes);
			SavedInfo = (AllSavedInfo) bf.Deserialize(stream);
		}

		if (!isRunning)
		{
			isRunning = true;
			StartCoroutine(PostLoad(fileName));
		}
	}

	/// <summary>
	/// Returns false only when File.Delete throws; File.Delete does not throw for a missing file,
	/// so that case returns true.
	/// </summary>
	public static bool DeleteSaveGame(string fileName)
	{
		try
		{
			System.IO.File.Delete(Application.persistentDataPath + "/" + fileName);
			print("Deleted!");
		}
		catch (Exception)
		{
			print("nope");
			return false;
		}

		return true;
	}


	public static bool DoesSaveGameExist(string name)
	{
		return File.Exists(GetSavePath(name));
	}

	/// <summary>
	/// Builds the path under Application.dataPath with a ".sav" extension appended to name.
	/// </summary>
	private static string GetSavePath(string name)
	{
		return Path.Combine(Application.dataPath, name + ".sav");
	}

	/// <summary>
	/// Assigns each Pickupable the next idNum, one object per frame; each object is disabled while
	/// it is numbered and re-enabled when the next one is reached, and the last is re-enabled after
	/// the loop.
	/// </summary>
	IEnumerator IDPickupable()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		Pickupable[] pickupableIDArray = FindObjectsOfType<Pickupable>();
		int indexer = 0;
		while (indexer < pickupableIDArray.Length)
		{
			pickupableIDArray[indexer].saveID = idNum;
			pickupableIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				pickupableIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		}

		pickupableIDArray[indexer - 1].enabled = true;

		isRunning = false;
		print("IDPickupable");
	}


	/// <summary>
	/// Saves every Pickupable in the scene, plus each SinglePuzzleEvent inventory object whose
	/// isDestroyed flag is set; null inventory slots are skipped.
	/// </summary>
	void SavePickupableM()
	{
		SavePickupable savePickScript;
		Pickupable[] pickupableArray = FindObjectsOfType<Pickupable>();
		for (int i = 0; i < pickupableArray.Length; i++)
		{
			savePickScript = new SavePickupable();
			if (pickupableArray[i] != null)
			{
				savePickScript.Save(pickupableArray[i]);
			}
		}

		for (int i = 0; i < SinglePuzzleEvent.Instance.inventoryObjects.Length; i++)
		{
			if (SinglePuzzleEvent.Instance.inventoryObjects[i] != null && SinglePuzzleEvent.Instance.inventoryObjects[i].isDestroyed)
			{
				
				savePickScript = new SavePickupable();
				savePickScript.Save(SinglePuzzleEvent.Instance.inventoryObjects[i]);
			}
		}

		finishedRoutines++;
	}

	/// <summary>
	/// Builds a saveID-to-entry map from the parallel savedPickupableKeys and savedPickupable
	/// lists, then applies each entry to the scene object with that saveID. When a key repeats, the
	/// first entry is kept and the later one's position is printed; objects with no entry stay as
	/// they are.
	/// </summary>
	void LoadPickupableM()
	{
		SavePickupable savePickScript = new SavePickupable();
		Pickupable[] pickupableArray = FindObjectsOfType<Pickupable>();
		Dictionary<int, SavePickupable> pickCube = new Dictionary<int, SavePickupable>();
		for (int i = 0; i < SavedInfo.savedPickupable.Count; i++)
		{
			if (!pickCube.ContainsKey(SavedInfo.savedPickupableKeys[i]))
			{
				pickCube.Add(SavedInfo.savedPickupableKeys[i], SavedInfo.savedPickupable[i]);
			}
			else
			{
				print(" Pickupable " + SavedInfo.savedPickupable[i].positionX + " " + SavedInfo.savedPickupable[i].positionY + " " + SavedInfo.savedPickupable[i].positionZ);
			}
		}
		
		for (int i = 0; i < pickupableArray.Length; i++)
		{
			if (pickCube.ContainsKey(pickupableArray[i].saveID))
			{
				savePickScript.Load(pickupableArray[i], pickCube[pickupableArray[i].saveID]);
			}
		}

		pickCube.Clear();

		finishedRoutines++;
	}
	
	/// <summary>
	/// Same per-frame numbering scheme as IDPickupable, applied to TurbulenceObject components.
	/// </summary>
	IEnumerator IDTurbulenceObject()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		TurbulenceObject[] turbulenceObjectIDArray = FindObjectsOfType<TurbulenceObject>();
		int indexer = 0;
		while (indexer < turbulenceObjectIDArray.Length)
		{
			turbulenceObjectIDArray[indexer].saveID = idNum;
			turbulenceObjectIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				turbulenceObjectIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		} 
		
		turbulenceObjectIDArray[indexer - 1].enabled = true;
		isRunning = false;
		print("IDTurbulenceObject");
	} 
	
	/// <summary>
	/// Creates a SaveTurbulenceObject for each TurbulenceObject found and passes the object to its
	/// Save method.
	/// </summary>
	void SaveTurbulenceObjectM()
	{
		SaveTurbulenceObject saveScript;
		TurbulenceObject[] turbArray = FindObjectsOfType<TurbulenceObject>();
		for (int i = 0; i < turbArray.Length; i++)
		{
			saveScript = new SaveTurbulenceObject();
			saveScript.Save(turbArray[i]);
		}
		finishedRoutines++;
	} 
	
	/// <summary>
	/// Matches saved entries to scene objects by saveID; a repeated key keeps its first entry and
	/// is otherwise ignored.
	/// </summary>
	void LoadTurbulenceObjectM()
	{
		SaveTurbulenceObject saveScript = new SaveTurbulenceObject();
		TurbulenceObject[] turbArray = FindObjectsOfType<TurbulenceObject>();
		Dictionary<int, SaveTurbulenceObject> turbDict = new Dictionary<int, SaveTurbulenceObject>();
		for (int i = 0; i < SavedInfo.savedTurbulenceObject.Count; i++)
		{
			if (!turbDict.ContainsKey(SavedInfo.savedTurbulenceObjectKeys[i]))
			{
				turbDict.Add(SavedInfo.savedTurbulenceObjectKeys[i], SavedInfo.savedTurbulenceObject[i]);
			}
		}
		
		for (int i = 0; i < turbArray.Length; i++)
		{
			if (turbDict.ContainsKey(turbArray[i].saveID))
			{
				saveScript.Load(turbArray[i], turbDict[turbArray[i].saveID]);
			}
		}

		turbDict.Clear();

		finishedRoutines++;
	}
	
	/// <summary>
	/// Same per-frame numbering scheme, applied to SwingPull components.
	/// </summary>
	IEnumerator IDSwingPull()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		SwingPull[] swingPullIDArray = FindObjectsOfType<SwingPull>();
		int indexer = 0;
		while (indexer < swingPullIDArray.Length)
		{
			swingPullIDArray[indexer].saveID = idNum;
			swingPullIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				swingPullIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		} 
		
		swingPullIDArray[indexer - 1].enabled = true;
		isRunning = false;
		print("IDSwingPull");
	} 
	
	void SaveSwingPullM()
	{
		SaveSwingPull saveScript;
		SwingPull[] swingPullArray = FindObjectsOfType<SwingPull>();
		for (int i = 0; i < swingPullArray.Length; i++)
		{
			saveScript = new SaveSwingPull();
			saveScript.Save(swingPullArray[i]);
		}
		finishedRoutines++;
	} 
	
	/// <summary>
	/// Runs first in PostLoad's load order; entries are matched by saveID, with the first of any
	/// repeated key kept.
	/// </summary>
	void LoadSwingPullM()
	{
		SaveSwingPull saveScript = new SaveSwingPull();
		SwingPull[] swingPullArray = FindObjectsOfType<SwingPull>();
		Dictionary<int, SaveSwingPull> swingDict = new Dictionary<int, SaveSwingPull>();
		for (int i = 0; i < SavedInfo.savedSwingPull.Count; i++)
		{
			if (!swingDict.ContainsKey(SavedInfo.savedSwingPullKeys[i]))
			{
				swingDict.Add(SavedInfo.savedSwingPullKeys[i], SavedInfo.savedSwingPull[i]);
			}
		}
		
		for (int i = 0; i < swingPullArray.Length; i++)
		{
			if (swingDict.ContainsKey(swingPullArray[i].saveID))
			{
				saveScript.Load(swingPullArray[i], swingDict[swingPullArray[i].saveID]);
			}
		}

		swingDict.Clear();

		finishedRoutines++;
	}
	
	/// <summary>
	/// Same per-frame numbering scheme, applied to InteractiveDoor components.
	/// </summary>
	IEnumerator IDInteractiveDoor()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		InteractiveDoor[] interactiveDoorIDArray = FindObjectsOfType<InteractiveDoor>();
		int indexer = 0;
		while (indexer < interactiveDoorIDArray.Length)
		{
			interactiveDoorIDArray[indexer].saveID = idNum;
			interactiveDoorIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				interactiveDoorIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		} 
		
		interactiveDoorIDArray[indexer - 1].enabled = true;
		isRunning = false;
		print("IDInteractiveDoor");
	} 
	
	void SaveInteractiveDoorM()
	{
		SaveInteractiveDoor saveScript;
		InteractiveDoor[] interactiveDoorArray = FindObjectsOfType<InteractiveDoor>();
		for (int i = 0; i < interactiveDoorArray.Length; i++)
		{
			saveScript = new SaveInteractiveDoor();
			saveScript.Save(interactiveDoorArray[i]);
		}
		finishedRoutines++;
	} 
	
	/// <summary>
	/// Matches saved door entries to scene doors by saveID; doors without a saved entry are left
	/// unchanged.
	/// </summary>
	void LoadInteractiveDoorM()
	{
		SaveInteractiveDoor saveScript = new SaveInteractiveDoor();
		InteractiveDoor[] interactiveDoorArray = FindObjectsOfType<InteractiveDoor>();
		Dictionary<int, SaveInteractiveDoor> dRotateDict = new Dictionary<int, SaveInteractiveDoor>();
		for (int i = 0; i < SavedInfo.savedInteractiveDoor.Count; i++)
		{
			if (!dRotateDict.ContainsKey(SavedInfo.savedInteractiveDoorKeys[i]))
			{
				dRotateDict.Add(SavedInfo.savedInteractiveDoorKeys[i], SavedInfo.savedInteractiveDoor[i]);
			}
		}
		
		for (int i = 0; i < interactiveDoorArray.Length; i++)
		{
			if (dRotateDict.ContainsKey(interactiveDoorArray[i].saveID))
			{
				saveScript.Load(interactiveDoorArray[i], dRotateDict[interactiveDoorArray[i].saveID]);
			}
		}

		dRotateDict.Clear();

		finishedRoutines++;
	}
	
	/// <summary>
	/// Same per-frame numbering scheme, applied to ShakeTriggerNew components.
	/// </summary>
	IEnumerator IDShakeTriggerNew()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		ShakeTriggerNew[] shakeTriggerNewIDArray = FindObjectsOfType<ShakeTriggerNew>();
		int indexer = 0;
		while (indexer < shakeTriggerNewIDArray.Length)
		{
			shakeTriggerNewIDArray[indexer].saveID = idNum;
			shakeTriggerNewIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				shakeTriggerNewIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		} 
		
		shakeTriggerNewIDArray[indexer - 1].enabled = true;
		isRunning = false;
		print("IDShakeTriggerNew");
	} 
	
	void SaveShakeTriggerNewM()
	{
		SaveShakeTriggerNew saveScript;
		ShakeTriggerNew[] shakeTriggerNewArray = FindObjectsOfType<ShakeTriggerNew>();
		for (int i = 0; i < shakeTriggerNewArray.Length; i++)
		{
			saveScript = new SaveShakeTriggerNew();
			saveScript.Save(shakeTriggerNewArray[i]);
		}
		finishedRoutines++;
	} 
	
	/// <summary>
	/// Matches saved entries to ShakeTriggerNew objects by saveID, keeping the first entry for a
	/// repeated key.
	/// </summary>
	void LoadShakeTriggerNewM()
	{
		SaveShakeTriggerNew saveScript = new SaveShakeTriggerNew();
		ShakeTriggerNew[] shakeTriggerNewArray = FindObjectsOfType<ShakeTriggerNew>();
		Dictionary<int, SaveShakeTriggerNew> earthStateDict = new Dictionary<int, SaveShakeTriggerNew>();
		for (int i = 0; i < SavedInfo.savedShakeTriggerNew.Count; i++)
		{
			if (!earthStateDict.ContainsKey(SavedInfo.savedShakeTriggerNewKeys[i]))
			{
				earthStateDict.Add(SavedInfo.savedShakeTriggerNewKeys[i], SavedInfo.savedShakeTriggerNew[i]);
			}
		}
		
		for (int i = 0; i < shakeTriggerNewArray.Length; i++)
		{
			if (earthStateDict.ContainsKey(shakeTriggerNewArray[i].saveID))
			{
				saveScript.Load(shakeTriggerNewArray[i], earthStateDict[shakeTriggerNewArray[i].saveID]);
			}
		}

		earthStateDict.Clear();

		finishedRoutines++;
	}
	
	/// <summary>
	/// Same per-frame numbering scheme, applied to Keypad components.
	/// </summary>
	IEnumerator IDKeypad()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		Keypad[] keypadIDArray = FindObjectsOfType<Keypad>();
		int indexer = 0;
		while (indexer < keypadIDArray.Length)
		{
			keypadIDArray[indexer].saveID = idNum;
			keypadIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				keypadIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		} 
		
		keypadIDArray[indexer - 1].enabled = true;
		isRunning = false;
		print("IDKeyoad");
	} 
	
	/// <summary>
	/// Saves every Keypad in the scene and also each keypad in SinglePuzzleEvent.keypadPuzzles
	/// whose unlocked flag is set.
	/// </summary>
	void SaveKeypadM()
	{
		SaveKeypad saveScript;
		Keypad[] keypadArray = FindObjectsOfType<Keypad>();
		for (int i = 0; i < keypadArray.Length; i++)
		{
			saveScript = new SaveKeypad();
			saveScript.Save(keypadArray[i]);
		}

		for (int i = 0; i < SinglePuzzleEvent.Instance.keypadPuzzles.Length; i++)
		{
			if (SinglePuzzleEvent.Instance.keypadPuzzles[i].unlocked)
			{
				saveScript = new SaveKeypad();
				saveScript.Save(SinglePuzzleEvent.Instance.keypadPuzzles[i]);
			}
		}

		finishedRoutines++;
	}
	
	/// <summary>
	/// Matches saved keypad entries to scene keypads by saveID, keeping the first entry for a
	/// repeated key.
	/// </summary>
	void LoadKeypadM()
	{
		SaveKeypad saveScript = new SaveKeypad();
		Keypad[] keypadArray = FindObjectsOfType<Keypad>();
		Dictionary<int, SaveKeypad> keypadDict = new Dictionary<int, SaveKeypad>();
		for (int i = 0; i < SavedInfo.savedKeypad.Count; i++)
		{
			if (!keypadDict.ContainsKey(SavedInfo.savedKeypadKeys[i]))
			{
				keypadDict.Add(SavedInfo.savedKeypadKeys[i], SavedInfo.savedKeypad[i]);
			}
		}
		
		for (int i = 0; i < keypadArray.Length; i++)
		{
			if (keypadDict.ContainsKey(keypadArray[i].saveID))
			{
				saveScript.Load(keypadArray[i], keypadDict[keypadArray[i].saveID]);
			}
		}

		keypadDict.Clear();

		finishedRoutines++;
	}
	
	/// <summary>
	/// Same per-frame numbering scheme, applied to AudioLogTransition components.
	/// </summary>
	IEnumerator IDAudioLogTransition()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		AudioLogTransition[] audioLogTransitionIDArray = FindObjectsOfType<AudioLogTransition>();
		int indexer = 0;
		while (indexer < audioLogTransitionIDArray.Length)
		{
			audioLogTransitionIDArray[indexer].saveID = idNum;
			audioLogTransitionIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				audioLogTransitionIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		} 
		
		audioLogTransitionIDArray[indexer - 1].enabled = true;
		isRunning = false;
		print("IDAudioLogTransition");
	} 
	
	/// <summary>
	/// Saves every AudioLogTransition in the scene, plus SinglePuzzleEvent audio logs flagged
	/// isDestroyed that are not marked dontSave.
	/// </summary>
	void SaveAudioLogTransitionM()
	{
		SaveAudioLogTransition saveScript;
		AudioLogTransition[] audLogTransArray = FindObjectsOfType<AudioLogTransition>();
		for (int i = 0; i < audLogTransArray.Length; i++)
		{
			saveScript = new SaveAudioLogTransition();
			saveScript.Save(audLogTransArray[i]);
		}

		for (int i = 0; i < SinglePuzzleEvent.Instance.audioLogs.Length; i++)
		{
			if (SinglePuzzleEvent.Instance.audioLogs[i].isDestroyed && !SinglePuzzleEvent.Instance.audioLogs[i].dontSave)
			{
				saveScript = new SaveAudioLogTransition();
				saveScript.Save(SinglePuzzleEvent.Instance.audioLogs[i]);
			}
		}
		finishedRoutines++;
	} 
	
	/// <summary>
	/// Matches saved audio log entries to scene objects by saveID, keeping the first entry for a
	/// repeated key.
	/// </summary>
	void LoadAudioLogTransitionM()
	{
		SaveAudioLogTransition saveScript = new SaveAudioLogTransition();
		AudioLogTransition[] audLogTransArray = FindObjectsOfType<AudioLogTransition>();
		Dictionary<int, SaveAudioLogTransition> audioLogDict = new Dictionary<int, SaveAudioLogTransition>();
		for (int i = 0; i < SavedInfo.savedAudioLogTransition.Count; i++)
		{
			if (!audioLogDict.ContainsKey(SavedInfo.savedAudioLogTransitionKeys[i]))
			{
				audioLogDict.Add(SavedInfo.savedAudioLogTransitionKeys[i], SavedInfo.savedAudioLogTransition[i]);
			}
		}
		
		for (int i = 0; i < audLogTransArray.Length; i++)
		{
			if (audioLogDict.ContainsKey(audLogTransArray[i].saveID))
			{
				saveScript.Load(audLogTransArray[i], audioLogDict[audLogTransArray[i].saveID]);
			}
		}

		audioLogDict.Clear();

		finishedRoutines++;
	}
	
	/// <summary>
	/// Same per-frame numbering scheme, applied to TurnOffLights components.
	/// </summary>
	IEnumerator IDTurnOffLights()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame();
		TurnOffLights[] turnOffLightsIDArray = FindObjectsOfType<TurnOffLights>();
		int indexer = 0;
		while (indexer < turnOffLightsIDArray.Length)
		{
			turnOffLightsIDArray[indexer].saveID = idNum;
			turnOffLightsIDArray[indexer].enabled = false;
			if (indexer > 0)
			{
				turnOffLightsIDArray[indexer - 1].enabled = true;
			}

			idNum++;
			indexer++;
			yield return waitFrame;
		} 
		
		turnOffLightsIDArray[indexer - 1].enabled = true;
		isRunning = false;
		print("IDTurnOffLights");
	} 
	
	/// <summary>
	/// First step in PrepSave's save order; creates a SaveTurnOffLights for each light controller
	/// found.
	/// </summary>
	void SaveTurnOffLightsM()
	{
		SaveTurnOffLights saveScript;
		TurnOffLights[] turnOffLightArray = FindObjectsOfType<TurnOffLights>();
		for (int i = 0; i < turnOffLightArray.Length; i++)
		{
			saveScript = new SaveTurnOffLights();
			saveScript.Save(turnOffLightArray[i]);
		}
		finishedRoutines++;
	} 
	
	/// <summary>
	/// Matches saved light entries to scene light controllers by saveID, keeping the first entry
	/// for a repeated key.
	/// </summary>
	void LoadTurnOffLightsM()
	{
		SaveTurnOffLights saveScript = new SaveTurnOffLights();
		TurnOffLights[] turnOffLightArray = FindObjectsOfType<TurnOffLights>();
		Dictionary<int, SaveTurnOffLights> turnOffLightsDict = new Dictionary<int, SaveTurnOffLights>();
		for (int i = 0; i < SavedInfo.savedTurnOffLights.Count; i++)
		{
			if (!turnOffLightsDict.ContainsKey(SavedInfo.savedTurnOffLightsKeys[i]))
			{
				turnOffLightsDict.Add(SavedInfo.savedTurnOffLightsKeys[i], SavedInfo.savedTurnOffLights[i]);
			}
		}
		
		for (int i = 0; i < turnOffLightArray.Length; i++)
		{
			if (turnOffLightsDict.ContainsKey(turnOffLightArray[i].saveID))
			{
				saveScript.Load(turnOffLightArray[i], turnOffLightsDict[turnOffLightArray[i].saveID]);
			}
		}

		turnOffLightsDict.Clear();

		finishedRoutines++;
	}

	/// <summary>
	/// The puzzle-event save reads no object from this class; it is handed no argument, unlike the
	/// other save steps.
	/// </summary>
	void SaveSinglePuzzleEventM()
	{
		SaveSinglePuzzleEvent saveScript = new SaveSinglePuzzleEvent();
		saveScript.Save();
		finishedRoutines++;
	}

	/// <summary>
	/// Applies SavedInfo.savedSinglePuzzleEvent, the same record PostLoad checks before it loads
	/// any scene.
	/// </summary>
	void LoadSinglePuzzleEventM()
	{
		SaveSinglePuzzleEvent saveScript = new SaveSinglePuzzleEvent();
		saveScript.Load(SavedInfo.savedSinglePuzzleEvent);
		finishedRoutines++;
	}

	/// <summary>
	/// Opens the completion file with OpenOrCreate and closes it at once, so the file exists
	/// afterwards and any content it had is kept.
	/// </summary>
	public void GameComplete()
	{
		FileStream file = File.Open(Application.persistentDataPath + "/" + completedGameFile, FileMode.OpenOrCreate);
		file.Close();
	}

	/// <summary>
	/// Marks the next load as free explore, so LoadData reads the bundled snapshot, then starts the
	/// normal load.
	/// </summary>
	public void FreeExplore()
	{
		isFreeExplore = true;
		LoadLevel();
	}

	/// <summary>
	/// Outside the editor this ends the process at once, with no further Unity shutdown steps; in
	/// the editor it only prints.
	/// </summary>
	public void QuitGame()
	{
		print("quitting!");
		if (!Application.isEditor)
		{
			Process.GetCurrentProcess().Kill();
		}
	}
}
