/*
 * Tests the debug and developer tools by feeding the engine host keys, buttons, axes and trigger
 * messages. Tap holds a key for one frame and releases it on the next, so key-down and key-up each
 * land on a frame of their own. Highlighted reads a debugger pane by finding the single row that
 * has an Image. OpenDebugger builds the player, a crate with a child straight ahead and the
 * debugger canvas with three hierarchy panes, then opens it with Ctrl+Alt+D. Both debugger tests
 * start from that state and steer it with the arrow keys, Return and RightShift. The remaining
 * tests each make one tool and check its log output, scene, labels or object placement.
 */
using System.Linq;
using Station;
using Station.Audio.Demo;
using Station.Interaction;
using SuperDebug;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The debug and developer tools.</summary>
public class DebugToolTests : SceneTest
{
	static void Tap(KeyCode key)
	{
		// The key is pressed for one frame and released on the next, so a press is never read
		// twice.
		EngineHost.SetKey(key, true);
		EngineHost.RunFrame();
		EngineHost.SetKey(key, false);
		EngineHost.RunFrame();
	}

	static RectTransform Pane(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the pane's local layout under the hierarchy tab.
		go.transform.SetParent(parent, false);
		return go.AddComponent<RectTransform>();
	}

	/// <summary>Taps the key, then reads the row drawn highlighted in the pane.</summary>
	static string After(KeyCode key, RectTransform pane)
	{
		Tap(key);
		return Highlighted(pane);
	}

	/// <summary>The row drawn highlighted in a pane of the debugger.</summary>
	static string Highlighted(RectTransform pane)
	{
		// SingleOrDefault gives null when no row is highlighted and throws if more than one is.
		return pane.Cast<Transform>().Where(row => row.GetComponent<Image>() != null).Select(row => row.GetComponentInChildren<Text>().text).SingleOrDefault();
	}

	/// <summary>The player looking at a crate 5 units ahead, and the debugger's canvas with its three panes, opened with
	/// Ctrl+Alt+D.</summary>
	static (SuperDebugger debugger, RectTransform[] panes, BoxCollider crate) OpenDebugger()
	{
		// The player at the origin faces the crate 5 units ahead.
		Rigs.Player(Vector3.zero);
		BoxCollider crate = null;
		RectTransform[] panes = new RectTransform[3];
		SuperDebugger debugger = null;
		EngineHost.Build(() =>
		{
			crate = new GameObject("Crate").AddComponent<BoxCollider>();
			// The crate sits at a height of 0.8, in line with the crosshair.
			crate.transform.position = new Vector3(0f, 0.8f, 5f);
			crate.gameObject.AddComponent<MeshRenderer>();
			// The Lid child gives the right-hand pane something to list once the crate is
			// selected.
			new GameObject("Lid").transform.SetParent(crate.transform, false);

			GameObject ui = new GameObject("SuperDebugger");
			Canvas canvas = ui.AddComponent<Canvas>();
			// The canvas starts disabled, so the test can see the key combination open it.
			canvas.enabled = false;
			debugger = ui.AddComponent<SuperDebugger>();
			Rigs.Set(debugger, "canvas", canvas);
			Rigs.Set(debugger, "titleBar", new GameObject("Title").AddComponent<Text>());
			Rigs.Set(debugger, "helpTab", new GameObject("Help"));
			GameObject hierarchy = new GameObject("Hierarchy");
			Rigs.Set(debugger, "hierarchyTab", hierarchy);
			string[] names = { "hierarchyLeft", "hierarchyCenter", "hierarchyRight" };
			for (int i = 0; i < 3; i++)
			{
				panes[i] = Pane(names[i], hierarchy.transform);
				Rigs.Set(debugger, names[i], panes[i]);
			}
		});
		// All three keys are held together for one frame and then released together.
		EngineHost.SetKey(KeyCode.LeftControl, true);
		EngineHost.SetKey(KeyCode.LeftAlt, true);
		EngineHost.SetKey(KeyCode.D, true);
		Frames(1);
		EngineHost.SetKey(KeyCode.LeftControl, false);
		EngineHost.SetKey(KeyCode.LeftAlt, false);
		EngineHost.SetKey(KeyCode.D, false);
		Frames(1);
		Assert.True(debugger.GetComponent<Canvas>().enabled);
		return (debugger, panes, crate);
	}

