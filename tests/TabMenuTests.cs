/*
 * Drives the in-game tab menu through a rigged scene and checks its visible results. Scene builds
 * localization, a controller, a player and the menu, and Pickup makes item or audio-log pickups
 * bound to that menu, so Scene must run first. Each test waits a couple of frames so the new
 * objects are set up, then presses the menu input or calls pickup and menu methods directly. It
 * then advances time and asserts on panel flags, animator bools, played cues, text, colliders and
 * the Steam achievement list.
 */
using Station;
using Station.Interaction.AR;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TabMenuTests : SceneTest
{
	/// <summary>
	/// The default of two audio-log slots lets the first test fill both, at indices 0 and 1, so
	/// that the second log completes the set.
	/// </summary>
	PlayerMenu Scene(out Player player, int audioLogs = 2)
	{
		Rigs.Localization(1, t => t.isMainGame = true);
		MenuRig.Controller();
		player = Rigs.Player(Vector3.zero);
		return MenuRig.TabMenu(player, audioLogs);
	}

	/// <summary>
	/// isItem and isAudioLog are always opposites, so each pickup is exactly one kind. The index
	/// picks a slot in whichever list that kind fills, so an item and a log can share index 0.
	/// </summary>
	static ItemPickup Pickup(PlayerMenu menu, int index, bool audioLog)
	{
		return Make<ItemPickup>("Pickup" + index, p =>
		{
			p.menu = menu;
			p.isItem = !audioLog;
			p.isAudioLog = audioLog;
			p.isTrigger = true;
			p.inventoryIndex = index;
			p.delayBeforeNotification = 0.5f;
			Rigs.Set(p, "sc_itemPickup", MenuRig.Cue("Pickup"));
		});
	}

	[Fact]
	public void TabOpensTheMenuWherePickupsAreLogged()
	{
		PlayerMenu menu = Scene(out Player player);
		ItemPickup bracelet = Pickup(menu, 0, false), log0 = Pickup(menu, 0, true), log1 = Pickup(menu, 1, true);
		Frames(2);
		// An uncollected log shows a single space, the same placeholder FocusItem leaves for an
		// empty slot.
		Assert.Equal(" ", menu.audioLogTextBox[0].text);

		Press("PlayerMenu");
		Seconds(0.5f);
		Assert.True(PlayerMenu.PanelActive && menu.TabMenu.activeInHierarchy && menu.menuAnim.GetBool("Open"));
		Assert.True(MenuRig.Played("TabOpen"));
		Assert.Null(menu.MenuPlacer.transform.parent);
		// Only z is compared, to 3 decimals: the open menu sits 1.5 units in front of the camera
		// and is detached from its parent.
		Assert.Equal(Camera.main.transform.TransformPoint(new Vector3(0f, 0f, 1.5f)).z, menu.TabMenu.transform.position.z, 3);

		// Walking into the bracelet logs it once; clicking a log reveals its title.
		Collider body = player.GetComponent<CharacterController>();
		bracelet.SendMessage("OnTriggerEnter", body);
		// The second trigger entry checks duplicates: only slot 0 fills, and the achievement list
		// below holds a single entry.
		bracelet.SendMessage("OnTriggerEnter", body);
		log0.OnMouseDown();
		// One second outlasts the pickups' 0.5 s notification delay.
		Seconds(1f);
		Assert.True(menu.haveItem[0] && menu.inventoryItem[0].enabled && !menu.inventoryItem[1].enabled);
		Assert.True(SinglePuzzleEvent.Instance.aidenBrace);
		Assert.Equal("Log 0", menu.audioLogTextBox[0].text);
		// The collected log becomes clickable, with interaction on and its BoxCollider enabled,
		// while log 1 stays locked.
		Assert.False(menu.audioLogButtons[0].disableInteraction || !menu.audioLogButtons[0].GetComponent<BoxCollider>().enabled);
		Assert.True(menu.audioLogButtons[1].disableInteraction);
		Assert.Equal(new[] { "ACCESS_GRANTED_1" }, SteamUserStats.Achievements);

		menu.LoadInventory();
		menu.FocusItem(0);
		Frames(1);
		Assert.True(menu.InventoryPanel.activeSelf && !menu.MapPanel.activeSelf && PlayerMenu.InventoryLoaded);
		Assert.Equal(new Color(0f, 0.8f, 1f), menu.InventoryButtonText.color);
		Assert.True(menu.InspectImages[0].enabled);
		Assert.Equal("Aiden Vyse's ID bracelet. It carries his door access.", menu.DescriptionText.text);
		Assert.Equal(22, menu.DescriptionText.fontSize);
		// Slot 1 holds nothing, so its image stays off and the description falls back to the blank
		// placeholder.
		menu.FocusItem(1);
		Assert.False(menu.InspectImages[0].enabled);
		Assert.Equal(" ", menu.DescriptionText.text);

		// The last log completes the set.
		log1.OnMouseDown();
		Seconds(1f);
		Assert.Equal(new[] { "ACCESS_GRANTED_1", "IN_DEPTH_RESEARCH" }, SteamUserStats.Achievements);

		Press("PlayerMenu");
		// Closing clears the panel flag and the Open bool at once, but the menu object only
		// deactivates after about a second, and the placer then returns under the camera.
		Assert.False(PlayerMenu.PanelActive || menu.menuAnim.GetBool("Open"));
		Assert.True(MenuRig.Played("TabClose"));
		Seconds(1.1f);
		Assert.False(menu.TabMenu.activeSelf);
		Assert.Equal(Camera.main.transform, menu.MenuPlacer.transform.parent);
		AssertNoErrors();
	}

	[Fact]
	public void TheMenuOpensShortOfWallsNotInsideThemAndClosesWhenLeftBehind()
	{
		PlayerMenu menu = Scene(out Player player);
		WorldSpaceCanvasHelper canvas = menu.moveCanvas;
		// Layer 13 is the layer the canvas checks for blocking objects.
		BoxCollider wall = new GameObject("Wall") { layer = 13 }.AddComponent<BoxCollider>();
		Frames(2);

		// A solid object of layer 13 where the canvas waits: a warning for 3 s instead of the menu.
		canvas.SendMessage("OnTriggerStay", wall);
		Press("PlayerMenu");
		Assert.True(canvas.warningMessage.activeSelf);
		Assert.False(PlayerMenu.PanelActive);
		// Just past the 3 s the warning stays up.
		Seconds(3.1f);
		Assert.False(canvas.warningMessage.activeSelf);
		// The exit clears the blocked state so the next press can open the menu.
		canvas.SendMessage("OnTriggerExit", wall);

		// On its way out the canvas meets a wall: it steps back and the menu opens there.
		Press("PlayerMenu");
		Frames(3);
		canvas.SendMessage("OnTriggerEnter", wall);
		Assert.True(PlayerMenu.PanelActive && menu.TabMenu.activeInHierarchy);
		// The canvas stopped short of the usual 1.5-unit spot, at the position it recorded as its
		// last move.
		Assert.True(canvas.transform.position.z < Camera.main.transform.TransformPoint(new Vector3(0f, 0f, 1.5f)).z);
		Assert.Equal(canvas.lastMove, canvas.transform.position);
		Frames(5);
		Assert.False(canvas.isMoving);

		// Walking off closes it.
		player.transform.position = new Vector3(0f, 0f, 6f);
		// Six units away, one frame is enough to start closing.
		Frames(1);
		Assert.False(PlayerMenu.PanelActive || menu.menuAnim.GetBool("Open"));
		Seconds(1.1f);
		Assert.False(menu.TabMenu.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void TheRobotPartsShareOneSlotWhicheverIsHeld()
	{
		PlayerMenu menu = Scene(out _);
		Frames(2);
		// With only item 5 held, focusing slot 3 shows item 5's image and text. Once item 3 is
		// also held, the text switches to slot 3's description.
		menu.UpdateItems(5);
		menu.FocusItem(3);
		Assert.True(menu.InspectImages[5].enabled && !menu.InspectImages[3].enabled);
		Assert.StartsWith("A power core", menu.DescriptionText.text);
		menu.UpdateItems(3);
		menu.FocusItem(3);
		Assert.True(menu.InspectImages[5].enabled && menu.InspectImages[3].enabled);
		Assert.StartsWith("Replacement parts", menu.DescriptionText.text);
		AssertNoErrors();
	}

	[Fact]
	public void TheLogListDragsOnlyWhileTheStickIsPushed()
	{
		// Drags are ignored until the vertical axis is pushed. After that, a 30-unit pointer delta
		// moves the content by exactly 30 in y.
		MiddleScrollRect list = Make<MiddleScrollRect>("Logs", r => r.content = new GameObject("Content").AddComponent<RectTransform>());
		PointerEventData drag = new PointerEventData(null) { delta = new Vector2(0f, 30f) };
		list.OnDrag(drag);
		Assert.Equal(Vector3.zero, list.content.localPosition);
		EngineHost.SetAxis("Vertical", -0.5f);
		Frames(1);
		list.OnDrag(drag);
		Assert.Equal(new Vector3(0f, 30f, 0f), list.content.localPosition);
	}
}
