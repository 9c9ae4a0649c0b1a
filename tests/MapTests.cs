/*
 * Tests for the station map. Each test builds a MapLoad whose pieces and lock icons all start
 * hidden, then sends OnTriggerEnter with the player's collider to MapPieceTrigger objects and
 * checks which pieces became active. Pieces lists the map's GameObject fields by reflection, so a
 * check covers every piece without naming each one. The first test also lays out a MiniMap, a
 * MapBlip and an InteractiveDoor. It checks that the door's lock state reaches a lock icon and
 * that the blip's position, scale and arrow follow the walker's transform.
 */
using System.Linq;
using System.Reflection;
using Station;
using Station.Interaction;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : SceneTest
{
	/// <summary>The map with every piece and lock icon hidden, as the level starts.</summary>
	static MapLoad Map()
	{
		return Make<MapLoad>("Map", map =>
		{
			MenuRig.Fill(map);
			// Two lock icons. Index 1 matches the door with doorMapIndex 1 in the first test, and
			// index 0 has no door, so it should stay hidden.
			map.lockedDoors = new[] { new GameObject("Lock0"), new GameObject("Lock1") };
			// The icons are hidden along with the pieces so that any icon found active later was
			// switched on by the map, not left on from setup.
			foreach (GameObject piece in Pieces(map).Concat(map.lockedDoors))
				piece.SetActive(false);
		});
	}

	static GameObject[] Pieces(MapLoad map)
	{
		// Only fields typed exactly GameObject match, so the lockedDoors array is left out. Floor
		// maps, player icons and deck texts are included and checked with the room pieces.
		return typeof(MapLoad).GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(GameObject))
			.Select(f => (GameObject)f.GetValue(map)).ToArray();
	}

	static void Enter(Player player, string roomName, MapLoad map, bool firstFloor = false, bool secondFloor = false)
	{
		// A fresh trigger with its own trigger BoxCollider is made per call, so room name and
		// floor flags never carry over between entries.
		MapPieceTrigger trigger = Make<MapPieceTrigger>("Trigger " + roomName, t =>
		{
			t.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			t.roomName = roomName;
			t.playerMap = map;
			t.isFirstFloor = firstFloor;
			t.isSecondFloor = secondFloor;
		});
		// SendMessage calls the handler by name at once, so no physics step is needed for the
		// entry to take effect.
		trigger.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
	}

	[Fact]
	public void RoomsAndDecksShowAsThePlayerGoesAndTheBlipFollows()
	{
		Player player = Rigs.Player(Vector3.zero);
		MapLoad map = Map();
		// The walker is at (13, 0, 9), facing 90° of yaw, against a map centre at (10, 0, 5). That
		// is an offset of (3, 0, 4) for the blip to show.
		Transform centre = new GameObject("MapCentre").transform, walker = new GameObject("Walker").transform;
		walker.position = new Vector3(13f, 0f, 9f);
		walker.rotation = Quaternion.Euler(0f, 90f, 0f);
		centre.position = new Vector3(10f, 0f, 5f);
		MiniMap mini = Make<MiniMap>("MiniMap", m => { m.Target = centre; m.ZoomLevel = 2f; });
		MapBlip blip = Make<MapBlip>("Blip", b =>
		{
			b.gameObject.AddComponent<RectTransform>();
			b.Target = walker;
			b.directionArrow = new GameObject("Arrow").AddComponent<Image>();
		}, mini.transform);
		InteractiveDoor door = Make<InteractiveDoor>("Door", d =>
		{
			d.doorMapIndex = 1;
			Rigs.Set(d, "lockedMat", new Material(Shader.Find("Standard")));
			Rigs.Set(d, "unlockedMat", new Material(Shader.Find("Standard")));
		});
		// One frame lets Start and Update run. The locked door should then have switched on its
		// lock icon and MapLoad.Instance should be set.
		Frames(1);
		Assert.Same(map, MapLoad.Instance);
		Assert.True(map.lockedDoors[1].activeSelf);
		Assert.False(map.lockedDoors[0].activeSelf);

		// A crate in the trigger does nothing; the player shows the lounge with its outline and door.
		MapPieceTrigger lounge = Make<MapPieceTrigger>("Lounge", t => { t.roomName = "Lounge"; t.playerMap = map; });
		// A collider with no Player on it must leave every piece hidden.
		lounge.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		Assert.DoesNotContain(Pieces(map), p => p.activeSelf);
		lounge.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		// Both sides are sorted by name because reflection gives no fixed field order.
		Assert.Equal(new[] { map.Lounge, map.BlankLounge, map.Door1 }.OrderBy(p => p.name), Pieces(map).Where(p => p.activeSelf).OrderBy(p => p.name));

		// An empty room name with only a floor flag checks the deck switch on its own. Entering
		// floor one afterwards must undo every floor-two piece and clear onFloor2.
		Enter(player, "", map, secondFloor: true);
		Assert.True(map.floor2Map.activeSelf && map.floor2PlayerIcon.activeSelf && map.lowerDeckText.activeSelf && map.onFloor2);
		Assert.False(map.floor1Map.activeSelf || map.floor1PlayerIcon.activeSelf || map.upperDeckText.activeSelf);
		Enter(player, "", map, firstFloor: true);
		Assert.True(map.floor1Map.activeSelf && map.floor1PlayerIcon.activeSelf && map.upperDeckText.activeSelf);
		Assert.False(map.floor2Map.activeSelf || map.floor2PlayerIcon.activeSelf || map.onFloor2);

		// After unlocking, one frame is enough for icon 1 to hide.
		door.Locked = false;
		Frames(1);
		Assert.False(map.lockedDoors[1].activeSelf);

		// Offset (3, 0, 4) × zoom 2 gives (6, 8, 0): world x goes to local x and world z to local
		// y. The scale carries the zoom on x and y only. A yaw of 90° turns into an arrow z of
		// -90, read back as 270.
		Assert.Equal(new Vector3(6f, 8f, 0f), blip.transform.localPosition);
		Assert.Equal(new Vector3(2f, 2f, 1f), blip.transform.localScale);
		Assert.Equal(270f, blip.directionArrow.transform.localEulerAngles.z, 3);
		walker.position = new Vector3(9f, 0f, 5f);
		Frames(1);
		// At (9, 0, 5) the offset is (-1, 0, 0), and × 2 that is (-2, 0, 0).
		Assert.Equal(new Vector3(-2f, 0f, 0f), blip.transform.localPosition);
		AssertNoErrors();
	}

	[Theory]
	[InlineData("HALLWAY3", "Hallway3 Door2")]
	[InlineData("upperLabWindow", "BlankUpperLab upperLabDoor")]
	[InlineData("medical", "MedicalRoom BlankMedicalRoom innerMedicalDoor")]
	[InlineData("hallway22", "hallway22 Door8 hangarDoor")]
	[InlineData("sciencewingundiscovered", "scienceWingUndiscovered")]
	[InlineData("storage", "")]
	public void EachRoomShowsItsOwnPieces(string roomName, string shown)
	{
		Player player = Rigs.Player(Vector3.zero);
		MapLoad map = Map();
		Enter(player, roomName, map);
		// RemoveEmptyEntries turns the empty string for "storage" into an empty set, so that case
		// asserts no piece is shown.
		Assert.Equal(shown.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).OrderBy(n => n), Pieces(map).Where(p => p.activeSelf).Select(p => p.name).OrderBy(n => n));
		AssertNoErrors();
	}
}
