using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeautifyEffect;
using Station;
using Station.Audio;
using Station.Interaction;
using Station.Level.Lounge;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>Mila's death, the escape pod, the ending and the planet (J33).</summary>
public class EndingTests : SceneTest
{
	readonly Player player;
	readonly List<int> scenesBuilt = new List<int>();

	public EndingTests()
	{
		player = Rigs.Player(Vector3.zero);
		EngineHost.RegisterScene(0, "Title", () => scenesBuilt.Add(0));
		EngineHost.RegisterScene(1, "Empty", () => scenesBuilt.Add(1));
		EngineHost.RegisterScene(5, "EndingImages", EndingImages);
		Make<SinglePuzzleEvent>("SinglePuzzleEvent");
	}

	/// <summary>The ending images scene: its end caller with the ending warp screen below it.</summary>
	void EndingImages()
	{
		scenesBuilt.Add(5);
		GameObject caller = new GameObject("EndCaller");
		GameObject screen = new GameObject("EndWarp", typeof(MeshRenderer));
		screen.transform.SetParent(caller.transform, false);
		screen.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Warp"));
		WarpImageSequence warp = screen.AddComponent<WarpImageSequence>();
		warp.warpImages = Enumerable.Range(0, 10).Select(i => new Texture2D(4, 4) { name = "End" + i }).ToArray();
		StreamIntroEnd end = caller.AddComponent<StreamIntroEnd>();
		end.isEndCaller = true;
		end.endWarp = warp;
	}

