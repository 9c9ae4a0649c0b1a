/*
 * Drives the arrival cutscene and the entrance through their animation events and timers, checking
 * what each step does to the player, the camera, the screens and the doors. IntroTests builds the
 * intro images scene first and lets its warp frames load. It then builds the station's intro rig
 * and seats the player in it, stepping frames or seconds between calls to the events an Animator
 * would raise. EntranceTests sets up the fuel slot with its scanner sweep, hum and doors, and
 * walks the cell from pickup to an unlocked lounge. Much of the state checked is static, such as
 * Player.Camera, MenuHold.isEngaged and FirstPersonController.trackWalking.
 */
using System.IO;
using System.Linq;
using Station;
using Station.Audio;
using Station.Audio.Waveform;
using Station.Interaction;
using Station.Level.Intro;
using Station.Level.Lounge;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>The arrival cutscene: the intro images scene with its warp screen, and the station's intro rig with the
/// player seated in the cockpit.</summary>
public class IntroTests : SceneTest
{
	/// <summary>
	/// Used both for the number of textures registered under WarpFrames and for the screen's
	/// arraySize, so the last frame shown is 49.
	/// </summary>
	const int WarpFrames = 50;
	readonly Player player;
	readonly FirstPersonController controller;
	/// <summary>
	/// The rig's destroyThings, kept here so the load and skip case can check they are destroyed
	/// along with it.
	/// </summary>
	GameObject[] leftovers;
	WarpImageSequence screen;
	TransportShipSceneScript intro;
	StreamIntroEnd warpCaller;

	public IntroTests()
	{
		// Starts 50 units up; the intro rig later reparents it into the cockpit.
		player = Rigs.Player(new Vector3(0f, 50f, 0f));
		controller = player.GetComponent<FirstPersonController>();
		// The intro switches these camera effects: CTAA and SSAO off, and the anti-aliasing, added
		// disabled, on.
		Player.Camera.gameObject.AddComponent<CTAA_PC>();
		Player.Camera.gameObject.AddComponent<SSAOPro>();
		Player.Camera.gameObject.AddComponent<UnityStandardAssets.CinematicEffects.AntiAliasing>().enabled = false;
		// Textures named Warp0 to Warp49 under one folder name; ShownFrame and the frame-window
		// theory read the index back from the name.
		for (int i = 0; i < WarpFrames; i++)
			EngineHost.RegisterResource("WarpFrames", new Texture2D(1, 1) { name = "Warp" + i });
		EndingTests.SaveMaster();
		Rigs.Localization();
		WaveformOptimized.voiceSubtitles = true;
		Make<SceneCulling>("MasterCuller", c => c.isMasterSceneCuller = true);
		Frames(1);
	}

