/*
 * Tests for the objective list. ItemPickup objects wired to an ObjectiveList fire with the
 * player's collider, and the tests read the active and completed labels, the banner text, the
 * animation triggers and the sounds played. Seconds and Frames step time forward, so the test can
 * see each banner waiting for the one before it. The second test queues three objectives in one
 * step and samples the banner after each display period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Station;
using UnityEngine;
using Xunit;

public class ObjectiveTests : SceneTest
{
	/// <summary>
	/// Top-level entries carry two leading line breaks in their label text. Nested entries, such as
	/// the crew lines, carry none.
	/// </summary>
	static readonly string TopLevel = Environment.NewLine + Environment.NewLine;

	/// <summary>
	/// The list and trigger flag are set before the caller's setup runs, so the setup can still
	/// override them.
	/// </summary>
	static ItemPickup Pickup(ObjectiveList list, Action<ItemPickup> setup)
	{
		return Make<ItemPickup>("Pickup", p =>
		{
			p.objectives = list;
			p.isTrigger = true;
			setup(p);
		});
	}

	static string[] Texts(UnityEngine.UI.Text[] labels)
	{
		// Blank and whitespace-only labels are dropped, so assertions count only filled labels in
		// their display order.
		return labels.Select(t => t.text).Where(t => t.Trim().Length > 0).ToArray();
	}

	[Fact]
	public void PickupsMoveObjectivesAlongWithTheirBanners()
	{
		Rigs.Localization(1, t => t.isMainGame = true);
		MenuRig.Controller();
		Player player = Rigs.Player(Vector3.zero);
		// The list starts with "Enter the Station" active, which the first pickup then completes.
		ObjectiveList list = MenuRig.Objectives(TopLevel + "Enter the Station");
		ItemPickup door = Pickup(list, p =>
		{
			// One pickup both completes an objective and adds a new one, giving two banners to
			// queue.
			p.isObjective = p.completedObjective = p.newObjective = true;
			p.completedObjectiveDescription = "Enter the Station";
			p.newObjectiveDescription = "Restore Power to the Lounge";
		});
		Frames(2);

		door.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Seconds(0.5f);
		// After half a second the completed entry has moved across and the new one is listed. Only
		// the completion banner has fired so far.
		Assert.Equal(new[] { TopLevel + "Enter the Station" }, Texts(list.completedObjectives));
		Assert.Equal(new[] { TopLevel + "Restore Power to the Lounge" }, Texts(list.activeObjectives));
		Assert.Equal(new[] { "CompletedObjective" }, list.newObjectiveAnimation.TriggersFired);
		Assert.Equal("Enter the Station", list.NewObjectiveText.text);
		Assert.True(MenuRig.Played("CompletedObjective"));
		// The new objective's banner waits for the first.
		Seconds(7.5f);
		// Eight seconds in, the second banner has taken its turn.
		Assert.Equal(new[] { "CompletedObjective", "NewObjective" }, list.newObjectiveAnimation.TriggersFired);
		Assert.Equal("Restore Power to the Lounge", list.NewObjectiveText.text);
		Assert.True(MenuRig.Played("NewObjective"));

		// Nested objectives: the crew to find, then Aiden found.
		ItemPickup crew = Pickup(list, p => p.isNested = p.isCrew = true);
		ItemPickup aiden = Pickup(list, p => p.isNested = p.isAiden = true);
		crew.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Seconds(0.5f);
		aiden.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Seconds(0.5f);
		// The crew pickup adds a header with two indented "<>" lines. The Aiden pickup lands among
		// the completed entries without the top-level line breaks.
		Assert.Equal(new[] { TopLevel + "Restore Power to the Lounge", "Locate The Crew:", "   <> Find Silas Haze", "   <> Find Mila Lexa" }, Texts(list.activeObjectives));
		Assert.Equal(new[] { TopLevel + "Enter the Station", "Find Aiden Vyse" }, Texts(list.completedObjectives));
		// The first two triggers were the banners, so the nested pickups fire triggers named after
		// their flags.
		Assert.Equal(new[] { "isCrew", "isAiden" }, list.newObjectiveAnimation.TriggersFired.Skip(2));

		// An objective already done is not set again.
		list.UpdateObjectives(true, false, "Enter the Station", null);
		// Four filled labels, as before the repeated call.
		Assert.Equal(4, Texts(list.activeObjectives).Length);

		list.LoadCompletePanel();
		Assert.True(list.CompletedObjectivesPanel.activeSelf && !list.CurrentObjectivesPanel.activeSelf);
		Assert.Equal(new Color(0f, 0.8f, 1f), list.CompletedPanelText.color);
		// A loaded game puts the saved entries back on their labels.
		list.activeObjectives[1].text = list.completedObjectives[1].text = "";
		list.OnLoadGame();
		// The tuple compares both restored labels in one assertion.
		Assert.Equal(("Locate The Crew:", "Find Aiden Vyse"), (list.activeObjectives[1].text, list.completedObjectives[1].text));

		list.StartItemTimer();
		Frames(1);
		// The new-item notice shows within a frame and is gone by 3.1 s.
		Assert.True(list.newItemText.activeSelf);
		Seconds(3.1f);
		Assert.False(list.newItemText.activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void BannersThatArriveTogetherAllShowInTurn()
	{
		Rigs.Localization(1, t => t.isMainGame = true);
		// The single space makes the starting label blank, so Texts ignores it.
		ObjectiveList list = MenuRig.Objectives(" ");
		Frames(2);
		string[] news = { "Explore the Crew Quarters", "Repair the Maintenance Robot", "Raise the Hangar Shield" };
		foreach (string objective in news)
			list.UpdateObjectives(true, false, objective, null);
		// The first banner is sampled at once and then after each of three 7.6 s waits. The set
		// drops repeats, so matching the three names shows each one had a turn.
		HashSet<string> shown = new HashSet<string> { list.NewObjectiveText.text };
		for (int i = 0; i < 3; i++)
		{
			Seconds(7.6f);
			shown.Add(list.NewObjectiveText.text);
		}
		Assert.Equal(news.OrderBy(n => n), shown.OrderBy(n => n));
		// One trigger per queued objective, with none lost or doubled.
		Assert.Equal(3, list.newObjectiveAnimation.TriggersFired.Count);
		AssertNoErrors();
	}
}
