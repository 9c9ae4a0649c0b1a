/*
 * Drives the end-of-game scripts in a test scene. The constructor makes the player and the
 * SinglePuzzleEvent the sequences read. It registers scenes 0, 1 and 5 with callbacks that record
 * their index in scenesBuilt, so tests can check which loads happened and in what order. Each test
 * assembles what a scene would hold with Make, Door, Thing and Things. It then calls the
 * animation-event methods directly in clip order and checks object activity, door state, animator
 * parameters and camera settings, with Frames and Seconds where a step waits. Door, Thing and
 * SaveMaster are internal static and hold no per-test state.
 */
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

/// <summary>Mila's death, the escape pod, the ending and the planet.</summary>
public class EndingTests : SceneTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own player and an empty
	/// scenesBuilt.
	/// </summary>
	readonly Player player;
	readonly List<int> scenesBuilt = new List<int>();

	public EndingTests()
	{
		player = Rigs.Player(Vector3.zero);
		EngineHost.RegisterScene(0, "Title", () => scenesBuilt.Add(0));
		EngineHost.RegisterScene(1, "Empty", () => scenesBuilt.Add(1));
		// Loading scene 5 runs EndingImages, which records the load and builds the end caller.
		EngineHost.RegisterScene(5, "EndingImages", EndingImages);
		Make<SinglePuzzleEvent>("SinglePuzzleEvent");
	}

	/// <summary>The ending images scene: its end caller with the ending warp screen below it.</summary>
	void EndingImages()
	{
		scenesBuilt.Add(5);
		StreamIntroEnd end = new GameObject("EndCaller").AddComponent<StreamIntroEnd>();
		end.isEndCaller = true;
		end.endWarp = new GameObject("EndWarp").AddComponent<WarpImageSequence>();
		// Passing false keeps the warp's local position zero under its parent.
		end.endWarp.transform.SetParent(end.transform, false);
	}

	/// <summary>A door as the scenes hold it: its animator and sphere trigger, with muted lock sounds.</summary>
	internal static InteractiveDoor Door(string name, bool locked = false)
	{
		InteractiveDoor door = null;
		EngineHost.Build(() =>
		{
			// The Animator and SphereCollider are added with the GameObject, so they already exist
			// when InteractiveDoor is added and its Awake runs.
			GameObject go = new GameObject(name, typeof(Animator), typeof(SphereCollider));
			door = go.AddComponent<InteractiveDoor>();
			door.startLocked = locked;
			door.muteDoorSounds = true;
		});
		return door;
	}

	internal static GameObject Thing(string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		return go;
	}

	static GameObject[] Things(string name, int count, bool active = true)
	{
		// Names carry the index, for example Room0 and Room1.
		return Enumerable.Range(0, count).Select(i => Thing(name + i, active)).ToArray();
	}

	[Fact]
	public void EmergencyRunsTheDoorsLightsAndPodAndCullsTheIntro()
	{
		// These are the sender's arrays, which the receiver's shorter or partly empty arrays draw
		// on below.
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
		// The warning animators start disabled so that ActivateWarningLights turning them on can
		// be checked.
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
			// Length 1 against the sender's 2, so later only lamps[0] is turned off and lamps[1]
			// stays active.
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
		// Two frames let the sender and receiver exchange their arrays.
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
		// DeathScene1 unlocks these doors while locking lockDoor and enabling the light
		// controller.
		Assert.False(unlockDoors[0].Locked || lockDoors[0].Locked || bridgeDoor.Locked);
		Assert.True(lockDoor.Locked && lights.enabled);

		emergency.ActivateWarningLights();
		Assert.All(lightRoot.GetComponentsInChildren<Animator>(), a => Assert.True(a.enabled));
		Assert.All(lockDoors, d => Assert.True(d.Locked));
		Assert.False(lamps[0].activeSelf || hangarLights.activeSelf);
		Assert.True(lamps[1].activeSelf);
		// The light controller is left set to start with the lights off.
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
		// The limp animator fires DieLong and then DeathPose, in that order.
		Assert.Equal(new[] { "DieLong", "DeathPose" }, mila.TriggersFired);
		Assert.True(pod.GetBool("OpenDoor"));
		Assert.False(pod.GetBool("RaiseGuard"));
		// RaiseGuard is set some time after OpenDoor and within 1.3 s.
		Seconds(1.3f);
		Assert.True(pod.GetBool("RaiseGuard"));
		emergency.ActivateExplosionSequence();
		Assert.True(explosionObject.activeSelf);
		Assert.False(podBlocker.activeSelf);

		// Opening Mila's door from its trigger culls the intro's leftovers and brings in the ending images.
		GameObject introLeftover = Thing("IntroShip"), stationLeftover = Thing("IntroCanvas");
		Transform podMount = new GameObject("PodMount").transform;
		// The initializer and destroyer each list a leftover object that opening the door should
		// destroy.
		Make<StreamIntroEnd>("Initializer", s => { s.isInitializer = true; s.destroySceneObjects = new[] { introLeftover }; s.escapePod = podMount; s.explosionSequence = explosion; });
		Make<StreamIntroEnd>("Destroyer", s => { s.isSceneDestroyer = true; s.destroySceneObjects = new[] { stationLeftover }; });
		milaDoor.Locked = false;
		emergency.OpenMilaDoor();
		Frames(3);
		Assert.True(milaDoor.Condition);
		// Destroyed Unity objects compare equal to null, so both leftovers are gone after three
		// frames.
		Assert.True(introLeftover == null && stationLeftover == null);
		Assert.True(SinglePuzzleEvent.Instance.enableWarpAndCull);
		// Scene 5 is loaded exactly once, and the explosion's warp images end up under the pod
		// mount.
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
	internal static SaveGameMaster SaveMaster()
	{
		Make<ControllerUIHandler>("ControllerUI");
		return Make<SaveGameMaster>("SaveGameMaster", s =>
		{
			// The loading screen carries its own AudioListener and starts inactive; the parts
			// below are parented under it.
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
			// GameComplete writes a file of this name under Application.persistentDataPath.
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
			// The pieces stay kinematic until the explosion releases them.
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
		// BeginSequence sets cull distances of 70000 for layer 1 and 1000 for layer 2, and a far
		// clip plane of 70000. It also zeroes gravity and moves the player to layer 16.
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
		// Explode slows time to 0.17 and sets the animator to unscaled time, so the clip keeps
		// running at real speed.
		Assert.Equal(0.17f, Time.timeScale);
		Assert.Equal(1, ending.explodeStation.ExplodeCount);
		Assert.Equal(AnimatorUpdateMode.UnscaledTime, ending.GetComponent<Animator>().updateMode);
		Frames(1);
		// The glitch effect comes on a frame after Explode, at the configured intensity of 0.4.
		Assert.True(ending.endGlitch.enabled);
		Assert.Equal(0.4f, ending.endGlitch.intensity);
		Seconds(5f);
		// At 5 s the pieces are still kinematic, and by 6 s they have been released to physics.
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
		// Only with freeRoam false is SECRET_KEEPER granted.
		Assert.Equal(new[] { "SECRET_KEEPER" }, Steamworks.SteamUserStats.Achievements);
		ending.GameComplete();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "StationCompleted")));

		// "Cancel" held in the credits loads the title once: the empty scene, then the title.
		ending.StartEscapeCheck();
		Frames(2);
		// Two frames without Cancel load nothing.
		Assert.Empty(scenesBuilt);
		EngineHost.SetButton("Cancel", true);
		Seconds(3f);
		EngineHost.SetButton("Cancel", false);
		Assert.Equal(1f, Time.timeScale);
		// Holding Cancel for 3 s restores timeScale to 1 and loads scene 1 and then scene 0, once
		// each, while the credits music starts fading.
		Assert.Equal(new[] { 1, 0 }, scenesBuilt);
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
		Assert.True(music.volume < 1f);
		AssertNoErrors();
	}

	/// <summary>A planet volume with the earth, its ground, the sun light and the two act poses.</summary>
	static PlanetPosition Planet(string name, GameObject earth, Light sun, Material unlit, bool act2, bool act3)
	{
		return Make<PlanetPosition>(name, p =>
		{
			p.earth = earth;
			// The ground is taken as the earth's first child, so the earth must have one.
			p.earthGround = earth.transform.GetChild(0).gameObject;
			p.lightSource = sun.gameObject;
			p.unlitEarth = unlit;
			// Index 0 of each pose array is the act 2 pose and index 1 the act 3 pose.
			p.earthPositions = new[] { Pose("EarthAct2", new Vector3(0f, -500f, 0f)), Pose("EarthAct3", new Vector3(300f, -200f, 0f)) };
			p.lightPositions = new[] { Pose("SunAct2", new Vector3(0f, 100f, 0f)), Pose("SunAct3", new Vector3(0f, 0f, 900f)) };
			p.isAct2 = act2;
			p.isAct3 = act3;
		});
	}

	static GameObject Pose(string name, Vector3 position)
	{
		GameObject pose = new GameObject(name);
		pose.transform.position = position;
		// The y rotation is x / 10, so the act 3 earth pose at x 300 faces 30° and the act 2 pose
		// at x 0 faces 0°.
		pose.transform.rotation = Quaternion.Euler(0f, position.x / 10f, 0f);
		return pose;
	}

	[Fact]
	public void PlanetTakesEachActsPoseOnceAndAfterALoad()
	{
		GameObject earth = Thing("Earth", false);
		new GameObject("Ground", typeof(MeshRenderer)).transform.SetParent(earth.transform, false);
		Light sun = new GameObject("Sun").AddComponent<Light>();
		sun.gameObject.SetActive(false);
		Material unlit = new Material(Shader.Find("Unlit/Texture"));
		PlanetPosition act2 = Planet("Act2Volume", earth, sun, unlit, true, false), act3 = Planet("Act3Volume", earth, sun, unlit, false, true);
		Collider body = player.GetComponent<CharacterController>();

		// Something other than the player entering moves nothing.
		act2.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		// setAct2 is still true; as the load loop below uses these flags, true means that act's
		// pose has not been taken yet.
		Assert.True(PlanetPosition.setAct2);

		act2.SendMessage("OnTriggerEnter", body);
		Assert.Equal(new Vector3(0f, -500f, 0f), earth.transform.position);
		Assert.Equal(act2.lightPositions[0].transform.position, sun.transform.position);
		Assert.True(sun.gameObject.activeSelf);
		// Act 2 moves the earth and sun, activates the sun and sets its intensity to 1.2.
		Assert.Equal(1.2f, sun.intensity);
		earth.transform.position = Vector3.zero;
		act2.SendMessage("OnTriggerEnter", body);
		// A second entry moves nothing, because act 2's pose is taken only once.
		Assert.Equal(Vector3.zero, earth.transform.position);

		act3.SendMessage("OnTriggerEnter", body);
		Assert.True(earth.activeSelf);
		Assert.Equal(new Vector3(300f, -200f, 0f), earth.transform.position);
		Assert.Equal(act3.earthPositions[1].transform.rotation, earth.transform.rotation);
		// Act 3 activates the earth, applies the act 3 pose and puts the unlit material on the
		// ground.
		Assert.Same(unlit, earth.GetComponentInChildren<MeshRenderer>().sharedMaterial);

		// A load puts back the latest act reached: act 3 over act 2, act 2 alone, or neither.
		foreach (bool reachedAct3 in new[] { true, false })
		{
			earth.transform.position = Vector3.zero;
			PlanetPosition.setAct2 = false;
			// reachedAct3 true clears setAct3, meaning act 3 was reached. ChangePlanet then uses
			// the act 3 pose (300, -200, 0); otherwise it uses act 2's (0, -500, 0).
			PlanetPosition.setAct3 = !reachedAct3;
			act2.ChangePlanet();
			Assert.Equal(reachedAct3 ? new Vector3(300f, -200f, 0f) : new Vector3(0f, -500f, 0f), earth.transform.position);
		}
		earth.transform.position = Vector3.zero;
		PlanetPosition.setAct2 = PlanetPosition.setAct3 = true;
		// With both flags true, meaning neither act was reached, the earth stays at the origin.
		act2.ChangePlanet();
		Assert.Equal(Vector3.zero, earth.transform.position);

		// The ending's last view: the act 3 pose under a dimmer sun.
		StationExplosion ending = Make<StationExplosion>("StationExplosion", e => e.planetPositioner = act2);
		earth.SetActive(false);
		// The ending re-applies the act 3 pose, re-activates the earth, clears setAct3 and dims
		// the sun to 1.1.
		ending.PostionPlanet();
		Assert.True(earth.activeSelf && !PlanetPosition.setAct3);
		Assert.Equal(new Vector3(300f, -200f, 0f), earth.transform.position);
		Assert.Equal(1.1f, sun.intensity);
		AssertNoErrors();
	}

	[Fact]
	public void FlashesGrowOnThePlanetThenFadeAndReset()
	{
		GameObject spheres = new GameObject("ExplosionLights");
		Material[] materials = new Material[3];
		for (int i = 0; i < 3; i++)
		{
			MeshRenderer sphere = new GameObject("Flash" + i).AddComponent<MeshRenderer>();
			sphere.transform.SetParent(spheres.transform, false);
			sphere.transform.localScale = Vector3.one;
			sphere.sharedMaterial = new Material(Shader.Find("Unlit/Transparent")) { color = Color.white };
			materials[i] = sphere.material;
		}
		PlanetaryExplosions flashes = Make<PlanetaryExplosions>("PlanetaryExplosions", p =>
		{
			p.explosions = spheres;
			p.minNumberExplosions = 2;
			p.maxNumberExplosions = 4;
			p.smallestExplosion = 20f;
			p.biggestExplosion = 40f;
			p.slowestExplosion = 30f;
			p.fastestExplosion = 60f;
			p.frequencyMin = 3f;
			p.frequencyMax = 4f;
			p.explosionShrinkSpeed = 1f;
		});
		// The flash spheres begin at zero scale, whatever their starting localScale.
		Assert.All(flashes.explosionLights, t => Assert.Equal(Vector3.zero, t.localScale));

		// Each flash grows to within a unit of its size (20 to 40), then fades out and waits at zero scale, clear again.
		float largest = 0f;
		bool faded = false, reset = false;
		float[] last = new float[3];
		// Across 300 frames the loop records the largest scale seen and whether any flash got less
		// than half transparent. It also notes whether any shrank from above zero to zero with its
		// alpha back at 1.
		for (int i = 0; i < 300; i++)
		{
			Frames(1);
			for (int f = 0; f < 3; f++)
			{
				float scale = flashes.explosionLights[f].localScale.x;
				largest = Mathf.Max(largest, scale);
				faded |= materials[f].color.a < 0.5f;
				reset |= last[f] > 0f && scale == 0f && materials[f].color.a == 1f;
				last[f] = scale;
			}
		}
		// The lower bound is 19 because a flash only has to grow to within a unit of its smallest
		// size of 20.
		Assert.InRange(largest, 19f, 40f);
		Assert.True(faded && reset);
		AssertNoErrors();
	}

	[Fact]
	public void EjectedPieceFliesOffOnceAndParticlesRunOnRealTimeWhileSlowed()
	{
		GameObject pod = new GameObject("EscapePod");
		Unparent panel = Make<Unparent>("Panel", u =>
		{
			u.gameObject.AddComponent<Rigidbody>();
			u.transform.SetParent(pod.transform, false);
			u.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			u.exploForce = 400f;
			u.localScale = 2f;
		}, pod.transform);
		ParticleSystem sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
		Make<UnscaledParticle>("SparksTime", u => u.particle = sparks);
		Frames(1);
		Transform piece = panel.transform;

		panel.EjectComponent();
		Frames(1);
		Assert.Null(piece.parent);
		// Once ejected the panel has no parent, scale 2, layer 13 and the asserted velocity.
		Assert.Equal(new Vector3(2f, 2f, 2f), piece.localScale);
		Assert.Equal(13, piece.gameObject.layer);
		Assert.Equal(Vector3.right * 100f * Time.fixedDeltaTime, piece.GetComponent<Rigidbody>().velocity);
		// The Unparent component has removed itself from the ejected piece.
		Assert.True(panel == null);

		// At full speed the sparks are left to the engine; slowed, they advance by real time.
		Seconds(1f);
		// At timeScale 1 the sparks' time is left at 0.
		Assert.Equal(0f, sparks.time);
		Time.timeScale = 0.17f;
		Seconds(1f);
		// At timeScale 0.17 the sparks advance by real time, about 1 s over one real second.
		Assert.InRange(sparks.time, 0.99f, 1.01f);
		AssertNoErrors();
	}
}