	/// <summary>The intro images scene: the warp caller with its warp screen, whose frames load one a frame; then the
	/// station's intro rig, the player seated in its cockpit. The rig's own reference to the warp screen is the one the
	/// caller hands on: Start starts the screen in the same call that lets the caller run.</summary>
	void BuildIntro(bool load = false)
	{
		warpCaller = Make<StreamIntroEnd>("IntroWarpCaller", c =>
		{
			c.isIntroWarpCaller = true;
			// Two stills, which end up in the initializer's two Image holders in order.
			c.cinematicImages = new[] { Still(), Still() };
			GameObject plane = new GameObject("WarpScreen", typeof(MeshRenderer));
			plane.transform.SetParent(c.transform, false);
			plane.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/WarpScreen"));
			// The rig built below takes this same component as both m_movieScreen and warpImages.
			screen = plane.AddComponent<WarpImageSequence>();
			screen.folderName = "WarpFrames";
			screen.arraySize = WarpFrames;
		});
		// Frames load one per frame, so a second passes before the rig is built.
		screen.LoadImages();
		Seconds(1f);
		// Read when the rig starts: true makes it act as a loaded game, which keeps the cinematic
		// off.
		SaveGameMaster.loadingSavedGame = load;

		EngineHost.Build(() =>
		{
			Animator cockpit = Animated("Cockpit", new GameObject("CockpitMount").transform);
			// Disabled here; after the first frame the intro has switched it on.
			cockpit.enabled = false;
			// worldPositionStays is true, so the player keeps its world position when seated in
			// the cockpit.
			player.transform.SetParent(cockpit.transform, true);
			MeshRenderer movieScreen = new GameObject("MovieScreen").AddComponent<MeshRenderer>();
			movieScreen.sharedMaterial = new Material(Shader.Find("Unlit/Texture")) { mainTexture = new MovieTexture() };
			ScannerCameraEffect pulse = new GameObject("StationPulse").AddComponent<ScannerCameraEffect>();
			pulse.m_Material = new Material(Shader.Find("Hidden/ScannerEffect"));
			Demo1 espial = pulse.gameObject.AddComponent<Demo1>();
			espial.m_Scanner = pulse;
			espial.targetPos = pulse.transform;
			leftovers = new[] { new GameObject("IntroProps"), new GameObject("CockpitSeat") };

			GameObject rig = new GameObject("TransportShipSceneScript");
			rig.AddComponent<TurnOffLights>().enabled = false;
			intro = rig.AddComponent<TransportShipSceneScript>();
			intro.playerCamera = Player.Camera.gameObject;
			// Both fields point at the warp screen, and the caller's handover is later checked to
			// deliver this same instance.
			intro.m_movieScreen = intro.warpImages = screen;
			Rigs.Set(intro, "m_AnimatedCockpitAnimator", cockpit);
			foreach (string name in new[] { "m_TransportShipAnimator", "m_DockingSteps", "m_Planet", "m_Entrance", "m_Sun" })
				Rigs.Set(intro, name, Animated(name.Substring(2), null));
			intro.culler = new GameObject("CockpitCuller").AddComponent<SceneCulling>();
			intro.singlePuzzle = new GameObject("SinglePuzzleEvent").AddComponent<SinglePuzzleEvent>();
			intro.fieldOfView = new GameObject("FovSlider").AddComponent<Slider>();
			// Slider defaults to a 0–1 range and clamps its value, so this maximum of 90 is what
			// lets the rig's 65 stand.
			intro.fieldOfView.maxValue = 90f;
			intro.subtitlesBox = new GameObject("Subtitles").AddComponent<Text>();
			intro.movieScreen = movieScreen.gameObject.AddComponent<Movie>();
			intro.espialPulse = espial;
			intro.introCinematic = EndingTests.Thing("IntroCinematic", false);
			intro.destroyThings = leftovers;
			intro.entranceLights = new[] { Animated("EntranceLight0", null), Animated("EntranceLight1", null) };
			foreach (Animator light in intro.entranceLights)
				light.enabled = false;
			intro.cockpitModel = Animated("SinglePlayerCockpit", null).gameObject;
			// Starts inactive; a load or a skip turns it on with Pose set.
			intro.cockpitModel.SetActive(false);
			intro.smoke = EndingTests.Thing("Smoke", false);
			intro.blueLights = EndingTests.Thing("BlueLights", false);
			intro.cockpitCollision = EndingTests.Thing("CockpitCollision", false);
			intro.loungeAudioLog = new GameObject("LoungeAudioLog");
			intro.cockpitLight = new GameObject("CockpitLight");

			// The initializer links the rig to the transport ship, which becomes the warp screen's
			// parent, and to the Image holders the caller's stills are copied into.
			StreamIntroEnd initializer = new GameObject("Initializer").AddComponent<StreamIntroEnd>();
			initializer.isInitializer = true;
			initializer.introCinematic = intro;
			initializer.transportShip = new GameObject("TransportShip");
			initializer.cinematicImageHolder = new[] { new GameObject("Still0").AddComponent<Image>(), new GameObject("Still1").AddComponent<Image>() };
		});
	}