	[Fact]
	public void SuperDebuggerSelectsTheCrosshairTargetAndTogglesItsComponents()
	{
		var (debugger, panes, crate) = OpenDebugger();
		// Return selects the crosshair target. The centre pane shows Crate and the right pane
		// shows its child, Lid.
		Assert.Equal("Crate", After(KeyCode.Return, panes[1]));
		Assert.Equal("Lid", panes[2].GetComponentInChildren<Text>().text);

		// Component view: <Components>, then its entries Transform, BoxCollider, MeshRenderer.
		Assert.Equal("<Components>", After(KeyCode.RightShift, panes[1]));
		// Right moves into the component entries, and Down moves from Transform to BoxCollider.
		Tap(KeyCode.RightArrow);
		Assert.Contains("BoxCollider", After(KeyCode.DownArrow, panes[1]));
		// Return switches BoxCollider off, Down moves to MeshRenderer, and Return switches that
		// off too.
		foreach (KeyCode key in new[] { KeyCode.Return, KeyCode.DownArrow, KeyCode.Return })
			Tap(key);
		Assert.False(crate.enabled);
		Assert.False(crate.GetComponent<MeshRenderer>().enabled);
		// A disabled component's name is drawn between red angle brackets.
		Assert.Equal("<color=\"red\"><</color>MeshRenderer<color=\"red\">></color>", Highlighted(panes[1]));

		// Right on an entry with nothing below it keeps the cursor there.
		Assert.Contains("MeshRenderer", After(KeyCode.RightArrow, panes[1]));
		// Return on the same entry switches MeshRenderer back on.
		Tap(KeyCode.Return);
		Assert.True(crate.GetComponent<MeshRenderer>().enabled);

		// With the crate's collider off the crosshair reaches a shelf behind it; Return on <Components> switches the shelf off.
		BoxCollider shelf = Make<BoxCollider>("Shelf", s => s.transform.position = new Vector3(0f, 0.8f, 8f));
		// RightShift goes back to the hierarchy view, where Return selects the shelf.
		Tap(KeyCode.RightShift);
		Assert.Equal("Shelf", After(KeyCode.Return, panes[1]));
		Assert.Equal("<Components>", After(KeyCode.RightShift, panes[1]));
		// Return on <Components> deactivates the shelf's whole object and leaves the crate as it
		// was.
		Tap(KeyCode.Return);
		Assert.False(shelf.gameObject.activeSelf);
		Assert.True(crate.gameObject.activeSelf);

		// Ctrl+Alt+D again closes it.
		EngineHost.SetKey(KeyCode.LeftControl, true);
		EngineHost.SetKey(KeyCode.LeftAlt, true);
		// With Ctrl and Alt still held, tapping D closes the debugger.
		Tap(KeyCode.D);
		Assert.False(debugger.GetComponent<Canvas>().enabled);
		AssertNoErrors();
	}

	[Fact]
	public void SuperDebuggerBrowsesTheLoadedScenes()
	{
		// Scene 1, named Lab, has a root object called Bench. It is loaded alongside the open
		// scene, which is named Untitled.
		EngineHost.RegisterScene(1, "Lab", () => new GameObject("Bench"));
		SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
		var (debugger, panes, crate) = OpenDebugger();
		// Opened with nothing selected, it lists the scenes and Up and Down move through them.
		Assert.Equal("Untitled", Highlighted(panes[1]));
		Assert.Equal("Lab", After(KeyCode.DownArrow, panes[1]));
		Assert.Equal("Untitled", After(KeyCode.UpArrow, panes[1]));
		// Return moves into the scene, and the left pane then highlights Untitled.
		Assert.Equal("Untitled", After(KeyCode.Return, panes[0]));
		// Two presses of RightShift go to the component view and back again.
		Tap(KeyCode.RightShift);
		Tap(KeyCode.RightShift);

		// Left from a root object goes to the scene list; Down moves to the next scene, and stops at the last.
		Assert.Equal("Untitled", After(KeyCode.LeftArrow, panes[1]));
		Assert.Equal("Lab", After(KeyCode.DownArrow, panes[1]));
		Assert.Equal("Bench", panes[2].GetComponentInChildren<Text>().text);
		// Down on the last scene stays on Lab.
		Assert.Equal("Lab", After(KeyCode.DownArrow, panes[1]));

		// With nothing selected the component view says so.
		Tap(KeyCode.RightShift);
		Assert.Contains("No object selected", panes[2].GetComponentInChildren<Text>().text);
		// Return on <Components> then has nothing to switch.
		Tap(KeyCode.Return);

		// Back in the hierarchy, Right from Lab moves into its root object, Bench.
		Tap(KeyCode.RightShift);
		Assert.Equal("Bench", After(KeyCode.RightArrow, panes[1]));
		AssertNoErrors();
	}

