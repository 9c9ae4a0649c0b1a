/*
 * Tests two maintenance puzzles: a robot repaired with a magnetic part and a glow part, and a
 * crane that pulls a chosen crate out of a wall of holes. BuildRobot and BuildCrane assemble each
 * scene and keep its pieces in fields for the tests. Trigger contacts are sent as OnTriggerEnter
 * and OnTriggerExit messages instead of coming from physics. The robot tests follow slots, AR card
 * icons, the delayed life-support objective and the animation-event sequence. The crane tests
 * follow the pull-and-return cycle, the panel lock while the crane is busy, and the first falling
 * crate's drop.
 */
using System;
using System.IO;
using System.Linq;
using Station;
using Station.Interaction;
using Station.Interaction.AR;
using Station.Level.Maintenence.Puzzles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class PuzzleMaintenanceTests : PuzzleTest
{
	MaintenanceRobot robot;
	ObjectiveList objectives;

	/// <summary>
	/// The maintenance robot with its two empty slots and head, the robot and bridge AR cards, the incorrect-part card,
	/// and the life-support objective on the objective list.
	/// </summary>
	void BuildRobot()
	{
		Rigs.Player(Vector3.zero);
		EngineHost.Build(() =>
		{
			Rigs.Localization();
			objectives = Obj("Objectives").AddComponent<ObjectiveList>();
			// Each name must match a public field of ObjectiveList for the reflection to find it.
			foreach (string panel in new[] { "CurrentObjectivesPanel", "currentButtonDown", "currentButtonUp", "CompletedObjectivesPanel", "completedButtonDown", "completedButtonUp" })
				typeof(ObjectiveList).GetField(panel).SetValue(objectives, Obj(panel));
			// A single objective slot: index 0 is where the life-support text is expected.
			objectives.isObjectiveActive = new bool[1];
			objectives.isObjectiveCompleted = new bool[1];
			objectives.completedObjectiveText = new string[1];
			objectives.completedObjectives = new[] { Obj("Completed").AddComponent<Text>() };
			objectives.newObjectiveAnimation = objectives.gameObject.AddComponent<Animator>();

			GameObject bay = Obj("RobotBay");
			robot = Obj("Robot", new Vector3(0f, 0f, 2f), bay.transform).AddComponent<MaintenanceRobot>();
			// Layer 2 is Unity's built-in Ignore Raycast layer.
			robot.gameObject.layer = 2;
			robot.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			robot.robot = robot.gameObject.AddComponent<Animator>();
			robot.magSlot = Obj("MagSlot", Vector3.zero, robot.transform);
			robot.glowSlot = Obj("GlowSlot", Vector3.zero, robot.transform);
			// The slot meshes stay hidden until their part goes in; the tests check that they are
			// enabled afterwards.
			Lit(robot.magSlot).enabled = false;
			Lit(robot.glowSlot).enabled = false;
			// Three glow renderers. The test reads index 2 for glowColor.
			robot.thingsToGlow = Enumerable.Range(0, 3).Select(i => Lit(Obj("Glow" + i, Vector3.zero, robot.transform))).ToArray();
			robot.glowColor = Color.white;
			robot.particlesActivate = Obj("Particles", Vector3.zero, robot.transform);
			robot.particlesActivate.SetActive(false);
			// Head and reference sit at (0,1,2) and the player's head at (3,1,2). Watching the
			// player should therefore turn the head toward +x. LiftOff, straight above at (0,5,2),
			// should turn it up.
			robot.head = Obj("Head", new Vector3(0f, 1f, 2f), robot.transform).transform;
			robot.headReference = Obj("HeadReference", new Vector3(0f, 1f, 2f), robot.transform).transform;
			robot.playerHead = Obj("PlayerHead", new Vector3(3f, 1f, 2f)).transform;
			robot.liftOff = Obj("LiftOff", new Vector3(0f, 5f, 2f)).transform;
			robot.lookSpeed = 5f;
			// The objective check waits these 2 s before expecting the completed text.
			robot.lifeSupportDelay = 2f;
			robot.lifeSupportObjective = Obj("LifeSupportObjective").AddComponent<ItemPickup>();
			robot.lifeSupportObjective.isNested = true;
			robot.lifeSupportObjective.isLifeSupport = true;
			robot.lifeSupportObjective.objectives = objectives;
			robot.incorrectPart = ArCard("IncorrectPartCard");
			robot.card = Obj("ArCards").AddComponent<UniqueARCardFunction>();
			// Twelve robot icons and six bridge icons. The tests look at robot icons 5 and 0 and
			// bridge icon 2.
			robot.card.robotIcons = Enumerable.Range(0, 12).Select(i => Obj("RobotIcon" + i)).ToArray();
			robot.card.bridgeIcons = Enumerable.Range(0, 6).Select(i => Obj("BridgeIcon" + i)).ToArray();
			foreach (string name in new[] { "robotObjective", "goodEspialPiece", "badEspialPiece" })
				typeof(UniqueARCardFunction).GetField(name).SetValue(robot.card, Obj(name));
			robot.card.robotTrigger = Obj("RobotCard").AddComponent<ArTrigger>();
			robot.card.bridgeTrigger = Obj("BridgeCard").AddComponent<ArTrigger>();
		});
		Cue(robot, "sc_MagObjectInsert", "as_ObjectInsert");
		Cue(robot, "sc_GlowObject");
		Frames(1);
	}

	/// <summary>The part falls into the robot's slot trigger, thrown, or carried by the player.</summary>
	void Insert(Pickupable part, bool carried)
	{
		if (carried)
			Carry(part, robot.transform.position);
		else
			part.transform.position = robot.transform.position;
		// The slot trigger is told directly, whichever way the part arrived.
		robot.SendMessage("OnTriggerEnter", part.GetComponent<Collider>());
		Frames(1);
	}

	[Fact]
	public void BothPartsRepairTheRobotAndFireTheLifeSupportObjective()
	{
		BuildRobot();
		Pickupable magnet = Item("MagneticPart", new Vector3(0f, 0f, 1f), "MagObject");
		Pickupable glow = Item("GlowPart", new Vector3(1f, 0f, 1f), "GlowObject");
		Pickupable wrong = Item("Wrench", new Vector3(-1f, 0f, 1f), "BadPart");

		// The wrong part opens the incorrect-part card while inside, and its exit closes it.
		Insert(wrong, true);
		Assert.True(robot.incorrectPart.GetComponent<Animator>().GetBool("Open"));
		robot.SendMessage("OnTriggerExit", wrong.GetComponent<Collider>());
		Assert.False(robot.incorrectPart.GetComponent<Animator>().GetBool("Open"));
		LetGo();

		Insert(magnet, true);
		// The inserted magnet must no longer be carried.
		Assert.Null(Pickupable.CarriedObject);
		Assert.False(magnet.gameObject.activeSelf);
		Assert.True(robot.magSlot.GetComponent<MeshRenderer>().enabled);
		Assert.True(Played("sc_MagObjectInsert"));
		Assert.True(robot.card.robotIcons[5].activeSelf);
		Assert.False(robot.robot.GetBool("Play"));
		LetGo();

		// Carrying something else while the glow part drops in: the player keeps what they hold.
		Carry(wrong);
		Insert(glow, false);
		Assert.Equal(wrong, Pickupable.CarriedObject);
		Assert.False(glow.gameObject.activeSelf);
		Assert.True(robot.glowSlot.GetComponent<MeshRenderer>().enabled);
		Assert.True(robot.card.robotIcons[0].activeSelf && robot.card.robotObjective.activeSelf);
		Assert.True(robot.robot.GetBool("Play"));
		// Completing the robot detaches it from the bay.
		Assert.Null(robot.transform.parent);
		Assert.True(robot.card.lifeSupport);
		Assert.True(robot.card.bridgeIcons[2].activeSelf);
		// The objective text stays empty until lifeSupportDelay has passed.
		Assert.Null(objectives.completedObjectiveText[0]);
		Seconds(2f);
		Assert.True(ObjectiveList.isLifeSupport);
		Assert.Contains("Life Support", objectives.completedObjectiveText[0]);

		// The repair animation's events: the glow comes on, the head follows the player, then looks up.
		robot.ActivateGlow();
		robot.ActivateGlow2();
		Assert.Equal(Color.white, robot.thingsToGlow[2].material.GetColor("_EmissionColor"));
		Assert.True(robot.particlesActivate.activeSelf);
		robot.StartWatching();
		Seconds(1f);
		Assert.True(Vector3.Dot(robot.head.forward, Vector3.right) > 0.99f);
		robot.LookUp();
		Seconds(2f);
		Assert.True(Vector3.Dot(robot.head.forward, Vector3.up) > 0.8f);
		AssertNoErrors();
	}

	[Fact]
	public void ALoadedGameShowsTheRepairedRobot()
	{
		BuildRobot();
		// With both once-flags cleared before UpdatePieces, the robot should come up already
		// repaired, as after loading.
		robot.magOnce = false;
		robot.glowOnce = false;
		robot.UpdatePieces();
		Assert.True(robot.magSlot.GetComponent<MeshRenderer>().enabled && robot.glowSlot.GetComponent<MeshRenderer>().enabled);
		Assert.False(robot.robot.gameObject.activeSelf);
		Assert.True(robot.card.lifeSupport);
		Assert.True(robot.card.robotIcons[0].activeSelf);
		AssertNoErrors();
	}

	WillCranePuzzle crane;
	ButtonInteractive[] panel;
	/// <summary>
	/// Counts calls to the crateFallingEvent installed in BuildCrane.
	/// </summary>
	int fallingEvents;

	/// <summary>
	/// The crane (X carriage, Y carriage, head looking along -z with its beam) over a wall of holes 1 (-2,10), 2 (2,10)
	/// and 3 (2,14); the given crates sit in the holes (their lids are SwingPulls). Panel button i calls the hole
	/// holes[i], row i.
	/// </summary>
	void BuildCrane(params (int hole, string tag)[] crates)
	{
		Rigs.Player(Vector3.zero);
		EngineHost.Build(() =>
		{
			// The hierarchy is X carriage, then Y carriage, then the crane. The tether and pusher
			// hang from Y, which is where pulled crates get parented.
			Transform x = Obj("CraneX", new Vector3(0f, 20f, 0f)).transform;
			Transform y = Obj("CraneY", new Vector3(0f, 20f, 0f), x).transform;
			crane = Obj("Crane", new Vector3(0f, 20f, 0f), y).AddComponent<WillCranePuzzle>();
			Obj("GammaBeam", new Vector3(0f, 20f, 0f), crane.transform);
			crane.craneX = x;
			crane.craneY = y;
			crane.beamer1 = Obj("Tether", new Vector3(0f, 20f, 0f), y);
			crane.crateCollision = Obj("CrateCollision", new Vector3(0f, 20f, 0f), crane.transform);
			crane.crateOffset = new Vector3(0f, -1f, 0f);
			crane.groundHeight = 19f;
			// Five tether scales. A pulled crate leaves the tether at the last one, 5.
			crane.tetherScales = new[] { 1f, 2f, 3f, 4f, 5f };
			crane.beamScaler = 0.1f;
			crane.animatron = x.gameObject.AddComponent<Animator>();
			crane.animatron.enabled = false;
			crane.objectPusher = Obj("Pusher", new Vector3(0f, 20f, 0f), y).AddComponent<DoorwayGuard>();
			crane.craneBlockers = new[] { Obj("Blocker") };
			crane.MasterHole = Obj("Holes");
			// Hole numbers are 1-based: crate (1, …) uses holes[0]. Each crate sits 0.5 in front
			// of its hole, so crate 1 rests at (-2, 10, -3.5).
			Vector3[] holes = { new Vector3(-2f, 10f, -3f), new Vector3(2f, 10f, -3f), new Vector3(2f, 14f, -3f) };
			foreach (Vector3 hole in holes)
				Obj("Hole", hole, crane.MasterHole.transform);
			foreach ((int hole, string tag) in crates)
			{
				GameObject crate = Obj(tag + hole, holes[hole - 1] + new Vector3(0f, 0f, -0.5f));
				crate.tag = tag;
				crate.AddComponent<BoxCollider>();
				Obj("Lid", crate.transform.position, crate.transform).AddComponent<SwingPull>();
				// Only falling crates get TriggerParent and an Animator, the latter disabled until
				// the drop starts.
				if (tag == "FallingCrate")
				{
					crate.AddComponent<TriggerParent>();
					crate.AddComponent<Animator>().enabled = false;
				}
			}
			// Index 0 stays empty so that button i calls hole i. Skip(1) hands the crane the three
			// real buttons.
			panel = new ButtonInteractive[4];
			for (int i = 1; i < 4; i++)
			{
				// A per-iteration copy so each listener keeps its own button number.
				int number = i;
				panel[i] = Obj("Button" + i).AddComponent<ButtonInteractive>();
				panel[i].OnClick = new UnityEvent();
				// The three listeners run in order: row, crate number, then the pressed button.
				panel[i].OnClick.AddListener(() => crane.SetRowNumber(number));
				panel[i].OnClick.AddListener(() => crane.SetCrateNum(number));
				panel[i].OnClick.AddListener(() => crane.SetButton(panel[number].gameObject));
			}
			crane.panelButtons = panel.Skip(1).ToArray();
			UnityEvent falling = new UnityEvent();
			falling.AddListener(() => fallingEvents++);
			// The crane's crateFallingEvent is replaced with one that increments fallingEvents.
			Rigs.Set(crane, "crateFallingEvent", falling);
		});
		Frames(1);
	}

	/// <summary>
	/// A default RaycastHit is enough to trigger the button's click.
	/// </summary>
	static void Click(ButtonInteractive button) { button.LeftClickDown(new RaycastHit()); }

	[Fact]
	public void TheCranePullsTheChosenCrateAndPutsItBackForTheNext()
	{
		BuildCrane((1, "Crate"), (3, "Crate"));
		GameObject first = GameObject.Find("Crate1"), second = GameObject.Find("Crate3");
		Click(panel[1]);
		Seconds(1f);
		// Busy: the panel is locked and a second press does nothing.
		Assert.True(panel.Skip(1).All(b => b.disableInteraction));
		// This press comes while the crane is busy, and the later positions show it was ignored.
		Click(panel[3]);
		Seconds(8f);
		// Crate 1 ends at its hole's x, hanging from the Y carriage.
		Assert.Equal(new Vector3(-2f, 18f, 0f), first.transform.position);
		Assert.Equal(crane.craneY, first.transform.parent);
		Assert.True(crane.beam.activeSelf);
		Assert.Equal(5f, crane.beamer1.transform.localScale.x);
		Assert.False(panel[3].disableInteraction);

		// Pressing 3 first puts crate 1 back in its hole, unparented, with its lid set to
		// dontOpen. It then fetches crate 3 to (2, 18, 0).
		Click(panel[3]);
		Seconds(13f);
		Assert.Equal(new Vector3(-2f, 10f, -3.5f), first.transform.position);
		Assert.Null(first.transform.parent);
		Assert.True(first.GetComponentInChildren<SwingPull>().dontOpen);
		Assert.Equal(new Vector3(2f, 18f, 0f), second.transform.position);
		Assert.Equal(crane.craneY, second.transform.parent);
		Assert.False(panel[1].disableInteraction);
		AssertNoErrors();
	}

	[Fact]
	public void TheFirstFallingCrateStartsTheDropAndThePanelComesBackAfterIt()
	{
		BuildCrane((1, "FallingCrate"), (3, "Crate"));
		GameObject falling = GameObject.Find("FallingCrate1");
		Click(panel[1]);
		Seconds(5f);
		// Pulled toward the crane, it enters the crane's trigger.
		crane.SendMessage("OnTriggerEnter", falling.GetComponent<Collider>());
		Assert.Equal(1, fallingEvents);
		Assert.True(crane.animatron.enabled);
		Assert.True(falling.GetComponent<Animator>().enabled);
		Seconds(0.1f);
		// The TriggerParent is removed within a tenth of a second.
		Assert.Null(falling.GetComponent<TriggerParent>());

		// Links the crane's animator and the falling crate's animator so the drop can set Drop on
		// both.
		DropTrigger drop = Make<DropTrigger>("DropTrigger", d =>
		{
			d.crane = crane.animatron;
			d.box = falling.GetComponent<Animator>();
		});
		drop.SendMessage("OnTriggerEnter", falling.GetComponent<Collider>());
		Assert.True(crane.animatron.GetBool("Drop") && drop.box.GetBool("Drop"));
		Seconds(4f);
		// Four seconds later the crane expects Restart, the beam is off, and the panel is still
		// locked.
		Assert.True(crane.animatron.GetBool("Restart"));
		Assert.False(crane.beam.activeSelf);
		Assert.True(panel[3].disableInteraction);

		// The drop animation ends: control comes back, and the next crate is fetched as usual.
		crane.StopAnimator();
		Frames(1);
		Assert.False(crane.animatron.enabled);
		Assert.False(panel[3].disableInteraction);
		Click(panel[3]);
		// The panel must stay locked through every second of the fetch, not only at its end.
		for (int i = 0; i < 8; i++)
		{
			Seconds(1f);
			Assert.True(panel[3].disableInteraction);
		}
		// Thirteen seconds in all: returning nothing and fetching crate 3.
		Seconds(5f);
		Assert.Equal(new Vector3(2f, 18f, 0f), GameObject.Find("Crate3").transform.position);
		Assert.False(panel[3].disableInteraction);
		// Later falling crates are ignored.
		crane.SendMessage("OnTriggerEnter", falling.GetComponent<Collider>());
		Assert.Equal(1, fallingEvents);
		AssertNoErrors();
	}
}
