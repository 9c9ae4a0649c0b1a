/*
 * Checks the scare scripts end to end. Each fact builds its trigger with Make, so the fields are
 * set before it wakes. It then fakes an entry or exit by sending OnTriggerEnter or OnTriggerExit
 * with the player's CharacterController, or with a stray collider to show that one is ignored.
 * Time is advanced with Frames and Seconds, and the fact reads lights, emission colours, rigidbody
 * velocities and the camera's local position. The constructor places the player and puts a shaker
 * on its camera, and the static helpers build and inspect the light groups and bodies shared by
 * the quake, vertical-slice and lounge-door facts. Every fact ends with AssertNoErrors, so any
 * logged error fails it.
 */
using System.Linq;
using Station;
using Station.Interaction;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

/// <summary>The scares, quakes and scripted one-shots, with the player's camera carrying its EZ shaker as in the
/// player prefab.</summary>
public class ScareTests : SceneTest
{
	/// <summary>
	/// Built at the origin by Rigs.Player; facts send its CharacterController as the collider that
	/// sets the scares off.
	/// </summary>
	readonly Player player;
	/// <summary>
	/// The camera's transform; its localPosition is how every shake in these facts is measured.
	/// </summary>
	readonly Transform head;

	public ScareTests()
	{
		player = Rigs.Player(Vector3.zero);
		head = Player.Camera.transform;
		head.gameObject.AddComponent<EZCameraShake.CameraShaker>();
	}

	/// <summary>A quake trigger's light holder (two lights) and emission holder (a glowing panel).</summary>
	static GameObject[] LightGroup(string name, Color glow)
	{
		// Element 0 holds the two lights and element 1 the glowing panel, which is the order the
		// facts index as group[0] and group[1]. The glow colour is kept so a restored flicker can
		// be checked against it.
		GameObject lights = new GameObject(name + "Lights");
		for (int i = 0; i < 2; i++)
			new GameObject("Light" + i, typeof(Light)).transform.SetParent(lights.transform, false);
		GameObject panels = new GameObject(name + "Panels");
		GameObject panel = new GameObject("Panel", typeof(MeshRenderer));
		panel.transform.SetParent(panels.transform, false);
		Material material = new Material(Shader.Find("Standard"));
		material.SetColor("_EmissionColor", glow);
		panel.GetComponent<MeshRenderer>().sharedMaterial = material;
		return new[] { lights, panels };
	}

	/// <summary>
	/// The body is kinematic, so it sits still under gravity until a quake makes it non-kinematic
	/// and pushes it.
	/// </summary>
	static Rigidbody Body(string name)
	{
		Rigidbody body = new GameObject(name).AddComponent<Rigidbody>();
		body.isKinematic = true;
		return body;
	}

	/// <summary>
	/// True when every Light under the holder is enabled. Enumerable.All gives true for a holder
	/// with no lights, and one disabled light is enough to read as off.
	/// </summary>
	static bool LightsOn(GameObject holder)
	{
		return holder.GetComponentsInChildren<Light>().All(l => l.enabled);
	}

	/// <summary>
	/// Reads the emission colour of the first MeshRenderer under the holder, which in LightGroup is
	/// the single panel.
	/// </summary>
	static Color Glow(GameObject holder)
	{
		return holder.GetComponentInChildren<MeshRenderer>().material.GetColor("_EmissionColor");
	}

