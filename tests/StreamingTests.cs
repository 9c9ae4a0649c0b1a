/*
 * Drives the room culling and streaming components through EngineHost frames and seconds, then
 * checks what they leave behind: which GameObjects are active, which scenes are loaded and the
 * static flags SceneCulling.cullLounge, SceneCulling.cullBridge, SceneDisabler.codeEnabled and
 * AdditiveSceneLoading.isLoadingScene. Rooms builds the culling rig shared by the first three
 * tests, and Volume adds a trigger volume to it. The trigger tests call OnTriggerEnter and
 * OnTriggerExit by SendMessage with the player-tagged collider, so timing depends only on the
 * frames and seconds the test runs. Those flags are static, so each test counts on SceneTest
 * putting them back before it starts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Room culling and level streaming: room volumes, the code disabler a load waits for, additive sections
/// and objects kept across loads.</summary>
public class StreamingTests : SceneTest
{
	/// <summary>The culling master and helper with lounge and bridge rooms (the helper's lounge props hang under one
	/// parent, switched a sixth at a time), and a player-tagged collider to walk through volumes.</summary>
	static Collider Rooms(out SceneCulling master, out GameObject[] rooms, out GameObject props)
	{
		// Locals are needed because out parameters cannot be assigned inside the Build lambda;
		// they are copied out once Build returns.
		SceneCulling m = null;
		GameObject[] r = null;
		GameObject p = null;
		Collider player = null;
		EngineHost.Build(() =>
		{
			r = new[] { new GameObject("Lounge"), new GameObject("Bridge") };
			p = new GameObject("LoungeProps");
			// With twelve props, a sixth is two props, so a pass that switches them a sixth at a
			// time takes six steps to turn them all on.
			for (int i = 0; i < 12; i++)
				new GameObject("Prop" + i).transform.SetParent(p.transform, false);
			// Every room, the props parent and each prop start inactive, so any object found
			// active later was switched on by the culling code.
			foreach (Transform room in r.Append(p).Select(o => o.transform).Concat(p.transform.Cast<Transform>()))
				room.gameObject.SetActive(false);
			// The master lists the two rooms, while the helper lists only the props parent, whose
			// children it switches in steps.
			m = new GameObject("CullingMaster").AddComponent<SceneCulling>();
			m.isMasterSceneCuller = true;
			m.inLounge = new[] { r[0] };
			m.inBridge = new[] { r[1] };
			SceneCulling helper = new GameObject("CullingHelper").AddComponent<SceneCulling>();
			helper.isHelperCuller = true;
			helper.inLounge = new[] { p };
			// A bare object tagged Player with a capsule collider, enough to pass as the player to
			// the trigger messages.
			player = new GameObject("Player") { tag = "Player" }.AddComponent<CapsuleCollider>();
		});
		master = m;
		rooms = r;
		props = p;
		return player;
	}

	static SceneCulling Volume()
	{
		// The chained assignment sets both isBridge and isLounge, so one volume stands for both
		// rooms.
		return Make<SceneCulling>("LoungeVolume", v => v.isLounge = v.isBridge = true);
	}

	[Fact]
	public void RoomVolume_SwitchesItsRoomsOnOnePerFrameAndOff15SecondsAfterLeaving()
	{
		Collider player = Rooms(out _, out GameObject[] rooms, out GameObject props);
		SceneCulling volume = Volume();
		// Lets the newly built components run a frame before any trigger message reaches them.
		Frames(1);

		// Right after entry only the lounge is on and the bridge waits a frame, so rooms come on
		// one per frame.
		volume.SendMessage("OnTriggerEnter", player);
		Assert.True(rooms[0].activeSelf);
		Assert.False(rooms[1].activeSelf);
		Frames(1);
		Assert.True(rooms[1].activeSelf);
		Frames(2);
		// Three frames in, the props parent is part way through its pass, with between 1 and 11 of
		// the 12 props on.
		Assert.InRange(props.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf), 1, 11);
		Frames(8);
		Assert.True(props.activeSelf && props.transform.Cast<Transform>().All(t => t.gameObject.activeSelf));
		Assert.False(SceneCulling.cullLounge || SceneCulling.cullBridge);

		volume.SendMessage("OnTriggerExit", player);
		// Still on at 1.4 seconds, all off at 1.6 seconds plus ten frames, so the switch-off delay
		// falls between 1.4 and 1.6 seconds.
		Seconds(1.4f);
		Assert.True(rooms[0].activeSelf && rooms[1].activeSelf);
		Seconds(0.2f);
		Frames(10);
		Assert.False(rooms[0].activeSelf || rooms[1].activeSelf || props.activeSelf);
		Assert.True(SceneCulling.cullLounge && SceneCulling.cullBridge);
		AssertNoErrors();
	}

	[Fact]
	public void RoomVolume_ReenteredWithinTheDelay_KeepsItsRoomsOn()
	{
		Collider player = Rooms(out _, out GameObject[] rooms, out _);
		SceneCulling volume = Volume();
		Frames(1);
		volume.SendMessage("OnTriggerEnter", player);
		// Twelve frames finish the switching-on pass before the exit.
		Frames(12);

		volume.SendMessage("OnTriggerExit", player);
		Seconds(1f);
		// Re-entry comes 1 second after the exit, inside the delay; two more seconds reach 3
		// seconds in total, past the delay, so rooms still on show that the pending switch-off was
		// dropped.
		volume.SendMessage("OnTriggerEnter", player);
		Seconds(2f);

		Assert.True(rooms[0].activeSelf && rooms[1].activeSelf);
		Assert.False(SceneCulling.cullLounge);

		// Left and re-entered while its pass is still switching the rooms on, it brings them all on.
		volume.SendMessage("OnTriggerExit", player);
		// By now the delay has passed, so the rooms go off and the next entry starts a fresh pass.
		Seconds(2f);
		volume.SendMessage("OnTriggerEnter", player);
		volume.SendMessage("OnTriggerExit", player);
		Frames(1);
		volume.SendMessage("OnTriggerEnter", player);
		Seconds(2f);
		Assert.True(rooms[0].activeSelf && rooms[1].activeSelf);
		Assert.False(SceneCulling.cullBridge);
	}

	[Fact]
	public void SavePass_EnablesEveryRoomThenSwitchesOffOnlyTheCulledOnes()
	{
		Rooms(out SceneCulling master, out GameObject[] rooms, out _);
		Seconds(1.5f);
		// After AllTrue the flags are set by hand so the lounge counts as culled and the bridge
		// does not.
		master.AllTrue();
		SceneCulling.cullLounge = true;
		SceneCulling.cullBridge = false;

		// EnableAll must turn every room on without clearing cullLounge, and isRunning false after
		// 40 frames shows its pass ended.
		master.EnableAll();
		Frames(40);
		Assert.True(rooms[0].activeSelf && rooms[1].activeSelf);
		Assert.True(SceneCulling.cullLounge);
		Assert.False(master.isRunning);

		// SelectiveDisable then switches off only the lounge, the room whose flag is set.
		master.SelectiveDisable();
		Frames(40);
		Assert.False(rooms[0].activeSelf);
		Assert.True(rooms[1].activeSelf);
		AssertNoErrors();
	}

	[Fact]
	public void CodeDisabler_BringsItsItemsInOnePerFrameThenLetsTheLoadGoOn()
	{
		GameObject[] items = null;
		// The null entry sits between the two items; the frames below show it still takes its own
		// frame, and AssertNoErrors shows it raises no error.
		EngineHost.Build(() => items = new[] { new GameObject("Engineering"), null, new GameObject("Hangar") });
		items[0].SetActive(false);
		items[2].SetActive(false);
		Make<SceneDisabler>("SceneDisabler");
		Make<SceneDisabler>("CodeDisabler", d => { d.isCodeObjectDisabler = true; d.itemsToDisable = items; });
		Assert.False(SceneDisabler.codeEnabled);

		// Frame one brings in the first item and frame two covers the null slot, with codeEnabled
		// still false; only on frame three does the last item come in and the flag turn true.
		Frames(1);
		Assert.True(items[0].activeSelf);
		Assert.False(items[2].activeSelf);
		Frames(1);
		Assert.False(SceneDisabler.codeEnabled);
		Frames(1);
		Assert.True(items[2].activeSelf);
		Assert.True(SceneDisabler.codeEnabled);
		AssertNoErrors();
	}

	[Fact]
	public void SectionTrigger_LoadsItsSceneOnEntryAndUnloadsIt3SecondsAfterLeaving()
	{
		// Scene 5's builder creates the Telescope object, which shows whether the section is
		// loaded.
		EngineHost.RegisterScene(5, "Observatory", () => new GameObject("Telescope"));
		Collider player = Rooms(out _, out _, out _);
		AdditiveSceneLoading section = Make<AdditiveSceneLoading>("ObservatoryTrigger", s => s.sceneNumber = 5);
		Frames(1);

		section.SendMessage("OnTriggerEnter", player);
		Assert.True(AdditiveSceneLoading.isLoadingScene);
		Frames(2);
		// A second entry while the section is loaded must not load it again: exactly one Telescope
		// and two scenes are expected.
		section.SendMessage("OnTriggerEnter", player);
		Frames(2);
		Assert.False(AdditiveSceneLoading.isLoadingScene);
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Telescope");
		Assert.Equal(2, SceneManager.sceneCount);

		section.SendMessage("OnTriggerExit", player);
		// The Telescope is still there 2.9 seconds after the exit and gone after 3.1 seconds and a
		// frame.
		Seconds(2.9f);
		Assert.NotNull(GameObject.Find("Telescope"));
		Seconds(0.2f);
		Frames(1);
		Assert.Null(GameObject.Find("Telescope"));
		Assert.False(section.isLoaded);
		AssertNoErrors();
	}

	[Fact]
	public void DontDestroy_KeepsItsObjectAcrossASingleLoad()
	{
		// Scene 2 is registered with no content, so the single load only replaces the current
		// scene.
		EngineHost.RegisterScene(2, "Station", null);
		GameObject holder = new GameObject("Holder");
		// Putting the kept object under a parent shows whether the load detaches it from that
		// parent.
		DontDestroy kept = Make<DontDestroy>("MusicPlayer", null, holder.transform);
		Frames(1);

		// A single, non-additive load destroys the Holder, but MusicPlayer must survive without a
		// parent and without its DontDestroy component.
		SceneManager.LoadScene(2);
		Frames(1);

		Assert.Null(GameObject.Find("Holder"));
		GameObject music = GameObject.Find("MusicPlayer");
		Assert.NotNull(music);
		Assert.Null(music.transform.parent);
		Assert.Null(music.GetComponent<DontDestroy>());
		AssertNoErrors();
	}
}
