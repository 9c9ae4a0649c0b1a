/*
 * Drives the station's AR cards, room-name typing, door power display, message bar and card
 * switchboard through scripted scenes, and checks each one by asserting on state after some frames
 * or seconds of simulated time. Scenes are built with Make and Rigs. Triggers are fired by sending
 * OnTriggerEnter and OnTriggerExit with the player's CharacterController, or with a stray crate
 * collider. Time moves through Frames and Seconds, and every timing below is counted from those
 * calls. Card and DoorCard build single cards, Cards builds the whole switchboard with its doors,
 * locks, icons and props, and KeyItem builds pickups tied to it. Most tests end with
 * AssertNoErrors.
 */
using System;
using System.IO;
using System.Linq;
using Station.AR;
using Station.AR.Door;
using Station.Audio;
using Station.Interaction;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ArCardTests : SceneTest
{
	/// <summary>
	/// 44100 samples at 44100 Hz on one channel make a one-second mono clip; its name is what
	/// Playing reports, so cues are told apart by the name passed in.
	/// </summary>
	static SoundCue Cue(string name)
	{
		return new SoundCue(new[] { AudioClip.Create(name, 44100, 1, 44100, false) });
	}

	/// <summary>The clips of the one-shot cues playing now.</summary>
	static string[] Playing()
	{
		// Lists the clip name of every active OneShotAudioSource; tests compare the result with
		// the names given to Cue.
		return Object.FindObjectsOfType<OneShotAudioSource>().Select(o => o.GetComponent<AudioSource>().clip.name).ToArray();
	}

	/// <summary>
	/// A collider that does not belong to the player.
	/// </summary>
	static Collider Crate()
	{
		return new GameObject("Crate").AddComponent<BoxCollider>();
	}

	/// <summary>An AR card's trigger, its card animator as animatedObject (with more set by setup), with open and close cues.</summary>
	static ArTrigger Card(Action<ArTrigger> setup = null)
	{
		return Make<ArTrigger>("Card trigger", t =>
		{
			t.animatedObject = new GameObject("Card");
			t.animatedObject.AddComponent<Animator>();
			// The cues are handed over by field name through Rigs.Set and named open and close, so
			// Playing can tell them apart.
			Rigs.Set(t, "augmentedRealityOpenSound", Cue("open"));
			Rigs.Set(t, "augmentedRealityCloseSound", Cue("close"));
			// Extra setup runs last, after the animated object and cues exist, so callers can add
			// components to t.animatedObject.
			setup?.Invoke(t);
		});
	}

	/// <summary>
	/// The card's state as the tests read it: the Open bool on the given object's Animator.
	/// </summary>
	static bool Open(GameObject card) { return card.GetComponent<Animator>().GetBool("Open"); }

	[Fact]
	public void ACardOpensOnEntryClosesThreeSecondsAfterLeavingAndItsIconOpensItAgain()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		GameObject[] dialogue = { new GameObject("Line 1"), new GameObject("Line 2") };
		ArTrigger trigger = Card(t =>
		{
			t.dialogueObjects = dialogue;
			foreach (GameObject line in dialogue)
				line.AddComponent<Animator>();
			GameObject icon = new GameObject("Icon");
			icon.transform.SetParent(t.transform, false);
			// The icon, with a collider and ARIconClick, sits 0.8 up and 1 ahead of the origin
			// where the player stands; the LeftClick press near the end is meant to land on it.
			icon.transform.position = new Vector3(0f, 0.8f, 1f);
			icon.AddComponent<BoxCollider>();
			icon.AddComponent<ARIconClick>();
		});
		// One frame lets the card start up; by then its dialogue lines must already be hidden.
		Frames(1);
		Assert.All(dialogue, d => Assert.False(d.activeSelf));

		// The crate goes in first to show that a collider other than the player's leaves the card
		// shut.
		trigger.SendMessage("OnTriggerEnter", Crate());
		Assert.False(Open(trigger.animatedObject));
		trigger.SendMessage("OnTriggerEnter", player);
		Assert.True(Open(trigger.animatedObject));
		// Opening shows every dialogue line, sets each line's Open bool too, and starts only the
		// open cue.
		Assert.All(dialogue, d => Assert.True(d.activeSelf && Open(d)));
		Assert.Equal(new[] { "open" }, Playing());

		// Walking back in within the 3 s keeps it open.
		trigger.SendMessage("OnTriggerExit", player);
		Seconds(2.5f);
		trigger.SendMessage("OnTriggerEnter", player);
		trigger.SendMessage("OnTriggerExit", player);
		// Worked timing: the first exit is at 0, the player re-enters and leaves at 2.5 s, the
		// card is still open 2.5 s after that (5 s after the first exit), and it is shut 3.1 s
		// after the second exit, so the 3 s countdown restarts from the latest exit.
		Seconds(2.5f);
		Assert.True(Open(trigger.animatedObject));
		Seconds(0.6f);
		Assert.False(Open(trigger.animatedObject));
		Assert.All(dialogue, d => Assert.False(Open(d)));
		// The close cue is not heard at the moment the card shuts, but it is one second later.
		Assert.Empty(Playing());
		Seconds(1f);
		Assert.Equal(new[] { "close" }, Playing());

		// Once seen, entering again leaves it shut; clicking its icon opens it.
		Seconds(3f);
		trigger.SendMessage("OnTriggerEnter", player);
		Assert.False(Open(trigger.animatedObject));
		Press("LeftClick");
		Assert.True(Open(trigger.animatedObject));
		AssertNoErrors();
	}

	[Theory]
	[InlineData(1, "Scan Complete", "Welcome Aboard")]
	[InlineData(2, "Escaneo completado", "Bienvenido a bordo")]
	[InlineData(3, "Analyse terminée", "Bienvenue à bord")]
	public void ATypedCardTypesItsMessageInTheLanguageWithACursorAndAPauseAtEachLine(int language, string line1, string line2)
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		Rigs.Localization(language);
		TextTyper typer = null;
		ArTrigger trigger = Card(t =>
		{
			t.textType = true;
			typer = t.animatedObject.AddComponent<TextTyper>();
			typer.textComponent = t.animatedObject.AddComponent<Text>();
			// The component's own text is in English, yet the typed lines follow the language set
			// above.
			typer.textComponent.text = "Scan Complete\nWelcome Aboard";
			typer.ARCard = t.animatedObject.GetComponent<Animator>();
			typer.typeSpeed = 0.05f;
			// A one-second pause follows the first line; typeSpeed 0.05 is the time per character
			// that the waits below are built from.
			typer.pauses = new[] { 1f };
		});
		Frames(1);
		Assert.Equal("", typer.textComponent.text);

		trigger.SendMessage("OnTriggerEnter", player);
		Assert.True(Open(trigger.animatedObject));
		Seconds(1.9f);
		Assert.Equal("", typer.textComponent.text);
		// Worked for English: line1 has 13 characters, so this waits 0.2 + 0.65 s, reaching 2.75
		// s; the whole line and its newline are there, with no cursor during the pause.
		Seconds(0.2f + 0.05f * line1.Length);
		Assert.Equal(line1 + "\n", typer.textComponent.text);
		// Font size follows the language: 14 for language 1 and 24 for the other two.
		Assert.Equal(language == 1 ? 14 : 24, typer.textComponent.fontSize);
		// 0.8 s more, at 3.55 s, still falls inside the 1 s pause, so nothing new is typed; 0.4 s
		// after that the second line has begun, carries the _ cursor and is not yet complete.
		Seconds(0.8f);
		Assert.Equal(line1 + "\n", typer.textComponent.text);
		Seconds(0.4f);
		Assert.StartsWith(line1 + "\n" + line2.Substring(0, 2), typer.textComponent.text);
		Assert.EndsWith("_", typer.textComponent.text);
		Assert.DoesNotContain(line2, typer.textComponent.text);

		// Typed out, the card closes itself a second later.
		Seconds(0.05f * line2.Length);
		// Trailing spaces after the cursor are trimmed before comparing, so only the text and the
		// final _ are checked.
		Assert.Equal(line1 + "\n" + line2 + "_", typer.textComponent.text.TrimEnd(' '));
		Assert.True(Open(trigger.animatedObject));
		Seconds(1.1f);
		Assert.False(Open(trigger.animatedObject));
		AssertNoErrors();
	}

	/// <summary>A door's scan card: typing "Scanning bracelet", then "Access denied." or, unlocked, "Access granted" in its place.</summary>
	static ArTrigger DoorCard(InteractiveDoor door, bool unlocked)
	{
		return Card(t =>
		{
			t.textType = true;
			TextTyperDoor typer = t.animatedObject.AddComponent<TextTyperDoor>();
			Text text = t.animatedObject.AddComponent<Text>();
			text.text = "Scanning bracelet\nAccess denied.";
			Rigs.Set(typer, "textComponent", text);
			Rigs.Set(typer, "door", door);
			Rigs.Set(typer, "ARCard", t.animatedObject.GetComponent<Animator>());
			Rigs.Set(typer, "typeSpeed", 0.05f);
			// Two half-second pauses, one after each line; replacerIndex 1 with replacedMessages
			// puts Access granted in place of the second line, which the assertions show happens
			// only when unlocked.
			Rigs.Set(typer, "pauses", new[] { 0.5f, 0.5f });
			Rigs.Set(typer, "replacerIndex", new[] { 1 });
			Rigs.Set(typer, "replacedMessages", new[] { "Access granted" });
			Rigs.Set(typer, "lockedIcon", new GameObject("Locked"));
			Rigs.Set(typer, "unlockedIcon", new GameObject("Unlocked"));
			typer.unlocked = unlocked;
		});
	}

	static InteractiveDoor Door()
	{
		// A door with an Animator and muted sounds; the switchboard tests read its Locked state.
		return Make<InteractiveDoor>("Door", d => { d.animator = d.gameObject.AddComponent<Animator>(); d.muteDoorSounds = true; });
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ADoorCardTypesTheScanAndWhenUnlockedReplacesTheDenialSwapsTheIconAndUnlocksTheDoor(bool unlocked)
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		InteractiveDoor door = Door();
		ArTrigger trigger = DoorCard(door, unlocked);
		Text shown = trigger.animatedObject.GetComponent<Text>();
		Frames(1);
		Assert.Equal("", shown.text);

		trigger.SendMessage("OnTriggerEnter", player);
		Assert.True(Open(trigger.animatedObject));
		// At 2.5 s the scan line is partly typed and shows the cursor; by 5.5 s the verdict is
		// final and the card has closed.
		Seconds(2.5f);
		Assert.StartsWith("Scanning", shown.text);
		Assert.EndsWith("_", shown.text);
		Seconds(3f);
		Assert.Equal(unlocked ? "Scanning bracelet\n\nAccess granted_" : "Scanning bracelet\nAccess denied._", shown.text);
		// GameObject.Find returns only active objects, so this checks that the Locked icon is gone
		// exactly when the door was unlocked.
		Assert.Equal(!unlocked, GameObject.Find("Locked") != null);
		Assert.Equal(!unlocked, door.Locked);
		Assert.False(Open(trigger.animatedObject));
		AssertNoErrors();
	}

	[Fact]
	public void LeavingMidScanClearsTheCardAndTheNextOpeningTypesTheScanFromTheStart()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		InteractiveDoor door = Door();
		ArTrigger trigger = DoorCard(door, true);
		Text shown = trigger.animatedObject.GetComponent<Text>();
		Frames(1);

		// The card stays 3 s after the player leaves: typing begins at 2 s and is cut short.
		trigger.SendMessage("OnTriggerEnter", player);
		trigger.SendMessage("OnTriggerExit", player);
		Seconds(2.5f);
		Assert.StartsWith("Scanning", shown.text);
		Seconds(0.6f);
		Assert.False(Open(trigger.animatedObject));
		// Closing mid-scan empties the text and leaves the door locked, because the verdict was
		// never reached.
		Assert.Equal("", shown.text);
		Assert.True(door.Locked);

		// OpenCard reopens the card with no trigger event; the scan runs again from its first
		// character, and only its end unlocks the door.
		trigger.OpenCard();
		Seconds(2.5f);
		Assert.StartsWith("Scanning", shown.text);
		Seconds(3f);
		Assert.Equal("Scanning bracelet\n\nAccess granted_", shown.text);
		Assert.False(door.Locked);
		AssertNoErrors();
	}

	[Fact]
	public void EachRoomsNameIsTypedOnTheHudInTheLanguageOnlyTheFirstTimeAnyOfItsTriggersIsEntered()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		// Language 2 types the Spanish names, as it does for the Spanish typed card above.
		Rigs.Localization(2);
		GameObject hud = new GameObject("Room name");
		// The HUD object starts inactive, so the first player entry can be seen switching it on.
		hud.SetActive(false);
		TextTyper typer = Make<TextTyper>("HUD typer", t =>
		{
			t.roomNamer = true;
			t.textComponent = t.gameObject.AddComponent<Text>();
			t.typeSpeed = 0.05f;
		});
		RoomNames[] rooms =
		{
			Make<RoomNames>("Lounge door", r => { r.isLounge = true; r.roomName = "Lounge"; r.playerHudTyper = typer; r.playerHudChild = hud; }),
			Make<RoomNames>("Lounge hatch", r => { r.isLounge = true; r.roomName = "Lounge"; r.playerHudTyper = typer; r.playerHudChild = hud; }),
			Make<RoomNames>("Dining door", r => { r.isDiningRoom = true; r.roomName = "Dining Room"; r.playerHudTyper = typer; r.playerHudChild = hud; }),
		};
		Frames(1);

		// A crate entering leaves the HUD off; only the player counts.
		rooms[0].SendMessage("OnTriggerEnter", Crate());
		Assert.False(hud.activeSelf);
		rooms[0].SendMessage("OnTriggerEnter", player);
		Assert.True(hud.activeSelf);
		Seconds(4f);
		// This is an exact match that includes the trailing space after the cursor, unlike the
		// trimmed check for the dining room.
		Assert.Equal("Sala común_ ", typer.textComponent.text);

		// The lounge is named already, and a trigger reacts only once.
		typer.textComponent.text = "";
		rooms[1].SendMessage("OnTriggerEnter", player);
		rooms[0].SendMessage("OnTriggerEnter", player);
		Seconds(3f);
		Assert.Equal("", typer.textComponent.text);

		rooms[2].SendMessage("OnTriggerEnter", player);
		Seconds(3f);
		Assert.Equal("Comedor_", typer.textComponent.text.TrimEnd(' '));
		AssertNoErrors();
	}

	[Fact]
	public void TheDoorDisplayShowsItsPowerAsBlocksAndAPercentageAndFollowsTheComponentOnAndOff()
	{
		Image[] blocks = new Image[5];
		Text percent = new GameObject("Percent").AddComponent<Text>(), title = new GameObject("Title").AddComponent<Text>();
		// The null middle entry has to be passed over when the displays are toggled;
		// AssertNoErrors at the end covers it.
		Canvas[] displays = { new GameObject("Front").AddComponent<Canvas>(), null, new GameObject("Back").AddComponent<Canvas>() };
		DoorPowerLevel level = Make<DoorPowerLevel>("Power level", p =>
		{
			BlockProgressBar bar = p.gameObject.AddComponent<BlockProgressBar>();
			bar.filled = Color.cyan;
			bar.empty = Color.grey;
			for (int i = 0; i < blocks.Length; i++)
				blocks[i] = new GameObject("Block" + i).AddComponent<Image>();
			bar.blocks = blocks;
			Rigs.Set(p, "bar", bar);
			Rigs.Set(p, "percentageText", percent);
			Rigs.Set(p, "titleText", title);
			Rigs.Set(p, "lowTitle", "LOW POWER");
			Rigs.Set(p, "fullTitle", "FULL POWER");
		});
		InteractiveDoorPowerAndLog power = Make<InteractiveDoorPowerAndLog>("Lounge door display", d =>
		{
			Rigs.Set(d, "conversationData", Rigs.Data("Doors/LoungeDoor.xml"));
			Rigs.Set(d, "displays", displays);
			Rigs.Set(d, "startingPower", 0.5f);
			Rigs.Set(d, "powerLevelObject", level);
		});
		// Worked: startingPower 0.5 across five blocks is 2.5, and three blocks are expected
		// filled, so a part-filled block counts as filled; this is checked straight after Make,
		// without advancing a frame.
		Assert.Equal(new[] { Color.cyan, Color.cyan, Color.cyan, Color.grey, Color.grey }, blocks.Select(b => b.color));
		Assert.Equal("50%", percent.text);
		Assert.Equal("LOW POWER", title.text);

		// Setting PowerPercentage updates the blocks, the percentage and the title at once, with
		// no frame in between.
		power.PowerPercentage = 1f;
		Assert.All(blocks, b => Assert.Equal(Color.cyan, b.color));
		Assert.Equal("100%", percent.text);
		Assert.Equal("FULL POWER", title.text);

		power.enabled = false;
		Assert.False(displays[0].gameObject.activeSelf || displays[2].gameObject.activeSelf);
		power.enabled = true;
		Assert.True(displays[0].gameObject.activeSelf && displays[2].gameObject.activeSelf);

		// A display with no log and no power level wakes without complaint.
		Make<InteractiveDoorPowerAndLog>("Spare display");
		AssertNoErrors();
	}

	[Fact]
	public void TheMessageBarShowsTheSpeakersNameInTheirColourWithTheMessage()
	{
		Text title = null, message = null;
		MessageBar bar = Make<MessageBar>("Message bar", b =>
		{
			title = b.gameObject.AddComponent<Text>();
			message = new GameObject("Message").AddComponent<Text>();
			Rigs.Set(b, "title", title);
			Rigs.Set(b, "message", message);
		});

		bar.SetMessage("Crouch with C.", Station.StoryCharacters.StoryCharacter.MILA);
		Assert.Equal("Mila", title.text);
		// Mila's name colour is (50, 74, 150) on the 0-255 scale; Silas's colour is not checked.
		Assert.Equal(new Color(50f / 255f, 74f / 255f, 150f / 255f), title.color);
		Assert.Equal("Crouch with C.", message.text);
		bar.SetMessage("Run with Shift.", Station.StoryCharacters.StoryCharacter.SILAS);
		Assert.Equal("Silas", title.text);
		Assert.Equal("Run with Shift.", message.text);
	}

	// The AR card switchboard, as the scene holds it (every door locked, every icon and lock overlay shown).

	static GameObject[] Objects(string name, int count)
	{
		// Names carry the index, for example Bridge icon0 to Bridge icon5 for six.
		return Enumerable.Range(0, count).Select(i => new GameObject(name + i)).ToArray();
	}

	/// <summary>
	/// A lock overlay is an Image; the tests read its enabled flag as whether the lock is shown.
	/// </summary>
	static Image Lock(string name) { return new GameObject(name).AddComponent<Image>(); }

	static ArTrigger Trigger(string name) { return new GameObject(name).AddComponent<ArTrigger>(); }

	/// <summary>
	/// A dial is an Image with a SwingPull, whose remoteRelease the hangar test checks.
	/// </summary>
	static Image Dial(string name)
	{
		Image dial = Lock(name);
		dial.gameObject.AddComponent<SwingPull>();
		return dial;
	}

	static UniqueARCardFunction Cards()
	{
		// The player is built first, so the FindObjectOfType call for the FirstPersonController
		// below finds it.
		Rigs.Player(Vector3.zero);
		Make<SinglePuzzleEvent>("Puzzles", p => p.milaDeath = p.gameObject.AddComponent<MilaDeathSequence>());
		return Make<UniqueARCardFunction>("AR cards", c =>
		{
			c.enabledColor = Color.cyan;
			c.disabledColor = Color.red;
			c.playerGuy = Object.FindObjectOfType<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>();
			c.loungeIcon1 = new GameObject("Lounge locked icon");
			c.loungeIcon2 = new GameObject("Lounge open icon");
			c.lockedLounge = Lock("Lounge lock");
			c.loungeTrigger = Trigger("Lounge card");
			c.bridgeIcons = Objects("Bridge icon", 6);
			c.bridgeDoor = Door();
			c.lockedBridge = Lock("Bridge lock");
			c.bridgeTrigger = Trigger("Bridge card");
			c.robotObjective = new GameObject("Robot objective");
			c.MaintenanceOffice = Door();
			c.lockedMaintenanceOffice = Lock("Office lock 1");
			c.lockedMaintenanceOffice2 = Lock("Office lock 2");
			c.cardIcons = Objects("Office icon", 4);
			c.maintenanceTrigger = Trigger("Office card");
			c.robotIcons = Objects("Robot icon", 12);
			c.robotTrigger = Trigger("Robot card");
			c.goodEspialPiece = new GameObject("Good piece");
			c.badEspialPiece = new GameObject("Bad piece");
			c.labIcons = Objects("Lab icon", 4);
			c.labDoors = new[] { Door(), Door() };
			c.lockedLabDoors = Lock("Lab lock");
			c.labTrigger = Trigger("Lab card");
			c.scienceARIcons = Objects("Science icon", 2);
			c.scienceWingDoor1 = Door();
			c.scienceWingDoor2 = Door();
			c.lockedScienceWingDoor = Lock("Science lock 1");
			c.lockedScienceWingDoor2 = Lock("Science lock 2");
			c.scienceTrigger = Trigger("Science card");
			c.silasRoomIcons = Objects("Silas icon", 4);
			c.silasDoor = Door();
			c.lockedSilasDoor = Lock("Silas lock");
			c.silasTrigger = Trigger("Silas card");
			c.labDecomtaminationTrigger = new GameObject("Decontamination");
			// This starts inactive, as do the shield, the astronaut body, the vents and the puff,
			// so tests can see the switchboard turn them on.
			c.labDecomtaminationTrigger.SetActive(false);
			c.doorFlicker = new GameObject("Silas door flicker");
			c.HangarIcons = Objects("Hangar icon", 4);
			c.hangarShield = new GameObject("Shield");
			c.hangarShield.SetActive(false);
			c.lockedHangar = Lock("Hangar lock 1");
			c.lockedHangar2 = Lock("Hangar lock 2");
			c.hangarDoor = Door();
			// The hangar door's SphereCollider starts disabled; the hangar test expects it to be
			// enabled once the door opens.
			c.hangarDoor.gameObject.AddComponent<SphereCollider>().enabled = false;
			c.engineeringDoor = Door();
			c.dialOneHangar = Dial("Hangar dial 1");
			c.dialTwoHangar = Dial("Hangar dial 2");
			c.hangarCrates = Objects("Crate", 2);
			c.gravityChanger = new GameObject("Hangar gravity").AddComponent<GravityVolume>();
			c.gravityChanger.maxNumFloating = 10;
			foreach (GameObject crate in c.hangarCrates)
			{
				// Crates start kinematic and are listed in the gravity volume; the gravity switch
				// has to make them non-kinematic and later kinematic again.
				crate.AddComponent<Rigidbody>().isKinematic = true;
				c.gravityChanger.objectsInVolume.Add(crate.AddComponent<AntiGravityObject>());
			}
			c.astroBody = new GameObject("Astronaut body");
			c.astroBody.SetActive(false);
			c.hangarMoment = new GameObject("Hangar moment");
			c.hangarMoment.AddComponent<Station.Audio.Mixer.Moment>();
			c.pressureSpinner = new GameObject("Spinner");
			c.nobsAndSliders = new GameObject("Knobs");
			c.emoAir = Objects("Vent", 3);
			c.airPuff = new GameObject("Puff");
			foreach (GameObject vent in c.emoAir.Append(c.airPuff))
				vent.SetActive(false);
			c.bridgeShutters1 = new GameObject("Shutters 1").AddComponent<Animator>();
			c.bridgeShutters2 = new GameObject("Shutters 2").AddComponent<Animator>();
			// A static sender with staticIndexer 5, the same index as the bridge lights that
			// follow; those lights start off and hold the one Light the shutter test watches.
			Make<Station.Level.Lounge.TurnOffLights>("Bridge sender", t => { t.isStaticSender = true; t.staticIndexer = 5; });
			c.bridgeLights = Make<Station.Level.Lounge.TurnOffLights>("Bridge lights", t =>
			{
				t.staticIndexer = 5;
				t.lightsStartOff = true;
				t.lightAndEmissionContainers = new[] { new GameObject("Bridge lamps") };
				t.lightAndEmissionContainers[0].AddComponent<Light>();
			});
			c.bridgeShake = new GameObject("Bridge shake").AddComponent<ShakeTriggerNew>();
			c.lowerBridgeDoor = Door();
			c.dialOne = Dial("Bridge dial 1");
			c.dialTwo = Dial("Bridge dial 2");
			c.enabledGradient = new GameObject("Powered");
			c.disabledGradient = new GameObject("Unpowered");
			c.lockedMilaRoom = Lock("Mila lock");
			c.lockedLowerLab = Lock("Lower lab lock");
			c.lockedStairwell1 = Lock("Stairwell lock 1");
			c.lockedStairwell2 = Lock("Stairwell lock 2");
		});
	}

	/// <summary>How many times the cards' event of that name has fired since.</summary>
	static int[] Count(UniqueARCardFunction cards, string name)
	{
		// A one-element array lets the listener add to a count that the caller keeps reading after
		// later actions; a returned int would be a copy stuck at zero.
		int[] count = new int[1];
		UnityEngine.Events.UnityEvent fired = new UnityEngine.Events.UnityEvent();
		fired.AddListener(() => count[0]++);
		// The new UnityEvent is set under the switchboard's field of that name, so only firings
		// after this call are counted.
		Rigs.Set(cards, name, fired);
		return count;
	}

	static bool[] Shown(GameObject[] icons) { return icons.Select(i => i.activeSelf).ToArray(); }

	/// <summary>A key item the player can pick up, which tells the cards what it unlocks when it goes.</summary>
	static Pickupable KeyItem(UniqueARCardFunction cards, Action<DisappearOnClick> flags, string tag = "Untagged")
	{
		DisappearOnClick item = Make<DisappearOnClick>("Key item", d =>
		{
			// The tag defaults to Untagged; the robot test passes MagObject and GlowObject for its
			// two parts.
			d.gameObject.tag = tag;
			d.gameObject.AddComponent<Rigidbody>();
			d.gameObject.AddComponent<BoxCollider>();
			d.gameObject.AddComponent<AudioSource>();
			d.gameObject.AddComponent<Pickupable>();
			// The item's bridgeDoor field gets the switchboard itself, and flags chooses which
			// unlock the item carries.
			d.bridgeDoor = cards;
			flags(d);
		});
		return item.GetComponent<Pickupable>();
	}

	[Fact]
	public void TheBridgeOpensOnceMilasBraceletIsTakenAndTheRepairedRobotBringsBackLifeSupport()
	{
		UniqueARCardFunction cards = Cards();
		Pickupable bracelet = KeyItem(cards, d => d.isMila = true);
		Pickupable magnet = KeyItem(cards, d => { }, "MagObject"), glow = KeyItem(cards, d => { }, "GlowObject");
		MaintenanceRobot robot = Make<MaintenanceRobot>("Robot", r =>
		{
			r.card = cards;
			r.magSlot = new GameObject("Mag slot");
			r.magSlot.AddComponent<MeshRenderer>().enabled = false;
			r.glowSlot = new GameObject("Glow slot");
			r.glowSlot.AddComponent<MeshRenderer>().enabled = false;
			r.lifeSupportDelay = 100f;
		});
		// 2.1 s passes first, because key items taken in the first two seconds unlock nothing, as
		// the next test shows.
		Seconds(2.1f);
		// firstTime is cleared so that the assertion below can show the bracelet sets it back.
		cards.bridgeTrigger.firstTime = false;

		bracelet.DestroyThis();
		Assert.False(bracelet.gameObject.activeSelf);
		// The bracelet alone shows alternating bridge icons but leaves the door and its lock as
		// they were.
		Assert.Equal(new[] { false, true, false, true, false, true }, Shown(cards.bridgeIcons));
		Assert.True(cards.bridgeDoor.Locked);
		Assert.True(cards.lockedBridge.enabled);
		Assert.True(cards.bridgeTrigger.firstTime);

		// The magnet, tagged MagObject, fills the mag slot and sets the pattern of the first six
		// robot icons, yet the bridge stays locked until the glow part goes in.
		robot.SendMessage("OnTriggerEnter", magnet.GetComponent<Collider>());
		Assert.True(robot.magSlot.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(new[] { false, true, false, true, false, true }, Shown(cards.robotIcons).Take(6));
		Assert.True(cards.bridgeDoor.Locked);

		// With both parts in, the robot icons switch to their full pattern, the good piece shows,
		// the bad one is hidden and the bridge unlocks.
		robot.SendMessage("OnTriggerEnter", glow.GetComponent<Collider>());
		Assert.Equal(new[] { true, true, true, false, false, false, false, true, true, false, true, false }, Shown(cards.robotIcons));
		Assert.True(cards.robotObjective.activeSelf && cards.goodEspialPiece.activeSelf);
		Assert.False(cards.badEspialPiece.activeSelf);
		Assert.Equal(new[] { true, true, true, false, false, false }, Shown(cards.bridgeIcons));
		Assert.False(cards.bridgeDoor.Locked);
		Assert.False(cards.lockedBridge.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void KeyItemsUnlockTheOfficeTheLabsAndTheScienceWingButNotInTheirFirstTwoSeconds()
	{
		UniqueARCardFunction cards = Cards();
		Pickupable early = KeyItem(cards, d => d.isAiden = true);
		Pickupable aiden = KeyItem(cards, d => d.isAiden = true);
		Pickupable silas = KeyItem(cards, d => d.isSilas = true);
		Pickupable key = KeyItem(cards, d => d.isScienceWing = true);
		Frames(1);
		// This item is taken one frame in, well inside the first two seconds, so the office stays
		// locked; an identical item taken after 2.1 s opens it.
		early.DestroyThis();
		Assert.True(cards.MaintenanceOffice.Locked);
		Seconds(2.1f);

		aiden.DestroyThis();
		Assert.False(cards.MaintenanceOffice.Locked);
		Assert.Equal(new[] { true, true, false, false }, Shown(cards.cardIcons));
		Assert.False(cards.lockedMaintenanceOffice.enabled || cards.lockedMaintenanceOffice2.enabled);

		silas.DestroyThis();
		Assert.All(cards.labDoors, d => Assert.False(d.Locked));
		Assert.Equal(new[] { true, true, false, false }, Shown(cards.labIcons));
		Assert.False(cards.lockedLabDoors.enabled);
		// Silas's bracelet opens both lab doors and sets hasSilasBracelet, which the load test
		// later replays.
		Assert.True(cards.hasSilasBracelet);

		// The key opens the upper science door; the lower one also needs its own switch, in either order.
		key.DestroyThis();
		Assert.False(cards.scienceWingDoor1.Locked);
		Assert.Equal(new[] { false, true }, Shown(cards.scienceARIcons));
		Assert.True(cards.scienceWingDoor2.Locked);
		Assert.True(cards.lockedScienceWingDoor2.enabled);
		cards.ScienceWingDoor();
		Assert.False(cards.scienceWingDoor2.Locked);
		Assert.False(cards.lockedScienceWingDoor2.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void BothHangarDialsRaiseTheShieldAndOpenTheHangarReleasingThemRelocksItAndTheGravitySwitchUnlocksEngineering()
	{
		UniqueARCardFunction cards = Cards();
		int[] opened = Count(cards, "airlockEnabledEvent"), closed = Count(cards, "airlockDisabledEvent");
		Frames(1);
		// Movement is switched off here so that the 0.3 s check can show the dials give it back.
		cards.playerGuy.canMoveCharacter = false;

		cards.HangarDoor(1);
		Assert.Equal(Color.cyan, cards.dialOneHangar.color);
		// A dial that is switched on turns cyan, moves to layer 2 and gets remoteRelease set.
		Assert.Equal(2, cards.dialOneHangar.gameObject.layer);
		Assert.True(cards.dialOneHangar.GetComponent<SwingPull>().remoteRelease);
		Assert.False(cards.hangarShield.activeSelf);
		cards.HangarDoor(2);
		// Dial two is sent twice, and the airlock event still fires only once.
		cards.HangarDoor(2);
		Assert.True(cards.hangarShield.activeSelf);
		Assert.False(cards.lockedHangar.enabled || cards.lockedHangar2.enabled);
		Assert.True(cards.pressureSpinner.activeSelf);
		Assert.False(cards.nobsAndSliders.activeSelf);
		Assert.Equal(1, opened[0]);
		Seconds(0.3f);
		Assert.True(cards.playerGuy.canMoveCharacter);
		// Timeline after the second dial: the player can move by 0.3 s, the icons and knobs change
		// by 3.3 s while the door is still locked, and the door unlocks with its collider on by
		// 4.3 s.
		Seconds(3f);
		Assert.Equal(new[] { false, false, true, true }, Shown(cards.HangarIcons));
		Assert.True(cards.nobsAndSliders.activeSelf);
		Assert.True(cards.hangarDoor.Locked);
		Seconds(1f);
		Assert.False(cards.hangarDoor.Locked);
		Assert.True(cards.hangarDoor.GetComponent<SphereCollider>().enabled);

		// One dial back leaves it open; both close it and, 2 s later, lower the shield and turn gravity off.
		cards.HangarDoor(3);
		Assert.False(cards.hangarDoor.Locked);
		// With both dials back, the doors relock and the closed event fires once, but the shield
		// stays up until about 2 s later, when gravity goes off in every listed object.
		cards.HangarDoor(4);
		Assert.Equal(Color.red, cards.dialTwoHangar.color);
		Assert.Equal(new[] { true, true, false, false }, Shown(cards.HangarIcons));
		Assert.True(cards.hangarDoor.Locked && cards.engineeringDoor.Locked);
		Assert.True(cards.lockedHangar.enabled && cards.lockedHangar2.enabled);
		Assert.Equal(1, closed[0]);
		Assert.True(cards.hangarShield.activeSelf);
		Seconds(2.1f);
		Assert.False(cards.hangarShield.activeSelf);
		Assert.All(cards.gravityChanger.objectsInVolume, o => Assert.False(o.isGravity));

		cards.GravitySwitch();
		Assert.All(cards.gravityChanger.objectsInVolume, o => Assert.True(o.isGravity));
		Assert.All(cards.hangarCrates, c => Assert.False(c.GetComponent<Rigidbody>().isKinematic));
		Assert.False(cards.engineeringDoor.Locked);
		// The astronaut body shows by 0.6 s after the switch, and the crates are kinematic again
		// by 4.1 s.
		Seconds(0.6f);
		Assert.True(cards.astroBody.activeSelf);
		Seconds(3.5f);
		Assert.All(cards.hangarCrates, c => Assert.True(c.GetComponent<Rigidbody>().isKinematic));
		AssertNoErrors();
	}

	[Fact]
	public void BothBridgeShuttersLightTheBridgeAndFireTheLockdownOnceAndClosingBothPutsItOut()
	{
		UniqueARCardFunction cards = Cards();
		int[] locked = Count(cards, "lockdownEnabledEvent"), released = Count(cards, "lockdownDisabledEvent");
		// Two frames give the bridge lights time to start off, which the next assertion checks.
		Frames(2);
		Light lamp = cards.bridgeLights.lightAndEmissionContainers[0].GetComponent<Light>();
		Assert.False(lamp.enabled);

		cards.BridgeShutters(1);
		Assert.True(cards.bridgeShutters1.GetBool("Open1") && cards.bridgeShutters2.GetBool("Open1"));
		Assert.Equal(Color.cyan, cards.dialOne.color);
		// One shutter sets the Open1 bool on both animators but does not light the bridge.
		Assert.False(lamp.enabled);
		cards.BridgeShutters(2);
		// Repeating shutter 2 still fires the lockdown event only once.
		cards.BridgeShutters(2);
		Assert.True(cards.bridgeShutters1.GetBool("Open2") && cards.bridgeShutters2.GetBool("Open2"));
		Assert.True(lamp.enabled);
		Assert.True(cards.enabledGradient.activeSelf);
		Assert.False(cards.disabledGradient.activeSelf);
		Assert.True(cards.bridgeShake.flicker);
		Assert.False(cards.lowerBridgeDoor.Locked);
		Assert.Equal(1, locked[0]);

		cards.BridgeShutters(3);
		Assert.False(cards.bridgeShutters1.GetBool("Open1"));
		// Closing one shutter keeps the bridge lit; closing the second puts it out and fires the
		// release event once.
		Assert.True(lamp.enabled);
		cards.BridgeShutters(4);
		Assert.False(lamp.enabled);
		Assert.True(cards.disabledGradient.activeSelf);
		Assert.False(cards.bridgeShake.flicker);
		Assert.Equal(1, released[0]);
		AssertNoErrors();
	}

	/// <summary>Two pulses on the Silas door's flicker object (its light at 2) and the Silas door light (at 3), which it returns.</summary>
	static Light SilasDoorLights(UniqueARCardFunction cards)
	{
		Light doorLight = null;
		EngineHost.Build(() =>
		{
			cards.doorFlicker.AddComponent<Light>().intensity = 2f;
			cards.doorFlicker.AddComponent<LightFlickerPulse>();
			cards.doorFlicker.AddComponent<LightFlickerPulse>();
			GameObject silasLight = new GameObject("Silas door light");
			doorLight = silasLight.AddComponent<Light>();
			doorLight.intensity = 3f;
			// isSilasDoorLight is set by field name on the third pulse, which belongs to a
			// separate light that the caller gets back.
			Rigs.Set(silasLight.AddComponent<LightFlickerPulse>(), "isSilasDoorLight", true);
		});
		return doorLight;
	}

	[Fact]
	public void PowerBackInSilasRoomUnlocksItsDoorAndStopsTheDoorLightsPulsing()
	{
		UniqueARCardFunction cards = Cards();
		Light doorLight = SilasDoorLights(cards);
		Seconds(0.25f);
		// Worked: a quarter second in, the pulses have pulled the base intensities down, 3 to at
		// most 2.5 and 2 to at most 1.7.
		Assert.InRange(doorLight.intensity, 0.5f, 2.5f);
		Assert.InRange(cards.doorFlicker.GetComponent<Light>().intensity, 0.3f, 1.7f);

		cards.SilasRoom();
		Assert.Equal(new[] { false, false, true, true }, Shown(cards.silasRoomIcons));
		Assert.False(cards.silasDoor.Locked);
		Assert.False(cards.lockedSilasDoor.enabled);
		Assert.True(cards.labDecomtaminationTrigger.activeSelf);
		Assert.True(cards.isPowerRestored);
		// Restoring power switches off every pulse on the flicker object, and within 0.5 s both
		// lights are back at exactly their base values of 3 and 2.
		Assert.All(cards.doorFlicker.GetComponents<LightFlickerPulse>(), p => Assert.False(p.enabled));
		Seconds(0.5f);
		Assert.Equal(3f, doorLight.intensity);
		Assert.Equal(2f, cards.doorFlicker.GetComponent<Light>().intensity);
		AssertNoErrors();
	}

	[Fact]
	public void EmergencyAirShowsTheVentsASecondApartAndStoppingItHidesThem()
	{
		UniqueARCardFunction cards = Cards();
		Frames(1);

		cards.EmoAir();
		Seconds(1.1f);
		// The vents appear about a second apart: only the first by 1.1 s, all three by 3.1 s, and
		// the puff after that, by 4.2 s.
		Assert.Equal(new[] { true, false, false }, Shown(cards.emoAir));
		Seconds(2f);
		Assert.Equal(new[] { true, true, true }, Shown(cards.emoAir));
		Assert.False(cards.airPuff.activeSelf);
		Seconds(1.1f);
		Assert.True(cards.airPuff.activeSelf);

		// Stopping, starting again and stopping after 1.05 s, around when the first vent appears,
		// has to leave every vent and the puff hidden 4 s later, so a stop also cancels the vents
		// still to come.
		cards.StopEmoAir();
		cards.EmoAir();
		Seconds(1.05f);
		cards.StopEmoAir();
		Seconds(4f);
		Assert.Equal(new[] { false, false, false }, Shown(cards.emoAir));
		Assert.False(cards.airPuff.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void LoadingReplaysTheSavedProgressWithoutFiringTheAirlockAgain()
	{
		UniqueARCardFunction cards = Cards();
		int[] opened = Count(cards, "airlockEnabledEvent");
		Frames(2);
		// Every progress flag is set by hand, and LoadInformation then replays them in one go.
		cards.haveBraceletMila = cards.lifeSupport = cards.haveBraceletAiden = true;
		cards.hasSilasBracelet = cards.hasScienceWingKey = cards.isPowerRestored = true;
		cards.isOpen = cards.isGravityChanged = cards.open1Hangar = cards.open2Hangar = true;
		cards.lowerLabUnlocked = cards.stairwellUnlocked = true;
		SilasDoorLights(cards);

		cards.LoadInformation();
		// Right after loading, the shutter animators run at speed 30, and 1.1 s later at speed 1.
		Assert.Equal(30f, cards.bridgeShutters1.speed);
		Assert.False(cards.bridgeDoor.Locked || cards.MaintenanceOffice.Locked || cards.silasDoor.Locked || cards.scienceWingDoor1.Locked);
		Assert.All(cards.labDoors, d => Assert.False(d.Locked));
		Assert.False(cards.hangarDoor.Locked);
		Assert.True(cards.hangarShield.activeSelf);
		Assert.Equal(new[] { false, false, true, true }, Shown(cards.HangarIcons));
		Assert.True(cards.astroBody.activeSelf);
		// The hangar moment is hidden but marked as triggered, and the airlock event count stays
		// at 0 even though the hangar is open.
		Assert.False(cards.hangarMoment.activeSelf);
		Assert.True(cards.hangarMoment.GetComponent<Station.Audio.Mixer.Moment>().BeenTriggered);
		Assert.Equal(Color.cyan, cards.dialTwoHangar.color);
		Assert.False(cards.lockedLowerLab.enabled || cards.lockedMilaRoom.enabled || cards.lockedStairwell1.enabled || cards.lockedStairwell2.enabled);
		Assert.Equal(0, opened[0]);
		Seconds(1.1f);
		Assert.Equal(1f, cards.bridgeShutters2.speed);
		AssertNoErrors();
	}
}