	static Sprite Still()
	{
		return Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero, 100f);
	}

	static Animator Animated(string name, Transform parent)
	{
		Animator animator = new GameObject(name).AddComponent<Animator>();
		animator.transform.SetParent(parent, false);
		return animator;
	}

	Animator Anim(string field)
	{
		// Reads a private Animator field of the rig by reflection; a wrong name gives a null
		// FieldInfo and fails on GetValue.
		return (Animator)typeof(TransportShipSceneScript).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(intro);
	}

	int ShownFrame()
	{
		// Texture names are "Warp" plus the index, so the first four characters are dropped:
		// "Warp23" gives 23.
		return int.Parse(screen.GetComponent<Renderer>().material.mainTexture.name.Substring(4));
	}

	float ScreenOpacity()
	{
		return screen.GetComponent<Renderer>().material.GetFloat("_Opacity");
	}

	[Fact]
	public void ArrivalWarpsShakesSubtitlesAndHandsControlBack()
	{
		BuildIntro();
		// One frame runs the rig's start: the player is locked in, the menus are held, gravity is
		// off, and the camera's far plane and cull distances are set for the flight.
		Frames(1);
		Camera camera = Player.Camera;
		Assert.False(controller.canMoveCharacter || controller.canRotateCamera || FirstPersonController.trackWalking);
		Assert.True(controller.disableFunction && MenuHold.isEngaged && PlayerMenu.isEngaged);
		Assert.False(SmoothZoom.canZoom || NewCrouch.canCrouch || Player.showDot);
		Assert.Equal(0f, controller.gravityMultiplier);
		Assert.Equal(200000f, camera.farClipPlane);
		Assert.True(intro.introCinematic.activeSelf && intro.blueLights.activeSelf && Anim("m_AnimatedCockpitAnimator").enabled);
		Assert.False(camera.GetComponent<CTAA_PC>().CTAA_Enabled || camera.GetComponent<SSAOPro>().enabled || intro.loungeAudioLog.activeSelf);
		Assert.True(camera.GetComponent<UnityStandardAssets.CinematicEffects.AntiAliasing>().enabled && intro.GetComponent<TurnOffLights>().enabled);
		Assert.Equal(1000f, camera.layerCullDistances[0]);
		Assert.Equal(0f, camera.layerCullDistances[15]);
		Assert.Equal(65f, intro.fieldOfView.value);

		// The intro images scene hands its screen and stills over.
		Frames(1);
		Assert.Same(screen, intro.warpImages);
		// The handover reparents the screen under the initializer's transport ship.
		Assert.Equal("TransportShip", screen.transform.parent.name);
		Assert.Same(warpCaller.cinematicImages[1], GameObject.Find("Still1").GetComponent<Image>().sprite);

		// Animation events of the opening: the movie, the first and last subtitle lines, the blank, and a number that has no line.
		intro.MovieEnabled();
		Assert.True(intro.movieScreen.movie.isPlaying);
		intro.UpdateSubtitles(1);
		Assert.Equal("Warp complete. Beginning final approach.", intro.subtitlesBox.text);
		Assert.Equal(40, intro.subtitlesBox.fontSize);
		intro.UpdateSubtitles(10);
		Assert.Equal("Please proceed to the station entrance.", intro.subtitlesBox.text);
		intro.UpdateSubtitles(11);
		Assert.Equal(" ", intro.subtitlesBox.text);
		// The blank at 11 comes with a larger font of 67; number 12 has no line and leaves the
		// blank in place.
		Assert.Equal(67, intro.subtitlesBox.fontSize);
		intro.UpdateSubtitles(12);
		Assert.Equal(" ", intro.subtitlesBox.text);

		// The frames run at 25 a second at full opacity, the view widens and the camera shakes.
		Vector3 seat = camera.transform.localPosition;
		// At 25 frames a second, one second reaches about frame 25; the range 22–28 allows for
		// frame timing.
		Seconds(1f);
		Assert.InRange(ShownFrame(), 22, 28);
		Assert.Equal(1f, ScreenOpacity());
		// The view widens while the camera shakes, staying within 0.12 units of the seat.
		Assert.InRange(camera.fieldOfView, 60.6f, 60.8f);
		Assert.NotEqual(seat, camera.transform.localPosition);
		Assert.InRange(Vector3.Distance(seat, camera.transform.localPosition), 0f, 0.12f);
		Seconds(2f);
		// Three seconds is 75 frames at 25 a second, more than the 50 registered, so the screen
		// holds the last one, 49.
		Assert.Equal(WarpFrames - 1, ShownFrame());
		// Reaching the end sets the cockpit's Faster, the planet's ShortZoom and the sun's Go, and
		// fires the ship's AngledApproach once.
		Assert.True(Anim("m_AnimatedCockpitAnimator").GetBool("Faster") && Anim("m_Planet").GetBool("ShortZoom") && Anim("m_Sun").GetBool("Go"));
		Assert.Equal(new[] { "AngledApproach" }, Anim("m_TransportShipAnimator").TriggersFired);
		Seconds(1f);
		// After the last frame the opacity fades: about half one second later, and near 0 two
		// seconds after that.
		Assert.InRange(ScreenOpacity(), 0.3f, 0.7f);
		Seconds(2f);
		Assert.InRange(ScreenOpacity(), 0f, 0.02f);
		Assert.Equal(0f, screen.opacity);
		Assert.InRange(camera.fieldOfView, 64.1f, 64.3f);

		// The approach's events: the cards, the station's pulse and power, the entrance.
		intro.RotatePlayer();
		Assert.False(Anim("m_AnimatedCockpitAnimator").GetBool("Faster"));
		Assert.True(Anim("m_AnimatedCockpitAnimator").GetBool("Rotate"));
		intro.StaionBlink();
		// Half a second after the blink, the pulse's scanner is on and its scan distance has grown
		// past 0.
		Seconds(0.5f);
		Assert.True(intro.espialPulse.m_Scanner.enabled);
		Assert.True(intro.espialPulse.m_Scanner.m_Material.GetFloat("_ScanDistance") > 0f);
		intro.ActivateLights();
		Assert.True(intro.smoke.activeSelf);
		intro.OpenEntrance();
		intro.ActivateEntranceLights();
		Assert.True(Anim("m_Entrance").GetBool("Open"));
		Assert.All(intro.entranceLights, l => Assert.True(l.enabled));

		// The approach ends: the player leaves the cockpit rig, can look round at once and walk once the steps are up.
		intro.ApproachAnimEnded();
		// Leaving the cockpit rig unparents the player with identity rotation, stops the ship's
		// animator and turns the cockpit mount 90° about x.
		Assert.Null(player.transform.parent);
		Assert.Equal(Quaternion.identity, player.transform.rotation);
		Assert.False(Anim("m_TransportShipAnimator").enabled);
		Assert.Equal(new Vector3(90f, 0f, 0f), Anim("m_AnimatedCockpitAnimator").transform.parent.eulerAngles);
		// One frame later the player can look round and the dot, lounge audio log and cockpit
		// collision are on, while walking stays off.
		Frames(1);
		Assert.True(controller.canRotateCamera && Player.showDot && intro.loungeAudioLog.activeSelf && intro.cockpitCollision.activeSelf);
		Assert.False(intro.cockpitLight.activeSelf || Anim("m_Sun").gameObject.activeSelf);
		Assert.True(intro.singlePuzzle.hasAlreadyArrived && Anim("m_AnimatedCockpitAnimator").GetBool("Open"));
		Assert.False(controller.canMoveCharacter);
		// The docking steps rise after about 6 s, and walking waits about 3 s more.
		Seconds(6.1f);
		Assert.Equal(new[] { "Rise" }, Anim("m_DockingSteps").TriggersFired);
		Assert.False(controller.canMoveCharacter);
		Seconds(3f);
		Assert.True(controller.canMoveCharacter && FirstPersonController.trackWalking && NewCrouch.canCrouch);
		Assert.False(PlayerMenu.isEngaged);
		// The far plane drops from the flight's 200000 to 20000, and gravity goes from 0 to 2.
		Assert.Equal(20000f, camera.farClipPlane);
		Assert.Equal(2f, controller.gravityMultiplier);
		Vector3 still = camera.transform.localPosition;
		Frames(5);
		// Five frames with an unchanged local position show that the shake has stopped.
		Assert.Equal(still, camera.transform.localPosition);

		// The warp's memory is let go once: the screen and the cinematic go, and a second call does nothing.
		intro.ClearWarpMemory();
		// Both calls are counted, so warpMemoryCounter is 2; after one frame the screen and the
		// cinematic are destroyed.
		intro.ClearWarpMemory();
		Frames(1);
		Assert.True(screen == null && intro.introCinematic == null);
		Assert.Equal(2, intro.warpMemoryCounter);
		AssertNoErrors();
	}

	[Fact]
	public void NewGamesCinematicWaitsForTheLoadingScreenToFade()
	{
		SaveGameMaster.Instance.isLoading = true;
		BuildIntro();
		Frames(3);
		// While the save master reports loading, the cinematic stays off over any number of
		// frames; setting fadeIn is what lets it start.
		Assert.False(intro.introCinematic.activeSelf);
		SaveGameMaster.Instance.fadeIn = true;
		Frames(1);
		Assert.True(intro.introCinematic.activeSelf);
		AssertNoErrors();
	}

	/// <summary>Destroying the rig hands everything back: as a load does for a player who had arrived, or a second after
	/// SkipWarp, which also sets the player down at the entrance and powers the station.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LoadOrSkipDropsTheIntroAndHandsControlBack(bool load)
	{
		BuildIntro(load);
		Frames(2);
		Transform entrance = new GameObject("Entrance").transform;
		// SkipWarp sets the player down at this position.
		entrance.position = new Vector3(12f, 1f, -30f);
		if (load)
		{
			// With loadingSavedGame set, the cinematic never starts.
			Assert.False(intro.introCinematic.activeSelf);
			intro.DestroyEverything();
			Frames(2);
		}
		else
		{
			// The placer is given the entrance, the player and the rig it skips.
			PlayerPlacer placer = Make<PlayerPlacer>("PlayerPlacer", p => { p.isEntrance = entrance; p.playerGuy = player.transform; p.transScript = intro; });
			placer.SkipWarp();
			Assert.Null(player.transform.parent);
			Assert.Equal(entrance.position, player.transform.position);
			Assert.True(intro.smoke.activeSelf);
			// Control stays off until about a second after SkipWarp: at 0.9 s it is still off, and
			// by 1.1 s the rig is gone.
			Seconds(0.9f);
			Assert.False(controller.canMoveCharacter);
			Seconds(0.2f);
		}
		Assert.True(intro == null && leftovers.All(l => l == null));
		Assert.True(controller.canMoveCharacter && controller.canRotateCamera && SmoothZoom.canZoom && NewCrouch.canCrouch);
		Assert.False(MenuHold.isEngaged || controller.disableFunction);
		// Both paths leave the same settings: the far plane at 50000, layer 0 culled at 93, and
		// layer 1 at 0, which Unity reads as the far plane.
		Assert.Equal(50000f, Player.Camera.farClipPlane);
		Assert.Equal(93f, Player.Camera.layerCullDistances[0]);
		Assert.Equal(0f, Player.Camera.layerCullDistances[1]);
		GameObject cockpit = GameObject.Find("SinglePlayerCockpit");
		// The cockpit model, inactive in BuildIntro, is switched on and posed.
		Assert.True(cockpit.activeSelf && cockpit.GetComponent<Animator>().GetBool("Pose"));
		AssertNoErrors();
	}

	[Fact]
	public void StationBlinksItsEmissionUpAndDownOnce()
	{
		// Two windows with two materials each; all four materials' emission is checked.
		MeshRenderer[] windows = Enumerable.Range(0, 2).Select(i => new GameObject("Window" + i).AddComponent<MeshRenderer>()).ToArray();
		foreach (MeshRenderer window in windows)
			window.sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
		StationBlink blink = Make<StationBlink>("StationBlink", b => b.blinkComponents = windows);
		blink.StartLerping();
		float brightest = 0f;
		// Over 240 frames the brightest red emission seen on one material is about half, and
		// afterwards every material is back to black.
		for (int i = 0; i < 240; i++)
		{
			Frames(1);
			brightest = Mathf.Max(brightest, windows[1].materials[1].GetColor("_EmissionColor").r);
		}
		Assert.InRange(brightest, 0.45f, 0.5f);
		Assert.All(windows.SelectMany(w => w.materials), m => Assert.Equal(Color.black, m.GetColor("_EmissionColor")));
		Assert.True(blink != null);
		Seconds(2f);
		// The blink destroys itself within two more seconds.
		Assert.True(blink == null);
		AssertNoErrors();
	}

	/// <summary>The screen loads the folder's first arraySize frames, less the first skipNumber, and plays them.</summary>
	[Theory]
	[InlineData(0, false)]
	[InlineData(5, false)]
	[InlineData(5, true)]
	public void WarpScreenLoadsItsWindowOfFramesAndPlaysThem(int skip, bool reverse)
	{
		WarpImageSequence warp = Make<WarpImageSequence>("Warp", w =>
		{
			w.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/WarpScreen"));
			w.folderName = "WarpFrames";
			w.arraySize = 20;
			w.skipNumber = skip;
			w.reverse = reverse;
			w.opacity = 1f;
		});
		warp.LoadImages();
		Seconds(1f);
		// Only frames skip to 19 are kept; with a skip of 5 that is Warp5 to Warp19, 15 textures.
		Assert.Equal(Enumerable.Range(skip, 20 - skip).Select(i => "Warp" + i), warp.warpImages.Select(t => t.name));

		warp.BeginWarping();
		Seconds(0.1f);
		Material material = warp.GetComponent<Renderer>().material;
		// At 25 frames a second, 0.1 s advances two frames: forward from skip lands on skip + 2,
		// and reverse from Warp19 lands on Warp17.
		Assert.Equal(reverse ? "Warp17" : "Warp" + (skip + 2), material.mainTexture.name);
		Seconds(1f);
		// After 1.1 s the sequence has played through and holds its last frame: Warp19 going
		// forward, or the first kept frame in reverse.
		Assert.Equal(reverse ? "Warp" + skip : "Warp19", material.mainTexture.name);
		Assert.Equal(1f, material.GetFloat("_Opacity"));
		AssertNoErrors();
	}
}

