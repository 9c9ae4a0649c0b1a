/*
 * Checks the second part's small scripts one by one: click labels and clip playback,
 * trigger-driven cover rotation and text fading, a camera shake on the player, frame-rate and
 * time-scale displays, key and zone control of Time.timeScale, spinning and exploding props, and a
 * cycling light cookie. Each fact builds objects with Make or EngineHost.Build and pokes them with
 * SendMessage or EngineHost.SetKey. It then advances frames and reads transforms, materials,
 * GuiTexts, Log or Time.timeScale. Body supplies a tagged collider to act as the entering object,
 * and Switch changes the held key and reports the resulting time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The second part's scripts (002_part/src), converted from UnityScript.</summary>
public class SecondPartTests : SceneTest
{
	/// <summary>
	/// The "Player" tag is what the triggers here react to; the default tag plays a stray object.
	/// </summary>
	static BoxCollider Body(string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		return go.AddComponent<BoxCollider>();
	}

	/// <summary>Lets go of one key and holds another (None: no key) for some frames; the time scale they leave.</summary>
	static float Switch(KeyCode release, KeyCode hold, int frames)
	{
		// The release comes first, so moving from one key to another never has both held at once;
		// KeyCode.None as hold simply lets go.
		EngineHost.SetKey(release, false);
		if (hold != KeyCode.None)
			EngineHost.SetKey(hold, true);
		Frames(frames);
		return Time.timeScale;
	}

	[Fact]
	public void ClicksShowTheirLabelsForFiveSecondsOrPlayTheirClip()
	{
		EmailComputerTerminalScript terminal = Make<EmailComputerTerminalScript>("Terminal");
		PuzzleScript puzzle = Make<PuzzleScript>("Puzzle");
		WrittenTextDocScript note = Make<WrittenTextDocScript>("Note");
		AudioSource source = null;
		AudioScript radio = Make<AudioScript>("Radio", a =>
		{
			source = a.gameObject.AddComponent<AudioSource>();
			source.clip = AudioClip.Create("Pickup", 44100, 1, 44100, false);
		});
		Frames(1);
		Assert.Empty(EngineHost.GuiTexts);

		// The terminal is clicked a second before the others, so its label expires first.
		terminal.SendMessage("OnMouseDown");
		Seconds(1f);
		puzzle.SendMessage("OnMouseDown");
		note.SendMessage("OnMouseDown");
		radio.SendMessage("OnMouseDown");
		Frames(1);
		Assert.Equal(new[] { "Email/Computer Terminal", "Puzzle", "Written Text Document" }, EngineHost.GuiTexts);
		// The radio shows no label; its click plays the AudioSource's clip instead.
		Assert.True(source.isPlaying);

		// Worked times: the terminal's label appears at 0 s and the others at about 1 s. At 5.1 s
		// only the terminal's five seconds are up, and at 6.1 s all of them are.
		Seconds(4.1f);
		Assert.Equal(new[] { "Puzzle", "Written Text Document" }, EngineHost.GuiTexts);
		Seconds(1f);
		Assert.Empty(EngineHost.GuiTexts);
		AssertNoErrors();
	}

	[Fact]
	public void TriggersRotateTheCoverAndFadeTheText()
	{
		Transform cover = new GameObject("Cover").transform;
		CoverRotate hatch = Make<CoverRotate>("Hatch", c => c.rotateObject = cover.gameObject);
		Material text = null;
		triggerBasedTextFade sign = Make<triggerBasedTextFade>("Sign", t =>
		{
			MeshRenderer r = t.gameObject.AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material(Shader.Find("GUI/Text Shader")) { color = Color.white };
		});
		// Read after Make, once the sign has woken and set its alpha to 0.
		text = sign.GetComponent<Renderer>().material;
		Assert.Equal(0f, text.color.a);

		EngineHost.RunFrame(0.02f);
		hatch.SendMessage("OnTriggerEnter", Body("Player", "Player"));
		// The sign fades in for any collider, here an untagged crate, while the hatch is sent the
		// player.
		sign.SendMessage("OnTriggerEnter", Body("Crate"));
		Assert.Equal(90f, cover.localEulerAngles.z, 3);
		Assert.Contains("[Log] Come look in here", EngineHost.Log);
		// At rest the alpha went one step below 0 before it stopped; it now rises a step (0.01) a frame.
		Frames(50);
		// Worked: −0.01 + 50 × 0.01 = 0.49.
		Assert.Equal(0.49f, text.color.a, 3);

		EngineHost.RunFrame(0.02f);
		hatch.SendMessage("OnTriggerExit", Body("Player", "Player"));
		sign.SendMessage("OnTriggerExit", Body("Crate"));
		Assert.Equal(0f, cover.localEulerAngles.z, 3);
		// Exit reverses the fade: 20 falling steps of 0.01 from 0.5 leave 0.3.
		Frames(20);
		Assert.Equal(0.3f, text.color.a, 3);
	}

	[Fact]
	public void ShakeTriggerShakesThePlayersCameraThenGoes()
	{
		GameObject player = Body("Player", "Player").gameObject;
		CameraShaker shaker = player.AddComponent<CameraShaker>();
		Transform cam = new GameObject("Camera").transform;
		cam.gameObject.AddComponent<Camera>();
		cam.SetParent(player.transform, false);
		cam.localPosition = new Vector3(0f, 1.6f, 0f);
		ShakeTrigger trigger = Make<ShakeTrigger>("Quake");
		Frames(1);

		trigger.SendMessage("OnTriggerEnter", Body("Crate"));
		Frames(1);
		// An untagged crate leaves the camera exactly at its 1.6 m local height.
		Assert.Equal(new Vector3(0f, 1.6f, 0f), cam.localPosition);

		trigger.SendMessage("OnTriggerEnter", player.GetComponent<BoxCollider>());
		HashSet<Vector3> positions = new HashSet<Vector3>();
		// Every shaken frame stays within shakeAmount of rest, and more than five distinct
		// positions in ten frames show it jitters rather than holding one offset.
		for (int i = 0; i < 10; i++)
		{
			Frames(1);
			Assert.True((cam.localPosition - new Vector3(0f, 1.6f, 0f)).magnitude <= shaker.shakeAmount + 1e-5f);
			positions.Add(cam.localPosition);
		}
		Assert.True(positions.Count > 5);
		Seconds(1f);
		Assert.Equal(new Vector3(0f, 1.6f, 0f), cam.localPosition);
		// A Unity object tests true while it exists; the trigger is expected to have destroyed
		// itself within the next 5 s.
		Assert.True(trigger);
		Seconds(5f);
		Assert.False(trigger);
		AssertNoErrors();
	}

	[Fact]
	public void DisplaysShowTheFrameRateAndTheTimeScale()
	{
		FramesPerSecond fps = Make<FramesPerSecond>("FPS", f => f.gameObject.AddComponent<GUIText>());
		FramesPerSecond bare = Make<FramesPerSecond>("No text");
		Make<timeScaleCounter>("Counter");
		Time.timeScale = 0.5f;
		// Frames of 0.02 s give 1 / 0.02 = 50 frames a second, shown with two decimals; the 0.5
		// time scale does not lower the figure.
		EngineHost.RunFrames(60, 0.02f);
		Assert.Equal("50.00", fps.GetComponent<GUIText>().text);
		Assert.Equal(new[] { "Current timeScale: 0.5" }, EngineHost.GuiTexts);
		// Without its GUIText it says so and turns itself off.
		Assert.False(bare.enabled);
		Assert.Contains("[Log] FramesPerSecond needs a GUIText component!", EngineHost.Log);
	}

	[Fact]
	public void KeysSetTheTimeScaleAndTheTimedFallbackRestoresIt()
	{
		Make<uTimeKeyControl>("Time keys", k =>
		{
			k.speedKey = KeyCode.F;
			k.slowKey = KeyCode.G;
			k.pauseKey = KeyCode.P;
			k.disableOnKeyUp = false;
			k.disableAfterTime = true;
			k.disableTime = 1f;
		});
		// F gives double speed, and G, taking over from F, gives half speed.
		Assert.Equal(2f, Switch(KeyCode.None, KeyCode.F, 1));
		Assert.Equal(0.5f, Switch(KeyCode.F, KeyCode.G, 1));

		// The count runs 1 s of real time, then normal speed is back; a later pause holds.
		Assert.Equal(0.5f, Switch(KeyCode.None, KeyCode.G, 55));
		// The 1 s disableTime runs out between 56 and 62 frames of holding G, so the scale falls
		// back to 1 while G is still down.
		Assert.Equal(1f, Switch(KeyCode.None, KeyCode.G, 6));
		Assert.Equal(0f, Switch(KeyCode.G, KeyCode.P, 3));
		AssertNoErrors();
	}

	[Fact]
	public void KeysSmoothThePauseAndRefuseSlowWithIt()
	{
		uTimeKeyControl keys = Make<uTimeKeyControl>("Time keys", k =>
		{
			k.pauseKey = KeyCode.P;
			k.useSmoothedPause = true;
			k.canUseSlow = false;
		});
		// The smoothed pause lowers the scale over frames rather than jumping to 0: two frames
		// leave 0.81, and releasing P brings it back above 0.99 within 60 frames.
		Assert.Equal(0.81f, Switch(KeyCode.None, KeyCode.P, 2), 4);
		Assert.True(Switch(KeyCode.P, KeyCode.None, 60) > 0.99f);
		// Checked here because the next step is meant to log an error.
		AssertNoErrors();

		// Turning slow back on while the smoothed pause is active is refused, with an error logged
		// on the next frame.
		keys.canUseSlow = true;
		Frames(1);
		Assert.Contains("[Error] You cannot use slow time and pause together with [useSmoothedPause] active! It will mess up the timeScale!", EngineHost.Log);
	}

	[Fact]
	public void ZonesSlowTimeForThePlayerUntilItLeaves()
	{
		BoxCollider area = null;
		uTimeTriggerControl zone = null;
		// Built inside EngineHost.Build, so the zone wakes with its BoxCollider already present
		// and is expected to have made it a trigger.
		EngineHost.Build(() =>
		{
			area = new GameObject("Slow zone").AddComponent<BoxCollider>();
			zone = area.gameObject.AddComponent<uTimeTriggerControl>();
		});
		Assert.True(area.isTrigger);
		Frames(1);
		zone.SendMessage("OnTriggerEnter", Body("Crate"));
		Assert.Equal(1f, Time.timeScale);
		BoxCollider player = Body("Player", "Player");
		zone.SendMessage("OnTriggerEnter", player);
		Assert.Equal(0.5f, Time.timeScale);
		zone.SendMessage("OnTriggerExit", player);
		// Leaving restores normal speed, and the zone is gone one frame later.
		Frames(1);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(zone);
	}

	[Fact]
	public void PropsSpinExplodeAndGo()
	{
		Rotate_Animation spin = Make<Rotate_Animation>("Fan", r => r.velocityZ = 90);
		RandRotation_Anim tumble = Make<RandRotation_Anim>("Rock");
		RandRotation_Anim_invert back = Make<RandRotation_Anim_invert>("Rock 2");
		Destroy doomed = Make<Destroy>("Debris");
		Rigidbody near = Body("Near").gameObject.AddComponent<Rigidbody>();
		near.transform.position = new Vector3(2f, 0f, 0f);
		Rigidbody far = Body("Far").gameObject.AddComponent<Rigidbody>();
		far.transform.position = new Vector3(20f, 0f, 0f);
		Make<explosionFromOrigin>("Bomb", e => e.explodeKey = KeyCode.E);
		Seconds(0.5f);
		// Worked: velocityZ of 90 degrees a second over 0.5 s gives 45 degrees about z.
		Assert.Equal(45f, spin.transform.eulerAngles.z, 2);
		Assert.NotEqual(Quaternion.identity, tumble.transform.rotation);
		Assert.NotEqual(Quaternion.identity, back.transform.rotation);

		EngineHost.SetKey(KeyCode.E, true);
		EngineHost.SetKey(KeyCode.L, true);
		Frames(1);
		// The body 2 m away along +x is thrown outward and upward; the one 20 m away is out of
		// reach and stays still.
		Assert.True(near.velocity.x > 0f && near.velocity.y > 0f);
		Assert.Equal(Vector3.zero, far.velocity);
		Assert.False(doomed);
	}

	[Fact]
	public void LightCakeCyclesItsCookies()
	{
		Texture[] cookies = { new Texture2D(2, 2), new Texture2D(2, 2) };
		Light light = null;
		Make<LightCake>("Cake", c =>
		{
			light = c.gameObject.AddComponent<Light>();
			c.CookieBatch = cookies;
			// At 20 cookies a second each lasts 0.05 s, so four 0.05 s frames show cookie 0, then
			// 1, then wrap back to 0 and 1.
			c.fps = 20f;
		});
		List<Texture> shown = new List<Texture>();
		for (int i = 0; i < 4; i++)
		{
			EngineHost.RunFrame(0.05f);
			shown.Add(light.cookie);
		}
		Assert.Equal(new[] { cookies[0], cookies[1], cookies[0], cookies[1] }, shown);
	}
}
