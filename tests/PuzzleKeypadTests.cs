/*
 * Drives a nine-node keypad puzzle through a rigged first-person player. Build assembles the scene
 * and fills the fields that the helpers read, so it must run first. Engage presses interact to
 * bring the player to the keypad. Click invokes a node's button and then sends OnTriggerEnter to
 * the chosen triggers, in the order physics would report them as the line grows. The tests check
 * unlocking, connector lengths, undo and reset on the examine input, leaving with Cancel, and the
 * emission light toggle.
 */
using Station;
using Station.Interaction;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class PuzzleKeypadTests : PuzzleTest
{
	Player player;
	Keypad keypad;
	ScalingLine[] segments, nodeTriggers;

	/// <summary>
	/// The player before a keypad on the wall: nine nodes 3 apart (keypad space) with their buttons, connectors and
	/// node triggers, two segment triggers (ids 3 and 5, between nodes 0-1 and 1-2), an InteractiveDoor it unlocks.
	/// </summary>
	void Build(bool swingDoor, params int[] combination)
	{
		player = Rigs.Player(Vector3.zero);
		Make<ControllerUIHandler>("ControllerUI");
		EngineHost.Build(() =>
		{
			GameObject pad = Obj("Keypad", new Vector3(0f, 0.8f, 1f));
			// At scale 0.1 the 10×10×1 collider covers 1×1×0.1 in world space.
			pad.transform.localScale = Vector3.one * 0.1f;
			pad.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 1f);
			keypad = pad.AddComponent<Keypad>();
			keypad.canvasRaycaster = pad.AddComponent<GraphicRaycaster>();
			// The tests pass 3 and 5, which are the flagger ids given to the two segments below.
			keypad.combination = combination;
			keypad.stretchSpeed = 1000f;
			keypad.moveSpeed = 1f;
			keypad.zoomSpeed = 2f;
			keypad.zoomed = 30f;
			keypad.mainCam = player.GetComponentInChildren<Camera>();
			keypad.targetStand = Obj("Stand", new Vector3(0.4f, 0f, 0.3f));
			// Each name must match a public Keypad field: GetField returns null otherwise, and
			// SetValue would then throw.
			foreach (string name in new[] { "targetLook", "unlockedGradient", "lockedGradient", "dotPanel", "escapeButtons", "completedPuzzle" })
				typeof(Keypad).GetField(name).SetValue(keypad, Obj(name, Vector3.zero, pad.transform));
			keypad.completedPuzzle.SetActive(false);
			keypad.ring = Obj("Ring", Vector3.zero, pad.transform);
			keypad.ring.AddComponent<Image>().enabled = false;
			keypad.door = Obj("Door", new Vector3(0f, 0f, 3f));
			keypad.door.tag = "InteractiveProp";
			if (swingDoor)
				keypad.door.AddComponent<SwingPull>().remoteOpenSpeed = 1f;
			else
				keypad.door.AddComponent<InteractiveDoor>();
			keypad.completedObjects = new[] { Obj("Done") };
			keypad.incompleteObjects = new[] { Obj("NotDone") };
			keypad.completedObjects[0].SetActive(false);
			keypad.buttons = new Button[9];
			keypad.connectors = new GameObject[9];
			nodeTriggers = new ScalingLine[9];
			for (int i = 0; i < 9; i++)
			{
				// A per-iteration copy, because a lambda capturing the for variable would see its
				// final value of 9 on every click.
				int index = i;
				// Column is i % 3 and row is i / 3, so node 0 sits at (-3, 3, 5), node 4 at (0, 0,
				// 5) and node 8 at (3, -3, 5).
				Vector3 local = new Vector3(3f * (i % 3) - 3f, 3f - 3f * (i / 3), 5f);
				keypad.buttons[i] = Obj("Node" + i, Vector3.zero, pad.transform).AddComponent<Button>();
				keypad.buttons[i].transform.localPosition = local;
				keypad.buttons[i].onClick.AddListener(() => keypad.Connect(index));
				// Connectors differ in thickness: each keeps its own.
				keypad.connectors[i] = Obj("Connector" + i, Vector3.zero, pad.transform);
				keypad.connectors[i].transform.localPosition = local;
				// A z of 7.3 is the rest length that the undo and Cancel checks expect to come
				// back; x and y grow with i, so each connector can be told apart.
				keypad.connectors[i].transform.localScale = new Vector3(1f + i, 1f + i, 7.3f);
				keypad.connectors[i].AddComponent<BoxCollider>().isTrigger = true;
				nodeTriggers[i] = keypad.buttons[i].gameObject.AddComponent<ScalingLine>();
				nodeTriggers[i].isButton = true;
				nodeTriggers[i].buttonNumber = i;
				nodeTriggers[i].key = keypad;
			}
			segments = new ScalingLine[2];
			for (int i = 0; i < 2; i++)
			{
				segments[i] = Obj("Segment" + i, Vector3.zero, pad.transform).AddComponent<ScalingLine>();
				// Gives the ids 3 and 5.
				segments[i].flagger = 3 + 2 * i;
				segments[i].key = keypad;
			}
		});
		Cue(keypad, "sc_CompleteKeypad", "audioSource");
		Frames(1);
	}

	/// <summary>Clicks the node; a line grows from the last node, crossing the given triggers as physics reports them.</summary>
	void Click(int node, params ScalingLine[] crossed)
	{
		keypad.buttons[node].onClick.Invoke();
		// The wait lets the line grow before the triggers hear of it. The collider sent is the
		// connector currently drawing.
		Frames(14);
		foreach (ScalingLine trigger in crossed)
			trigger.SendMessage("OnTriggerEnter", keypad.connectors[keypad.currentConnector].GetComponent<Collider>());
		Seconds(1f);
	}

	void Engage()
	{
		Press(MenuControl.interactInput);
		Seconds(2f);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheRightLinesUnlockTheDoorAndPutTheKeypadAway(bool swingDoor)
	{
		Build(swingDoor, 3, 5);
		Engage();
		FirstPersonController controller = player.GetComponent<FirstPersonController>();
		Assert.True(controller.disableFunction);
		Assert.True(keypad.canvasRaycaster.enabled);
		Assert.True(ControllerUIHandler.singleton.showMouse);
		Assert.False(keypad.GetComponent<BoxCollider>().enabled);
		// The player is moved onto targetStand's position.
		Assert.Equal(new Vector3(0.4f, 0f, 0.3f), player.transform.position);
		// Below 40 shows the camera has moved toward its zoomed value of 30.
		Assert.True(keypad.mainCam.fieldOfView < 40f);

		Click(0);
		Assert.True(keypad.ring.GetComponent<Image>().enabled);
		Click(1, segments[0]);
		// One node span is 400 on the connector's z; a two-node line reaches 800.
		Assert.Equal(400f, keypad.connectors[0].transform.localScale.z);
		// One of two segments: still locked.
		Assert.False(keypad.unlocked);
		Assert.True(keypad.gameObject.activeSelf);

		Click(2, segments[1]);
		Assert.True(Played("sc_CompleteKeypad"));
		Assert.False(keypad.gameObject.activeSelf);
		Assert.True(keypad.unlockedGradient.activeSelf);
		Assert.True(keypad.completedPuzzle.activeSelf);
		if (swingDoor)
		{
			// At remoteOpenSpeed 1 the door is expected to finish opening within this second. It
			// reaches pulled 10 and loses its InteractiveProp tag.
			Seconds(1f);
			Assert.Equal(10f, keypad.door.GetComponent<SwingPull>().pulled);
			Assert.Equal("Untagged", keypad.door.tag);
			Assert.True(keypad.completedObjects[0].activeSelf);
			Assert.False(keypad.incompleteObjects[0].activeSelf);
		}
		else
			Assert.False(keypad.door.GetComponent<InteractiveDoor>().Locked);
		Assert.False(controller.disableFunction);
		AssertNoErrors();
	}

	/// <summary>A last line two nodes long (800, over the middle node) checks the pattern once: one complete cue.</summary>
	[Fact]
	public void ALongLastLineUnlocksWithOneCue()
	{
		Build(false, 3, 5);
		Engage();
		Click(0);
		// Node 1's trigger comes first because the line passes over it before both segments.
		Click(2, nodeTriggers[1], segments[0], segments[1]);
		Assert.Equal(800f, keypad.connectors[0].transform.localScale.z);
		Assert.False(keypad.door.GetComponent<InteractiveDoor>().Locked);
		// Both segments are reported during one line, yet the complete clip must play exactly
		// once.
		Assert.Single(AudioSource.PlayedClips, c => c.name == "sc_CompleteKeypad");
		AssertNoErrors();
	}

	[Fact]
	public void ExamineUndoesTheLastLineHoldingItResetsAndCancelLeaves()
	{
		Build(false, 3, 5);
		Engage();
		Click(0);
		// From node 0 to node 2 the line passes over node 1, which joins the pattern.
		Click(2, nodeTriggers[1]);
		// Unused slots in clicks hold -1.
		Assert.Equal(new[] { 0, 1, 2, -1 }, keypad.clicks[..4]);
		Assert.Equal(800f, keypad.connectors[0].transform.localScale.z);

		// A tap undoes it: the line shrinks back, leaving node 1's trigger on the way.
		EngineHost.SetButton(MenuControl.examineInput, true);
		Frames(1);
		EngineHost.SetButton(MenuControl.examineInput, false);
		Frames(20);
		// The shrinking line leaving node 1 is sent by hand, as physics would report it.
		nodeTriggers[1].SendMessage("OnTriggerExit", keypad.connectors[0].GetComponent<Collider>());
		Seconds(1f);
		Assert.Equal(new[] { 0, -1, -1 }, keypad.clicks[..3]);
		Assert.Equal(7.3f, keypad.connectors[0].transform.localScale.z);
		Assert.False(keypad.nothingBlocking[0]);

		// Holding it over a second clears everything.
		Click(1, segments[0]);
		EngineHost.SetButton(MenuControl.examineInput, true);
		// Held for 1.5 s, past the one-second threshold that clears everything.
		Seconds(1.5f);
		EngineHost.SetButton(MenuControl.examineInput, false);
		Frames(1);
		Assert.Equal(0, keypad.clickNumber);
		Assert.Equal(7.3f, keypad.connectors[0].transform.localScale.z);
		Assert.False(keypad.ring.GetComponent<Image>().enabled);

		// Cancel leaves, every connector back at rest in its own thickness; still locked.
		Click(0);
		Click(1);
		Press("Cancel");
		Assert.False(player.GetComponent<FirstPersonController>().disableFunction);
		Assert.True(keypad.GetComponent<BoxCollider>().enabled);
		Assert.False(keypad.escapeButtons.activeSelf);
		for (int i = 0; i < 9; i++)
			Assert.Equal(new Vector3(1f + i, 1f + i, 7.3f), keypad.connectors[i].transform.localScale);
		Assert.True(keypad.door.GetComponent<InteractiveDoor>().Locked);

		// Leaving with lines drawn, visit after visit, leaves no count behind for a later visit's lines.
		for (int i = 0; i < 18; i++)
		{
			Engage();
			Click(0);
			Click(1);
			Press("Cancel");
		}
		Engage();
		Click(0);
		Click(2, nodeTriggers[1]);
		Assert.Equal(new[] { 0, 1, 2, -1 }, keypad.clicks[..4]);
		AssertNoErrors();
	}

	[Fact]
	public void EmissionChangerFlipsBetweenGoodAndBad()
	{
		// An intensity of 5 on one channel makes the two colors distinct emission values.
		Color good = new Color(0f, 5f, 0f, 1f), bad = new Color(5f, 0f, 0f, 1f);
		EmissionChanger changer = Make<EmissionChanger>("NodeLight", e =>
		{
			e.targetRenderer = Lit(e.gameObject);
			e.goodColor = good;
			e.badColor = bad;
			e.startGood = true;
		});
		Frames(1);
		Material material = changer.targetRenderer.material;
		Assert.Equal(good, material.GetColor("_EmissionColor"));
		changer.ChangeColor();
		Assert.Equal(bad, material.GetColor("_EmissionColor"));
		changer.ChangeColor();
		Assert.Equal(good, material.GetColor("_EmissionColor"));
		// SetBadColor followed by one ChangeColor lands on good, so SetBadColor leaves the changer
		// in its bad state.
		changer.SetBadColor();
		changer.ChangeColor();
		Assert.Equal(good, material.GetColor("_EmissionColor"));
		AssertNoErrors();
	}
}
