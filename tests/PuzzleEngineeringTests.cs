/*
 * Tests for the engineering room puzzle. Build wires a primer slot, an engine slot, a frequency
 * console, two canisters, an anti-gravity field with a crate, the room lights, doors and an AR
 * card, setting public fields directly and others through Rigs.Set or reflection. Enter and
 * TakeOut carry a canister, send the trigger message, let go and wait out the slide, and Tune sets
 * three symbols and then checks the frequency. The flow under test runs from priming a canister in
 * the primer, to placing each canister in the engine slot whose special index matches its priming,
 * to the three levers, DisableGravity and the timed power-up that follows. FloatingBody builds a
 * separate scene for the gravity field tests.
 */
using System.Linq;
using Station;
using Station.Audio;
using Station.Interaction;
using Station.Level.Lounge;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using Xunit;

public class PuzzleEngineeringTests : PuzzleTest
{
	/// <summary>
	/// Good is an HDR green with a channel value of 4. Emission colors are compared exactly against
	/// these two.
	/// </summary>
	static readonly Color Good = new Color(0f, 4f, 0f, 1f), Bad = Color.red;

	Player player;
	EngineeringPuzzle primer, engine;
	EngineeringCombination machine;
	Pickupable canister1, canister2, crate;
	GravityVolume volume;
	TurnOffLights roomLights;
	Light lamp;
	UniqueARCardFunction card;

