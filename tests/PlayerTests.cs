/*
 * Scene-level tests for the first-person player. PlayRigs builds the player prefab with a
 * mouse-mode UI handler and a two-source sound pool. Each test then drives input axes and buttons
 * through EngineHost, advances time with Seconds or Frames, and asserts on positions, angles,
 * camera field of view, sounds and spawned objects. PlayRigs.Sound reads the clip of an active
 * pool source and then deactivates every source, so each call only sees sounds started after the
 * previous one. The footstep test relies on this: it calls Sound once with no frames to discard a
 * step already playing, then waits for the next step.
 */
using Station;
using Station.Audio;
using Station.Character;
using Station.Interaction;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>The objects the player's scenes hold beside the player prefab, shared by the player and interaction tests.</summary>
static class PlayRigs
{
	/// <summary>The player prefab at the origin looking along +z, with the UI handler in mouse mode and the pool that
	/// plays sound cues (two inactive sources).</summary>
	public static Player Scene()
	{
		// The UI handler and the two-source pool are built in one step, before Rigs.Player adds
		// the player.
		EngineHost.Build(() =>
		{
			new GameObject("UI").AddComponent<ControllerUIHandler>().isMouse = true;
			Rigs.OneShotPool(2);
		});
		return Rigs.Player(Vector3.zero);
	}

	/// <summary>The clip the pool is playing, or starts within the next frames (null: none); then frees the pool.</summary>
	public static AudioClip Sound(int frames = 0)
	{
		AudioSource[] pool = AudioSourcePlayOneShotImprovedExtension.instance.audioSources;
		AudioClip clip = null;
		// Pass 0 checks the pool without stepping, and each later pass runs one frame first. The
		// loop stops at the first pass that finds an active source, so Sound(60) runs at most 60
		// frames. If several sources are active, the last one in pool order wins.
		for (int i = 0; clip == null && i <= frames; i++)
		{
			if (i > 0)
				EngineHost.RunFrame();
			foreach (AudioSource source in pool)
				if (source.gameObject.activeSelf)
					clip = source.clip;
		}
		// Every source is deactivated whether or not a clip was found, so a later call only sees
		// sounds started after this one.
		foreach (AudioSource source in pool)
			source.gameObject.SetActive(false);
		return clip;
	}

	/// <summary>
	/// A one-channel clip of 4410 samples at 44100 Hz, a tenth of a second long. The tests compare
	/// clips by reference.
	/// </summary>
	public static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

	/// <summary>A solid box collider at position.</summary>
	public static BoxCollider Box(string name, Vector3 position, Vector3 size)
	{
		BoxCollider box = null;
		EngineHost.Build(() =>
		{
			box = new GameObject(name).AddComponent<BoxCollider>();
			box.transform.position = position;
			box.size = size;
		});
		return box;
	}
}

public class PlayerTests : SceneTest
{
	/// <summary>
	/// Holds the axis at 1 for the given time, releases it and runs one more frame, then returns
	/// the player's displacement over that span. The assertions expect 3 units per second walking
	/// and 6 running.
	/// </summary>
	static Vector3 Walk(string axis, float seconds)
	{
		Vector3 from = Player.ThePlayer.transform.position;
		EngineHost.SetAxis(axis, 1f);
		Seconds(seconds);
		EngineHost.SetAxis(axis, 0f);
		Frames(1);
		return Player.ThePlayer.transform.position - from;
	}