/// <summary>The entrance scan and the tutorial prompts.</summary>
public class EntranceTests : SceneTest
{
	readonly Player player;

	public EntranceTests()
	{
		player = Rigs.Player(Vector3.zero);
		Rigs.OneShotPool(2);
	}

	/// <summary>The fuel cell, lying in front of the player's eyes.</summary>
	static Pickupable FuelCell()
	{
		return Make<Pickupable>("FuelCell", p =>
		{
			p.transform.position = new Vector3(0f, 0.8f, 1f);
			p.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
			p.gameObject.AddComponent<Rigidbody>();
		});
	}

	/// <summary>The entrance: its slot with the scanner, the two doors, the messages and the pickup prompt.</summary>
	static EntranceScan Entrance(Pickupable cell, LoungeTutorial tutorial)
	{
		Material scanMaterial = new Material(Shader.Find("Hidden/ScannerEffect"));
		// The scan sweep drives this camera effect's material; the effect stays off until the
		// scan.
		ScannerCameraEffect cameraEffect = Player.Camera.gameObject.AddComponent<ScannerCameraEffect>();
		cameraEffect.m_Material = scanMaterial;
		cameraEffect.enabled = false;
		AudioSource hum = AudioRig.Source("ScanHum");
		hum.clip = AudioRig.Clip("hum", 12f);
		hum.loop = true;
		hum.volume = 0f;
		hum.Play();
		// The sweep fades the hum through this fader; the hum plays from the start, but at volume
		// 0.
		FadeableAudioSource fader = hum.gameObject.AddComponent<FadeableAudioSource>();
		fader.Source = hum;
		Demo1 sweep = Make<Demo1>("ScanSweep", d =>
		{
			d.m_Scanner = cameraEffect;
			d.targetPos = d.transform;
			d.enabled = false;
			Rigs.Set(d, "fas_AudioSource", fader);
		});
		return Make<EntranceScan>("FuelSlot", e =>
		{
			e.fuelCell = cell.gameObject;
			e.startReferenceTrans = new GameObject("SlotStart").transform;
			// The cell slides from x 5 to x 4.5, which is 0.5 units at slideSpeed 1, so about half
			// a second.
			e.startReferenceTrans.position = new Vector3(5f, 1f, 3f);
			e.endReferenceTrans = new GameObject("SlotEnd").transform;
			e.endReferenceTrans.position = new Vector3(4.5f, 1f, 3f);
			e.slideSpeed = 1f;
			e.scanner = new GameObject("Scanner").AddComponent<Animator>();
			e.scanEffect = sweep;
			e.cameraEffect = cameraEffect;
			e.doorToLounge = EndingTests.Door("LoungeDoor", true);
			e.doorToEntrance = EndingTests.Door("EntranceDoor", false);
			e.badMessage = EndingTests.Thing("BadMessage", true);
			e.goodMessage = EndingTests.Thing("GoodMessage", false);
			e.tutorialTriggers = tutorial;
			e.tutorialMessage = new GameObject("PickupPrompt").AddComponent<Animator>();
			e.interactivePrompt = EndingTests.Thing("InteractivePrompt", false);
			Rigs.Set(e, "as_canisterPlaced", AudioRig.Source(e.gameObject));
			Rigs.Set(e, "sc_canisterPlaced", AudioRig.Cue(AudioRig.Clip("clunk", 0.5f)));
		});
	}

