using System.Collections.Generic;
using Station;
using Station.Audio;
using Station.Interaction;
using UnityEngine;
using UnityEngine.Events;
using Utility.Animation;
using Xunit;

public class InteractionTests : SceneTest
{
	/// <summary>A unit cube in front of the player's eyes (its near face at the given distance) holding T.</summary>
	static T Ahead<T>(float distance, System.Action<T> setup = null) where T : Component
	{
		T thing = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject(typeof(T).Name, typeof(BoxCollider));
			go.transform.position = new Vector3(0f, 0.8f, distance + 0.5f);
			thing = go.AddComponent<T>();
			setup?.Invoke(thing);
		});
		return thing;
	}

	/// <summary>Sounds on pickup and drop, as the PickupAndDropSounds listener plays them.</summary>
	static void Sounds(Pickupable item, AudioClip pickup, AudioClip drop)
	{
		PickupAndDropSounds sounds = item.gameObject.AddComponent<PickupAndDropSounds>();
		Rigs.Set(sounds, "pickupable", item);
		Rigs.Set(sounds, "audioSource", item.GetComponent<AudioSource>());
		Rigs.Set(sounds, "sc_pickup", new SoundCue(new[] { pickup }));
		Rigs.Set(sounds, "sc_drop", new SoundCue(new[] { drop }));
	}

	/// <summary>Velocity the hold loop gives item to reach the point distance ahead of the camera.</summary>
	static Vector3 HoldVelocity(Pickupable item, float distance)
	{
		Transform cam = Player.Camera.transform;
		return item.dragStrength * (cam.position + cam.forward * distance - item.transform.position);
	}

	static void Press(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		Frames(1);
		EngineHost.SetKey(key, false);
		Frames(1);
	}

	/// <summary>Events that count their calls into the returned list, one entry per event index.</summary>
	static UnityEvent[] Events(List<int> calls, int count)
	{
		UnityEvent[] events = new UnityEvent[count];
		for (int i = 0; i < count; i++)
		{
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
		Frames(2);
		Assert.True(Player.ret1.activeSelf);
		Assert.False(Player.dot.activeSelf);
		Assert.True(Player.spottedPickupable);
		Press("LeftClick");
		Press("LeftClick");
		Assert.Equal(new[] { 0 }, calls);
		Assert.True(button == null);

		// Out of reach (grab range 1.7) the ring stays off and a click does nothing.
		calls.Clear();
		Object.Destroy(cube);
		Ahead<InteractiveActivate>(2.5f, b => b.triggerEvent = Events(calls, 1)[0]);
		Frames(2);
		Assert.False(Player.ret1.activeSelf);
		Press("LeftClick");
		Assert.Empty(calls);
		AssertNoErrors();
	}

	[Fact]
	public void TheActionKeyTogglesTheOpenAnimationAndClicksToggleTheLamp()
	{
		PlayRigs.Scene();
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
		Frames(3);
		EngineHost.SetMouseButton(0, false);
		Frames(1);
		Assert.Equal(3, calls.Count);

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
		Collider crate = PlayRigs.Box("Crate", Vector3.zero, Vector3.one);
		List<int> calls = new List<int>();
		GeneralEventTrigger zone = Make<GeneralEventTrigger>("Zone", z =>
		{
			Rigs.Set(z, "triggers", Events(calls, 3));
			z.tagName = "Player";
			z.onStart = true;
			z.startNum = 2;
			z.isEnterVolume = z.isExitVolume = true;
			z.enterNum = 0;
			z.exitNum = 1;
			z.enterDelay = 0.5f;
		});
		Frames(2);
		Assert.Equal(new[] { 2 }, calls);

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
		Assert.Equal(new[] { 2, 0, 1 }, calls);

		// The player zone and an animation's event caller see the player too.
		List<int> zoneCalls = new List<int>();
		PlayerTriggerZone playerZone = Make<PlayerTriggerZone>("PlayerZone", z =>
		{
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
		Assert.Equal(new[] { 1, 0, 1 }, calls);

		SetBool setter = Make<SetBool>("Door", s =>
		{
			s.gameObject.AddComponent<Animator>();
			s.animationBoolString = "Open";
		});
		Animator animator = setter.GetComponent<Animator>();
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
		GameObject room = new GameObject("Room");
		Make<SinglePuzzleEvent>("Hub", h => h.parentingRooms = new[] { new GameObject("Hall"), room });
		AudioClip up = PlayRigs.Clip("up"), down = PlayRigs.Clip("down");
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
		Assert.Equal(1f, mug.carryDistance, 3);
		Assert.False(body.useGravity);
		Assert.Equal(up, PlayRigs.Sound());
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
		Frames(2);
		Assert.True(Pickupable.holdingCloser);
		Assert.True(player.character.inspectionLight.activeSelf);
		Assert.False(player.character.canRotateCamera || player.character.canMoveCharacter);
		Assert.True((HoldVelocity(mug, mug.zoomDistance) - body.velocity).magnitude < 0.01f);

		EngineHost.SetAxis("Mouse X", 1f);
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
		Assert.True((HoldVelocity(mug, 1f) - body.velocity).magnitude < 0.01f);
		AssertNoErrors();
	}

	/// <summary>The note translations in the layout LocalizedTextBox reads: index, 7 line spacings, 7 font sizes, 7 texts.</summary>
	static TextAsset Notes(params string[] english)
	{
		// replace with the shipped data file
		string xml = "<Notes>";
		for (int i = 0; i < english.Length; i++)
			xml += "<TextBox><Index>" + i + "</Index>" + string.Concat(System.Linq.Enumerable.Repeat("<S>1.5</S>", 7))
				+ string.Concat(System.Linq.Enumerable.Repeat("<F>20</F>", 7)) + "<T>" + english[i] + "</T>"
				+ string.Concat(System.Linq.Enumerable.Repeat("<T>-</T>", 6)) + "</TextBox>";
		return new TextAsset(xml + "</Notes>");
	}

	[Fact]
	public void APaperFacesTheCameraShowsItsTranslationAndGlidesBackWhenDropped()
	{
		PlayRigs.Scene();
		LocalizedTextBox text = Make<LocalizedTextBox>("Localization", l =>
		{
			l.mainLevelAsset = l.titleLevelAsset = l.subtitlesAsset = l.objectivesAsset = l.settingsAsset = new TextAsset("<Empty/>");
			l.notesAsset = Notes("First note", "Second note");
			l.languageIndex = 1;
			l.realNoteTextBox = l.gameObject.AddComponent<UnityEngine.UI.Text>();
			l.noteObject = new GameObject("Note");
			l.inspectPrompt = new GameObject("Prompt");
		});
		text.noteObject.SetActive(false);
		text.inspectPrompt.SetActive(false);
		AudioClip rustle = PlayRigs.Clip("rustle"), letGo = PlayRigs.Clip("letGo");
		Vector3 resting = new Vector3(0f, 0.8f, 1.5f);
		PaperReturn paper = Ahead<PaperReturn>(1f, r =>
		{
			r.transform.rotation = Quaternion.Euler(90f, 30f, 0f);
			r.translationIndex = 1;
			r.speed = 1f;
			Pickupable p = r.gameObject.AddComponent<Pickupable>();
			p.autoAlignToCamera = p.isCrumpled = true;
			new GameObject("Sheet", typeof(Animator)).transform.SetParent(r.transform, false);
			Rigs.Set(r, "as_Source", r.GetComponent<AudioSource>());
			Rigs.Set(r, "sc_pickup", new SoundCue(new[] { rustle }));
			Rigs.Set(r, "sc_letgo", new SoundCue(new[] { letGo }));
		});
		Animator sheet = paper.GetComponentInChildren<Animator>();
		Frames(1);

		EngineHost.SetButton("LeftClick", true);
		Frames(2);
		Assert.Equal(Player.Camera.transform.rotation, paper.transform.rotation);
		Assert.Equal(16, paper.gameObject.layer);
		Assert.Equal("Second note", text.realNoteTextBox.text);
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
			o.isObjectiveActive = new bool[1];
		});
		Pickupable badge = Ahead<Pickupable>(1f, p =>
		{
			p.killSelf = true;
			p.objectiveList = objectives;
		});
		Frames(1);
		Press("LeftClick");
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
		volume.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(mug.GetComponent<Collider>()));
		Assert.Null(Player.CarriedObject);
		Assert.Equal(1f, mug.GetComponent<Rigidbody>().velocity.z, 3);

		// A loose item that touches the volume stays loose.
		EngineHost.SetButton("LeftClick", false);
		Object.Destroy(mug.gameObject);
		Pickupable cup = Ahead<Pickupable>(3f);
		EngineHost.SetButton("LeftClick", true);
		Frames(1);
		volume.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(cup.GetComponent<Collider>()));
		Frames(1);
		Assert.Null(Player.CarriedObject);
		AssertNoErrors();
	}
}