	[Fact]
	public void MoveAndLookAxesWalkRunAndTurnTheViewWithThePitchClamped()
	{
		Player player = PlayRigs.Scene();
		Transform head = Player.Camera.transform;
		player.character.useHeadBob = true;

		// Head bob is on, so after a walk the camera's local height is expected to differ from
		// 0.8, its standing height in the crouch test.
		Assert.Equal(3f, Walk("Vertical", 1f).z, 1);
		Assert.NotEqual(0.8f, head.localPosition.y);
		EngineHost.SetButton("Run", true);
		Assert.Equal(6f, Walk("Horizontal", 1f).x, 1);
		EngineHost.SetButton("Run", false);
		// Both axes full: the input is cut back to length 1, so diagonal walking is no faster.
		EngineHost.SetAxis("Horizontal", 1f);
		Vector3 diagonal = Walk("Vertical", 1f);
		EngineHost.SetAxis("Horizontal", 0f);
		Assert.Equal(3f, diagonal.magnitude, 1);

		// Mouse X held at 0.5 for one second is expected to leave the yaw at 60 degrees. The idle
		// second after release checks that the turn stops with the input.
		EngineHost.SetAxis("Mouse X", 0.5f);
		Seconds(1f);
		EngineHost.SetAxis("Mouse X", 0f);
		Seconds(1f);
		Assert.Equal(60f, player.transform.eulerAngles.y, 0);
		// Mouse Y at 2 for two seconds would pitch far past any limit. The expected 270 is how
		// Unity reports -90, so the pitch stops at 90 degrees looking up, and no yaw leaks into
		// the head.
		EngineHost.SetAxis("Mouse Y", 2f);
		Seconds(2f);
		Assert.Equal(270f, head.localEulerAngles.x, 1);
		Assert.Equal(0f, head.localEulerAngles.y, 1);
		AssertNoErrors();
	}