	[Fact]
	public void CarriedFuelCellSlidesInScansAndUnlocksTheLounge()
	{
		Pickupable cell = FuelCell();
		LoungeTutorial tutorial = Make<LoungeTutorial>("Tutorial");
		EntranceScan slot = Entrance(cell, tutorial);
		Frames(1);

		// The pickup prompt, while the player has nothing in hand, fades in and waits.
		slot.ActivateTutorialMessage();
		Assert.True(slot.interactivePrompt.activeSelf);
		Assert.Equal(new[] { "FadeIn" }, slot.tutorialMessage.TriggersFired);

		// Knocked in without being carried, the cell does nothing.
		slot.SendMessage("OnTriggerEnter", cell.GetComponent<Collider>());
		Frames(1);
		// The bad message stays up.
		Assert.True(slot.badMessage.activeSelf);

		EngineHost.SetButton("LeftClick", true);
		// Holding LeftClick for 0.6 s picks the cell up and fades the pickup prompt out.
		Seconds(0.6f);
		Assert.Same(cell, Player.CarriedObject);
		Assert.Equal(new[] { "FadeIn", "FadeOut" }, slot.tutorialMessage.TriggersFired);
		// Entering the trigger while carried takes the cell from the player: it turns kinematic,
		// moves to layer 2 and starts at the slot's start.
		slot.SendMessage("OnTriggerEnter", cell.GetComponent<Collider>());
		EngineHost.SetButton("LeftClick", false);
		Assert.Null(Player.CarriedObject);
		Assert.True(cell.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(2, cell.gameObject.layer);
		Assert.InRange(cell.transform.position.x, 4.95f, 5f);

		Seconds(0.25f);
		// A quarter second in, the cell is part way from 5 to 4.5; by 0.75 s it rests at the end,
		// the messages have swapped and the clunk has played.
		Assert.True(cell.transform.position.x < 4.8f && cell.transform.position.x > 4.5f);
		Assert.True(slot.badMessage.activeSelf);
		Seconds(0.5f);
		Assert.Equal(new Vector3(4.5f, 1f, 3f), cell.transform.position);
		Assert.False(slot.badMessage.activeSelf);
		Assert.True(slot.goodMessage.activeSelf);
		Assert.Equal("clunk", AudioSource.PlayedClips.Last().name);
		Assert.Equal(new[] { "Scan" }, slot.scanner.TriggersFired);

		// The scanner's animation events: the sweep grows for 10 s with its sound, then the doors change.
		slot.ScanEffect();
		Seconds(2f);
		float radius = slot.cameraEffect.m_Material.GetFloat("_ScanDistance");
		// The sweep's radius is near 100 after 2 s; after 10.5 s in all it is back to 0, with the
		// effect off and the hum silent.
		Assert.InRange(radius, 95f, 105f);
		Assert.True(slot.cameraEffect.enabled);
		Assert.False(slot.interactivePrompt.activeSelf);
		AudioSource hum = GameObject.Find("ScanHum").GetComponent<AudioSource>();
		// During the sweep the hum is above 0.9, and the sweep object is more than 5 units from
		// the hum.
		Assert.True(hum.volume > 0.9f);
		Assert.True(Vector3.Distance(slot.scanEffect.transform.position, hum.transform.position) > 5f);
		Seconds(8.5f);
		Assert.Equal(0f, slot.cameraEffect.m_Material.GetFloat("_ScanDistance"));
		Assert.False(slot.cameraEffect.enabled);
		Assert.Equal(0f, hum.volume);

		slot.UnlockDoors();
		slot.LowerScanner();
		Assert.False(slot.doorToLounge.Locked);
		// finishedScan is what LoadState reads to rebuild the slot.
		Assert.True(slot.finishedScan && slot.scanner.GetBool("Lower"));

		// The entrance locks behind the player only before the pickup prompt has run; here it has.
		slot.doorToEntrance.OpenDoor();
		// The pickup prompt ran in this test, so LockDoor leaves the entrance open. Clearing
		// pickupTriggered lets it lock, clear its condition and switch off its trigger sphere.
		slot.LockDoor();
		Assert.False(slot.doorToEntrance.Locked);
		tutorial.pickupTriggered = false;
		slot.LockDoor();
		Assert.True(slot.doorToEntrance.Locked);
		Assert.False(slot.doorToEntrance.Condition);
		Assert.False(slot.doorToEntrance.GetComponent<SphereCollider>().enabled);
		AssertNoErrors();
	}

	/// <summary>A save made after the scan puts the slot back as the scan left it; one made before leaves it waiting.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LoadPutsBackAFinishedScan(bool finished)
	{
		Pickupable cell = FuelCell();
		EntranceScan slot = Entrance(cell, Make<LoungeTutorial>("Tutorial"));
		Frames(1);
		slot.finishedScan = finished;
		// LoadState rebuilds from finishedScan alone. Finished gives the scanner's Pose trigger,
		// the good message and a kinematic cell on layer 2; unfinished gives the bad message and
		// layer 13.
		slot.LoadState();
		Assert.Equal(finished ? new[] { "Pose" } : new string[0], slot.scanner.TriggersFired);
		Assert.Equal(finished, slot.goodMessage.activeSelf);
		Assert.Equal(!finished, slot.badMessage.activeSelf);
		Assert.Equal(finished, cell.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal(finished ? 2 : 13, cell.gameObject.layer);
		AssertNoErrors();
	}

	[Fact]
	public void EachTutorialPromptShowsOnceAndWaitsItsTurn()
	{
		GameObject[] prompts = Enumerable.Range(0, 7).Select(i => EndingTests.Thing("Prompt" + i, false)).ToArray();
		Animator hud = new GameObject("HUD").AddComponent<Animator>();
		LoungeTutorial tutorial = Make<LoungeTutorial>("Tutorial", t =>
		{
			t.isVersion1 = true;
			t.crouchObject = prompts[0]; t.armDeviceObject = prompts[1]; t.runObject = prompts[2]; t.pickupObject = prompts[3];
			t.dragObject = prompts[4]; t.audioLogObject = prompts[5]; t.manifestObject = prompts[6];
			t.HUDAnimations = hud;
		});
		// The names of the active prompts, comma-joined, so the shown set can be compared as one
		// string.
		System.Func<string> shown = () => string.Join(",", prompts.Where(p => p.activeSelf).Select(p => p.name));

		// Message n shows prompt n − 1: 1 is Prompt0, 3 is Prompt2, 6 is Prompt5 and 7 is Prompt6.
		tutorial.SetMessage(1);
		tutorial.Version1();
		Assert.Equal("Prompt0", shown());
		// Two more arrive while it shows; each waits for the HUD, the later first.
		tutorial.SetMessage(3);
		tutorial.Version1();
		tutorial.SetMessage(6);
		tutorial.Version1();
		// Prompt0 holds for about 5 s: it is still up at 4.5 s, replaced by Prompt5 by 5.5 s, and
		// by Prompt2 by 10.5 s.
		Seconds(4.5f);
		Assert.Equal("Prompt0", shown());
		Seconds(1f);
		Assert.Equal("Prompt5", shown());
		Seconds(5f);
		Assert.Equal("Prompt2", shown());
		// One InAndOut is fired per prompt shown.
		Assert.Equal(3, hud.TriggersFired.Count(t => t == "InAndOut"));

		// A prompt already shown isn't shown again.
		Seconds(5f);
		tutorial.SetMessage(1);
		tutorial.Version1();
		// Once the queue has emptied, message 1 again shows nothing.
		Assert.Equal("", shown());

		// The manifest prompt stays up until the Tab menu opens.
		tutorial.SetMessage(7);
		tutorial.MenuPrompt();
		Assert.Equal("Prompt6", shown());
		Seconds(2f);
		Assert.DoesNotContain("FadeOut", hud.TriggersFired);
		PlayerMenu.PanelActive = true;
		Frames(1);
		// Opening the Tab menu fires FadeOut after the earlier FadeIn.
		Assert.Equal("FadeIn,FadeOut", string.Join(",", hud.TriggersFired.Where(t => t != "InAndOut")));
		AssertNoErrors();
	}
}
