/*
 * Checks what the station's interaction components do to a simulated scene by driving them through
 * a fake engine host and a player rig. Each test builds a scene with PlayRigs.Scene and places the
 * component under test with Make or with the Ahead and Drawer helpers. It then either advances
 * time with Frames and Seconds while faking keys, buttons and mouse axes through EngineHost, or
 * sends trigger and collision messages straight to the component. Private fields are filled by
 * name through Rigs.Set. UnityEvents built by Events write their index into a shared list, so the
 * order in which events fire can be compared as an integer sequence. Each test ends by calling
 * AssertNoErrors.
 */
using System.Collections.Generic;
using Station;
using Station.Audio;
using Station.Interaction;
using UnityEngine;
using UnityEngine.Events;
using Utility.Animation;
using Xunit;

/// <summary>
/// Make, Frames, Seconds and AssertNoErrors are called unqualified, so they come from SceneTest or
/// its bases.
/// </summary>
public class InteractionTests : SceneTest
{
	/// <summary>A unit cube in front of the player's eyes (its near face at the given distance) holding T.</summary>
	static T Ahead<T>(float distance, System.Action<T> setup = null) where T : Component
	{
		T thing = null;
		// The component is created inside the Build callback and reaches the caller through the
		// captured local, so the return value relies on Build having run the callback before it
		// returns.
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject(typeof(T).Name, typeof(BoxCollider));
			// The cube is one unit deep, so its centre sits half a unit past the requested
			// distance: with distance 1 the centre is at z 1.5 and the near face at z 1.0.
			go.transform.position = new Vector3(0f, 0.8f, distance + 0.5f);
			thing = go.AddComponent<T>();
			// setup runs inside the same Build call after AddComponent, so it can configure the
			// component and its GameObject together.
			setup?.Invoke(thing);
		});
		return thing;
	}

	/// <summary>Sounds on pickup and drop, as the PickupAndDropSounds listener plays them.</summary>
	static void Sounds(Pickupable item, AudioClip pickup, AudioClip drop)
	{
		PickupAndDropSounds sounds = item.gameObject.AddComponent<PickupAndDropSounds>();
		// Rigs.Set writes the listener's fields by name. Each SoundCue holds a single clip, so the
		// clip PlayRigs.Sound reports can be compared directly with the one passed in.
		Rigs.Set(sounds, "pickupable", item);
		Rigs.Set(sounds, "audioSource", item.GetComponent<AudioSource>());
		Rigs.Set(sounds, "sc_pickup", new SoundCue(new[] { pickup }));
		Rigs.Set(sounds, "sc_drop", new SoundCue(new[] { drop }));
	}

	/// <summary>Velocity the hold loop gives item to reach the point distance ahead of the camera.</summary>
	static Vector3 HoldVelocity(Pickupable item, float distance)
	{
		Transform cam = Player.Camera.transform;
		// The target is the camera position plus forward times distance, and the velocity is
		// dragStrength times the offset from the item to it. For example, an offset of (0, 0, 0.3)
		// with a dragStrength of 10 gives (0, 0, 3). Tests compare this against body.velocity
		// within 0.01.
		return item.dragStrength * (cam.position + cam.forward * distance - item.transform.position);
	}

	/// <summary>
	/// Holds the key for one frame, then releases it for one frame, so the press registers once and
	/// the next step starts with the key up.
	/// </summary>
	static void Press(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		Frames(1);
		EngineHost.SetKey(key, false);
		Frames(1);
	}

	/// <summary>The story hub with its rooms (by parentID), to which dropped and pushed items are parented.</summary>
	static GameObject[] Rooms(int count)
	{
		GameObject[] rooms = new GameObject[count];
		// The array index is the room's parentID, so callers take Rooms(n)[id] to compare against
		// an item's parent after it has been dropped or pushed.
		for (int i = 0; i < count; i++)
			rooms[i] = new GameObject("Room" + i);
		Make<SinglePuzzleEvent>("Hub", h => h.parentingRooms = rooms);
		return rooms;
	}

	/// <summary>Events that count their calls into the returned list, one entry per event index.</summary>
	static UnityEvent[] Events(List<int> calls, int count)
	{
		UnityEvent[] events = new UnityEvent[count];
		for (int i = 0; i < count; i++)
		{
			// Copying i into a per-iteration local gives each listener its own index. A lambda
			// capturing i directly would share the one loop variable, and every listener would add
			// count.
			int index = i;
			events[i] = new UnityEvent();
			events[i].AddListener(() => calls.Add(index));
		}
		return events;
	}

	[Fact]
	public void TheCrosshairFindsTheInteractiveInReachAndItsClickFiresItsEvent()
	{
		PlayRigs.Scene();
		List<int> calls = new List<int>();
		InteractiveActivate button = Ahead<InteractiveActivate>(1f, b =>
		{
			b.triggerEvent = Events(calls, 1)[0];
			b.destroyAfterFirst = true;
		});
		GameObject cube = button.gameObject;
		// Two frames let the crosshair pick up the newly built cube before the reticle state is
		// read.
		Frames(2);
		Assert.True(Player.ret1.activeSelf);
		Assert.False(Player.dot.activeSelf);
		Assert.True(Player.spottedPickupable);
		Press("LeftClick");
		// The second click shows destroyDestroyAfterFirst at work: only one call is recorded, and
		// Unity's overloaded equality makes the destroyed component compare equal to null.
		Press("LeftClick");
		Assert.Equal(new[] { 0 }, calls);
		Assert.True(button == null);

		// Out of reach (grab range 1.7) the ring stays off and a click does nothing.
		calls.Clear();
		Object.Destroy(cube);
		InteractiveActivate far = Ahead<InteractiveActivate>(2.5f, b => b.triggerEvent = Events(calls, 1)[0]);
		Frames(2);
		Assert.False(Player.ret1.activeSelf);
		Press("LeftClick");
		Assert.Empty(calls);

		// With nothing ahead the crosshair has no target.
		Object.Destroy(far.gameObject);
		Frames(2);
		Assert.False(Player.spottedPickupable);
		AssertNoErrors();
	}

	[Fact]
	public void TheActionKeyTogglesTheOpenAnimationAndClicksToggleTheLamp()
	{
		PlayRigs.Scene();
		// Only the Animator is kept from the OpenAnimation cube. Each E press is expected to flip
		// its Open bool, first to true and then back to false.
		Animator animator = Ahead<OpenAnimation>(1f).GetComponent<Animator>();
		Frames(1);
		Press(KeyCode.E);
		Assert.True(animator.GetBool("Open"));
		Press(KeyCode.E);
		Assert.False(animator.GetBool("Open"));
		Object.Destroy(animator.gameObject);

		GameObject[] lights = { new GameObject("Bulb"), new GameObject("Glow") };
		InteractiveLamp lamp = Ahead<InteractiveLamp>(1f, l =>
		{
			l.lights = lights;
			// The lamp starts with a white emission colour, and the first click is expected to
			// turn both lights off and the emission black. Reading from renderer.material checks
			// the per-renderer instance, not the shared material assigned here.
			l.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			l.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_EmissionColor", Color.white);
		});
		Material glass = lamp.GetComponent<MeshRenderer>().material;
		Frames(1);
		Press("LeftClick");
		Assert.False(lights[0].activeSelf || lights[1].activeSelf);
		Assert.Equal(Color.black, glass.GetColor("_EmissionColor"));
		Press("LeftClick");
		Assert.True(lights[0].activeSelf && lights[1].activeSelf);
		Assert.Equal(Color.white, glass.GetColor("_EmissionColor"));
		AssertNoErrors();
	}

	[Fact]
	public void ReactiveObjectsInReachGetTheMouseButton()
	{
		PlayRigs.Scene();
		List<int> calls = new List<int>();
		ClickEvent click = Ahead<ClickEvent>(1f, c => c.executeOnClick = Events(calls, 1)[0]);
		Frames(1);
		EngineHost.SetMouseButton(0, true);
		// Holding the mouse button for three frames gives three calls, so ClickEvent fires once
		// per held frame, not once per press.
		Frames(3);
		EngineHost.SetMouseButton(0, false);
		Frames(1);
		Assert.Equal(3, calls.Count);

		// Moving the cube one unit further puts its near face at z 2.0. Holding the button there
		// for three more frames leaves the count at 3.
		click.transform.position += new Vector3(0f, 0f, 1f);
		EngineHost.SetMouseButton(0, true);
		Frames(3);
		Assert.Equal(3, calls.Count);
		AssertNoErrors();
	}

	[Fact]
	public void TaggedCollidersFireTheZonesIndexedEventsAfterTheirDelays()
	{
		Player player = PlayRigs.Scene();
		Collider body = player.GetComponent<CharacterController>();
		// The crate collider is the untagged counterpart to the player's CharacterController, used
		// to check that tagName filters the zone's events.
		Collider crate = PlayRigs.Box("Crate", Vector3.zero, Vector3.one);
		List<int> calls = new List<int>();
		GeneralEventTrigger zone = Make<GeneralEventTrigger>("Zone", z =>
		{
			Rigs.Set(z, "triggers", Events(calls, 3));
			z.tagName = "Player";
			// With onStart set, event startNum (2) fires once the scene starts, before any trigger
			// message, which is why calls begins as {2}.
			z.onStart = true;
			z.startNum = 2;
			z.isEnterVolume = z.isExitVolume = true;
			z.enterNum = 0;
			z.exitNum = 1;
			z.enterDelay = 0.5f;
		});
		Frames(2);
		Assert.Equal(new[] { 2 }, calls);

		// The crate's enter adds nothing. The player's enter is delayed by enterDelay 0.5, so
		// nothing has fired at 0.25 s.
		zone.SendMessage("OnTriggerEnter", crate);
		zone.SendMessage("OnTriggerEnter", body);
		Seconds(0.25f);
		Assert.Equal(new[] { 2 }, calls);
		Seconds(0.5f);
		zone.SendMessage("OnTriggerEnter", body);
		Seconds(1f);
		zone.SendMessage("OnTriggerExit", body);
		Frames(1);
		zone.SendMessage("OnTriggerExit", body);
		Frames(1);
		// Two enters and two exits by the player leave exactly one enter call (0) and one exit
		// call (1) after the start event, so in this sequence the repeated enter and the repeated
		// exit add no calls.
		Assert.Equal(new[] { 2, 0, 1 }, calls);

		// The player zone and an animation's event caller see the player too.
		List<int> zoneCalls = new List<int>();
		PlayerTriggerZone playerZone = Make<PlayerTriggerZone>("PlayerZone", z =>
		{
			// Three events are built, but only indices 0 and 2 are wired. The expected {0, 2}
			// therefore shows which field each one went to, and that the crate's exit was ignored.
			UnityEvent[] events = Events(zoneCalls, 3);
			Rigs.Set(z, "enterEvent", events[0]);
			Rigs.Set(z, "exitEvent", events[2]);
		});
		playerZone.SendMessage("OnTriggerEnter", body);
		playerZone.SendMessage("OnTriggerExit", crate);
		playerZone.SendMessage("OnTriggerExit", body);
		Assert.Equal(new[] { 0, 2 }, zoneCalls);
		AssertNoErrors();
	}

	[Fact]
	public void AnimationEventsPassOnToTheirEventsAndAnimatorBools()
	{
		Player player = PlayRigs.Scene();
		List<int> calls = new List<int>();
		AnimationEventCaller caller = Make<AnimationEventCaller>("Caller", c =>
		{
			Rigs.Set(c, "triggers", Events(calls, 2));
			c.isTriggerVolume = true;
		});
		caller.CallEvent(1);
		caller.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		// CallEvent(1) adds 1, and the player's trigger entry then adds 0 followed by 1, so with
		// isTriggerVolume set an entry runs both triggers in index order.
		Assert.Equal(new[] { 1, 0, 1 }, calls);

		SetBool setter = Make<SetBool>("Door", s =>
		{
			s.gameObject.AddComponent<Animator>();
			s.animationBoolString = "Open";
		});
		Animator animator = setter.GetComponent<Animator>();
		// SetValue is called with an int, a float and a bool. Nonzero and true set the Open bool,
		// and 0f clears it.
		setter.SetValue(1);
		Assert.True(animator.GetBool("Open"));
		setter.SetValue(0f);
		Assert.False(animator.GetBool("Open"));
		setter.SetValue(true);
		Assert.True(animator.GetBool("Open"));
		AssertNoErrors();
	}

	[Fact]
	public void AClickCarriesTheItemAheadOfTheCameraAndLettingGoDropsItInItsRoom()
	{
		PlayRigs.Scene();
		GameObject room = Rooms(2)[1];
		AudioClip up = PlayRigs.Clip("up"), down = PlayRigs.Clip("down");
		// parentID 1 matches the index of the room taken from Rooms(2), so the drop should parent
		// the mug to that room.
		Pickupable mug = Ahead<Pickupable>(1f, p =>
		{
			p.parentID = 1;
			Sounds(p, up, down);
		});
		Rigidbody body = mug.GetComponent<Rigidbody>();
		Frames(1);

		EngineHost.SetButton("LeftClick", true);
		Frames(1);
		Assert.Same(mug, Player.CarriedObject);
		// carryDistance is expected to equal the 1-unit distance at which the mug was picked up.
		Assert.Equal(1f, mug.carryDistance, 3);
		Assert.False(body.useGravity);
		Assert.Equal(up, PlayRigs.Sound());
		// The mug is moved off its hold point so that the next frame's velocity is both nonzero
		// and predictable by HoldVelocity at the carry distance.
		mug.transform.position = new Vector3(0.2f, 1f, 1.2f);
		Frames(1);
		Assert.True((HoldVelocity(mug, 1f) - body.velocity).magnitude < 0.01f);
		Assert.NotEqual(Vector3.zero, body.velocity);

		EngineHost.SetButton("LeftClick", false);
		Frames(1);
		Assert.Null(Player.CarriedObject);
		Assert.True(body.useGravity);
		Assert.Same(room.transform, mug.transform.parent);
		Assert.Equal(down, PlayRigs.Sound());
		AssertNoErrors();
	}

	[Fact]
	public void ExamineWhileCarryingBringsTheItemCloseAndTheLookAxesTurnIt()
	{
		Player player = PlayRigs.Scene();
		Pickupable mug = Ahead<Pickupable>(1f);
		Rigidbody body = mug.GetComponent<Rigidbody>();
		Frames(1);
		EngineHost.SetButton("LeftClick", true);
		Frames(1);
		EngineHost.SetButton("RightClick", true);
		// Two frames with RightClick held switch into close inspection. The static holdingCloser
		// flag, the inspection light and the locked camera and movement are all expected to
		// follow.
		Frames(2);
		Assert.True(Pickupable.holdingCloser);
		Assert.True(player.character.inspectionLight.activeSelf);
		Assert.False(player.character.canRotateCamera || player.character.canMoveCharacter);
		Assert.True((HoldVelocity(mug, mug.zoomDistance) - body.velocity).magnitude < 0.01f);

		EngineHost.SetAxis("Mouse X", 1f);
		// Thirty frames of Mouse X are expected to turn the held mug while the player's yaw stays
		// at 0, because camera rotation is off during inspection.
		Frames(30);
		EngineHost.SetAxis("Mouse X", 0f);
		Assert.Equal(0f, player.transform.eulerAngles.y, 1);
		Assert.NotEqual(0f, mug.transform.eulerAngles.y, 0);

		EngineHost.SetButton("RightClick", false);
		Frames(2);
		Assert.False(Pickupable.holdingCloser);
		Assert.False(player.character.inspectionLight.activeSelf);
		Assert.True(player.character.canRotateCamera && player.character.canMoveCharacter);
		Assert.Same(mug, Player.CarriedObject);
		// After RightClick is released, the mug is still carried and the hold velocity goes back
		// to the 1-unit carry distance rather than zoomDistance.
		Assert.True((HoldVelocity(mug, 1f) - body.velocity).magnitude < 0.01f);
		AssertNoErrors();
	}

	[Fact]
	public void APaperFacesTheCameraShowsItsTranslationAndGlidesBackWhenDropped()
	{
		PlayRigs.Scene();
		LocalizedTextBox text = Rigs.Localization(1, l =>
		{
			l.realNoteTextBox = l.gameObject.AddComponent<UnityEngine.UI.Text>();
			l.noteObject = new GameObject("Note");
			l.inspectPrompt = new GameObject("Prompt");
		});
		// The note and the prompt start inactive, so their activation during the pickup can be
		// observed.
		text.noteObject.SetActive(false);
		text.inspectPrompt.SetActive(false);
		AudioClip rustle = PlayRigs.Clip("rustle"), letGo = PlayRigs.Clip("letGo");
		Vector3 resting = new Vector3(0f, 0.8f, 1.5f);
		PaperReturn paper = Ahead<PaperReturn>(1f, r =>
		{
			// The resting rotation (90, 30, 0) and the resting position from Ahead(1f), (0, 0.8,
			// 1.5), are what the paper is expected to glide back to after being dropped.
			r.transform.rotation = Quaternion.Euler(90f, 30f, 0f);
			r.translationIndex = 1;
			r.speed = 1f;
			Pickupable p = r.gameObject.AddComponent<Pickupable>();
			p.autoAlignToCamera = p.isCrumpled = true;
			// The child Animator is the one expected to receive the Uncrumple and Crumple
			// triggers, found later with GetComponentInChildren.
			new GameObject("Sheet", typeof(Animator)).transform.SetParent(r.transform, false);
			Rigs.Set(r, "as_Source", r.GetComponent<AudioSource>());
			Rigs.Set(r, "sc_pickup", new SoundCue(new[] { rustle }));
			Rigs.Set(r, "sc_letgo", new SoundCue(new[] { letGo }));
		});
		Animator sheet = paper.GetComponentInChildren<Animator>();
		Frames(1);

		EngineHost.SetButton("LeftClick", true);
		Frames(2);
		// While held, the paper is expected to match the camera's rotation and to show the text
		// for translationIndex 1. The note panel appears only while RightClick is held.
		Assert.Equal(Player.Camera.transform.rotation, paper.transform.rotation);
		Assert.Equal(16, paper.gameObject.layer);
		Assert.Equal("Night shift: check the air filters before you sleep.", text.realNoteTextBox.text);
		Assert.Equal(rustle, PlayRigs.Sound());
		Assert.Contains("Uncrumple", sheet.TriggersFired);
		Assert.False(Player.CanMoveCharacterPos || Player.CanRotateCamera);
		Assert.True(text.inspectPrompt.activeSelf);
		Assert.False(text.noteObject.activeSelf);
		EngineHost.SetButton("RightClick", true);
		Frames(1);
		Assert.True(text.noteObject.activeSelf);
		EngineHost.SetButton("RightClick", false);
		Frames(1);
		Assert.False(text.noteObject.activeSelf);

		// The paper is moved off its resting point before release, so the return glide can be
		// seen: it is not at rest right after release, and it is back at rest two seconds later at
		// speed 1.
		paper.transform.position = new Vector3(0.3f, 0.9f, 1.1f);
		EngineHost.SetButton("LeftClick", false);
		Frames(2);
		Assert.Equal(letGo, PlayRigs.Sound());
		Assert.Contains("Crumple", sheet.TriggersFired);
		Assert.True(Player.CanMoveCharacterPos && Player.CanRotateCamera);
		Assert.False(text.inspectPrompt.activeSelf);
		Assert.NotEqual(resting, paper.transform.position);
		Seconds(2f);
		Assert.Equal(resting, paper.transform.position);
		Assert.True(Quaternion.Angle(Quaternion.Euler(90f, 30f, 0f), paper.transform.rotation) < 0.1f);
		Assert.Equal(13, paper.gameObject.layer);
		Assert.Equal(RigidbodyConstraints.FreezeAll, paper.GetComponent<Rigidbody>().constraints);
		AssertNoErrors();
	}

	[Fact]
	public void AKillSelfItemVanishesOnPickupAndShowsTheNewItemNotice()
	{
		PlayRigs.Scene();
		ObjectiveList objectives = Make<ObjectiveList>("Objectives", o =>
		{
			foreach (string panel in new[] { "CurrentObjectivesPanel", "currentButtonDown", "currentButtonUp", "CompletedObjectivesPanel",
				"completedButtonDown", "completedButtonUp", "newItemText", "gradient2" })
				Rigs.Set(o, panel, new GameObject(panel));
			// isObjectiveActive is given one slot, and each named panel is a plain GameObject, so
			// that the list has every field it touches when an item notice is shown.
			o.isObjectiveActive = new bool[1];
		});
		Pickupable badge = Ahead<Pickupable>(1f, p =>
		{
			p.killSelf = true;
			p.objectiveList = objectives;
		});
		Frames(1);
		Press("LeftClick");
		// With killSelf set, a click leaves nothing carried, marks the item destroyed and
		// deactivates it. The new-item text is shown and is expected to be hidden again within
		// three seconds.
		Assert.Null(Player.CarriedObject);
		Assert.True(badge.isDestroyed);
		Assert.False(badge.gameObject.activeSelf);
		Assert.True(objectives.newItemText.activeSelf);
		Seconds(3f);
		Assert.False(objectives.newItemText.activeSelf);
		AssertNoErrors();
	}

	/// <summary>Holds LeftClick on the item ahead until it is carried.</summary>
	static Pickupable Carried(Pickupable item)
	{
		Frames(1);
		// The button is left held when this returns. Callers release it themselves when they want
		// the drop.
		EngineHost.SetButton("LeftClick", true);
		Frames(1);
		Assert.Same(item, Player.CarriedObject);
		return item;
	}

	[Fact]
	public void ABlockingVolumeKnocksTheCarriedItemOutOfHand()
	{
		PlayRigs.Scene();
		BlockingVolume volume = Make<BlockingVolume>("Doorway", v => v.forceDirection = new Vector3(0f, 0f, 50f));
		Pickupable mug = Carried(Ahead<Pickupable>(1f));
		// A collision with the carried mug knocks it out of hand, and its z velocity is expected
		// to be exactly 1.
		volume.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(mug.GetComponent<Collider>()));
		Assert.Null(Player.CarriedObject);
		Assert.Equal(1f, mug.GetComponent<Rigidbody>().velocity.z, 3);

		// A loose item beside the player that touches the volume while the button is held stays loose.
		EngineHost.SetButton("LeftClick", false);
		Object.Destroy(mug.gameObject);
		// The cup is placed at x 1.5, beside the player rather than in the crosshair, so holding
		// the button does not pick it up before the volume touches it.
		Pickupable cup = Ahead<Pickupable>(1f, p => p.transform.position = new Vector3(1.5f, 0.8f, 0f));
		EngineHost.SetButton("LeftClick", true);
		Frames(1);
		volume.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(cup.GetComponent<Collider>()));
		Frames(1);
		Assert.Null(Player.CarriedObject);
		AssertNoErrors();
	}

	[Fact]
	public void ACarriedBookShakesLooseOfItsShelfAfterHalfASecond()
	{
		PlayRigs.Scene();
		BookDrop shelf = null;
		BoxCollider box1 = null, box2 = null;
		Pickupable book = Ahead<Pickupable>(1f, p =>
		{
			shelf = new GameObject("Shelf").AddComponent<BookDrop>();
			shelf.box1 = box1 = shelf.gameObject.AddComponent<BoxCollider>();
			shelf.box2 = box2 = shelf.gameObject.AddComponent<BoxCollider>();
			p.transform.SetParent(shelf.transform, true);
		});
		shelf.ShakeLoose();
		// Shaken loose while the book is not carried, the shelf's boxes stay enabled even after 40
		// frames.
		Frames(40);
		Assert.True(box1.enabled && box2.enabled);
		// The exit of the shelf's own box1 leaves the book parented. Only the book's own collider
		// leaving unparents it.
		shelf.SendMessage("OnTriggerExit", box1);
		Assert.Same(shelf.transform, book.transform.parent);
		shelf.SendMessage("OnTriggerExit", book.GetComponent<Collider>());
		Assert.Null(book.transform.parent);

		Carried(book);
		shelf.ShakeLoose();
		// Once the book is carried, the boxes are still enabled at 0.25 s and disabled by 0.75 s.
		Seconds(0.25f);
		Assert.True(box1.enabled && box2.enabled);
		Seconds(0.5f);
		Assert.False(box1.enabled || box2.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void TheFireSuppressorSnapsIntoItsHolderOnlyAfterLeavingIt()
	{
		PlayRigs.Scene();
		Pickupable extinguisher = Ahead<Pickupable>(1f);
		Transform mount = new GameObject("Mount").transform;
		mount.position = new Vector3(2f, 1f, 0f);
		mount.rotation = Quaternion.Euler(0f, 90f, 0f);
		FireSupressor holder = Make<FireSupressor>("Holder", h =>
		{
			h.referenceTrans = mount;
			h.targetObject = extinguisher.gameObject;
		});
		Collider body = extinguisher.GetComponent<Collider>();
		Carried(extinguisher);
		// The enter while the item is still held inside the holder is ignored. So is an enter one
		// second after it leaves. The enter two seconds after leaving snaps the item onto the
		// mount and frees it from the hand.
		holder.SendMessage("OnTriggerEnter", body);
		Assert.Same(extinguisher, Player.CarriedObject);
		holder.SendMessage("OnTriggerExit", body);
		Seconds(1f);
		holder.SendMessage("OnTriggerEnter", body);
		Assert.Same(extinguisher, Player.CarriedObject);
		Seconds(1f);
		holder.SendMessage("OnTriggerEnter", body);
		Assert.Null(Player.CarriedObject);
		Assert.Equal(mount.position, extinguisher.transform.position);
		Assert.Equal(mount.rotation, extinguisher.transform.rotation);
		Rigidbody rb = extinguisher.GetComponent<Rigidbody>();
		Assert.False(rb.useGravity);
		Assert.Equal(RigidbodyConstraints.FreezeAll, rb.constraints);
		AssertNoErrors();
	}

	[Fact]
	public void ItemsInsideARenderQueueVolumeDrawInItsQueues()
	{
		PlayRigs.Scene();
		Material glass = new Material(Shader.Find("Glass"));
		SetRenderQueue volume = Make<SetRenderQueue>("Case", v =>
		{
			v.targetRender = glass;
			v.targetRenderQueue = 3100;
			// The first two material slots get m_queues 3200 and 3300, and the third keeps
			// targetRenderQueue 3100. On exit, m_resetQueues has one entry, so only slot 0 drops
			// to 2000.
			Rigs.Set(v, "m_queues", new[] { 3200, 3300 });
			Rigs.Set(v, "m_resetQueues", new[] { 2000 });
		});
		Assert.Equal(3100, glass.renderQueue);
		Pickupable vase = Ahead<Pickupable>(1f, p => p.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { glass, glass, glass });
		Renderer renderer = vase.GetComponent<Renderer>();
		volume.SendMessage("OnTriggerEnter", vase.GetComponent<Collider>());
		Assert.Equal(new[] { 3200, 3300, 3100 }, System.Array.ConvertAll(renderer.sharedMaterials, m => m.renderQueue));
		// The shared glass material stays at 3100 while the slots differ, so the per-slot queues
		// sit on separate material instances.
		Assert.Equal(3100, glass.renderQueue);
		volume.SendMessage("OnTriggerExit", vase.GetComponent<Collider>());
		Assert.Equal(new[] { 2000, 3300, 3100 }, System.Array.ConvertAll(renderer.sharedMaterials, m => m.renderQueue));
		AssertNoErrors();
	}

	/// <summary>A drawer below eye level in front of the player, sliding 0.5 toward the player when pulled; its
	/// front (the collider) in the crosshair.</summary>
	static SwingPull Drawer(System.Action<SwingPull> setup = null)
	{
		SwingPull drawer = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject("Drawer");
			// Rotated 180 degrees, the drawer's local +z points toward negative world z. With open
			// (0, 0, 0.5), a full pull moves it from z 1.5 to z 1.0.
			go.transform.position = new Vector3(0f, 0.3f, 1.5f);
			go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			BoxCollider front = go.AddComponent<BoxCollider>();
			// The box spans local y -0.25 to 1.25, which is world y 0.05 to 1.55. That covers the
			// 0.8 height the crosshair aims along in the Ahead placements.
			front.center = new Vector3(0f, 0.5f, 0f);
			front.size = new Vector3(1f, 1.5f, 1f);
			drawer = go.AddComponent<SwingPull>();
			drawer.open = new Vector3(0f, 0f, 0.5f);
			setup?.Invoke(drawer);
		});
		return drawer;
	}

	[Fact]
	public void DraggingADrawerSlidesItBetweenItsLimitsAndFiresTheEndEvents()
	{
		Player player = PlayRigs.Scene();
		List<int> calls = new List<int>();
		SwingPull drawer = Drawer(d =>
		{
			UnityEvent[] events = Events(calls, 3);
			d.onAction = events[0];
			d.offAction = events[1];
			d.startPullAction = events[2];
			d.switchOn = d.switchOff = d.switchPull = true;
		});
		Frames(1);
		EngineHost.SetButton("LeftClick", true);
		EngineHost.SetAxis("Mouse Y", -5f);
		// Sixty frames at Mouse Y -5 pull the drawer to pullDistance. startPullAction (2) fires,
		// then onAction (0). The camera pitch stays at 0 because mouse look is off while dragging.
		Frames(60);
		Assert.Equal(drawer.pullDistance, drawer.pulled);
		Assert.Equal(1f, drawer.transform.position.z, 4);
		Assert.Equal(new[] { 2, 0 }, calls);
		Assert.False(player.character.canRotateCamera || player.character.canMoveCharacter || SmoothZoom.canZoom);
		Assert.Equal(0f, Player.Camera.transform.localEulerAngles.x);

		EngineHost.SetAxis("Mouse Y", 5f);
		Frames(60);
		Assert.Equal(0f, drawer.pulled);
		Assert.Equal(1.5f, drawer.transform.position.z, 4);
		// Pushing it back fires startPullAction again, then offAction (1), giving {2, 0, 2, 1}.
		Assert.Equal(new[] { 2, 0, 2, 1 }, calls);

		EngineHost.SetAxis("Mouse Y", 0f);
		EngineHost.SetButton("LeftClick", false);
		Frames(1);
		// Control is not restored on the release frame but is back within 0.25 s, together with
		// SmoothZoom.canZoom.
		Assert.False(player.character.canMoveCharacter);
		Seconds(0.25f);
		Assert.True(player.character.canRotateCamera && player.character.canMoveCharacter && SmoothZoom.canZoom);
		AssertNoErrors();
	}

	/// <summary>Drags the drawer ahead by the Mouse Y steps (one a frame), lets go, and gives back where it was let go.</summary>
	static float DragAndLetGo(SwingPull drawer, params float[] steps)
	{
		EngineHost.SetButton("LeftClick", true);
		foreach (float step in steps)
		{
			// Each step is the Mouse Y value for one frame with LeftClick held. The axis is zeroed
			// only after the release frame, and the value returned is pulled one frame after
			// release.
			EngineHost.SetAxis("Mouse Y", step);
			Frames(1);
		}
		EngineHost.SetButton("LeftClick", false);
		Frames(1);
		EngineHost.SetAxis("Mouse Y", 0f);
		return drawer.pulled;
	}

	[Fact]
	public void ALetGoDrawerCoastsAnAutoClosingOneSlidesShutAndALockedOneIgnoresClicks()
	{
		Player player = PlayRigs.Scene();
		SwingPull drawer = Drawer();
		Frames(1);
		float released = DragAndLetGo(drawer, -2f, -2f, -2f, -2f);
		Frames(1);
		// After release the drawer keeps moving outward, and it settles within two seconds
		// strictly between the release point and full pull, with z equal to 1.5 minus pulled.
		Assert.True(drawer.pulled > released);
		Seconds(2f);
		Assert.False(drawer.isMoving);
		Assert.InRange(drawer.pulled, released + 0.01f, drawer.pullDistance - 0.01f);
		Assert.Equal(1.5f - drawer.pulled, drawer.transform.position.z, 4);

		drawer.automaticClose = true;
		// With automaticClose set and a negative shuttingValue, the released drawer slides back to
		// 0. It is on layer 15 while moving and on layer 0 once it is shut.
		drawer.shuttingValue = -0.01f;
		released = DragAndLetGo(drawer, -5f, -5f);
		Frames(1);
		Assert.InRange(drawer.pulled, 0.01f, released - 0.001f);
		Assert.Equal(15, drawer.gameObject.layer);
		Seconds(1f);
		Assert.Equal(0f, drawer.pulled);
		Assert.Equal(1.5f, drawer.transform.position.z, 4);
		Assert.Equal(0, drawer.gameObject.layer);

		drawer.dontOpen = true;
		// With dontOpen set, dragging leaves pulled at 0 and does not lock the player's movement.
		Assert.Equal(0f, DragAndLetGo(drawer, -5f, -5f, -5f));
		Assert.True(player.character.canMoveCharacter);
		AssertNoErrors();
	}

	[Fact]
	public void ALidSwingsOnItsHingeAndRemoteCallsOpenAndCloseIt()
	{
		PlayRigs.Scene();
		List<int> calls = new List<int>();
		SwingPull lid = Drawer(d =>
		{
			d.transform.rotation = Quaternion.identity;
			// For a lid, pulled is an angle in degrees: open 80 is the full swing, and the
			// rotation angle from identity is expected to equal pulled.
			d.swingUp = d.xAxis = true;
			d.open = new Vector3(0f, 0f, 80f);
			d.openStrength = 0.5f;
			d.remoteOpenSpeed = 1f;
			d.remoteOpenLength = 30f;
			d.onAction = Events(calls, 1)[0];
			d.switchOn = true;
		});
		Frames(1);
		float released = DragAndLetGo(lid, 2f, 3f, 2f, 3f, 2f, 3f);
		Assert.InRange(released, 5f, 79f);
		Assert.Equal(lid.pulled, Quaternion.Angle(Quaternion.identity, lid.transform.rotation), 1);
		Assert.True(lid.GetComponent<Rigidbody>().isKinematic);
		// The Rigidbody is kinematic right after release and has been removed by 3.5 s.
		Seconds(3.5f);
		Assert.Null(lid.GetComponent<Rigidbody>());

		lid.RemoteC();
		Seconds(0.5f);
		Assert.Equal(0f, lid.pulled);
		Assert.Equal(Quaternion.identity, lid.transform.rotation);
		// RemoteO opens to remoteOpenLength 30 at remoteOpenSpeed 1. It is partway there (5 to 25)
		// at 0.25 s and at exactly 30 by 0.75 s.
		lid.RemoteO();
		Seconds(0.25f);
		Assert.InRange(lid.pulled, 5f, 25f);
		Seconds(0.5f);
		Assert.Equal(30f, lid.pulled);
		Assert.Equal(30f, Quaternion.Angle(Quaternion.identity, lid.transform.rotation), 1);

		lid.pulled = lid.pullDistance;
		// With pulled set to full, LoadAction fires onAction once, as {0} shows.
		lid.LoadAction();
		Assert.Equal(new[] { 0 }, calls);
		AssertNoErrors();
	}

	[Fact]
	public void ItemsInADrawerRideWithItAndOneCaughtInTheGapStopsItClosing()
	{
		PlayRigs.Scene();
		SwingPull drawer = Drawer();
		Pickupable mug = Make<Pickupable>("Mug", p =>
		{
			p.gameObject.AddComponent<BoxCollider>();
			// The mug starts at z 1.5, the drawer's own z. Riding along, it should end at 1.5
			// minus pulled, like the drawer.
			p.transform.position = new Vector3(0.2f, 0.5f, 1.5f);
		});
		Collider body = mug.GetComponent<Collider>();
		drawer.SendMessage("OnTriggerEnter", body);
		Assert.Same(drawer.transform, mug.transform.parent);
		Assert.True(mug.inParentVolume);
		Frames(1);
		float pulled = DragAndLetGo(drawer, -5f, -5f, -5f, -5f);
		Seconds(2f);
		Assert.Equal(1.5f - drawer.pulled, mug.transform.position.z, 4);
		Assert.True(drawer.pulled >= pulled);

		SwingPullCollisionHelper gap = Make<SwingPullCollisionHelper>("Gap", g => g.drawerReference = drawer);
		gap.SendMessage("OnTriggerEnter", body);
		pulled = drawer.pulled;
		// While the mug sits in the gap helper, closing drags leave pulled unchanged. After it
		// leaves, the same drag closes the drawer further.
		Assert.Equal(pulled, DragAndLetGo(drawer, 5f, 5f, 5f));
		gap.SendMessage("OnTriggerExit", body);
		Assert.True(DragAndLetGo(drawer, 5f, 5f, 5f) < pulled);

		drawer.SendMessage("OnTriggerExit", body);
		Assert.Null(mug.transform.parent);
		Assert.False(mug.inParentVolume);
		AssertNoErrors();
	}

	[Fact]
	public void TheCollisionBuddyFollowsThePlayerAndStopsADrawerOpeningIntoHim()
	{
		Player player = PlayRigs.Scene();
		SwingPull drawer = Drawer();
		Make<CollisionBuddy>("BuddyMaker");
		Frames(1);
		GameObject buddy = CollisionBuddy.collBuddy;
		Assert.True(buddy.GetComponent<CapsuleCollider>().isTrigger);
		// Only one CollisionBuddy component exists after the first frame. The shared collBuddy
		// object it creates is a trigger capsule that is expected to follow the player's position.
		Assert.Single(Object.FindObjectsOfType<CollisionBuddy>());
		player.transform.position = new Vector3(0f, 0f, -0.2f);
		Frames(1);
		Assert.Equal(player.transform.position, buddy.transform.position);

		buddy.SendMessage("OnTriggerEnter", drawer.GetComponent<Collider>());
		// While the drawer is inside the buddy's trigger, it cannot be opened. Once it leaves, the
		// same drag opens it.
		Assert.Equal(0f, DragAndLetGo(drawer, -5f, -5f, -5f));
		buddy.SendMessage("OnTriggerExit", drawer.GetComponent<Collider>());
		Assert.True(DragAndLetGo(drawer, -5f, -5f, -5f) > 0f);

		Object.Destroy(buddy);
		Frames(1);
		// After the buddy object is destroyed and a frame passes, a new component's MakeBuddy is
		// expected to set collBuddy again.
		drawer.gameObject.AddComponent<CollisionBuddy>().MakeBuddy();
		Assert.NotNull(CollisionBuddy.collBuddy);
		AssertNoErrors();
	}

	[Fact]
	public void ACrateTakesInItemsDroppedInsideAndNumbersThem()
	{
		PlayRigs.Scene();
		TriggerParent crate = Make<TriggerParent>("Crate", c =>
		{
			c.isCrate = true;
			c.crateNum = 4;
			c.objectLayerStart = 17;
			c.objectLayer = 13;
		});
		Pickupable mug = Carried(Ahead<Pickupable>(1f));
		Collider body = mug.GetComponent<Collider>();
		// The enter happens while the mug is carried. Only after the drop does the crate parent
		// it, move it to objectLayerStart (17) and give it crateNum 4.
		crate.SendMessage("OnTriggerEnter", body);
		EngineHost.SetButton("LeftClick", false);
		Frames(1);
		Assert.Null(Player.CarriedObject);
		Assert.Same(crate.transform, mug.transform.parent);
		Assert.Equal(17, mug.gameObject.layer);
		Assert.Equal(4, mug.crateNum);

		// On exit the mug takes objectLayer (13), its crateNum goes back to 0 and it is
		// unparented.
		crate.SendMessage("OnTriggerExit", body);
		Assert.Null(mug.transform.parent);
		Assert.Equal(13, mug.gameObject.layer);
		Assert.Equal(0, mug.crateNum);
		Assert.False(mug.inParentVolume);
		AssertNoErrors();
	}

	[Fact]
	public void AnUnlockedDoorOpensWhileThePlayerIsInItsTriggerAndALockedOneShowsItsLock()
	{
		Player player = PlayRigs.Scene();
		Collider body = player.GetComponent<Collider>();
		GameObject[] mapLocks = { new GameObject("Lock0"), new GameObject("Lock1") };
		Make<MapLoad>("Map", m => m.lockedDoors = mapLocks);
		Material open = new Material(Shader.Find("Green")), shut = new Material(Shader.Find("Red"));
		AudioClip clunk = PlayRigs.Clip("clunk");
		List<int> calls = new List<int>();
		GameObject[] gradients = null;
		Renderer indicator = null;
		InteractiveDoor door = Make<InteractiveDoor>("Door", d =>
		{
			d.gameObject.AddComponent<Animator>();
			d.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			d.startLocked = false;
			// doorMapIndex 1 selects mapLocks[1], the map lock that is shown while the door is
			// locked.
			d.doorMapIndex = 1;
			gradients = new[] { d.unlockedGradient1 = new GameObject("U1"), d.unlockedGradient2 = new GameObject("U2"),
				d.lockedGradient1 = new GameObject("L1"), d.lockedGradient2 = new GameObject("L2") };
			Rigs.Set(d, "unlockedMat", open);
			Rigs.Set(d, "lockedMat", shut);
			Rigs.Set(d, "lockedUnlockedIndicators", new[] { indicator = new GameObject("Light").AddComponent<MeshRenderer>() });
			Rigs.Set(d, "as_lockUnlock", d.gameObject.AddComponent<AudioSourceInfluencer>());
			Rigs.Set(d, "lockSound", new SoundCue(new[] { clunk }));
			UnityEvent[] events = Events(calls, 2);
			Rigs.Set(d, "openEvent", events[0]);
			Rigs.Set(d, "closeEvent", events[1]);
		});
		Animator animator = door.GetComponent<Animator>();
		Frames(1);
		// startLocked is false, so no lock sound has played after the first frame.
		Assert.Null(PlayRigs.Sound());

		door.SendMessage("OnTriggerEnter", PlayRigs.Box("Crate", Vector3.zero, Vector3.one));
		Assert.False(animator.GetBool("Open"));
		door.SendMessage("OnTriggerEnter", body);
		door.SendMessage("OnTriggerStay", body);
		Assert.True(animator.GetBool("Open"));
		door.SendMessage("OnTriggerExit", body);
		Assert.False(animator.GetBool("Open"));
		Assert.Equal(new[] { 0, 1 }, calls);

		door.Locked = true;
		Assert.Equal(clunk, PlayRigs.Sound());
		// The indicator's shader name shows which of the two materials, locked or unlocked, was
		// assigned.
		Assert.Equal("Red", indicator.sharedMaterial.shader.name);
		Assert.True(gradients[2].activeSelf && gradients[3].activeSelf);
		Assert.False(gradients[0].activeSelf || gradients[1].activeSelf);
		Assert.True(mapLocks[1].activeSelf);
		door.SendMessage("OnTriggerEnter", body);
		door.SendMessage("OnTriggerStay", body);
		Assert.False(animator.GetBool("Open"));

		door.Locked = false;
		Assert.Equal("Green", indicator.sharedMaterial.shader.name);
		Assert.False(mapLocks[1].activeSelf);
		// No enter is sent here. The stay alone opens the door because the player's enter was
		// already received while it was locked.
		door.SendMessage("OnTriggerStay", body);
		Assert.True(animator.GetBool("Open"));
		Assert.Equal(new[] { 0, 1, 0 }, calls);
		AssertNoErrors();
	}

	[Fact]
	public void EachPushOfTheDoorwayGuardShovesLooseItemsOutAsHardAndIntoTheRoom()
	{
		PlayRigs.Scene();
		GameObject room = Rooms(2)[1];
		DoorwayGuard guard = Make<DoorwayGuard>("Doorway", g =>
		{
			g.force = new Vector3(0f, 0f, 100f);
			g.parentID = 1;
		});
		Pickupable light = Make<Pickupable>("Cup", p =>
		{
			p.gameObject.AddComponent<BoxCollider>();
			p.parentID = 0;
		});
		Pickupable heavy = Make<Pickupable>("Toolbox", p => p.gameObject.AddComponent<BoxCollider>());
		// The mass and parentID are set after Make, so the heavy item starts with mass 2 and
		// parentID -1 before the first push.
		heavy.GetComponent<Rigidbody>().mass = 2f;
		heavy.parentID = -1;
		Frames(1);

		// A stay before any Push leaves the cup at rest.
		guard.SendMessage("OnTriggerStay", light.GetComponent<Collider>());
		Assert.Equal(Vector3.zero, light.GetComponent<Rigidbody>().velocity);
		for (int push = 1; push <= 2; push++)
		{
			guard.Push();
			guard.SendMessage("OnTriggerStay", light.GetComponent<Collider>());
			guard.SendMessage("OnTriggerStay", heavy.GetComponent<Collider>());
			// Each Push adds one fixed step per item: 0.5 for the cup and 1.625 for the toolbox. A
			// second stay 0.25 s later does not add again, so each push shoves an item once.
			Assert.Equal(0.5f * push, light.GetComponent<Rigidbody>().velocity.z, 4);
			Assert.Equal(1.625f * push, heavy.GetComponent<Rigidbody>().velocity.z, 4);
			Seconds(0.25f);
			guard.SendMessage("OnTriggerStay", light.GetComponent<Collider>());
			Assert.Equal(0.5f * push, light.GetComponent<Rigidbody>().velocity.z, 4);
		}
		// The cup, which had parentID 0, is moved into the guard's room 1 and takes its parentID.
		// The toolbox, with parentID -1, stays unparented.
		Assert.Same(room.transform, light.transform.parent);
		Assert.Equal(1, light.parentID);
		Assert.Null(heavy.transform.parent);
		AssertNoErrors();
	}

	[Fact]
	public void RoomVolumesNumberTheItemsInThemAndTakeInTheLooseOnes()
	{
		PlayRigs.Scene();
		GameObject room = Rooms(3)[2];
		ItemCullingHelper volume = Make<ItemCullingHelper>("GalleyVolume", v => v.parentID = 2);
		Pickupable mug = Carried(Ahead<Pickupable>(1f, p => p.parentID = 0));
		Pickupable fixedInPlace = Make<Pickupable>("Console", p =>
		{
			p.gameObject.AddComponent<BoxCollider>();
			p.transform.position = new Vector3(3f, 0f, 0f);
		});

		volume.SendMessage("OnTriggerEnter", fixedInPlace.GetComponent<Collider>());
		volume.SendMessage("OnTriggerStay", fixedInPlace.GetComponent<Collider>());
		// The item that had no parentID set ends with -1 and no parent after entering and staying
		// in the volume.
		Assert.Equal(-1, fixedInPlace.parentID);
		Assert.Null(fixedInPlace.transform.parent);
		volume.SendMessage("OnTriggerEnter", mug.GetComponent<Collider>());
		volume.SendMessage("OnTriggerStay", mug.GetComponent<Collider>());
		// The carried mug takes the volume's parentID 2 right away but is parented to room 2 only
		// once it is dropped.
		Assert.Equal(2, mug.parentID);
		Assert.Null(mug.transform.parent);

		EngineHost.SetButton("LeftClick", false);
		Frames(1);
		Assert.Same(room.transform, mug.transform.parent);
		AssertNoErrors();
	}

	[Fact]
	public void LockRingsSwayEveryFrameNearThePlayerAndOnceASecondFarAway()
	{
		Player player = PlayRigs.Scene();
		DoorLockMovement rings = Make<DoorLockMovement>("Lock", l =>
		{
			l.ring1 = new GameObject("Ring1").transform;
			l.ring2 = new GameObject("Ring2").transform;
			l.ring1.SetParent(l.transform, false);
			l.ring2.SetParent(l.transform, false);
			l.ring2.localPosition = new Vector3(0f, 0f, 1f);
			l.increaseZDistance = 0.1f;
			l.speed = 2f;
			l.transform.position = new Vector3(0f, 0f, 3f);
		});
		Seconds(0.25f);
		// At speed 2 and 0.25 s, the sway is increaseZDistance times sin(2 × 0.25), which is 0.1 ×
		// sin(0.5), about 0.048. ring2 adds this to its starting z of 1.
		Assert.Equal(0.1f * Mathf.Sin(0.5f), rings.ring1.localPosition.z, 2);
		Assert.Equal(1f + 0.1f * Mathf.Sin(0.5f), rings.ring2.localPosition.z, 2);

		// With the player 17 units from the lock, ring1 does not move between 0.1 s and 0.6 s, and
		// it has moved by the time another second has passed.
		player.transform.position = new Vector3(0f, 0f, 20f);
		Seconds(0.1f);
		float far = rings.ring1.localPosition.z;
		Seconds(0.5f);
		Assert.Equal(far, rings.ring1.localPosition.z);
		Seconds(1f);
		Assert.NotEqual(far, rings.ring1.localPosition.z);
		AssertNoErrors();
	}
}
