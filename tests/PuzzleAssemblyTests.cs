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
			rack.gameObject.layer = 2;
			rack.moveSpeed = 1f;
			rack.shield = Obj("Shield", Vector3.zero);
			rack.icons = Enumerable.Range(0, 10).Select(i => Obj("Icon" + i, Vector3.zero)).ToArray();
			tools = tags.Select((tag, i) => Item(tag, new Vector3(i - 2f, 0f, 1f), tag)).ToArray();
			for (int i = 0; i < 4; i++)
			{
				string slot = tags[i].ToLower();
				typeof(ToolRack).GetField(slot + "Slot").SetValue(rack, tools[i].gameObject);
				typeof(ToolRack).GetField(slot + "Start").SetValue(rack, Obj(slot + "Start", new Vector3(i - 2f, 0f, 5f)).transform);
				typeof(ToolRack).GetField(slot + "Stop").SetValue(rack, Obj(slot + "Stop", new Vector3(i - 2f, 0f, 5.5f)).transform);
			}
		});
		Frames(1);

		for (int i = 0; i < 4; i++)
		{
			// The last one is thrown in rather than carried.
			Bring(tools[i], rack, i < 3);
			Assert.Null(Pickupable.CarriedObject);
			Assert.Equal("Ignore", tools[i].tag);
			Assert.True(tools[i].GetComponent<Rigidbody>().isKinematic);
			Seconds(0.6f);
			Assert.Equal(new Vector3(i - 2f, 0f, 5.5f), tools[i].transform.position);
			if (i < 3)
				Assert.Equal(1f, rack.shield.transform.localScale.x);
		}
		Assert.True(rack.haveRivet && rack.haveSaw && rack.haveWelding && rack.haveLaser);
		Assert.True(rack.icons[1].activeSelf && !rack.icons[0].activeSelf && rack.icons[7].activeSelf);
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
		Pickupable body = null, second = null, arm = null;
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
			int number = 3;
			foreach (Pickupable p in new[] { body, second, arm })
			{
				SnappingModelPiece piece = p.gameObject.AddComponent<SnappingModelPiece>();
				piece.pieceNumber = number;
				piece.attachPoint = Obj(p.name + "ArmPoint", Vector3.zero, p.transform).transform;
				number += 2;
			}
			arm.GetComponent<SnappingModelPiece>().pieceNumber = 7;
		});
		Frames(1);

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
		Assert.NotEqual(new Vector3(4f, 1f, 4f), second.transform.position);

		// Taken off the base, the piece frees the seat (it may snap again a second later); the next one takes it.
		Carry(body, new Vector3(0f, 0f, 2f));
		model.SendMessage("OnTriggerExit", body.GetComponent<Collider>());
		LetGo();
		Assert.False(model.isOccupied);
		Assert.True(body.GetComponent<PhysicalObject>().canMakeNoise);
		Assert.Equal(1, disconnects);
		Seconds(1.1f);
		Assert.False(body.GetComponent<SnappingModelPiece>().isAttachedToBase);
		Bring(second, model);
		Assert.Equal(new Vector3(4f, 1f, 4f), second.transform.position);

		SnappingModelPiece seat = second.GetComponent<SnappingModelPiece>();
		Bring(arm, seat);
		Assert.Equal(second.transform, arm.transform.parent);
		Assert.Equal(seat.attachPoint.position, arm.transform.position);
		Assert.True(arm.GetComponent<Rigidbody>().isKinematic);
		Assert.True(arm.GetComponent<SnappingModelPiece>().isArmAndAttached);
		Assert.True(seat.armAttached);
		Assert.Equal("Ignore", second.tag);
		Assert.Equal(2, connects);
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
		Cue(socket, "pluggedin", "audioSource");
		Cue(socket, "unplugged");
		Pickupable plug = Item("Plug", new Vector3(0f, 0f, 1f)), spare = Item("SparePlug", new Vector3(1f, 0f, 1f));
		EngineHost.Build(() =>
		{
			plug.gameObject.AddComponent<Plug>();
			spare.gameObject.AddComponent<Plug>();
		});
		Frames(1);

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

		Carry(plug, new Vector3(-1f, 0f, 2f));
		Assert.True(Played("unplugged"));
		Assert.False(plug.GetComponent<Rigidbody>().isKinematic);
		Assert.True(plug.GetComponent<PhysicalObject>().enabled);
		LetGo();
		Bring(spare, socket);
		Assert.True(spare.GetComponent<Rigidbody>().isKinematic);
		AssertNoErrors();
	}
}
