/*
 * Tests for the station's AR visuals: a swivelling card, pulsing icons, camera-facing icons,
 * spinning canvases, proximity panels with a press-E prompt, an outline trigger, world buttons and
 * an L-shaped switch. Each test builds its objects through Make, Rigs or EngineHost.Build,
 * advances simulated time with Frames or Seconds, then checks transforms, colours, animator
 * parameters and event counts. Gaze tests use Eyes so that only LookAt aims the camera, and send
 * trigger messages by name instead of moving the player. Every test ends with AssertNoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using Station;
using Station.AR;
using Station.Audio;
using Station.Interaction;
using Station.Interaction.AR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArVisualsTests : SceneTest
{
	[Fact]
	public void SwivelTurnsTowardTheHeadOnlyOnceThePlayerComesNear()
	{
		// The tag matters: after a second the test expects swivel.playerGuy to be this transform.
		GameObject head = new GameObject("Head") { tag = "Head" };
		head.transform.position = new Vector3(0f, 0f, 20f);
		Transform look = new GameObject("Look").transform;
		Swivel swivel = Make<Swivel>("Card", s =>
		{
			s.cameraLook = look;
			s.upperPivotRangeY = 90f;
			s.lowerPivotRangeY = 0f;
		});
		look.SetParent(swivel.transform, false);
		// Moved 20 units to the side once the card exists, so it is still out of range and its yaw
		// stays at 0 after the first second.
		head.transform.position = new Vector3(20f, 0f, 0f);

		Seconds(1f);
		Assert.Equal(head.transform, swivel.playerGuy);
		Assert.Equal(0f, swivel.transform.localEulerAngles.y, 3);

		// Near enough now; the out-of-range wait of 2 s ends and the card turns toward the head.
		head.transform.position = new Vector3(1.5f, 0f, 0f);
		// The 1 s already run plus these 1.5 s make 2.5 s, past the 2 s out-of-range wait.
		Seconds(1.5f);
		// The head lies along +x, 90° of yaw from the card's forward and inside the 0 to 90 range
		// set above, so the turn comes close to that limit.
		Assert.True(swivel.cameraTurnY > 80f);
		Assert.True(swivel.transform.localEulerAngles.y > 0f);
		AssertNoErrors();
	}

	/// <summary>The player, the mouse look left to the test: it aims the eyes itself, at a wall behind it to look away.</summary>
	static Player Eyes()
	{
		// The wall at z = -3 is 10 by 10 units, so a gaze turned backward hits it instead of
		// nothing.
		Player player = Rigs.Player(Vector3.zero);
		GameObject wall = new GameObject("Wall");
		wall.transform.position = new Vector3(0f, 0f, -3f);
		wall.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 0.2f);
		// With camera rotation off, the controller leaves the camera alone and only the test's
		// LookAt calls aim it.
		player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canRotateCamera = false;
		return player;
	}

	static void LookAt(Vector3 point) { Player.Camera.transform.LookAt(point); }

	/// <summary>
	/// The cast throws for any component that is neither an Image nor a SpriteRenderer.
	/// </summary>
	static Color Tint(Component c) { return c is Image image ? image.color : ((SpriteRenderer)c).color; }

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AnIconPulsesItsSizeAndAlphaEveryFrameNearThePlayerAndOnlyEveryTwoSecondsFarAway(bool isImage)
	{
		// The frame is placed 3 units from this player, well inside the near range.
		Rigs.Player(Vector3.zero);
		Component frame = null, own = null;
		ARShimmer shimmer = null;
		EngineHost.Build(() =>
		{
			GameObject parent = new GameObject("Frame");
			parent.transform.position = new Vector3(0f, 1f, 3f);
			frame = isImage ? parent.AddComponent<Image>() : parent.AddComponent<SpriteRenderer>();
			GameObject icon = new GameObject("Icon");
			icon.transform.SetParent(parent.transform, false);
			own = isImage ? icon.AddComponent<Image>() : icon.AddComponent<SpriteRenderer>();
			shimmer = icon.AddComponent<ARShimmer>();
			shimmer.isImage = isImage;
			shimmer.speed = 1f;
			shimmer.scaleMultiplier = 1f;
			shimmer.startSize = 0.2f;
			shimmer.endSize = 1f;
		});

		float last = 0f;
		// Twenty rounds of three frames: the scale must change every round and stay uniform in x
		// and z, and the parent's tint must copy the icon's own.
		for (int i = 0; i < 20; i++)
		{
			Frames(3);
			Assert.InRange(shimmer.transform.localScale.x, 1f, 1.2f);
			Assert.NotEqual(last, shimmer.transform.localScale.x);
			last = shimmer.transform.localScale.x;
			Assert.Equal(last, shimmer.transform.localScale.z);
			Assert.InRange(Tint(own).a, 0.3f, 1f);
			Assert.Equal(Tint(own), Tint(frame));
		}

		// Moving the parent also carries the child icon, 40 units from the player.
		frame.transform.position = new Vector3(0f, 1f, 40f);
		// Two frames let the far state settle before the scale is sampled.
		Frames(2);
		Vector3 far = shimmer.transform.localScale;
		Seconds(1.5f);
		Assert.Equal(far, shimmer.transform.localScale);
		// 1.5 s plus 0.6 s is 2.1 s, just past the two-second interval, so exactly one change is
		// expected by now.
		Seconds(0.6f);
		Assert.NotEqual(far, shimmer.transform.localScale);
		AssertNoErrors();
	}

	[Fact]
	public void AnIconTurnsWithTheCameraButNoFurtherThanItsLimit()
	{
		Eyes();
		ARFacePlayer icon = Make<ARFacePlayer>("Icon", f => f.maxDegrees = 20f);
		// A yaw of 10° is within the 20° limit, so the icon follows it exactly.
		Player.Camera.transform.rotation = Quaternion.Euler(0f, 10f, 0f);
		Frames(1);
		Assert.Equal(10f, icon.transform.eulerAngles.y, 2);
		// A yaw of -90° is clamped to -20°, which Euler angles report as 340.
		Player.Camera.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
		Frames(1);
		Assert.Equal(340f, icon.transform.eulerAngles.y, 2);
		AssertNoErrors();
	}

	[Fact]
	public void ACanvasSpinsItsTargetsEachAtItsOwnRateAndSwitchesItsAnimatorOnOnce()
	{
		Transform slow = new GameObject("Slow").transform, fast = new GameObject("Fast").transform;
		Animator animator = null;
		CanvasRotator rotator = Make<CanvasRotator>("Canvas", r =>
		{
			animator = r.gameObject.AddComponent<Animator>();
			animator.enabled = false;
			// The middle entry has no target, so a null target must be passed over without errors.
			// The asserted angles fit amount × 100 degrees per second, turning negatively about z:
			// 0.5 × 100 × 0.5 s is 25°, read as 335.
			Rigs.Set(r, "objects", new[] { new RotatingObject { target = slow, amount = 0.5f }, new RotatingObject { amount = 9f }, new RotatingObject { target = fast, amount = 1f } });
		});
		Seconds(0.5f);
		Assert.Equal(360f - 25f, slow.localEulerAngles.z, 1);
		Assert.Equal(360f - 50f, fast.localEulerAngles.z, 1);
		Assert.True(animator.enabled);

		// Switched off by other code it stays off; a fresh enable runs one loop, not two.
		animator.enabled = false;
		// The deactivate and reactivate cycle checks that re-enabling starts a single spin loop.
		rotator.gameObject.SetActive(false);
		rotator.gameObject.SetActive(true);
		float before = fast.localEulerAngles.z;
		Seconds(0.5f);
		Assert.False(animator.enabled);
		// One loop at 1 × 100 °/s over 0.5 s gives 50°; a doubled loop would give about 100°.
		Assert.InRange(before - fast.localEulerAngles.z, 50f, 52f);
		AssertNoErrors();
	}

	[Fact]
	public void ATimedCanvasSpinsAtFullSpeedForThreeSecondsAndThenSlowsDown()
	{
		Transform target = new GameObject("Ring").transform;
		TimedCanvasRotator rotator = Make<TimedCanvasRotator>("Canvas", r =>
		{
			Rigs.Set(r, "objects", new[] { new RotatingObject { target = target, amount = 0.1f } });
			r.canvasAnimator = r.gameObject.AddComponent<Animator>();
			r.canvasAnimator.enabled = false;
		});
		// Still in the first three seconds: multiplier 1, and 0.1 × 100 × 2.9 s is 29°.
		Seconds(2.9f);
		Assert.Equal(1f, rotator.speedMultiplier);
		Assert.Equal(360f - 29f, target.localEulerAngles.z, 1);
		Assert.True(rotator.canvasAnimator.enabled);
		Seconds(1f);
		Assert.InRange(rotator.speedMultiplier, 0.6f, 0.75f);
		float before = target.localEulerAngles.z;
		Seconds(1f);
		// A full-speed second would give 10°; the slowed canvas turns only 4 to 7.5°.
		Assert.InRange(before - target.localEulerAngles.z, 4f, 7.5f);
		AssertNoErrors();
	}

	/// <summary>
	/// A proximity panel (ARUITrigger, its condition a door) holding the press-E prompt (ExpandableAR) in front of the
	/// player's eyes.
	/// </summary>
	static ARUITrigger Panel(InteractiveDoor door)
	{
		return Make<ARUITrigger>("Panel", t =>
		{
			t.gameObject.AddComponent<Animator>();
			t.gameObject.AddComponent<SphereCollider>();
			t.proximityAreaRadius = 3f;
			// Without a door, a plain object stands in as the condition.
			t.ARUIConditionObject = door != null ? door.gameObject : new GameObject("Always");
			GameObject prompt = new GameObject("Press E");
			prompt.transform.SetParent(t.transform, false);
			// One metre ahead at 0.8 height, with a collider, so a gaze ray from the player's eyes
			// can hit it.
			prompt.transform.position = new Vector3(0f, 0.8f, 1f);
			prompt.AddComponent<BoxCollider>();
			prompt.AddComponent<ExpandableAR>().pressE_AR = prompt.AddComponent<Animator>();
		});
	}

	/// <summary>The player walks out of the panel's area, which closes its UI.</summary>
	static void Leave(ARUITrigger panel, Collider player)
	{
		// The exit is sent by name; the panel's UI and trigger flags must both drop.
		panel.SendMessage("OnTriggerExit", player);
		Assert.False(panel.GetComponent<Animator>().GetBool("UIActive"));
		Assert.False(panel.TriggerActivated);
	}

	static void PressE()
	{
		// E is held for one frame and released for one, so the key goes down exactly once.
		EngineHost.SetKey(KeyCode.E, true);
		Frames(1);
		EngineHost.SetKey(KeyCode.E, false);
		Frames(1);
	}

	[Fact]
	public void GazeOpensThePressEPromptAndEInsideThePanelsAreaOpensItsUiUntilThePlayerLeaves()
	{
		Collider player = Eyes().GetComponent<CharacterController>();
		// Looks back at the wall, away from the prompt.
		LookAt(new Vector3(0f, 0.8f, -1f));
		ARUITrigger panel = Panel(null);
		Animator prompt = panel.GetComponentInChildren<ExpandableAR>().pressE_AR;
		Animator ui = panel.GetComponent<Animator>();
		Frames(1);
		Assert.Equal(3f, panel.GetComponent<SphereCollider>().radius);

		LookAt(new Vector3(0f, 0.8f, 1f));
		Frames(1);
		Assert.True(prompt.GetBool("Open"));
		PressE();
		// Gazing at the prompt opens it, but E outside the panel's area does not open the UI.
		Assert.False(ui.GetBool("UIActive"));

		// Entering the area is what arms E.
		panel.SendMessage("OnTriggerEnter", player);
		Frames(1);
		Assert.True(panel.PressEActivated);
		// Looking up at nothing takes E away until the prompt is looked at again.
		LookAt(new Vector3(0f, 50f, 0f));
		Frames(1);
		Assert.False(panel.PressEActivated);
		LookAt(new Vector3(0f, 0.8f, 1f));
		Frames(1);
		// With the prompt looked at again, E opens the UI and clears PressEActivated.
		PressE();
		Assert.True(ui.GetBool("UIActive"));
		Assert.False(panel.PressEActivated);

		// Looking away closes the prompt, while the UI stays open until Leave.
		LookAt(new Vector3(0f, 0.8f, -1f));
		Frames(1);
		Assert.False(prompt.GetBool("Open"));
		Leave(panel, player);
		AssertNoErrors();
	}

	[Fact]
	public void APanelWaitsForItsDoorToOpenAndClosesWhenThePlayerLeavesEvenAfterTheDoorShut()
	{
		Collider player = Eyes().GetComponent<CharacterController>();
		InteractiveDoor door = Make<InteractiveDoor>("Door", d => { d.animator = d.gameObject.AddComponent<Animator>(); d.muteDoorSounds = true; });
		ARUITrigger panel = Panel(door);
		Animator ui = panel.GetComponent<Animator>();
		Frames(1);

		// Inside the area but with the door shut, E is ignored.
		panel.SendMessage("OnTriggerEnter", player);
		Frames(1);
		PressE();
		Assert.False(ui.GetBool("UIActive"));

		door.OpenDoor();
		// A stay message after the door opens lets the panel see the changed condition.
		panel.SendMessage("OnTriggerStay", player);
		Frames(1);
		PressE();
		Assert.True(ui.GetBool("UIActive"));

		// The door shuts before the player leaves; leaving must still close the UI.
		door.CloseDoor();
		Leave(panel, player);
		AssertNoErrors();
	}

	[Fact]
	public void TheOutlineIsAddedOnceThePlayerIsInsideWithItsDoorOpenAndFadesInTowardWhite()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		// Given this name, unlike the crate below, whose stay leaves the materials untouched.
		player.name = "Station_FPSController";
		InteractiveDoor door = Make<InteractiveDoor>("Door", d => { d.animator = d.gameObject.AddComponent<Animator>(); d.muteDoorSounds = true; });
		Material hull = new Material(Shader.Find("Standard")), outline = new Material(Shader.Find("Outline"));
		MeshRenderer target = new GameObject("Console").AddComponent<MeshRenderer>();
		target.sharedMaterial = hull;
		AROutlineTrigger trigger = Make<AROutlineTrigger>("Outline area", t =>
		{
			t.ARUIConditionObject = door.gameObject;
			t.AROutlineObject = target.gameObject;
			t.AROutlineMaterial = outline;
			t.AROutlineStrength = 0.02f;
			t.AROutlineColorAnimSpeed = 2f;
		});
		Frames(1);
		// The strength reaches the outline material's _Outline value by the first frame.
		Assert.Equal(0.02f, outline.GetFloat("_Outline"));

		trigger.SendMessage("OnTriggerEnter", player);
		door.OpenDoor();
		trigger.SendMessage("OnTriggerStay", new GameObject("Crate").AddComponent<BoxCollider>());
		Assert.Single(target.sharedMaterials);
		// Only the player's stay, inside with the door open, appends the outline material after
		// the hull.
		trigger.SendMessage("OnTriggerStay", player);
		Assert.Equal(new[] { hull, outline }, target.sharedMaterials);
		// The fade starts from black; at speed 2 its red is between 0.3 and 0.9 after 0.5 s and
		// near white after 2.5 s.
		Assert.Equal(Color.black, outline.GetColor("_OutlineColor"));
		Seconds(0.5f);
		Assert.InRange(outline.GetColor("_OutlineColor").r, 0.3f, 0.9f);
		Seconds(2f);
		float faded = outline.GetColor("_OutlineColor").r;
		Assert.InRange(faded, 0.9f, 1f);

		// A repeated enter neither adds a second outline nor restarts the fade.
		trigger.SendMessage("OnTriggerEnter", player);
		Frames(1);
		Assert.Equal(2, target.sharedMaterials.Length);
		Assert.Equal(faded, outline.GetColor("_OutlineColor").r);
		AssertNoErrors();
	}

	static SoundCueComponent Cue(string name)
	{
		SoundCueComponent cue = new GameObject(name).AddComponent<SoundCueComponent>();
		cue.audioSource = cue.gameObject.AddComponent<AudioSource>();
		// One second of a single channel at 44.1 kHz.
		cue.soundCue = new SoundCue(new[] { AudioClip.Create(name, 44100, 1, 44100, false) });
		cue.delay = 0.01f;
		return cue;
	}

	/// <summary>
	/// A cue counts as played once its source has been given a clip.
	/// </summary>
	static bool Played(SoundCueComponent cue) { return cue.audioSource.clip != null; }

	static ButtonInteractive Button(string name, float x, System.Action<ButtonInteractive> setup)
	{
		return Make<ButtonInteractive>(name, b =>
		{
			b.transform.position = new Vector3(x, 0.8f, 1f);
			b.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.05f);
			b.gameObject.AddComponent<Image>();
			// Five distinct colours let each test read the button's state from its Image alone.
			b.normalColor = Color.grey;
			b.highlightedColor = Color.white;
			b.pressingColor = Color.red;
			b.pressedColor = Color.cyan;
			b.disabledColor = Color.black;
			setup(b);
		});
	}

	[Fact]
	public void AWorldButtonHighlightsOnGazeFiresOnClickAndKeepsItsPressedLookUntilAnotherIsPressed()
	{
		Eyes();
		LookAt(new Vector3(0f, 0.8f, -1f));
		int clicksA = 0, clicksB = 0, clicksOff = 0;
		ButtonInteractive a = Button("A", -0.5f, b =>
		{
			b.enter = Cue("enter");
			b.down = Cue("down");
			b.up = Cue("up");
			b.exit = Cue("exit");
			b.OnClick.AddListener(() => clicksA++);
		});
		ButtonInteractive animated = Button("B", 0.5f, b =>
		{
			b.useAnimations = true;
			b.gameObject.AddComponent<Animator>();
			b.highlightedAnimation = "Highlighted";
			b.pressingAnimation = "Pressing";
			b.normalAnimation = "Normal";
			b.OnClick.AddListener(() => clicksB++);
		});
		// A disabled button shows the disabled colour from the first frame.
		ButtonInteractive off = Button("Off", 0f, b => { b.disableInteraction = true; b.OnClick.AddListener(() => clicksOff++); });
		Frames(1);
		Image imageA = a.GetComponent<Image>();
		Assert.Equal(Color.grey, imageA.color);
		Assert.Equal(Color.black, off.GetComponent<Image>().color);

		LookAt(a.transform.position);
		Frames(1);
		Assert.Equal(Color.white, imageA.color);
		Assert.True(Played(a.enter));
		// The click is counted on press: clicksA is already 1 while the button is red and still
		// held.
		EngineHost.SetButton("LeftClick", true);
		Frames(1);
		Assert.Equal(Color.red, imageA.color);
		Assert.True(Played(a.down));
		Assert.Equal(1, clicksA);
		EngineHost.SetButton("LeftClick", false);
		Frames(1);
		Assert.Equal(Color.cyan, imageA.color);
		Assert.True(Played(a.up));
		// Looking away plays the exit cue, but the pressed cyan stays.
		LookAt(new Vector3(0f, 0.8f, -1f));
		Frames(1);
		Assert.Equal(Color.cyan, imageA.color);
		Assert.True(Played(a.exit));

		// The disabled button ignores gaze and clicks.
		LookAt(off.transform.position);
		Frames(1);
		Press("LeftClick");
		Assert.Equal(Color.black, off.GetComponent<Image>().color);
		Assert.Equal(0, clicksOff);

		LookAt(animated.transform.position);
		Frames(1);
		Press("LeftClick");
		// The animated button fires Animator triggers in place of colour changes.
		Assert.Equal(new[] { "Highlighted", "Pressing" }, animated.GetComponent<Animator>().TriggersFired.Take(2));
		Assert.Equal(1, clicksB);
		// Pressing another button returns A to its normal grey without another click on A.
		Assert.Equal(Color.grey, imageA.color);
		Assert.Equal(1, clicksA);
		AssertNoErrors();
	}

	[Fact]
	public void TheLSwitchDraggedAlongItsLFiresOffAtTheStartAndOnAtTheTopAndSpringsBackFromHalfway()
	{
		Eyes();
		int offs = 0, ons = 0;
		LSwitch handle = null;
		Transform panel = null;
		EngineHost.Build(() =>
		{
			panel = new GameObject("Panel").transform;
			// The handle sits at the panel's origin, the start of the L, which is its off zone.
			panel.position = new Vector3(-0.7f, 0.5f, 0.5f);
			handle = new GameObject("Handle").AddComponent<LSwitch>();
			handle.transform.SetParent(panel, false);
			handle.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.01f);
			handle.OnSwitchOff = new UnityEngine.Events.UnityEvent();
			handle.OnSwitchOn = new UnityEngine.Events.UnityEvent();
		});
		handle.OnSwitchOff.AddListener(() => offs++);
		handle.OnSwitchOn.AddListener(() => ons++);

		// Grab at the start (the off zone), then sweep the gaze right just below the bottom leg and, just past its end,
		// up the far leg.
		LookAt(panel.position);
		Frames(1);
		// LeftClick and mouse button 0 are held together and released together below.
		EngineHost.SetButton("LeftClick", true);
		EngineHost.SetMouseButton(0, true);
		Frames(1);
		Assert.True(offs > 0);
		// The gaze sweeps x from 0.1 to 1.5 along y = -0.05, just below the bottom leg; the handle
		// must stop at 1.39.
		for (float x = 0.1f; x < 1.55f; x += 0.1f)
		{
			LookAt(panel.TransformPoint(new Vector3(x, -0.05f, 0f)));
			Frames(1);
		}
		Assert.Equal(1.39f, handle.transform.localPosition.x, 3);
		Assert.Equal(0, ons);
		int offsAtTheEnd = offs;
		// At x = 1.45, just past the bottom leg's end, the gaze climbs the far leg; the handle
		// stops at y = 0.67 and fires on.
		for (float y = 0.1f; y < 0.9f; y += 0.1f)
		{
			LookAt(panel.TransformPoint(new Vector3(1.45f, y, 0f)));
			Frames(1);
		}
		Assert.Equal(0.67f, handle.transform.localPosition.y, 3);
		Assert.True(ons > 0);
		Assert.Equal(offsAtTheEnd, offs);

		// Let go at the top it stays there.
		EngineHost.SetButton("LeftClick", false);
		EngineHost.SetMouseButton(0, false);
		// Released at the top, it stays put for 1.2 s.
		Seconds(1.2f);
		Assert.Equal(new Vector3(1.39f, 0.67f, 0f), handle.transform.localPosition);

		// Pulled back down and halfway along, then let go, it springs back to the start, firing off there.
		EngineHost.SetButton("LeftClick", true);
		EngineHost.SetMouseButton(0, true);
		Frames(1);
		// Back down the far leg, then left to about x = 0.7, roughly halfway along.
		for (float y = 0.6f; y > -0.15f; y -= 0.1f)
		{
			LookAt(panel.TransformPoint(new Vector3(1.45f, y, 0f)));
			Frames(1);
		}
		for (float x = 1.3f; x > 0.65f; x -= 0.1f)
		{
			LookAt(panel.TransformPoint(new Vector3(x, -0.05f, 0f)));
			Frames(1);
		}
		EngineHost.SetButton("LeftClick", false);
		EngineHost.SetMouseButton(0, false);
		Frames(2);
		Assert.Equal(offsAtTheEnd, offs);
		// Two frames after release the handle is still near halfway and off has not fired again.
		Assert.InRange(handle.transform.localPosition.x, 0.5f, 0.75f);
		// Within 1.1 s it springs back to the start and fires off there.
		Seconds(1.1f);
		Assert.Equal(Vector3.zero, handle.transform.localPosition);
		Assert.True(offs > offsAtTheEnd);
		AssertNoErrors();
	}
}
