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
			// English reads no text from these: replace with the shipped data files.
			LocalizedTextBox texts = Obj("LocalizedText", Vector3.zero).AddComponent<LocalizedTextBox>();
			foreach (string asset in new[] { "mainLevelAsset", "titleLevelAsset", "notesAsset", "subtitlesAsset", "objectivesAsset", "settingsAsset" })
				typeof(LocalizedTextBox).GetField(asset).SetValue(texts, new TextAsset("<TextBoxes/>"));
			texts.languageIndex = 1;
			objectives = Obj("Objectives", Vector3.zero).AddComponent<ObjectiveList>();
			foreach (string panel in new[] { "CurrentObjectivesPanel", "currentButtonDown", "currentButtonUp", "CompletedObjectivesPanel", "completedButtonDown", "completedButtonUp" })
				typeof(ObjectiveList).GetField(panel).SetValue(objectives, Obj(panel, Vector3.zero));
			objectives.isObjectiveActive = new bool[1];
			objectives.isObjectiveCompleted = new bool[1];
			objectives.completedObjectiveText = new string[1];
			objectives.completedObjectives = new[] { Obj("Completed", Vector3.zero).AddComponent<Text>() };
			objectives.newObjectiveAnimation = objectives.gameObject.AddComponent<Animator>();

			GameObject bay = Obj("RobotBay", Vector3.zero);
			robot = Obj("Robot", new Vector3(0f, 0f, 2f), bay.transform).AddComponent<MaintenanceRobot>();
			robot.gameObject.layer = 2;
			robot.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			robot.robot = robot.gameObject.AddComponent<Animator>();
			robot.magSlot = Obj("MagSlot", Vector3.zero, robot.transform);
			robot.glowSlot = Obj("GlowSlot", Vector3.zero, robot.transform);
			Lit(robot.magSlot).enabled = false;
			Lit(robot.glowSlot).enabled = false;
			robot.thingsToGlow = Enumerable.Range(0, 3).Select(i => Lit(Obj("Glow" + i, Vector3.zero, robot.transform))).ToArray();
			robot.glowColor = Color.white;
			robot.particlesActivate = Obj("Particles", Vector3.zero, robot.transform);
			robot.particlesActivate.SetActive(false);
			robot.head = Obj("Head", new Vector3(0f, 1f, 2f), robot.transform).transform;
			robot.headReference = Obj("HeadReference", new Vector3(0f, 1f, 2f), robot.transform).transform;
			robot.playerHead = Obj("PlayerHead", new Vector3(3f, 1f, 2f)).transform;
			robot.liftOff = Obj("LiftOff", new Vector3(0f, 5f, 2f)).transform;
			robot.lookSpeed = 5f;
			robot.lifeSupportDelay = 2f;
			robot.lifeSupportObjective = Obj("LifeSupportObjective", Vector3.zero).AddComponent<ItemPickup>();
			robot.lifeSupportObjective.isNested = true;
			robot.lifeSupportObjective.isLifeSupport = true;
			robot.lifeSupportObjective.objectives = objectives;
			robot.incorrectPart = Obj("IncorrectPartCard", Vector3.zero).AddComponent<ArTrigger>();
			robot.incorrectPart.animatedObject = robot.incorrectPart.gameObject;
			robot.incorrectPart.gameObject.AddComponent<Animator>();
			robot.card = Obj("ArCards", Vector3.zero).AddComponent<UniqueARCardFunction>();
			robot.card.robotIcons = Enumerable.Range(0, 12).Select(i => Obj("RobotIcon" + i, Vector3.zero)).ToArray();
			robot.card.bridgeIcons = Enumerable.Range(0, 6).Select(i => Obj("BridgeIcon" + i, Vector3.zero)).ToArray();
			foreach (string name in new[] { "robotObjective", "goodEspialPiece", "badEspialPiece" })
				typeof(UniqueARCardFunction).GetField(name).SetValue(robot.card, Obj(name, Vector3.zero));
			robot.card.robotTrigger = Obj("RobotCard", Vector3.zero).AddComponent<ArTrigger>();
			robot.card.bridgeTrigger = Obj("BridgeCard", Vector3.zero).AddComponent<ArTrigger>();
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

		Insert(wrong, true);
		Assert.True(robot.incorrectPart.GetComponent<Animator>().GetBool("Open"));
		robot.SendMessage("OnTriggerExit", wrong.GetComponent<Collider>());
		Assert.False(robot.incorrectPart.GetComponent<Animator>().GetBool("Open"));
		LetGo();

		Insert(magnet, true);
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
		Assert.Null(robot.transform.parent);
		Assert.True(robot.card.lifeSupport);
		Assert.True(robot.card.bridgeIcons[2].activeSelf);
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
		robot.magOnce = false;
		robot.glowOnce = false;
		robot.UpdatePieces();
		Assert.True(robot.magSlot.GetComponent<MeshRenderer>().enabled && robot.glowSlot.GetComponent<MeshRenderer>().enabled);
		Assert.False(robot.robot.gameObject.activeSelf);
		Assert.True(robot.card.lifeSupport);
		Assert.True(robot.card.robotIcons[0].activeSelf);
		AssertNoErrors();
	}
}