	/// <summary>A door as the scenes hold it: its animator and sphere trigger, with muted lock sounds.</summary>
	static InteractiveDoor Door(string name, bool locked = false)
	{
		InteractiveDoor door = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject(name, typeof(Animator), typeof(SphereCollider));
			door = go.AddComponent<InteractiveDoor>();
			door.startLocked = locked;
			door.muteDoorSounds = true;
		});
		return door;
	}

	static GameObject Thing(string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go;
	}

	static GameObject[] Things(string name, int count, bool active = true)
	{
		return Enumerable.Range(0, count).Select(i => Thing(name + i, active)).ToArray();
	}

	[Fact]
	public void EmergencyRunsTheDoorsLightsAndPodAndCullsTheIntro()
	{
		GameObject[] rooms = Things("Room", 2), lamps = Things("Lamp", 2), scene1Off = Things("Scene1Off", 2), scene1On = Things("Scene1On", 1, false);
		GameObject hangarLights = Thing("HangarLights"), localRoom = Thing("LocalRoom");
		Make<MilaDeathSequence>("Sender", m =>
		{
			m.isSender = true;
			m.disableRooms = rooms;
			m.deactivateLights = lamps;
			m.disableScene1 = scene1Off;
			m.enableScene1 = scene1On;
			m.hangarLights = hangarLights;
		});

		InteractiveDoor milaDoor = Door("MilaDoor"), bridgeDoor = Door("BridgeDoor"), lockDoor = Door("LockDoor");
		InteractiveDoor[] lockDoors = { Door("Lock0"), Door("Lock1") }, unlockDoors = { Door("Unlock0", true) }, stairs = { Door("Stairs0", true) };
		GameObject lightRoot = Thing("EmergencyLights");
		for (int i = 0; i < 2; i++)
			new GameObject("Warning" + i).AddComponent<Animator>().transform.SetParent(lightRoot.transform, false);
		foreach (Animator a in lightRoot.GetComponentsInChildren<Animator>())
			a.enabled = false;
		Animator pod = new GameObject("EscapePod").AddComponent<Animator>(), mila = new GameObject("MilaLimp").AddComponent<Animator>();
		mila.gameObject.SetActive(false);
		GameObject blocker = Thing("DoorBlocker", false), podReady = Thing("PodReady", false), podNotReady = Thing("PodNotReady"), sparks = Thing("Sparks", false),
			shake = Thing("FirstShake"), podBlocker = Thing("PodBlocker"), explosionObject = Thing("Explosion", false);
		StationExplosion explosion = explosionObject.AddComponent<StationExplosion>();
		TurnOffLights lights = Make<TurnOffLights>("StationLights", t => t.enabled = false);
		MilaDeathSequence emergency = Make<MilaDeathSequence>("Emergency", m =>
		{
			m.isReceiver = true;
			m.gameObject.AddComponent<BoxCollider>().enabled = false;
			m.secretDoor = m.gameObject.AddComponent<Animation>();
			m.secretDoor.enabled = false;
			// The receiver's arrays, no longer than the sender's, keep what they hold and take the rest from it.
			m.disableRooms = new GameObject[2];
			m.deactivateLights = new GameObject[1];
			m.disableScene1 = new[] { null, localRoom };
			m.enableScene1 = new GameObject[1];
			m.emergencyLightRoot = lightRoot;
			m.milaDoor = milaDoor; m.bridgeDoor = bridgeDoor; m.lockDoor = lockDoor;
			m.lockDoors = lockDoors; m.unlockDoors = unlockDoors; m.stairwellDoors = stairs;
			m.doorBlocker = blocker;
			m.turnLightsOut = lights;
			m.escapePod = pod; m.milaLimp = mila;
			m.podReady = podReady; m.podNotReady = podNotReady;
			m.ceilingSparks = sparks; m.firstShake = shake;
			m.escapePodBlocker = podBlocker;
			m.explosion = explosion;
		});
		Frames(2);
		Assert.Equal(rooms, emergency.disableRooms);
		Assert.Equal(new[] { scene1Off[0], localRoom }, emergency.disableScene1);
		Assert.Same(hangarLights, emergency.hangarLights);

		// Mila's door shuts behind the player and locks; the rooms behind it go 3 s later.
		milaDoor.OpenDoor();
		emergency.LockMilaDoor();
		Assert.False(milaDoor.Condition);
		Assert.True(milaDoor.Locked && blocker.activeSelf);
		Assert.False(milaDoor.GetComponent<SphereCollider>().enabled);
		Seconds(3.1f);
		Assert.All(rooms, r => Assert.False(r.activeSelf));

		emergency.DeathScene1();
		Assert.False(scene1Off[0].activeSelf || localRoom.activeSelf);
		Assert.True(scene1On[0].activeSelf);
		Assert.False(unlockDoors[0].Locked || lockDoors[0].Locked || bridgeDoor.Locked);
		Assert.True(lockDoor.Locked && lights.enabled);

		emergency.ActivateWarningLights();
		Assert.All(lightRoot.GetComponentsInChildren<Animator>(), a => Assert.True(a.enabled));
		Assert.All(lockDoors, d => Assert.True(d.Locked));
		Assert.False(lamps[0].activeSelf || hangarLights.activeSelf);
		Assert.True(lamps[1].activeSelf);
		Assert.True(lights.lightsStartOff);

		emergency.DeathScene2();
		Assert.True(emergency.secretDoor.enabled && emergency.GetComponent<BoxCollider>().enabled);
		emergency.EnableOtherDoors();
		Assert.False(stairs[0].Locked);

		emergency.LeaningOnControls();
		Assert.True(mila.gameObject.activeSelf && sparks.activeSelf);
		Assert.False(shake.activeSelf);
		Assert.Equal(3f, mila.speed);
		emergency.EscapePodDoor();
		Assert.True(podReady.activeSelf);
		Assert.False(podNotReady.activeSelf);
		Assert.Equal(new[] { "DieLong", "DeathPose" }, mila.TriggersFired);
		Assert.True(pod.GetBool("OpenDoor"));
		Assert.False(pod.GetBool("RaiseGuard"));
		Seconds(1.3f);
		Assert.True(pod.GetBool("RaiseGuard"));
		emergency.ActivateExplosionSequence();
		Assert.True(explosionObject.activeSelf);
		Assert.False(podBlocker.activeSelf);

		// Opening Mila's door from its trigger culls the intro's leftovers and brings in the ending images.
		GameObject introLeftover = Thing("IntroShip"), stationLeftover = Thing("IntroCanvas");
		Transform podMount = new GameObject("PodMount").transform;
		Make<StreamIntroEnd>("Initializer", s => { s.isInitializer = true; s.destroySceneObjects = new[] { introLeftover }; s.escapePod = podMount; s.explosionSequence = explosion; });
		Make<StreamIntroEnd>("Destroyer", s => { s.isSceneDestroyer = true; s.destroySceneObjects = new[] { stationLeftover }; });
		milaDoor.Locked = false;
		emergency.OpenMilaDoor();
		Frames(3);
		Assert.True(milaDoor.Condition);
		Assert.True(introLeftover == null && stationLeftover == null);
		Assert.True(SinglePuzzleEvent.Instance.enableWarpAndCull);
		Assert.Equal(new[] { 5 }, scenesBuilt);
		Assert.Same(podMount, explosion.warpImages.transform.parent);

		// Once the bridge door has closed, the door triggers do nothing more.
		emergency.CloseBridgeDoor();
		emergency.OpenBridgeDoor();
		emergency.CloseMilaDoor();
		Assert.False(bridgeDoor.Condition);
		Assert.True(milaDoor.Condition);
		AssertNoErrors();
	}

	/// <summary>The loading screen the save master keeps across loads, and the controller handler it asks about the mouse.</summary>
	static SaveGameMaster SaveMaster()
	{
		Make<ControllerUIHandler>("ControllerUI");
		return Make<SaveGameMaster>("SaveGameMaster", s =>
		{
			s.loadingScreen = new GameObject("LoadingScreen", typeof(AudioListener));
			s.loadingScreen.transform.SetParent(s.transform, false);
			s.loadingScreen.SetActive(false);
			s.loadingBackground = new GameObject("Background").AddComponent<Image>();
			s.loadingText = new GameObject("LoadingText").AddComponent<Text>();
			s.loadingFrame = Thing("Frame", false);
			s.loadingAnimation = Thing("Spinner", false);
			s.loadingBar = (RectTransform)new GameObject("Bar", typeof(RectTransform)).transform;
			foreach (Component part in new Component[] { s.loadingBackground, s.loadingText, s.loadingFrame.transform, s.loadingAnimation.transform, s.loadingBar })
				part.transform.SetParent(s.loadingScreen.transform, false);
			s.alphaSpeed = 4f;
			s.completedGameFile = "StationCompleted";
		});
	}

	[Fact]
	public void EndingExplodesShowsCreditsCompletesTheGameAndCancelReturnsToTheTitle()
	{
		SaveMaster();
		Camera camera = Player.Camera;
		Beautify beautify = camera.gameObject.AddComponent<Beautify>();
		beautify.bloom = true;
		CTAA_PC ctaa = camera.gameObject.AddComponent<CTAA_PC>();
		camera.gameObject.AddComponent<EZCameraShake.CameraShaker>();
		Rigidbody[] pieces = Enumerable.Range(0, 2).Select(i => new GameObject("ShipPiece" + i).AddComponent<Rigidbody>()).ToArray();
		GameObject ship = Thing("ShipPieces");
		foreach (Rigidbody piece in pieces)
		{
			piece.isKinematic = true;
			piece.transform.SetParent(ship.transform, false);
		}
		GameObject credits = Thing("Credits", false);
		credits.AddComponent<Canvas>();
		GameObject[] corks = Things("Cork", 2), interior = Things("Interior", 2);
		AudioSource music = AudioRig.Source("CreditsMusic");
		music.volume = 1f;
		FadeableAudioSource fader = music.gameObject.AddComponent<FadeableAudioSource>();
		fader.Source = music;
		SceneCulling culler = Make<SceneCulling>("EndCuller", c => c.enabled = false);
		Make<StationExplosion>("Sender", e =>
		{
			e.isSender = true;
			e.corkCollision1 = corks[0];
			e.corkCollision2 = corks[1];
			e.disableScene = interior;
		});
		StationExplosion ending = Make<StationExplosion>("StationExplosion", e =>
		{
			e.isReceiver = true;
			e.gameObject.AddComponent<Animator>().enabled = false;
			e.gameObject.AddComponent<TurnOffLights>();
			e.explodeStation = e.gameObject.AddComponent<Detonator>();
			e.culler = culler;
			e.player = player.GetComponent<FirstPersonController>();
			e.mainCam = camera;
			e.shipPieces = ship;
			e.escapePod = new GameObject("EscapePod").AddComponent<Animator>();
			e.gameCredits = credits;
			e.wallCork = Thing("WallCork", false);
			e.endGlitch = camera.gameObject.AddComponent<GlitchEffect>();
			e.endGlitch.enabled = false;
			e.glitchIntensity = 0.4f;
			e.disableScene = new GameObject[2];
			Rigs.Set(e, "creditsScreenMusic", fader);
		});
		Frames(2);

		ending.BeginSequence();
		Assert.Equal(70000f, camera.layerCullDistances[1]);
		Assert.Equal(1000f, camera.layerCullDistances[2]);
		Assert.Equal(70000f, camera.farClipPlane);
		Assert.True(ending.player.verticalSlice && culler.enabled && ending.GetComponent<Animator>().enabled);
		Assert.Equal(0f, ending.player.gravityMultiplier);
		Assert.Equal(16, player.gameObject.layer);

		// The animation's events, in the clip's order.
		ending.DisableMovement();
		ending.ParentToPod();
		ending.ActivateEscapePodClose();
		ending.ActivateEscapePodEject();
		Assert.Same(ending.escapePod.transform, player.transform.parent);
		Assert.True(ending.escapePod.GetBool("CloseDoors") && ending.escapePod.GetBool("EjectPod"));
		ending.DeactivateCorkCollision();
		Assert.False(corks[0].activeSelf || corks[1].activeSelf);
		ending.DisableScene();
		Assert.False(interior[0].activeSelf || interior[1].activeSelf);
		ending.ActivateGlitch();
		ending.DisableCameraEffects();
		Assert.False(beautify.bloom || ctaa.CTAA_Enabled);
		ending.Explode();
		Assert.Equal(0.17f, Time.timeScale);
		Assert.Equal(1, ending.explodeStation.ExplodeCount);
		Assert.Equal(AnimatorUpdateMode.UnscaledTime, ending.GetComponent<Animator>().updateMode);
		Frames(1);
		Assert.True(ending.endGlitch.enabled);
		Assert.Equal(0.4f, ending.endGlitch.intensity);
		Seconds(5f);
		Assert.All(pieces, p => Assert.True(p.isKinematic));
		Seconds(1f);
		Assert.All(pieces, p => Assert.False(p.isKinematic));

		ending.ActivateCredits();
		Assert.True(credits.activeSelf);
		Assert.Equal(RenderMode.WorldSpace, credits.GetComponent<Canvas>().renderMode);
		// In free roam the last achievement isn't granted; in the story it is.
		SinglePuzzleEvent.Instance.freeRoam = true;
		ending.ActivateAchievement();
		Assert.Empty(Steamworks.SteamUserStats.Achievements);
		SinglePuzzleEvent.Instance.freeRoam = false;
		ending.ActivateAchievement();
		Assert.Equal(new[] { "SECRET_KEEPER" }, Steamworks.SteamUserStats.Achievements);
		ending.GameComplete();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "StationCompleted")));

		// "Cancel" held in the credits loads the title once: the empty scene, then the title.
		ending.StartEscapeCheck();
		Frames(2);
		Assert.Empty(scenesBuilt);
		EngineHost.SetButton("Cancel", true);
		Seconds(3f);
		EngineHost.SetButton("Cancel", false);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(new[] { 1, 0 }, scenesBuilt);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.True(music.volume < 1f);
		AssertNoErrors();
	}
}