	/// <summary>
	/// The engineering room: the primer slot with its frequency machine, the engine with two canister slots (special
	/// indices 2 and 4) and six holders, the anti-gravity field holding a crate, the room lights, the door, the card.
	/// Combinations 0-5 are {1,2,3} {4,5,6} {7,8,9} {0,1,2} {3,4,5} {6,7,8}. Primings given come from a saved game.
	/// </summary>
	void Build(params int[] savedPrimings)
	{
		player = Rigs.Player(Vector3.zero);
		EngineHost.Build(() =>
		{
			// The save master is created and assigned by hand, and Build later writes saved
			// primings into it.
			SaveGameMaster.Instance = new GameObject("SaveGameMaster").AddComponent<SaveGameMaster>();
			roomLights = Obj("RoomLights").AddComponent<TurnOffLights>();
			roomLights.isStaticSender = true;
			roomLights.lightAndEmissionContainers = new[] { Obj("Lamps") };
			lamp = Obj("Lamp", Vector3.zero, roomLights.lightAndEmissionContainers[0].transform).AddComponent<Light>();
			card = Card();
			volume = Obj("Field", new Vector3(0f, 0f, 8f)).AddComponent<GravityVolume>();
			volume.autoSwitch = true;
			volume.disableSound = true;
			primer = Slot("Primer", new Vector3(0f, 0f, 3f));
			engine = Slot("Engine", new Vector3(0f, 0f, 5f));
			machine = Obj("FrequencyConsole").AddComponent<EngineeringCombination>();
			canister1 = Item("Canister1", new Vector3(0f, 0f, 2f), "InteractiveProp");
			canister2 = Item("Canister2", new Vector3(0.5f, 0f, 2f), "InteractiveProp");
			crate = Item("Crate", new Vector3(0f, 0f, 8f));
			foreach (Pickupable canister in new[] { canister1, canister2 })
				Lit(canister.gameObject);
			primer.isPrimer = true;
			primer.frequencyMachine = Obj("FrequencyMachine").AddComponent<Animator>();
			// The frequency machine's first child is where a primed canister gets parented.
			Obj("Holder", Vector3.zero, primer.frequencyMachine.transform);
			primer.frequencyDevice = Obj("Device").AddComponent<MeshCollider>();
			primer.combinationMachine = machine;
			primer.startTrans1 = Obj("PrimerStart", new Vector3(0f, 0f, 3.5f)).transform;
			primer.endTrans1 = Obj("PrimerEnd", new Vector3(0f, 0f, 3f)).transform;

			engine.isEngine = true;
			// The special indices are the primings each slot needs: slot 1 takes priming 2 and
			// slot 2 takes priming 4.
			engine.specialCanisterIndex1 = 2;
			engine.specialCanisterIndex2 = 4;
			engine.canisterDouble1 = Obj("Double1", new Vector3(-1f, 0f, 5f));
			engine.canisterDouble2 = Obj("Double2", new Vector3(1f, 0f, 5f));
			engine.startTrans1 = Obj("Start1", new Vector3(-1.5f, 0f, 5f)).transform;
			engine.endTrans1 = Obj("End1", new Vector3(-1f, 0f, 5f)).transform;
			engine.startTrans2 = Obj("Start2", new Vector3(0.5f, 0f, 5f)).transform;
			engine.endTrans2 = Obj("End2", new Vector3(1f, 0f, 5f)).transform;
			// Six holders, each lit so that its emission color can be read.
			engine.canisterHolders = Enumerable.Range(0, 6).Select(i => Lit(Obj("CanisterHolder" + i))).ToArray();
			engine.engineSpinners = Obj("Spinners").AddComponent<Animator>();
			engine.slowDownRate = 1f;
			engine.floatPlayer = Obj("FloatPoint", new Vector3(0f, 2f, 0f)).AddComponent<AntiGravityPlayer>();
			engine.floatPlayer.player = player.GetComponent<FirstPersonController>();
			engine.floatPlayer.moveSpeed = 1f;
			engine.antiGravObjects = volume;
			engine.lockDoor = Obj("EngineeringDoor").AddComponent<InteractiveDoor>();
			engine.lockDoor.startLocked = false;
			engine.roomLights = roomLights;
			engine.lowPowerCard = card;
			engine.astronaut = Obj("Astronaut").AddComponent<AstronautShadow>();
			engine.astronaut.astronaut = Obj("Figure");
			engine.astronaut.astronaut.SetActive(false);
			engine.astronaut.door = Obj("AstronautDoor");
			engine.astronaut.door.AddComponent<Animator>();
			engine.astronaut.door.AddComponent<InteractiveDoor>();
			engine.astronaut.duration = 100f;
			Image[] switches = Enumerable.Range(0, 3).Select(i => Obj("Switch" + i).AddComponent<Image>()).ToArray();
			foreach (Image s in switches)
				s.gameObject.AddComponent<SwingPull>();
			engine.switch0 = switches[0];
			engine.switch1 = switches[1];
			engine.switch2 = switches[2];

			// Both slots share the canisters, slide speed, colors and three AR screens. The named
			// effect objects are set on public fields by reflection.
			foreach (EngineeringPuzzle slot in new[] { primer, engine })
			{
				slot.canister1 = canister1.gameObject;
				slot.canister2 = canister2.gameObject;
				slot.slideSpeed = 1f;
				slot.emissiveColorGood = Good;
				slot.emissiveColorBad = Bad;
				slot.activeScreens = Enumerable.Range(0, 3).Select(i => ArCard(slot.name + "Screen" + i)).ToArray();
				foreach (string name in new[] { "primerText", "faceSuck", "goodParticle", "emergencyLights", "goodRing", "badRing", "objectiveCompleted" })
					typeof(EngineeringPuzzle).GetField(name).SetValue(slot, Obj(slot.name + name));
				Rigs.Set(slot, "as_CanisterPlace", Obj(slot.name + "PlaceSound").AddComponent<AudioSource>().gameObject.AddComponent<AudioSourceInfluencer>());
			}
			// These two start hidden on the engine so that their later activation can be checked.
			engine.objectiveCompleted.SetActive(false);
			engine.goodRing.SetActive(false);

			machine.engine = engine;
			machine.alienSymbols1 = Symbols();
			machine.alienSymbols2 = Symbols();
			machine.alienSymbols3 = Symbols();
			// Set as combination1 to combination6. A match primes to the combination's index, e.g.
			// {7, 8, 9} is index 2 and primes to 2; a frequency matching none primes to 10.
			int[][] combinations = { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7, 8, 9 }, new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 } };
			for (int i = 0; i < 6; i++)
				typeof(EngineeringCombination).GetField("combination" + (i + 1)).SetValue(machine, combinations[i]);
			machine.emissiveColorGood = Good;
			machine.emissiveColorBad = Bad;
			machine.goodIndicators = new[] { Obj("GoodLight") };
			machine.badIndicators = new[] { Obj("BadLight") };
			machine.middleIndicators = new[] { Obj("MiddleLight") };
		});
		Cue(machine, "sc_frequencyCorrect", "as_frequencySet");
		Cue(machine, "sc_frequencyIncorrect");
		Cue(engine, "sc_enginePowerUpSuccess");
		Cue(engine, "sc_enginePowerUpStillBroken");
		Rigs.Set(engine, "as_enginePower", Obj("EngineSound").AddComponent<AudioSource>().gameObject.AddComponent<AudioSourceInfluencer>());
		// With primings given, the saved puzzle event is marked as already arrived and holds both
		// values before the next frame runs.
		if (savedPrimings.Length > 0)
		{
			SaveSinglePuzzleEvent saved = SaveGameMaster.Instance.SavedInfo.savedSinglePuzzleEvent;
			saved.hasAlreadyArrived = true;
			saved.canister1Priming = savedPrimings[0];
			saved.canister2Priming = savedPrimings[1];
		}
		Frames(1);
	}

	static EngineeringPuzzle Slot(string name, Vector3 position)
	{
		GameObject slot = Obj(name, position);
		// Each slot is a trigger on layer 2, Unity's Ignore Raycast layer.
		slot.layer = 2;
		slot.AddComponent<BoxCollider>().isTrigger = true;
		return slot.AddComponent<EngineeringPuzzle>();
	}

	static GameObject[] Symbols()
	{
		// Ten symbols per wheel, all hidden at first; the tests expect the chosen symbol to be
		// shown.
		return Enumerable.Range(0, 10).Select(i => { GameObject s = Obj("Symbol" + i); s.SetActive(false); return s; }).ToArray();
	}

	/// <summary>The AR card's objects that its SilasRoom update touches.</summary>
	static UniqueARCardFunction Card()
	{
		UniqueARCardFunction card = Obj("ArCards").AddComponent<UniqueARCardFunction>();
		card.silasRoomIcons = Enumerable.Range(0, 4).Select(i => Obj("SilasIcon" + i)).ToArray();
		card.silasDoor = Obj("SilasDoor").AddComponent<InteractiveDoor>();
		card.lockedSilasDoor = Obj("SilasLock").AddComponent<Image>();
		card.labDecomtaminationTrigger = Obj("Decontamination");
		card.silasTrigger = Obj("SilasCard").AddComponent<ArTrigger>();
		card.doorFlicker = Obj("SilasDoorLight");
		card.doorFlicker.AddComponent<Light>();
		Rigs.Set(card.doorFlicker.AddComponent<LightFlickerPulse>(), "isSilasDoorLight", true);
		return card;
	}

	void Enter(EngineeringPuzzle slot, Pickupable canister, Vector3 at)
	{
		// Waits 1.2 seconds, longer than a 0.5 unit slide takes at slideSpeed 1.
		Carry(canister, at);
		slot.SendMessage("OnTriggerEnter", canister.GetComponent<Collider>());
		LetGo();
		Seconds(1.2f);
	}

	void TakeOut(EngineeringPuzzle slot, Pickupable canister)
	{
		// Carried 2 units back along -z, then 2.5 seconds for the screens and console to reset.
		Carry(canister, canister.transform.position + new Vector3(0f, 0f, -2f));
		slot.SendMessage("OnTriggerExit", canister.GetComponent<Collider>());
		LetGo();
		Seconds(2.5f);
	}

	void Tune(params int[] symbols)
	{
		foreach (int symbol in symbols)
			machine.SetSymbol(symbol);
		// Each symbol is set in turn, then the frequency is checked once.
		machine.CheckFrequency();
	}

	static bool Open(ArTrigger screen) { return screen.GetComponent<Animator>().GetBool("Open"); }

	static Color Emission(Component c) { return c.GetComponent<Renderer>().material.GetColor("_EmissionColor"); }

	[Fact]
	public void TheRightFrequencyPrimesTheCanisterInThePrimer()
	{
		Build();
		Enter(primer, canister1, new Vector3(0f, 0f, 3.2f));
		Assert.Null(Pickupable.CarriedObject);
		Assert.Equal(new Vector3(0f, 0f, 3f), canister1.transform.position);
		Assert.Equal(primer.frequencyMachine.transform.GetChild(0), canister1.transform.parent);
		Assert.True(canister1.GetComponent<Rigidbody>().isKinematic);
		Assert.True(primer.activeScreens.All(Open));
		Assert.True(primer.faceSuck.activeSelf);
		// The console now tracks the canister in the primer.
		Assert.Equal(canister1.gameObject, machine.currentCanister);

		// A frequency that is none of the six: priming 10, red, the wrong cue.
		Tune(1, 1, 1);
		// The priming is stored on the engine, not on the primer.
		Assert.Equal(10, engine.canister1Priming);
		Assert.Equal(Bad, Emission(canister1));
		Assert.True(Played("sc_frequencyIncorrect"));
		Assert.True(machine.badIndicators[0].activeSelf);

		// Taken out and put back, the console clears; combination 2 primes it to 2.
		TakeOut(primer, canister1);
		// Taking the canister out closes the screens and hides the symbol that was set.
		Assert.False(primer.activeScreens[0].GetComponent<Animator>().GetBool("Open"));
		Assert.False(machine.alienSymbols1[1].activeSelf);
		Enter(primer, canister1, new Vector3(0f, 0f, 3.2f));
		Tune(7, 8, 9);
		Assert.True(machine.alienSymbols1[7].activeSelf && machine.alienSymbols2[8].activeSelf && machine.alienSymbols3[9].activeSelf);
		Assert.Equal(2, engine.canister1Priming);
		Assert.Equal(Good, Emission(canister1));
		Assert.True(Played("sc_frequencyCorrect"));
		Assert.True(machine.goodIndicators[0].activeSelf);
		// Canister 2 is never primed here, so it keeps -1.
		Assert.Equal(-1, engine.canister2Priming);
		AssertNoErrors();
	}

	[Fact]
	public void PrimedCanistersInTheEngineAndTheLeversBringThePowerBack()
	{
		// A saved game brings the primings with it.
		Build(2, 4);
		Assert.Equal(2, engine.canister1Priming);
		// The crate is put into the field so that the power-down can be seen to lift it.
		volume.SendMessage("OnTriggerEnter", crate.GetComponent<Collider>());

		// Canister 2 (priming 4) in slot 1 (index 2): the left screen tells it is wrong.
		Enter(engine, canister2, new Vector3(-1.2f, 0f, 5f));
		// Dropped at x -1.2, the canister ends at the slot 1 end point, x -1.
		Assert.Equal(new Vector3(-1f, 0f, 5f), canister2.transform.position);
		Assert.True(engine.isInSlot1);
		Assert.False(engine.slot1Correct);
		Assert.True(Open(engine.activeScreens[0]));
		TakeOut(engine, canister2);
		Assert.False(engine.isInSlot1);
		Assert.False(Open(engine.activeScreens[0]));

		// With each canister in its matching slot, both slots are correct, the third screen opens
		// and both canisters become Ignore.
		Enter(engine, canister1, new Vector3(-1.2f, 0f, 5f));
		Enter(engine, canister2, new Vector3(0.8f, 0f, 5f));
		Assert.Equal(new Vector3(1f, 0f, 5f), canister2.transform.position);
		Assert.True(engine.slot1Correct && engine.slot2Correct);
		Assert.True(Open(engine.activeScreens[2]));
		Assert.Equal("Ignore", canister1.tag);
		Assert.Equal("Ignore", canister2.tag);

		// The three levers: the lights go out, then the engine powers down and gravity goes.
		engine.ActivateSwitch1();
		engine.ActivateSwitch2();
		engine.ActivateSwitch3();
		Assert.False(lamp.enabled);
		Assert.True(engine.emergencyLights.activeSelf);
		// Distance before floating. With moveSpeed 1, two seconds are expected to bring the player
		// 2 units closer to the float point.
		float away = Vector3.Distance(player.transform.position, engine.floatPlayer.transform.position);
		engine.DisableGravity();
		Seconds(2f);
		FirstPersonController controller = player.GetComponent<FirstPersonController>();
		Assert.False(controller.canMoveCharacter);
		Assert.Equal(away - 2f, Vector3.Distance(player.transform.position, engine.floatPlayer.transform.position), 1);
		Assert.True(engine.lockDoor.Locked);
		Assert.True(crate.transform.position.y > 0.01f);
		Assert.False(crate.GetComponent<Rigidbody>().useGravity);
		// The holders stay dark while the power is down.
		Assert.Equal(Color.black, Emission(engine.canisterHolders[0]));

		// 3 s after, the holders light one by one, 1.75 s apart.
		Seconds(1.5f);
		Assert.Equal(Good, Emission(engine.canisterHolders[0]));
		Assert.Equal(Color.black, Emission(engine.canisterHolders[1]));
		// After 10.2 more seconds the puzzle is complete: the Silas door unlocks, the player can
		// move, the crate regains gravity and the emergency lights go off.
		Seconds(10.2f);
		Assert.True(engine.puzzleComplete);
		Assert.True(engine.objectiveCompleted.activeSelf);
		Assert.False(card.silasDoor.Locked);
		Assert.True(controller.canMoveCharacter);
		Assert.True(crate.GetComponent<Rigidbody>().useGravity);
		Assert.False(engine.emergencyLights.activeSelf);
		// Later stages follow 2, 2 and 1.5 seconds apart: the astronaut appears, then the good
		// ring and success cue, then the spinners at speed 1, the good particles, the lamp and the
		// unlocked engine door.
		Seconds(2f);
		Assert.True(engine.astronaut.astronaut.activeSelf);
		Seconds(2f);
		Assert.True(engine.goodRing.activeSelf);
		Assert.True(Played("sc_enginePowerUpSuccess"));
		Seconds(1.5f);
		Assert.Equal(1f, engine.engineSpinners.speed);
		Assert.True(engine.goodParticle.activeSelf);
		Assert.True(lamp.enabled);
		Assert.False(engine.lockDoor.Locked);
		AssertNoErrors();
	}

	/// <summary>The player by an anti-gravity field (autoSwitch, silent floaters) with a body inside, floating.</summary>
	GameObject FloatingBody(bool pickupable)
	{
		player = Rigs.Player(Vector3.zero);
		volume = Make<GravityVolume>("Field", v =>
		{
			v.autoSwitch = true;
			v.disableSound = true;
		});
		GameObject body = null;
		// Either a Pickupable crate or a plain body with a Rigidbody, BoxCollider and
		// PhysicalObject.
		if (pickupable)
			body = Item("Crate", new Vector3(0f, 0f, 1f)).gameObject;
		else
			EngineHost.Build(() =>
			{
				body = Obj("Barb", new Vector3(0f, 0f, 1f));
				body.AddComponent<Rigidbody>();
				body.AddComponent<BoxCollider>();
				body.AddComponent<PhysicalObject>();
			});
		Frames(1);
		volume.SendMessage("OnTriggerEnter", body.GetComponent<Collider>());
		// Gravity is switched off after the body enters. A second later it floats above y 0.01
		// with gravity and collision noise off.
		volume.RemoteGravityOff();
		Seconds(1f);
		Assert.True(body.transform.position.y > 0.01f);
		Assert.False(body.GetComponent<Rigidbody>().useGravity);
		Assert.False(body.GetComponent<PhysicalObject>().canMakeNoise);
		return body;
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(true, true)]
	[InlineData(false, false)]
	public void BodiesLeavingTheFieldGetTheirGravityAndSoundBack(bool pickupable, bool carried)
	{
		GameObject body = FloatingBody(pickupable);
		if (carried)
			Carry(body.GetComponent<Pickupable>());
		volume.SendMessage("OnTriggerExit", body.GetComponent<Collider>());
		Frames(2);
		// Once out of the field, the body has no AntiGravityObject, the volume lists nothing and
		// collision noise is back.
		Assert.Null(body.GetComponent<AntiGravityObject>());
		Assert.Empty(volume.objectsInVolume);
		Assert.True(body.GetComponent<PhysicalObject>().canMakeNoise);
		// In hand the hold keeps it up; let go, it falls.
		Assert.Equal(!carried, body.GetComponent<Rigidbody>().useGravity);
		LetGo();
		Assert.Null(Pickupable.CarriedObject);
		Assert.True(body.GetComponent<Rigidbody>().useGravity);
		AssertNoErrors();
	}

	[Fact]
	public void AFloatingBodyThatHitsSomethingStopsBobbing()
	{
		GameObject body = FloatingBody(true);
		GameObject wall = Obj("Wall", new Vector3(0f, 2f, 1f));
		// A contact with a wall above it holds the body at the same height for a second with
		// gravity still off. RemoteGravityOn restores gravity on the next frame.
		body.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(wall.AddComponent<BoxCollider>()));
		float height = body.transform.position.y;
		Seconds(1f);
		Assert.Equal(height, body.transform.position.y);
		Assert.False(body.GetComponent<Rigidbody>().useGravity);
		volume.RemoteGravityOn();
		Frames(1);
		Assert.True(body.GetComponent<Rigidbody>().useGravity);
		AssertNoErrors();
	}

	[Fact]
	public void ALooseObjectInASlotKeepsTheCanisterOutUntilItLeaves()
	{
		Build(2, 4);
		// A detector for the engine's left slot.
		DetectObject detector = Make<DetectObject>("Slot1Detector", d =>
		{
			d.puzzler = engine;
			d.isLeftSlot = true;
		});
		Pickupable wrench = Item("Wrench", new Vector3(-1f, 0f, 5f));
		detector.SendMessage("OnTriggerEnter", wrench.GetComponent<Collider>());
		Seconds(0.2f);
		// With the wrench inside, the left slot counts as taken and a canister dropped there is
		// refused.
		Assert.True(engine.slotControllerLeft);
		Enter(engine, canister1, new Vector3(-1.2f, 0f, 5f));
		Assert.False(engine.isInSlot1);

		Carry(wrench, new Vector3(-1f, 0f, 3f));
		detector.SendMessage("OnTriggerExit", wrench.GetComponent<Collider>());
		LetGo();
		Assert.False(engine.slotControllerLeft);
		Enter(engine, canister1, new Vector3(-1.2f, 0f, 5f));
		// Once the wrench has left, the same drop fills slot 1, and the saved priming 2 makes it
		// correct.
		Assert.True(engine.isInSlot1 && engine.slot1Correct);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ALoadedGameShowsTheEngineAsSaved(bool complete)
	{
		Build(2, 4);
		// Both canisters glow Good either way. The Ignore tags, the good ring, the third screen
		// and the unlocked Silas door follow puzzleComplete.
		engine.puzzleComplete = complete;
		engine.LoadEngineState();
		Assert.Equal(Good, Emission(canister1));
		Assert.Equal(Good, Emission(canister2));
		Assert.Equal(complete, canister1.CompareTag("Ignore"));
		Assert.Equal(complete, engine.switch2.CompareTag("Ignore"));
		Assert.Equal(complete, engine.goodRing.activeSelf);
		Assert.Equal(complete, Open(engine.activeScreens[2]));
		Assert.Equal(!complete, card.silasDoor.Locked);
		// Holder 2 glows Good only when the puzzle is complete, Bad otherwise.
		Assert.Equal(complete ? Good : Bad, Emission(engine.canisterHolders[2]));
		AssertNoErrors();
	}
}