	[Fact]
	public void AdvanceSceneLoadsTheNextBuildSceneOnMOrEveryTenSeconds()
	{
		// Eight build scenes are registered, indices 0 to 7, each with one root object.
		for (int i = 0; i < 8; i++)
		{
			string name = "Scene" + i;
			EngineHost.RegisterScene(i, name, () => new GameObject(name + " root"));
		}
		Make<AdvanceScene>("Advancer");
		// M loads the next build scene, which is Scene1.
		Tap(KeyCode.M);
		Assert.Equal("Scene1", SceneManager.GetSceneAt(0).name);
		// After 10.1 s it moves on by itself to Scene2.
		Seconds(10.1f);
		Assert.Equal("Scene2", SceneManager.GetSceneAt(0).name);

		// Six more presses go from 2 past 7 to 8, which wraps around to 0.
		for (int i = 0; i < 6; i++)
			Tap(KeyCode.M);
		Assert.Equal(0, AdvanceScene.sceneNumber);
		Assert.Equal("Scene0", SceneManager.GetSceneAt(0).name);
		// Each load replaces the previous scene, so only one scene is open.
		Assert.Equal(1, SceneManager.sceneCount);
	}

	[Fact]
	public void AxisInputTesterPrintsWhatIsPressed()
	{
		Make<AxisInputTester>("Tester");
		EngineHost.SetButton("Action", true);
		EngineHost.SetAxis("Horizontal", 0.5f);
		EngineHost.SetAxis("Vertical", 0.05f);
		Frames(1);
		Assert.Contains("[Log] Action", EngineHost.Log);
		Assert.Contains("[Log] Horizontal", EngineHost.Log);
		Assert.Contains("[Log] Something...somewhere...is being pressed.", EngineHost.Log);
		// 0.05 on Vertical is too small to be reported, while 0.5 on Horizontal is.
		Assert.DoesNotContain("[Log] Vertical", EngineHost.Log);
	}

