/*
 * Tests for pickup-and-place puzzle pieces: a tool rack that takes four tagged tools and lowers
 * its shield, a model base with pieces and arms that snap on, a socket that docks a plug, a magnet
 * that pulls, sticks and releases magnetic items and is drawn to pads, and a ferrous object that
 * lets the player through. Physics contacts are not simulated. Each test sends OnTriggerEnter,
 * OnTriggerExit and OnCollisionEnter by hand with the item's collider, usually between Carry and
 * LetGo, then advances time and checks where things end up. The magnet tests share the magnet
 * field, which BuildMagnet sets before Hit and Clanks use it.
 */
using System.Linq;
using Station;
using Station.Audio;
using Station.Interaction;
using Station.InteractiveSocket;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class PuzzleAssemblyTests : PuzzleTest
{
	/// <summary>Carries the item into the trigger (or, thrown, it lands there) and lets go.</summary>
	static void Bring(Pickupable item, Component trigger, bool carried = true)
	{
		// When carried, the trigger fires while the item is still in hand and the hold is released
		// after it. When thrown, nothing is held when the trigger fires.
		if (carried)
			Carry(item, trigger.transform.position);
		else
			item.transform.position = trigger.transform.position;
		trigger.SendMessage("OnTriggerEnter", item.GetComponent<Collider>());
		LetGo();
	}

	[Fact]
	public void AllFourToolsBackInTheRackLowerTheShield()
	{
		Rigs.Player(Vector3.zero);
		string[] tags = { "Rivet", "Saw", "Welding", "Laser" };
		ToolRack rack = null;
		Pickupable[] tools = null;
		EngineHost.Build(() =>
		{
			rack = Obj("ToolRack", new Vector3(0f, 0f, 5f)).AddComponent<ToolRack>();
			// Layer 2 is Unity's Ignore Raycast layer.
			rack.gameObject.layer = 2;
			rack.moveSpeed = 1f;
			rack.shield = Obj("Shield");
			// Ten icons. The test expects icons 1 and 7 to be on once all four tools are in, and
			// icon 9 once the shield is gone.
			rack.icons = Enumerable.Range(0, 10).Select(i => Obj("Icon" + i)).ToArray();
			tools = tags.Select((tag, i) => Item(tag, new Vector3(i - 2f, 0f, 1f), tag)).ToArray();
			for (int i = 0; i < 4; i++)
			{
				string slot = tags[i].ToLower();
				// The rack's per-tool fields are named from the lower-case tag plus Slot, Start or
				// Stop, e.g. rivetSlot, rivetStart and rivetStop, and are set by reflection. Each
				// Stop point lies 0.5 further along z than its Start.
				typeof(ToolRack).GetField(slot + "Slot").SetValue(rack, tools[i].gameObject);
				typeof(ToolRack).GetField(slot + "Start").SetValue(rack, Obj(slot + "Start", new Vector3(i - 2f, 0f, 5f)).transform);
				typeof(ToolRack).GetField(slot + "Stop").SetValue(rack, Obj(slot + "Stop", new Vector3(i - 2f, 0f, 5.5f)).transform);
			}
		});
		Frames(1);

		Pickupable wrench = Item("Wrench", new Vector3(0f, 0f, 1f));
		for (int i = 0; i < 4; i++)
		{
			// The last one is thrown in rather than carried, while the player holds something else.
			if (i == 3)
			{
				Carry(wrench);
				tools[i].transform.position = rack.transform.position;
				rack.SendMessage("OnTriggerEnter", tools[i].GetComponent<Collider>());
				// The thrown tool goes into the rack while the wrench stays in the player's hand.
				Assert.Equal(wrench, Pickupable.CarriedObject);
				LetGo();
			}
			else
				Bring(tools[i], rack);
			// Each placed tool is out of the hand, retagged Ignore and kinematic. With moveSpeed 1
			// it is expected at its Stop point 0.6 seconds later.
			Assert.Null(Pickupable.CarriedObject);
			Assert.Equal("Ignore", tools[i].tag);
			Assert.True(tools[i].GetComponent<Rigidbody>().isKinematic);
			Seconds(0.6f);
			Assert.Equal(new Vector3(i - 2f, 0f, 5.5f), tools[i].transform.position);
			// The shield keeps full x scale until the fourth tool is in.
			if (i < 3)
				Assert.Equal(1f, rack.shield.transform.localScale.x);
		}
		Assert.True(rack.haveRivet && rack.haveSaw && rack.haveWelding && rack.haveLaser);
		Assert.True(rack.icons[1].activeSelf && !rack.icons[0].activeSelf && rack.icons[7].activeSelf);
		// After 100 frames the shield's x scale is expected between 0.9 and 0.96. After 2000 more
		// frames the shield is hidden and the rack has disabled itself.
		Frames(100);
		Assert.InRange(rack.shield.transform.localScale.x, 0.9f, 0.96f);
		Frames(2000);
		Assert.False(rack.shield.activeSelf);
		Assert.True(rack.icons[9].activeSelf && !rack.icons[8].activeSelf);
		Assert.False(rack.enabled);
		AssertNoErrors();
	}

	[Fact]
	public void ModelPiecesSnapToTheBaseAndArmsToThePieces()
	{
		Rigs.Player(Vector3.zero);
		SnappingModel model = null;
		Pickupable body = null, second = null, arm = null, spare = null;
		int connects = 0, disconnects = 0;
		EngineHost.Build(() =>
		{
			model = Obj("ModelBase", new Vector3(0f, 0f, 4f)).AddComponent<SnappingModel>();
			model.gameObject.layer = 2;
			model.piecePositions = Enumerable.Range(0, 6).Select(i => Obj("Seat" + i, new Vector3(i, 1f, 4f)).transform).ToArray();
			UnityEvent connect = new UnityEvent(), disconnect = new UnityEvent();
			connect.AddListener(() => connects++);
			disconnect.AddListener(() => disconnects++);
			Rigs.Set(model, "playConnectSound", connect);
			Rigs.Set(model, "playDisconnectSound", disconnect);
			body = Item("Body", new Vector3(-1f, 0f, 1f));
			second = Item("Tail", new Vector3(1f, 0f, 1f));
			arm = Item("Arm", new Vector3(0f, 0f, 1f));
			spare = Item("SpareArm", new Vector3(2f, 0f, 1f));
			// Pieces are numbered 3, 5, 7 and 9 in build order. The tests expect piece n on seat n
			// - 1, e.g. the body (3) at x 2 and the tail (5) at x 4.
			int number = 3;
			foreach (Pickupable p in new[] { body, second, arm, spare })
			{
				SnappingModelPiece piece = p.gameObject.AddComponent<SnappingModelPiece>();
				piece.pieceNumber = number;
				// Each piece gets an attach point at its own origin, where an arm is placed.
				piece.attachPoint = Obj(p.name + "ArmPoint", Vector3.zero, p.transform).transform;
				number += 2;
			}
			arm.GetComponent<SnappingModelPiece>().pieceNumber = 7;
		});
		Frames(1);

		// Seated on the base, the body is frozen, loses gravity and makes no collision noise, and
		// the connect event has run once.
		Bring(body, model);
		Assert.Null(Pickupable.CarriedObject);
		Assert.True(model.isOccupied);
		Assert.True(body.GetComponent<SnappingModelPiece>().isAttachedToBase);
		Assert.Equal(new Vector3(2f, 1f, 4f), body.transform.position);
		Assert.False(body.GetComponent<Rigidbody>().useGravity);
		Assert.Equal(RigidbodyConstraints.FreezeAll, body.GetComponent<Rigidbody>().constraints);
		Assert.False(body.GetComponent<PhysicalObject>().canMakeNoise);
		Assert.Equal(1, connects);

		// One piece at a time: a second one stays where it falls.
		Bring(second, model);
		Assert.False(second.GetComponent<SnappingModelPiece>().isAttachedToBase);
		// (4, 1, 4) is the second piece's seat, so not being there shows that it was turned away.
		Assert.NotEqual(new Vector3(4f, 1f, 4f), second.transform.position);

		// Taken off the base, the piece frees the seat (it may snap again a second later); the next one, thrown in
		// while the player holds the first, takes it and the first stays in hand.
		Carry(body, new Vector3(0f, 0f, 2f));
		model.SendMessage("OnTriggerExit", body.GetComponent<Collider>());
		LetGo();
		Assert.False(model.isOccupied);
		Assert.True(body.GetComponent<PhysicalObject>().canMakeNoise);
		Assert.Equal(1, disconnects);
		Seconds(1.1f);
		Assert.False(body.GetComponent<SnappingModelPiece>().isAttachedToBase);
		Carry(body);
		second.transform.position = model.transform.position;
		model.SendMessage("OnTriggerEnter", second.GetComponent<Collider>());
		// The thrown-in second piece takes the free seat while the body stays in the player's
		// hand.
		Assert.Equal(body, Pickupable.CarriedObject);
		LetGo();
		Assert.Equal(new Vector3(4f, 1f, 4f), second.transform.position);

		SnappingModelPiece seat = second.GetComponent<SnappingModelPiece>();
		// The arm is brought to the second piece's own trigger. It is parented there at the attach
		// point and made kinematic, both pieces are marked as joined, the seated piece is retagged
		// Ignore, and the connect event runs a second time.
		Bring(arm, seat);
		Assert.Equal(second.transform, arm.transform.parent);
		Assert.Equal(seat.attachPoint.position, arm.transform.position);
		Assert.True(arm.GetComponent<Rigidbody>().isKinematic);
		Assert.True(arm.GetComponent<SnappingModelPiece>().isArmAndAttached);
		Assert.True(seat.armAttached);
		Assert.Equal("Ignore", second.tag);
		Assert.Equal(2, connects);

		// Thrown onto the loose first piece with nothing in hand, an arm snaps on there without being taken up.
		Bring(spare, body.GetComponent<SnappingModelPiece>(), false);
		Assert.Equal(body.transform, spare.transform.parent);
		// The arm snapped onto the loose body has discrete collision detection.
		Assert.Equal(CollisionDetectionMode.Discrete, spare.GetComponent<Rigidbody>().collisionDetectionMode);
		AssertNoErrors();
	}

	[Fact]
	public void APlugDocksInAnEmptySocketAndComesFreeWhenPickedUp()
	{
		Rigs.Player(Vector3.zero);
		Socket socket = Make<Socket>("Socket", s =>
		{
			s.gameObject.layer = 2;
			s.transform.position = new Vector3(0f, 0.5f, 4f);
			s.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			s.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
		// The socket gets named cues for docking and undocking, which Played checks later.
		Cue(socket, "pluggedin", "audioSource");
		Cue(socket, "unplugged");
		Pickupable plug = Item("Plug", new Vector3(0f, 0f, 1f)), spare = Item("SparePlug", new Vector3(1f, 0f, 1f));
		EngineHost.Build(() =>
		{
			plug.gameObject.AddComponent<Plug>();
			spare.gameObject.AddComponent<Plug>();
		});
		Frames(1);

		// Brought near the socket, the plug leaves the hand, becomes kinematic and has its
		// PhysicalObject disabled at once. It is expected to reach the socket's position and 90
		// degree yaw after more than 0.1 seconds and by 0.3.
		Carry(plug, new Vector3(0f, 0.4f, 3.8f));
		socket.SendMessage("OnTriggerEnter", plug.GetComponent<Collider>());
		Assert.Null(Pickupable.CarriedObject);
		Assert.True(plug.GetComponent<Rigidbody>().isKinematic);
		Assert.False(plug.GetComponent<PhysicalObject>().enabled);
		Assert.True(Played("pluggedin"));
		Seconds(0.1f);
		Assert.NotEqual(socket.transform.position, plug.transform.position);
		Seconds(0.2f);
		Assert.Equal(socket.transform.position, plug.transform.position);
		Assert.Equal(socket.transform.rotation, plug.transform.rotation);

		// The socket is taken: a second plug, or another trigger, is left alone.
		LetGo();
		Bring(spare, socket);
		Assert.False(spare.GetComponent<Rigidbody>().isKinematic);

		// Picking the plug up sounds the unplug cue and restores its physics. Only then does the
		// spare plug dock.
		Carry(plug, new Vector3(-1f, 0f, 2f));
		Assert.True(Played("unplugged"));
		Assert.False(plug.GetComponent<Rigidbody>().isKinematic);
		Assert.True(plug.GetComponent<PhysicalObject>().enabled);
		LetGo();
		Bring(spare, socket);
		Assert.True(spare.GetComponent<Rigidbody>().isKinematic);
		AssertNoErrors();
	}

	/// <summary>
	/// Set by BuildMagnet and used by Hit and the magnet tests.
	/// </summary>
	Magnet magnet;

	/// <summary>
	/// The player before a magnet (field radius 2) whose focal points are 0 (near side, -z) and 1 (far side), with the given
	/// magnetic items (magValue each) around it, already in its field.
	/// </summary>
	Pickupable[] BuildMagnet(params (Vector3 at, int magValue)[] items)
	{
		// The player stands 4 units in front of the magnet, which is at z 2.
		Rigs.Player(new Vector3(0f, -0.8f, -2f));
		Make<AudioController>("Audio", a =>
		{
			SurfaceCollisionSystem surfaces = new SurfaceCollisionSystem();
			// The audio controller gets a surface collision system whose volume curve is linear
			// from 0 to 2.
			Rigs.Set(surfaces, "globalObjectCollisionVolume", AnimationCurve.Linear(0f, 0f, 2f, 2f));
			Rigs.Set(a, "surfaceCollisionSystem", surfaces);
		});
		Pickupable[] found = null;
		EngineHost.Build(() =>
		{
			GameObject go = Obj("Magnet", new Vector3(0f, 0f, 2f));
			go.AddComponent<Rigidbody>();
			go.AddComponent<BoxCollider>().size = Vector3.one * 0.4f;
			go.AddComponent<AudioSource>();
			go.AddComponent<PhysicalObject>();
			SphereCollider field = go.AddComponent<SphereCollider>();
			field.isTrigger = true;
			field.radius = 2f;
			magnet = go.AddComponent<Magnet>();
			magnet.magneticPoint = field;
			// Each item's magValue is the index of the focal point the tests expect it to end on.
			magnet.focalObject = new[] { Obj("Near", new Vector3(0f, 0f, 1.5f), go.transform), Obj("Far", new Vector3(0f, 0f, 2.5f), go.transform) };
			found = items.Select((item, i) => Item("Bolt" + i, item.at)).ToArray();
			for (int i = 0; i < found.Length; i++)
			{
				found[i].isMagnetic = true;
				found[i].magValue = items[i].magValue;
			}
		});
		Cue(magnet, "sc_MagnetEnter", "as_MagnetSounds");
		Frames(1);
		// After one frame, every item is announced to the field by message, so each one starts
		// inside it.
		foreach (Pickupable item in found)
			magnet.SendMessage("OnTriggerEnter", item.GetComponent<Collider>());
		return found;
	}

	/// <summary>
	/// Fakes a contact between the magnet and the item at the item's current position.
	/// </summary>
	void Hit(Pickupable item) { magnet.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(item.GetComponent<Collider>(), item.transform.position)); }

	/// <summary>
	/// Counts audio sources in the scene that are now playing a clip named sc_MagnetEnter.
	/// </summary>
	int Clanks() { return Object.FindObjectsOfType<AudioSource>().Count(a => a.isPlaying && a.clip != null && a.clip.name == "sc_MagnetEnter"); }

	[Fact]
	public void MagneticItemsArePulledToTheirPointsAndStickWithRateLimitedClanks()
	{
		// Bolts 0 and 2 belong to focal point 0 and bolt 1 to point 1. The cup added next is not
		// magnetic.
		Pickupable[] bolts = BuildMagnet((new Vector3(0f, 0f, 0.8f), 0), (new Vector3(0f, 0f, 3.2f), 1), (new Vector3(1f, 0f, 1.5f), 0));
		Pickupable plain = Item("Cup", new Vector3(-1f, 0f, 2f));
		magnet.SendMessage("OnTriggerEnter", plain.GetComponent<Collider>());
		// A magnetic bolt in the field is muted. The cup keeps mass 1 and, a frame later, still
		// has no velocity.
		Assert.True(bolts[0].GetComponent<PhysicalObject>().mute);
		Assert.Equal(1f, plain.GetComponent<Rigidbody>().mass);
		Frames(1);
		// One frame on, bolt 0 (z 0.8) moves toward +z and bolt 1 (z 3.2) toward -z, both toward
		// the magnet at z 2.
		Assert.True(bolts[0].GetComponent<Rigidbody>().velocity.z > 0f);
		Assert.True(bolts[1].GetComponent<Rigidbody>().velocity.z < 0f);
		Assert.Equal(Vector3.zero, plain.GetComponent<Rigidbody>().velocity);
		Seconds(0.2f);

		// Two hit it in the same frame: both stick, one clank; the third, later, clanks again.
		Hit(bolts[0]);
		Hit(bolts[1]);
		Assert.Equal(1, Clanks());
		// A stuck bolt is parented to the magnet with gravity off, and a frame later sits on its
		// focal point.
		Assert.Equal(magnet.transform, bolts[0].transform.parent);
		Assert.False(bolts[0].GetComponent<Rigidbody>().useGravity);
		Frames(1);
		Assert.Equal(magnet.focalObject[0].transform.position, bolts[0].transform.position);
		Assert.Equal(magnet.focalObject[1].transform.position, bolts[1].transform.position);
		Seconds(0.2f);
		// 0.2 seconds after the first clank, the third hit is allowed another.
		Hit(bolts[2]);
		Assert.Equal(2, Clanks());

		// Out of the field, a bolt is itself again.
		magnet.SendMessage("OnTriggerExit", bolts[1].GetComponent<Collider>());
		Assert.Null(bolts[1].transform.parent);
		Assert.Equal(1f, bolts[1].GetComponent<Rigidbody>().mass);
		Assert.True(bolts[1].GetComponent<Rigidbody>().useGravity);
		Assert.False(bolts[1].GetComponent<PhysicalObject>().mute);
		Assert.DoesNotContain(bolts[1], magnet.MagnetizedObjects);
		AssertNoErrors();
	}

	[Fact]
	public void TheMagnetIsDrawnToTheNearestMagPad()
	{
		BuildMagnet();
		GameObject near = null, far = null;
		EngineHost.Build(() =>
		{
			near = Obj("NearPad", new Vector3(0f, 0f, 3.5f));
			far = Obj("FarPad", new Vector3(0f, 0f, 0f));
			foreach (GameObject pad in new[] { near, far })
			{
				pad.tag = "MagPad";
				pad.AddComponent<Rigidbody>().isKinematic = true;
				pad.AddComponent<BoxCollider>();
			}
		});
		magnet.SendMessage("OnTriggerEnter", far.GetComponent<Collider>());
		magnet.SendMessage("OnTriggerEnter", near.GetComponent<Collider>());
		// Pads are listed in the order they entered, so the far pad comes first.
		Assert.Equal(new[] { far, near }, magnet.KinematicMagnetizedObjects.Take(2));
		Frames(1);
		// The near pad at z 3.5 is 1.5 from the magnet and the far pad at z 0 is 2 away, so the
		// magnet moves toward +z. With the near pad gone and the velocity zeroed, the next frame
		// alone sends it toward -z.
		Assert.True(magnet.GetComponent<Rigidbody>().velocity.z > 0f);
		magnet.SendMessage("OnTriggerExit", near.GetComponent<Collider>());
		magnet.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Frames(1);
		Assert.True(magnet.GetComponent<Rigidbody>().velocity.z < 0f);
		AssertNoErrors();
	}

	[Fact]
	public void ABoltTakenOffTheMagnetSnapsBackOnlyWithinTheDistanceItStuckAt()
	{
		Pickupable[] bolts = BuildMagnet((new Vector3(0f, 0f, 1.4f), 0), (new Vector3(0f, 0f, 2.6f), 1));
		Frames(1);
		// The near bolt touches 0.1 from its point; the last one the magnet worked on was the far one.
		Hit(bolts[0]);
		Frames(1);
		// Carried to z 0.8, the bolt is no longer parented to the magnet.
		Carry(bolts[0], new Vector3(0f, 0f, 0.8f));
		Frames(1);
		Assert.Null(bolts[0].transform.parent);
		// Let go 0.7 from its point, it is pulled, not slapped on.
		LetGo();
		Frames(1);
		// Let go farther than the distance it stuck at, the bolt stays at 0.8 for this frame and
		// gets velocity toward the magnet instead of being put back on its point.
		Assert.Equal(new Vector3(0f, 0f, 0.8f), bolts[0].transform.position);
		Assert.True(bolts[0].GetComponent<Rigidbody>().velocity.z > 0f);
		AssertNoErrors();
	}

	[Fact]
	public void FerrousObjectsLetThePlayerThrough()
	{
		// The plate gets one contact from a crate and one from the player's CharacterController.
		// Only the player pair is expected to have its collision ignored.
		Player player = Rigs.Player(Vector3.zero);
		Collider plate = Obj("Plate").AddComponent<BoxCollider>();
		plate.gameObject.AddComponent<FerrousObject>();
		Collider crate = Obj("Crate").AddComponent<BoxCollider>();
		plate.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(crate));
		plate.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(player.GetComponent<CharacterController>()));
		Assert.True(EngineHost.CollisionIgnored(player.GetComponent<CharacterController>(), plate));
		Assert.False(EngineHost.CollisionIgnored(crate, plate));
		AssertNoErrors();
	}
}