	[Fact]
	public void QuakeTriggerShakesFlickersPushesAndSwitchesOff()
	{
		// A seed under which the flicker ends with the lights out.
		Random.InitState(1);
		// A one-slot pool, so the rumble has to land in pool[0].
		AudioSource[] pool = Rigs.OneShotPool(1);
		AudioClip rumble = AudioRig.Clip("rumble", 1f);
		GameObject[] group = LightGroup("Hall", Color.white);
		GameObject probe = new GameObject("HallProbe");
		Rigidbody crate = Body("Crate"), barrel = Body("Barrel");
		// makeKinematic asks for the bodies to be kinematic again once the quake is over, which
		// the checks after Seconds(10) expect.
		ShakeTriggerNew quake = Make<ShakeTriggerNew>("Quake", q =>
		{
			q.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			AudioRig.Source(q.gameObject);
			q.shake = true;
			q.flicker = true;
			q.flickerDelay = 0.5f;
			q.flickerDuration = 3f;
			q.lightAndEmissionContainers = group;
			q.lightProbes = new[] { probe };
			q.moveObjects = true;
			q.movingObjects = new[] { crate, barrel };
			q.quakeVector = new Vector3(0f, 40f, 0f);
			q.makeKinematic = true;
			q.sound = rumble;
		});
		// One frame lets the trigger and the camera start before the rest position is sampled.
		Frames(1);
		Vector3 rest = head.localPosition;

		// A crate falling through a player's trigger sets off nothing.
		GameObject fallingCrate = new GameObject("FallingCrate") { tag = "FallingCrate" };
		quake.SendMessage("OnTriggerEnter", fallingCrate.AddComponent<BoxCollider>());
		Frames(1);
		// alreadyFired staying false shows the tagged crate was turned away before the trigger
		// latched.
		Assert.False(quake.alreadyFired);

		// The player's own collider is what fires it: 30 frames later the camera must be off rest
		// and the rumble playing from the single pool slot.
		quake.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		Frames(30);
		Assert.NotEqual(rest, head.localPosition);
		Assert.Same(rumble, pool[0].clip);
		Assert.True(pool[0].isPlaying);

		// The lights, the panels' glow and the probe go out and come back on their random timers; the bodies get the push.
		bool wentDark = false, cameBack = false;
		// Frames are sampled one at a time, so a single dark frame and a later bright one are both
		// caught.
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			// The probe must follow the lights on every frame: active while they are on and
			// inactive while they are off.
			Assert.Equal(LightsOn(group[0]), probe.activeSelf);
			// Dark means both lights off and the panel at black; back means the lights on again
			// with the panel at its original white.
			if (!LightsOn(group[0]) && Glow(group[1]) == Color.black)
				wentDark = true;
			else if (wentDark && LightsOn(group[0]) && Glow(group[1]) == Color.white)
				cameBack = true;
		}
		Assert.True(wentDark && cameBack);
		// Under a 0.02 s fixed step the push is a quarter of the set vector, applied as a force for one step.
		Vector3 push = new Vector3(0f, 10f, 0f) * Time.fixedDeltaTime;
		Assert.Equal(push, crate.velocity);
		Assert.Equal(push, barrel.velocity);
		// The push made the crate non-kinematic; a kinematic body would have kept a zero velocity.
		Assert.False(crate.isKinematic);

		// Ten seconds is well past the 3 s flicker, so every effect should have wound down and the
		// trigger retired itself.
		Seconds(10f);
		Assert.True(LightsOn(group[0]) && probe.activeSelf);
		Assert.Equal(Color.white, Glow(group[1]));
		Assert.True(crate.isKinematic && barrel.isKinematic);
		Assert.True(Vector3.Distance(rest, head.localPosition) < 0.001f);
		// A disabled collider stops further entries from the engine; the SendMessage below goes
		// round it, and the trigger is still expected to do nothing.
		Assert.False(quake.GetComponent<BoxCollider>().enabled);
		Assert.True(quake.isDestroyed);