	[Fact]
	public void FootstepsSoundTheZoneMaterialElseTheGroundsElseTheFirstCue()
	{
		Player player = PlayRigs.Scene();
		PhysicMaterial metal = new PhysicMaterial(), water = new PhysicMaterial();
		AudioClip plain = PlayRigs.Clip("plain"), metalStep = PlayRigs.Clip("metal"), waterStep = PlayRigs.Clip("water");
		// Cue 0 has no material and is the fallback; cues 1 and 2 are matched by physics material.
		Rigs.Set(player, "footstepsSoundClips", new[]
		{
			new SoundCueMaterial(new[] { plain }, null),
			new SoundCueMaterial(new[] { metalStep }, metal),
			new SoundCueMaterial(new[] { waterStep }, water),
		});
		BoxCollider floor = PlayRigs.Box("Floor", new Vector3(0f, -1.5f, 0f), new Vector3(20f, 1f, 20f));
		FootstepZone zone = null;
		EngineHost.Build(() =>
		{
			zone = new GameObject("Puddle").AddComponent<FootstepZone>();
			zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		zone.MaterialToBeReferenced = water;
		EngineHost.SetAxis("Vertical", 1f);

		// The floor has no material yet and the player is outside the zone, so the fallback cue is
		// expected.
		Assert.Equal(plain, PlayRigs.Sound(60));
		floor.sharedMaterial = metal;
		// Discards a step that may already be playing, so the next read only sees a step started
		// after the material change.
		PlayRigs.Sound();
		Assert.Equal(metalStep, PlayRigs.Sound(60));
		// The trigger message carries the player's CharacterController. Inside the zone, the
		// zone's water material overrides the floor's metal.
		zone.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		PlayRigs.Sound();
		Assert.Equal(waterStep, PlayRigs.Sound(60));
		zone.SendMessage("OnTriggerExit", player.GetComponent<CharacterController>());
		PlayRigs.Sound();
		Assert.Equal(metalStep, PlayRigs.Sound(60));
		// With the axis released and two frames run, no new step is expected over the next 60
		// frames.
		EngineHost.SetAxis("Vertical", 0f);
		Frames(2);
		PlayRigs.Sound();
		Assert.Null(PlayRigs.Sound(60));
		AssertNoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CrouchLowersTheCameraAndBlocksRunningUntilLetGo(bool button)
	{
		Player player = PlayRigs.Scene();
		// crouchValue 0.3 is the camera height the test expects once crouched, against 0.8
		// standing.
		player.gameObject.AddComponent<NewCrouch>().crouchValue = 0.3f;
		Transform head = Player.Camera.transform;
		if (button)
			EngineHost.SetButton("Crouch", true);
		else
			EngineHost.SetAxis("Crouch", 1f);
		Seconds(1f);
		Assert.Equal(0.3f, head.localPosition.y, 1);
		Assert.True(NewCrouch.isCrouching);
		// Run held while crouched still gives walking speed, 3 units in a second rather than 6.
		EngineHost.SetButton("Run", true);
		Assert.Equal(3f, Walk("Vertical", 1f).z, 1);

		// Both the button and the axis are cleared, so the two theory cases end in the same state.
		EngineHost.SetButton("Crouch", false);
		EngineHost.SetAxis("Crouch", 0f);
		Seconds(2f);
		Assert.Equal(0.8f, head.localPosition.y, 1);
		Assert.False(NewCrouch.isCrouching);
		Assert.Equal(6f, Walk("Vertical", 1f).z, 1);
		AssertNoErrors();
	}

	[Fact]
	public void ExamineWithEmptyHandsZoomsAndHoldsThePlayerUntilReleased()
	{
		Player player = PlayRigs.Scene();
		// Zoom runs between 65 and 40 degrees of field of view at speed 5, and two seconds are
		// expected to reach either end.
		Player.Camera.fieldOfView = 65f;
		SmoothZoom zoom = Player.Camera.gameObject.AddComponent<SmoothZoom>();
		zoom.mainCam = Player.Camera;
		zoom.zoomed = 40f;
		zoom.smoothSpeed = zoom.zoomOutSpeed = 5f;

		EngineHost.SetButton("RightClick", true);
		Seconds(2f);
		Assert.Equal(40f, Player.Camera.fieldOfView, 0);
		Assert.True(MenuHold.isEngaged);
		// While the hold is engaged, half a second of forward input moves the player not at all.
		// After release, the same input gives 1.5, half of the 3 units per second walk.
		Assert.Equal(0f, Walk("Vertical", 0.5f).z);
		EngineHost.SetButton("RightClick", false);
		Seconds(2f);
		Assert.Equal(65f, Player.Camera.fieldOfView, 0);
		Assert.False(MenuHold.isEngaged);
		Assert.Equal(1.5f, Walk("Vertical", 0.5f).z, 1);

		// While zooming is suspended (as a drawer grab does) examine changes nothing.
		SmoothZoom.canZoom = false;
		EngineHost.SetButton("RightClick", true);
		Seconds(1f);
		Assert.Equal(65f, Player.Camera.fieldOfView, 0);
		// The character stays movable, so examine has not taken hold of the player either.
		Assert.True(player.character.canMoveCharacter);
		AssertNoErrors();
	}

	[Fact]
	public void SpawnMovesTheExistingPlayerThere()
	{
		Player player = PlayRigs.Scene();
		// The spawn point finds the player already in the scene and moves it there; a single
		// Player is expected afterwards.
		PlayerSpawn spawn = Make<PlayerSpawn>("Spawn", s =>
		{
			s.spawnHere = true;
			s.transform.position = new Vector3(4f, 1f, -2f);
		});
		Frames(1);
		Assert.Equal(new Vector3(4f, 1f, -2f), player.transform.position);
		Assert.Single(Object.FindObjectsOfType<Player>());
		AssertNoErrors();
	}

	[Fact]
	public void SpawnCreatesThePlayerWhichTakesTheStartingCamerasListener()
	{
		GameObject prefab = null;
		// The player exists only as a prefab, so the spawn must instantiate it.
		EngineHost.MakePrefab(() => prefab = Rigs.Player(Vector3.zero).gameObject);
		StartingCamera starting = Make<StartingCamera>("StartingCamera", c =>
		{
			c.isAudioListener = true;
			c.gameObject.AddComponent<AudioListener>();
		});
		EngineHost.Build(() =>
		{
			GameObject reticle = new GameObject("Reticle") { tag = "Reticle" };
			new GameObject("Dot").transform.SetParent(reticle.transform, false);
			new GameObject("Ring").transform.SetParent(reticle.transform, false);
		});
		Make<PlayerSpawn>("Spawn", s =>
		{
			s.spawnHere = true;
			s.transform.position = new Vector3(-3f, 0f, 7f);
			Rigs.Set(s, "PlayerPrefab", prefab);
		});
		// Two frames let the spawn create the player.
		Frames(2);

		Player player = Player.ThePlayer;
		Assert.NotNull(player);
		// The player in the scene is a new copy, not the prefab object.
		Assert.NotSame(prefab, player.gameObject);
		Assert.Equal(new Vector3(-3f, 0f, 7f), player.transform.position);
		Assert.Same(player.GetComponentInChildren<Camera>(), Player.Camera);
		// The audio listener ends up enabled on the player and gone from the starting camera. The
		// starting camera object stays active at first and is expected to be inactive a second
		// later.
		Assert.True(player.GetComponentInChildren<AudioListener>().enabled);
		Assert.Null(starting.GetComponent<AudioListener>());
		Assert.True(starting.gameObject.activeSelf);
		Seconds(1f);
		Assert.False(starting.gameObject.activeSelf);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PlayerHudIsMadeOnceAndAddsAnEventSystemOnlyWhenThereIsNone(bool sceneHasOne)
	{
		Player player = PlayRigs.Scene();
		EventSystem existing = sceneHasOne ? Make<EventSystem>("EventSystem") : null;
		// The HUD prefab is assigned before Player.ThePlayerHUD is first read. Reading it yields a
		// copy, and reading it again returns the same one.
		EngineHost.MakePrefab(() => player.pf_PlayerHUD = new GameObject("PlayerHUD", typeof(PlayerHUD)));

		PlayerHUD hud = Player.ThePlayerHUD;
		Assert.NotSame(player.pf_PlayerHUD, hud.gameObject);
		Assert.Same(hud, Player.ThePlayerHUD);
		// Exactly one EventSystem in either case: the one already there, or a new one carrying a
		// StandaloneInputModule.
		EventSystem[] systems = Object.FindObjectsOfType<EventSystem>();
		Assert.Single(systems);
		if (sceneHasOne)
			Assert.Same(existing, systems[0]);
		else
			Assert.NotNull(systems[0].GetComponent<StandaloneInputModule>());

		// A second HUD in the scene removes itself.
		PlayerHUD second = Make<PlayerHUD>("PlayerHUD 2");
		Frames(1);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the
		// duplicate destroyed itself.
		Assert.True(second == null);
		Assert.Same(hud, Player.ThePlayerHUD);
		AssertNoErrors();
	}

	[Fact]
	public void OnALadderForwardClimbsAtHalfSpeedAndResetCameraTurnsTheView()
	{
		Player player = PlayRigs.Scene();
		FirstPersonController controller = player.character;
		// ladderPointer is a bare transform at the origin, set one frame before climbing starts.
		controller.ladderPointer = new GameObject("Ladder").transform;
		Frames(1);
		controller.ClimbTheLadder();
		// On the ladder, forward input moves the player up at half walking speed, 1.5 units in a
		// second, with no forward drift.
		Vector3 climbed = Walk("Vertical", 1f);
		Assert.Equal(1.5f, climbed.y, 1);
		Assert.Equal(0f, climbed.z, 3);
		controller.GetOffLadder();
		Assert.Equal(3f, Walk("Vertical", 1f).z, 1);

		// ResetCamera(20, 90) is expected to leave a pitch of 20 and a yaw of 90 within two
		// seconds.
		controller.ResetCamera(20f, 90f);
		Seconds(2f);
		Assert.Equal(90f, player.transform.eulerAngles.y, 1);
		Assert.Equal(20f, Player.Camera.transform.localEulerAngles.x, 1);
		AssertNoErrors();
	}
}