	[Fact]
	public void BigDebugButtonCopiesItsLabelAndAction()
	{
		int clicks = 0;
		UnityEvent action = new UnityEvent();
		action.AddListener(() => clicks++);
		Text label = new GameObject("Label").AddComponent<Text>();
		ClickEvent click = new GameObject("Click").AddComponent<ClickEvent>();
		Make<BigDebugButton>("Button", b =>
		{
			b.buttonText = "Skip intro";
			Rigs.Set(b, "textObject", label);
			Rigs.Set(b, "trigger", action);
			Rigs.Set(b, "eventObject", click);
		});
		// After one frame, the label shows the button's text.
		Frames(1);
		Assert.Equal("Skip intro", label.text);
		// A left click on the event object calls the action once.
		click.PlayerLeftMouseButton(new RaycastHit());
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void FindNegativesLogsWhatEachToggleLooksFor()
	{
		new GameObject("Good box").AddComponent<BoxCollider>();
		// The negative y size is what marks this box to be reported.
		new GameObject("Flipped box").AddComponent<BoxCollider>().size = new Vector3(1f, -1f, 1f);
		// Only the non-convex mesh collider is expected in the log.
		new GameObject("Convex").AddComponent<MeshCollider>().convex = true;
		new GameObject("Concave").AddComponent<MeshCollider>();
		new GameObject("Music").AddComponent<AudioSource>().playOnAwake = true;
		new GameObject("Quiet").AddComponent<AudioSource>().playOnAwake = false;
		FindNegatives finder = Make<FindNegatives>("Finder");
		finder.findNegatives = finder.findMeshColliders = finder.findAudioSources = true;
		Frames(2);
		// The audio search's log line is asserted as 1, and exactly one of the two sources plays
		// on wake.
		Assert.Equal(new[] { "[Log] Flipped box", "[Log] Concave", "[Log] 1" }, EngineHost.Log);
		// Each toggle switches itself off after its search, so each search runs once.
		Assert.False(finder.findNegatives || finder.findMeshColliders || finder.findAudioSources);
	}

	[Fact]
	public void EditorEscQuitsOnEscape()
	{
		Make<EditorEsc>("Esc");
		Frames(1);
		// No quit is requested until Escape is pressed.
		Assert.False(EngineHost.QuitRequested);
		Tap(KeyCode.Escape);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void KeyBindRelabelsTheClickedBindingWithTheNextKey()
	{
		Text[] labels = new Text[5];
		GameObject jumpButton = null;
		Make<KeyBind>("Bindings", k =>
		{
			for (int i = 0; i < 5; i++)
				labels[i] = new GameObject("Label" + i).AddComponent<Text>();
			k.up = labels[0];
			k.down = labels[1];
			k.left = labels[2];
			k.right = labels[3];
			k.jump = labels[4];
			jumpButton = new GameObject("Jump");
			new GameObject("Text").AddComponent<Text>().transform.SetParent(jumpButton.transform, false);
		});
		Frames(1);
		// After the first frame, the five labels show their default keys.
		Assert.Equal(new[] { "W", "S", "A", "D", "Space" }, labels.Select(l => l.text));

		// A key with no binding chosen changes nothing.
		Tap(KeyCode.K);
		// Without a chosen binding, the K press leaves the jump button's text empty.
		Assert.Equal("", jumpButton.GetComponentInChildren<Text>().text);

		// ChangeKey chooses the jump button, so the next key press becomes its label.
		Object.FindObjectOfType<KeyBind>().ChangeKey(jumpButton);
		Tap(KeyCode.K);
		Assert.Equal("K", jumpButton.GetComponentInChildren<Text>().text);
		AssertNoErrors();
	}

	[Fact]
	public void SpawnPointDemoRespawnsThePlayerAtTheKeypadsPoint()
	{
		Rigs.Player(Vector3.zero);
		PlayerSpawn[] points = new PlayerSpawn[3];
		EngineHost.Build(() =>
		{
			// The player prefab: an asset, kept out of the scene under an inactive holder.
			GameObject prefabs = new GameObject("Prefabs");
			// An inactive holder keeps the prefab player from taking part in the scene.
			prefabs.SetActive(false);
			GameObject prefab = Rigs.Player(Vector3.zero).gameObject;
			prefab.transform.SetParent(prefabs.transform, false);
			for (int i = 0; i < 3; i++)
			{
				points[i] = new GameObject("Spawn" + i).AddComponent<PlayerSpawn>();
				// The spawn points stand at x = 10, 20 and 30.
				points[i].transform.position = new Vector3(10f * (i + 1), 0f, 0f);
				Rigs.Set(points[i], "PlayerPrefab", prefab);
			}
		});
		Make<SpawnPointDemo>("Demo", d =>
		{
			d.a = points[0];
			d.b = points[1];
			d.c = points[2];
		});
		Tap(KeyCode.Keypad2);
		Player[] players = Object.FindObjectsOfType<Player>();
		// Keypad2 uses point b, and the scene still has only one Player, now at x = 20.
		Assert.Single(players);
		Assert.Equal(new Vector3(20f, 0f, 0f), players[0].transform.position);
		Tap(KeyCode.Keypad3);
		// Keypad3 moves the player to point c at x = 30.
		Assert.Equal(new Vector3(30f, 0f, 0f), Object.FindObjectOfType<Player>().transform.position);
		AssertNoErrors();
	}

	[Fact]
	public void ResetPositionPutsTheObjectBackWhenItLeavesTheZone()
	{
		BoxCollider ball = new GameObject("Ball").AddComponent<BoxCollider>();
		Rigidbody body = ball.gameObject.AddComponent<Rigidbody>();
		BoxCollider other = new GameObject("Other").AddComponent<BoxCollider>();
		ball.transform.position = new Vector3(1f, 2f, 3f);
		Audio.Demo.ResetPosition zone = Make<Audio.Demo.ResetPosition>("Zone", z => Rigs.Set(z, "obj", ball));
		// After the first frame, the ball's pose at (1, 2, 3) is the one it is put back to.
		Frames(1);
		ball.transform.position = new Vector3(9f, 9f, 9f);
		ball.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
		body.velocity = Vector3.one;
		// When some other collider leaves the zone, the ball stays where it is.
		zone.SendMessage("OnTriggerExit", other);
		Assert.Equal(new Vector3(9f, 9f, 9f), ball.transform.position);

		zone.SendMessage("OnTriggerExit", ball);
		Assert.Equal(new Vector3(1f, 2f, 3f), ball.transform.position);
		// The rotation goes back to identity, the ball's starting rotation, and the velocity is
		// cleared.
		Assert.Equal(Quaternion.identity, ball.transform.rotation);
		Assert.Equal(Vector3.zero, body.velocity);
	}
}