		// It fires once: a second entry shakes nothing.
		quake.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		Frames(30);
		Assert.True(Vector3.Distance(rest, head.localPosition) < 0.001f);
		AssertNoErrors();
	}

	[Fact]
	public void AstronautShadowOpensLightsShowsThenClosesAndResets()
	{
		// Doors and props reuse the helpers of EndingTests.
		InteractiveDoor door = EndingTests.Door("HallDoor");
		GameObject astronaut = EndingTests.Thing("Astronaut", false), shafts = EndingTests.Thing("LightShafts", false);
		Light hallLight = new GameObject("HallLight").AddComponent<Light>();
		GameObject start = new GameObject("Start"), end = new GameObject("End");
		// Start sits at the origin and End 8 m along z, so the light's position shows which marker
		// it was moved to.
		end.transform.position = new Vector3(0f, 0f, 8f);
		// Builds a fully wired AstronautShadow with a 30 s duration. It is used twice, for the
		// hall volume and the engineering scare, and both share the same door, figure and light.
		System.Func<string, AstronautShadow> volume = name => Make<AstronautShadow>(name, a =>
		{
			a.astronaut = astronaut;
			a.door = door.gameObject;
			a.hallLight = hallLight;
			a.lightStand = hallLight.gameObject;
			a.startPosition = start;
			a.endPosition = end;
			a.lightShafts = shafts;
			a.duration = 30f;
			a.isReady = true;
		});
		AstronautShadow shadow = volume("ShadowVolume");
		// The door-side volume holds only its flag and the main volume; its entries show up as
		// changes on shadow.
		AstronautShadow doorSide = Make<AstronautShadow>("DoorVolume", a => { a.closeDoorVolume = true; a.mainVolume = shadow; });
		Frames(1);

		// Walking to the door before anything happened does nothing.
		doorSide.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		Assert.Equal(0f, shadow.timer);

		// The player leaving the volume opens the door and shows the figure under the moved, brightened light.
		shadow.SendMessage("OnTriggerExit", player.GetComponent<CharacterController>());
		Assert.True(door.Condition);
		Assert.True(astronaut.activeSelf);
		Assert.Equal(end.transform.position, hallLight.transform.position);
		Assert.Equal(7f, hallLight.intensity);

		// Then each step into the door's volume cuts the wait short by 10 s.
		for (int i = 0; i < 2; i++)
			doorSide.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		// Worked: a 30 s duration minus two entries × 10 s leaves 10 s, so 10.5 s is just enough
		// for the scare to finish, shut the door and disable its SphereCollider.
		Seconds(10.5f);
		Assert.True(shadow.isFinished);
		Assert.False(door.Condition);
		Assert.False(door.GetComponent<SphereCollider>().enabled);

		// A further 3.5 s covers the reset that follows the finish.
		Seconds(3.5f);
		Assert.False(astronaut.activeSelf);
		Assert.Equal(start.transform.position, hallLight.transform.position);
		Assert.Equal(10f, hallLight.intensity);
		Assert.True(door.GetComponent<SphereCollider>().enabled);

		// The engineering scare shows the figure with the light shafts, then takes both away.
		AstronautShadow engineering = volume("EngineeringScare");
		// Called directly rather than by a trigger. The 34 s wait outlasts its 30 s duration,
		// after which the door, figure and shafts are all expected off.
		engineering.EngineeringAstronaut();
		Assert.True(door.Condition && astronaut.activeSelf && shafts.activeSelf);
		Seconds(34f);
		Assert.False(door.Condition || astronaut.activeSelf || shafts.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void AstronautAppearsOnceAndTheBinLidPopsOnce()
	{
		GameObject astronaut = EndingTests.Thing("Astronaut", false);
		// A delayBeforeDestroy of 1.5 s is shorter than the 2 s wait in each round, so the figure
		// is gone before the next entry.
		AstronautAppear appear = Make<AstronautAppear>("AppearVolume", a => { a.astronaut = astronaut; a.delayBeforeDestroy = 1.5f; });
		for (int i = 0; i < 2; i++)
		{
			appear.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
			// Only the first entry shows the figure; in the second round it stays hidden, which
			// shows the volume fires once.
			Assert.Equal(i == 0, astronaut.activeSelf);
			Seconds(2f);
			Assert.False(astronaut.activeSelf);
		}

		// With yAxis set, the remote open turns the lid about y. remoteOpenLength 60 is both the
		// final pulled value and the final y angle checked below.
		SwingPull lid = Make<SwingPull>("BinLid", l => { l.yAxis = true; l.remoteOpenSpeed = 2f; l.remoteOpenLength = 60f; });
		ParticleSystem steam = new GameObject("Steam").AddComponent<ParticleSystem>();
		BinScare bin = Make<BinScare>("Bin", b => { b.binLid = lid; b.steamShoot = steam; });
		Frames(1);
		bin.ShootSteam();
		// One second is expected to be enough for the lid, at remoteOpenSpeed 2, to reach its full
		// 60 and for the steam to be playing.
		Seconds(1f);
		Assert.True(steam.isPlaying);
		Assert.Equal(60f, lid.pulled);
		Assert.Equal(60f, lid.transform.eulerAngles.y, 3);

		// A second call, or one on a lid the player has already opened, does nothing.
		steam.Stop();
		bin.ShootSteam();
		// A second bin on the same lid, which already stands at pulled 60, must also leave the
		// steam off.
		BinScare other = Make<BinScare>("OtherBin", b => { b.binLid = lid; b.steamShoot = steam; });
		other.ShootSteam();
		Frames(1);
		Assert.False(steam.isPlaying);
		AssertNoErrors();
	}

	[Fact]
	public void BottlesArePushedAndThePlayersCameraShakesOnce()
	{
		// The player object gets its name and a CameraShaker before the shelf is built, so both
		// are in place when the shelf wakes.
		player.gameObject.name = "Station_FPSController";
		player.gameObject.AddComponent<CameraShaker>();
		// Seven objects, Bottle1 to Bottle7, each with a non-kinematic Rigidbody.
		GameObject[] bottles = Enumerable.Range(1, 7).Select(i => new GameObject("Bottle" + i, typeof(Rigidbody))).ToArray();
		// Bottle 2 is turned a quarter turn about y, yet its push is still expected along world +x
		// within 0.001. So the force does not follow the bottle's own axes.
		bottles[1].transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		BottleShakeTest shelf = Make<BottleShakeTest>("Shelf", b =>
		{
			b.bottle1 = bottles[0]; b.bottle2 = bottles[1]; b.bottle3 = bottles[2]; b.bottle4 = bottles[3];
			b.bottle5 = bottles[4]; b.bottle6 = bottles[5]; b.bottle7 = bottles[6];
			b.force = 50f;
		});
		Frames(1);
		Vector3 rest = head.localPosition;

		// A crate knocked into the trigger moves nothing.
		shelf.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		// A collider not belonging to the player leaves every bottle at rest.
		Assert.All(bottles, b => Assert.Equal(Vector3.zero, b.GetComponent<Rigidbody>().velocity));

		shelf.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		Frames(5);
		Assert.NotEqual(rest, head.localPosition);
		// Force 50 for one fixed step on a unit-mass body gives a velocity of 50 × fixedDeltaTime,
		// for example 1 along +x at a 0.02 s step.
		Vector3 step = Vector3.right * 50f * Time.fixedDeltaTime;
		Assert.Equal(step, bottles[0].GetComponent<Rigidbody>().velocity);
		Assert.True(Vector3.Distance(step, bottles[1].GetComponent<Rigidbody>().velocity) < 0.001f);
		// The seventh bottle is pushed the other way, along −x.
		Assert.Equal(-step, bottles[6].GetComponent<Rigidbody>().velocity);
		Seconds(1f);
		Assert.Equal(rest, head.localPosition);

		// A second entry must do nothing: no new shake, and the first bottle keeps its single
		// push.
		shelf.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
		Frames(5);
		Assert.Equal(rest, head.localPosition);
		Assert.Equal(step, bottles[0].GetComponent<Rigidbody>().velocity);
		AssertNoErrors();
	}

	[Fact]
	public void CameraShakeNewShakesOnADecayingSineAndPutsTheCameraBack()
	{
		// The glitch effect sits on the camera and is handed to the shaker, which is expected to
		// have it disabled by the end of the shake.
		GlitchEffect glitch = head.gameObject.AddComponent<GlitchEffect>();
		FirstPersonController controller = player.GetComponent<FirstPersonController>();
		// Head bob is switched on first, so Shake turning it off and the end of the shake turning
		// it back on can both be seen.
		controller.useHeadBob = true;
		CameraShakeNew shaker = player.gameObject.AddComponent<CameraShakeNew>();
		shaker.cam = Player.Camera;
		shaker.glitch = glitch;
		Vector3 rest = head.localPosition;

		shaker.Shake();
		Assert.False(controller.useHeadBob);
		float first = 0f, late = 0f;
		// The peak offset over the first 8 frames is compared with the peak after frame 40. A
		// strong start above 0.5 and a tail that still moves but stays under a quarter of it is
		// the decaying swing.
		for (int i = 0; i < 90; i++)
		{
			Frames(1);
			float offset = Vector3.Distance(rest, head.localPosition);
			if (i < 8)
				first = Mathf.Max(first, offset);
			else if (i > 40)
				late = Mathf.Max(late, offset);
		}
		Assert.True(first > 0.5f);
		Assert.True(late > 0f && late < first / 4f);
		Assert.False(glitch.enabled);

		// Two more seconds see the shake finish, the camera put back exactly and head bob
		// restored.
		Seconds(2f);
		Assert.Equal(rest, head.localPosition);
		Assert.True(controller.useHeadBob);
		AssertNoErrors();
	}

	[Fact]
	public void VerticalSliceFiresEachFlaggedActionOnce()
	{
		// The mug animator starts disabled, so mugBool's effect shows as it being enabled.
		Animator mug = new GameObject("Mug").AddComponent<Animator>(), cockpit = new GameObject("Cockpit").AddComponent<Animator>();
		mug.enabled = false;
		InteractiveDoor door1 = EndingTests.Door("Door1"), door2 = EndingTests.Door("Door2"), door3 = EndingTests.Door("Door3");
		GameObject smoke = EndingTests.Thing("Smoke", false);
		// The hall group glows red, so the later check can tell the flicker restored the group's
		// own colour rather than white.
		GameObject[] shelfLights = LightGroup("Shelf", Color.white), hallLights = LightGroup("Hall", Color.red);
		Rigidbody bottle = Body("Bottle");
		// Worked: a quakeVector of 4 along x gives 4 / 4 = 1, so the bottle's velocity below is 1
		// × fixedDeltaTime along x.
		ShakeTriggerNew bottles = Make<ShakeTriggerNew>("Bottles", q =>
		{
			q.lightAndEmissionContainers = shelfLights;
			q.movingObjects = new[] { bottle };
			q.quakeVector = new Vector3(4f, 0f, 0f);
			q.flickerDuration = 2f;
		});
		ShakeTriggerNew flicker = Make<ShakeTriggerNew>("Flicker", q =>
		{
			q.lightAndEmissionContainers = hallLights;
			q.flickerDuration = 2f;
		});
		Rigs.OneShotPool(2);
		Animator card = new GameObject("Card").AddComponent<Animator>();
		ArTrigger cardGame = Make<ArTrigger>("CardGame", a =>
		{
			a.animatedObject = card.gameObject;
			a.dialogueObjects = new GameObject[0];
			// The card game's private audio fields are filled through Rigs.Set, with short 0.2 s
			// open and close cues.
			Rigs.Set(a, "source", AudioRig.Source(a.gameObject));
			Rigs.Set(a, "augmentedRealityOpenSound", AudioRig.Cue(AudioRig.Clip("open", 0.2f)));
			Rigs.Set(a, "augmentedRealityCloseSound", AudioRig.Cue(AudioRig.Clip("close", 0.2f)));
		});
		VerticalSLiceTriggers slice = Make<VerticalSLiceTriggers>("VerticalSlice", v =>
		{
			v.mug = mug; v.cockpitPose = cockpit;
			v.door1 = door1; v.door2 = door2; v.door3 = door3;
			v.bottles = bottles; v.flicker = flicker; v.smoke = smoke; v.cardGame = cardGame;
		});
		Frames(1);
		// The cockpit's Open flag is set on the slice's first frame, with no flag raised yet.
		Assert.True(cockpit.GetBool("Open"));

		// door2Bool is left false, so door2 must stay shut while every other flagged action fires
		// on the next frame.
		slice.mugBool = slice.door1Bool = slice.door3Bool = slice.smokeBool = slice.shakeBool = slice.flickerBool = slice.cardGameBool = true;
		Frames(1);
		Assert.True(mug.enabled);
		Assert.True(smoke.activeSelf);
		Assert.True(card.GetBool("Open"));
		Assert.True(door1.Condition && door3.Condition);
		Assert.False(door2.Condition);
		Assert.Equal(new Vector3(1f, 0f, 0f) * Time.fixedDeltaTime, bottle.velocity);

		// Both flickers dim their groups, then give the lights back.
		bool shelfDark = false, hallDark = false;
		// Sixty frames are sampled for any frame where each group went dark; the hall counts as
		// dark only with its emission at black too.
		for (int i = 0; i < 60; i++)
		{
			Frames(1);
			shelfDark |= !LightsOn(shelfLights[0]);
			hallDark |= !LightsOn(hallLights[0]) && Glow(hallLights[1]) == Color.black;
		}
		Assert.True(shelfDark);
		Assert.True(hallDark);

		// The flags stay set, and nothing fires again: doors closed by hand stay closed.
		slice.CloseDoor();
		mug.enabled = false;
		Seconds(9f);
		Assert.False(door1.Condition || door3.Condition || mug.enabled);
		// The bottle keeps its one push; a second push would change its velocity.
		Assert.Equal(new Vector3(1f, 0f, 0f) * Time.fixedDeltaTime, bottle.velocity);
		Assert.True(LightsOn(shelfLights[0]) && LightsOn(hallLights[0]));
		// The hall panel ends on its own red, not white.
		Assert.Equal(Color.red, Glow(hallLights[1]));
		Assert.False(card.GetBool("Open"));
		AssertNoErrors();
	}

	[Fact]
	public void LoungeDoorFlickersItsSignUntilStoppedAndSwitchesOffAfterTheSave()
	{
		MeshRenderer sign = new GameObject("DoorSign").AddComponent<MeshRenderer>();
		sign.sharedMaterial = new Material(Shader.Find("Standard"));
		// The sign's renderer list and its good, bad and normal colours drive the sign's own
		// flicker, separate from the light group.
		ShakeTriggerNew door = Make<ShakeTriggerNew>("LoungeDoor", q =>
		{
			q.gameObject.tag = "LoungeDoor";
			q.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			q.lightAndEmissionContainers = LightGroup("Door", Color.white);
			q.emissFlickerRender = new Renderer[] { sign };
			q.emisGoodVal = Color.cyan;
			q.emisBadVal = Color.red;
			q.emisNormalColor = Color.white;
		});
		Frames(1);

		// As the lounge's power coming on starts it.
		door.flickerDuration = 10000f;
		door.canFlicker = door.emissFlick = true;
		door.StartFlicker();
		int changes = 0;
		Color last = sign.material.GetColor("_EmissionColor");
		for (int i = 0; i < 300; i++)
		{
			Frames(1);
			Color now = sign.material.GetColor("_EmissionColor");
			// Each frame the sign shows the bad red or the good cyan, or keeps its last colour; at
			// least two changes show it alternates.
			Assert.True(now == Color.red || now == Color.cyan || now == last);
			changes += now != last ? 1 : 0;
			last = now;
		}
		Assert.True(changes >= 2);

		// Clearing canFlicker stops the flicker, and within two frames the sign is back on
		// emisNormalColor.
		door.canFlicker = false;
		Frames(2);
		Assert.Equal(Color.white, sign.material.GetColor("_EmissionColor"));

		// The save system switches it off only once its routines are done.
		SaveGameMaster.finishedRoutines = 3;
		door.RemoteDestroyThis();
		Frames(5);
		Assert.True(door.GetComponent<BoxCollider>().enabled);
		SaveGameMaster.finishedRoutines = 0;
		Frames(1);
		Assert.False(door.GetComponent<BoxCollider>().enabled);
		AssertNoErrors();
	}
}
