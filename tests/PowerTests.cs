/*
 * Tests the light-power behaviours: TurnOffLights rooms switched by a dragged LightSwitch breaker,
 * by their own trigger volume with incremental lighting, and by TurnOffPowerHelper under a
 * VolumetricLightHelper, along with the LightUp and LightOffTrigger components. Room builds the
 * static sender and a room whose containers alternate between lamps and emissive renderers, and
 * Lamp, Sign and Emission read those children back by name. Breaker places the knob in front of
 * the player at the origin. DragBreaker moves the knob through EngineHost's left button and mouse
 * axes.
 */
using System;
using System.Linq;
using Station.Audio;
using Station.Interaction;
using Station.Level.Lounge;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PowerTests : SceneTest
{
	/// <summary>
	/// Emission colour of every panel, expected back unchanged when power returns.
	/// </summary>
	static readonly Color Glow = new Color(0.5f, 0.4f, 0.3f, 1f);

	/// <summary>
	/// A room as the scenes hold one, with its static sender: containers in light/emission pairs, a lamp of 3 and an
	/// exit sign tagged Ignore in each light container, an emissive panel and a self-illuminated sign in each emission
	/// container (a metre apart along x), a TV and a switch.
	/// </summary>
	static TurnOffLights Room(int containers = 2, Action<TurnOffLights> setup = null)
	{
		// The sender is built before the room and shares its staticIndexer of 3.
		Make<TurnOffLights>("Sender", t => { t.isStaticSender = true; t.staticIndexer = 3; });
		return Make<TurnOffLights>("Room", t =>
		{
			t.staticIndexer = 3;
			t.lightAndEmissionContainers = new GameObject[containers];
			for (int i = 0; i < containers; i++)
			{
				GameObject container = new GameObject("Container" + i);
				// Container i sits at x = i, y = 3, so positions identify containers: the
				// incremental test finds its cues at x 0, 2 and 4.
				container.transform.position = new Vector3(i, 3f, 0f);
				t.lightAndEmissionContainers[i] = container;
				// Even indexes are light containers and odd ones emission containers; with six
				// containers, lamps are at 0, 2 and 4 and panels at 1, 3 and 5.
				if (i % 2 == 0)
				{
					AddChild<Light>(container, "Lamp").intensity = 3f;
					// Tagged Ignore; the breaker test expects it to stay enabled at intensity 1
					// while the lamp goes off.
					AddChild<Light>(container, "Exit sign", "Ignore").intensity = 1f;
				}
				else
				{
					Material glow = new Material(Shader.Find("Standard"));
					glow.SetColor("_EmissionColor", Glow);
					AddChild<MeshRenderer>(container, "Panel").sharedMaterial = glow;
					// A self-illuminated material with no emission colour set; the breaker test
					// expects this renderer to be disabled rather than darkened.
					AddChild<MeshRenderer>(container, "Sign").sharedMaterial = new Material(Shader.Find("Legacy Shaders/Self-Illumin/Diffuse"));
				}
			}
			t.tv = new GameObject("TV");
			// Only switchOff[0] is checked by the tests; the second entry is null.
			t.switchOff = new[] { new GameObject("Switch"), null };
			setup?.Invoke(t);
		});
	}

	static T AddChild<T>(GameObject parent, string name, string tag = "Untagged") where T : Component
	{
		GameObject go = new GameObject(name) { tag = tag };
		// SetParent with false keeps the zero local position, so each child sits at its parent's
		// position.
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Each helper finds a child by name, so Lamp(room, 1) works in the incremental test only
	/// because that test adds a Lamp child to container 1.
	/// </summary>
	static Light Lamp(TurnOffLights room, int container) { return room.lightAndEmissionContainers[container].transform.Find("Lamp").GetComponent<Light>(); }
	static Light Sign(TurnOffLights room, int container) { return room.lightAndEmissionContainers[container].transform.Find("Exit sign").GetComponent<Light>(); }
	/// <summary>
	/// Reads through material, the renderer's own instance, not through the shared glow material.
	/// </summary>
	static Color Emission(TurnOffLights room, int container) { return room.lightAndEmissionContainers[container].transform.Find("Panel").GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"); }

	/// <summary>
	/// The breaker knob (a UI Image with a collider) in front of the player's eyes, on its L track: from the start 0.3
	/// along x to the corner, then 0.2 up along y to the end.
	/// </summary>
	static LightSwitch Breaker(TurnOffLights room, AstronautShadow astronaut = null)
	{
		LightSwitch breaker = null;
		EngineHost.Build(() =>
		{
			Transform panel = new GameObject("Breaker").transform;
			// The panel is 1 ahead of the player at height 0.8; the knob's local −0.3 puts it at x
			// 0, and the Corner child at the panel's origin serves as refTrans.
			panel.position = new Vector3(0.3f, 0.8f, 1f);
			GameObject corner = new GameObject("Corner");
			corner.transform.SetParent(panel, false);
			GameObject knob = new GameObject("Knob");
			knob.transform.SetParent(panel, false);
			knob.transform.localPosition = new Vector3(-0.3f, 0f, 0f);
			knob.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.1f);
			knob.AddComponent<Image>();
			breaker = knob.AddComponent<LightSwitch>();
			breaker.startHorizontal = true;
			breaker.sideIsX = true;
			breaker.upIsY = true;
			breaker.start = Vector3.zero;
			breaker.middle = new Vector3(0.3f, 0f, 0f);
			breaker.onPosition = new Vector3(0.3f, 0.2f, 0f);
			breaker.refTrans = corner.transform;
			breaker.automaticLight = room;
			breaker.scrollingUV = new GameObject("UV");
			breaker.scaleSpeed = 2f;
			breaker.onGradient = new GameObject("On");
			breaker.offGradient = new GameObject("Off");
			breaker.astronaut = astronaut;
		});
		return breaker;
	}

	/// <summary>Grabs the knob, drags it with the mouse along one leg of the L and then the other, and lets go.</summary>
	static void DragBreaker(bool toTheEnd)
	{
		// Going to the end moves along x, then y; going back moves along y, then x, each with the
		// opposite sign, retracing the L.
		EngineHost.SetButton("LeftClick", true);
		Frames(1);
		Drag(toTheEnd ? "Mouse X" : "Mouse Y", -10f);
		Drag(toTheEnd ? "Mouse Y" : "Mouse X", 10f);
		EngineHost.SetButton("LeftClick", false);
		// Lets 1.5 s pass after release so the breaker has finished before the caller asserts.
		Seconds(1.5f);
	}

	static void Drag(string axis, float value)
	{
		EngineHost.SetAxis(axis, value);
		// The axis is held for five frames and then zeroed, so the next drag starts from rest.
		Frames(5);
		EngineHost.SetAxis(axis, 0f);
	}

	[Fact]
	public void BreakerDraggedToTheEndCutsThePowerAndBackAtTheStartRestoresItAtTheSameBrightness()
	{
		Rigs.Player(Vector3.zero);
		TurnOffLights room = Room();
		int offEvents = 0, onEvents = 0;
		room.turnOffEvent.AddListener(() => offEvents++);
		room.turnOnEvent.AddListener(() => onEvents++);
		LightSwitch breaker = Breaker(room);
		Transform uvBar = breaker.scrollingUV.transform;
		Seconds(0.5f);

		// Two full cycles check that off and on repeat: each event fires once per cycle, and the
		// lamp comes back at 3, not at a reduced intensity.
		for (int cycle = 1; cycle <= 2; cycle++)
		{
			DragBreaker(true);
			Assert.True(breaker.isOff);
			Assert.False(Lamp(room, 0).enabled);
			Assert.True(Sign(room, 0).enabled);
			Assert.Equal(Color.black, Emission(room, 1));
			Assert.False(room.lightAndEmissionContainers[1].transform.Find("Sign").GetComponent<MeshRenderer>().enabled);
			Assert.False(room.tv.activeSelf);
			Assert.False(room.switchOff[0].activeSelf);
			// The UV bar is scaled to 0 in y while off and to 1 while on.
			Assert.Equal(0f, uvBar.localScale.y);
			Assert.Equal(cycle, offEvents);

			DragBreaker(false);
			Assert.False(breaker.isOff);
			Assert.True(Lamp(room, 0).enabled);
			Assert.Equal(3f, Lamp(room, 0).intensity, 3);
			Assert.Equal(1f, Sign(room, 0).intensity, 3);
			Assert.Equal(Glow, Emission(room, 1));
			Assert.True(room.tv.activeSelf);
			Assert.True(room.switchOff[0].activeSelf);
			Assert.Equal(1f, uvBar.localScale.y);
			Assert.Equal(cycle, onEvents);
		}
		AssertNoErrors();
	}

	[Fact]
	public void TheLoungeBreakerUnlocksTheDoorShowsTheCardAndArmsTheAstronautOnlyWhileThePowerIsOff()
	{
		Rigs.Player(Vector3.zero);
		Make<SinglePuzzleEvent>("Puzzles");
		UniqueARCardFunction card = Make<UniqueARCardFunction>("Cards", c =>
		{
			c.loungeIcon1 = new GameObject("Locked icon");
			c.loungeIcon2 = new GameObject("Open icon");
			c.loungeTrigger = new GameObject("Lounge card").AddComponent<ArTrigger>();
			c.lockedLounge = new GameObject("Lock").AddComponent<Image>();
		});
		InteractiveDoor door = Make<InteractiveDoor>("Lounge door", d =>
		{
			d.animator = d.gameObject.AddComponent<Animator>();
			d.muteDoorSounds = true;
			ShakeTriggerNew flicker = d.gameObject.AddComponent<ShakeTriggerNew>();
			flicker.lightAndEmissionContainers = new[] { new GameObject("Door lights"), new GameObject("Door glow") };
		});
		TurnOffLights room = Room(2, t =>
		{
			t.loungeDoor = door;
			t.loungeDoorLight = new GameObject("Door light");
			t.loungeAstroTrigger = new GameObject("Astronaut trigger");
			t.arCard = card;
		});
		AstronautShadow astronaut = Make<AstronautShadow>("Astronaut");
		Breaker(room, astronaut);
		Seconds(0.5f);
		// firstTime is cleared before the cycle; after power goes off and back on, it is true
		// again.
		card.loungeTrigger.firstTime = false;
		Assert.True(door.Locked);

		// Each pass checks one state: off unlocks the door, stops its flicker, shows the door
		// light, astronaut trigger and open icon, hides the lock, and readies the astronaut; on
		// reverses each.
		foreach (bool off in new[] { true, false })
		{
			DragBreaker(off);
			Assert.Equal(!off, door.Locked);
			Assert.Equal(!off, door.GetComponent<ShakeTriggerNew>().canFlicker);
			Assert.Equal(off, room.loungeDoorLight.activeSelf);
			Assert.Equal(off, room.loungeAstroTrigger.activeSelf);
			Assert.Equal(!off, card.loungeIcon1.activeSelf);
			Assert.Equal(off, card.loungeIcon2.activeSelf);
			Assert.Equal(!off, card.lockedLounge.enabled);
			Assert.Equal(off, astronaut.isReady);
		}
		Assert.True(card.loungeTrigger.firstTime);
		AssertNoErrors();
	}

	[Fact]
	public void EnteringADarkIncrementalRoomLightsItTwoContainersEveryHalfSecondWithACueAtEachStep()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		// 88200 samples at 44100 Hz make a two-second mono clip.
		AudioClip click = AudioClip.Create("click", 88200, 1, 44100, false);
		TurnOffLights room = Room(6, t =>
		{
			t.isIncremental = true;
			t.lightsStartOff = true;
			t.isTriggerVolume = true;
			// Gives container 1 a Lamp so that Lamp(room, 1) can show the first step lighting both
			// containers of its pair.
			AddChild<Light>(t.lightAndEmissionContainers[1], "Lamp");
			Rigs.Set(t, "audioSourceToCopy", new GameObject("Source").AddComponent<AudioSource>());
			Rigs.Set(t, "sc_lightOnSound", new SoundCue(new[] { click }));
		});
		Frames(2);
		Assert.False(Lamp(room, 0).enabled);
		Assert.Equal(Color.black, Emission(room, 5));

		// Something else in the trigger does nothing; the player turns the power on.
		room.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		Frames(1);
		Assert.False(Lamp(room, 0).enabled);
		// Steps run two containers at a time: 0 and 1 on entry, 2 and 3 after 0.5 s, 4 and 5 after
		// about 1 s, and the TV only after the last step.
		room.SendMessage("OnTriggerEnter", player);
		Frames(1);
		Assert.True(Lamp(room, 0).enabled && Lamp(room, 1).enabled);
		Assert.Equal(Glow, Emission(room, 1));
		Assert.False(Lamp(room, 2).enabled);
		Assert.Equal(Color.black, Emission(room, 3));

		Seconds(0.5f);
		Assert.True(Lamp(room, 2).enabled);
		Assert.Equal(Glow, Emission(room, 3));
		Assert.False(Lamp(room, 4).enabled);
		Assert.False(room.tv.activeSelf);

		Seconds(0.55f);
		Assert.True(Lamp(room, 4).enabled);
		Assert.Equal(3f, Lamp(room, 4).intensity, 3);
		Assert.Equal(Glow, Emission(room, 5));
		Assert.True(room.tv.activeSelf);
		Assert.True(room.switchOff[0].activeSelf);
		// One light-on cue at the lamp of each step.
		ParticleSoundEmitter[] cues = Object.FindObjectsOfType<ParticleSoundEmitter>();
		Assert.Equal(new[] { 0f, 2f, 4f }, cues.Select(c => c.transform.position.x).OrderBy(x => x));
		Assert.All(cues, c => Assert.Equal(click, c.GetComponent<AudioSource>().clip));

		// A second entry while inside changes nothing.
		room.SendMessage("OnTriggerEnter", player);
		Frames(1);
		Assert.Equal(3, Object.FindObjectsOfType<ParticleSoundEmitter>().Length);
		AssertNoErrors();
	}

	[Fact]
	public void WhileThePlayerIsInTheRoomTheRemoteSwitchLeavesThePowerOn()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		TurnOffLights room = Room();
		// OnTriggerStay from the player marks the room as occupied, so TurnOffPowerHelper leaves
		// the lamp on until outOfRoom is set.
		VolumetricLightHelper volume = Make<VolumetricLightHelper>("Volume", v => v.lightVolume = room);
		Frames(1);

		volume.SendMessage("OnTriggerStay", new GameObject("Crate").AddComponent<BoxCollider>());
		volume.SendMessage("OnTriggerStay", player);
		room.TurnOffPowerHelper();
		Assert.True(Lamp(room, 0).enabled);

		room.outOfRoom = true;
		room.TurnOffPowerHelper();
		Assert.False(Lamp(room, 0).enabled);
		AssertNoErrors();
	}

	[Fact]
	public void LightUpFadesItsLightsAndEmissionUpOnTheFirstEntryAndAgainOnlyOnceItsLightIsOff()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		Light other = new GameObject("Other").AddComponent<Light>();
		MeshRenderer panel = new GameObject("Panel").AddComponent<MeshRenderer>();
		panel.sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
		LightUp up = Make<LightUp>("Ceiling light", l =>
		{
			l.gameObject.AddComponent<SphereCollider>();
			// triggerRange becomes the sphere collider's radius, as the first asserts show; the
			// lights start at initialIntensity, and the panel's second material (materialIndex 1)
			// starts at initialEmis.
			l.triggerRange = 4f;
			l.lights = new[] { l.gameObject.AddComponent<Light>(), other };
			l.initialIntensity = 0.2f;
			l.finalIntensity = 4f;
			l.lightSpeed = 3f;
			l.emission = new[] { panel.gameObject };
			l.materialIndex = 1;
			l.initialEmis = 0.1f;
			l.finalEmis = 0.9f;
			l.deactivateObject = new GameObject("Halo");
		});
		Frames(1);
		Light own = up.GetComponent<Light>();
		Assert.Equal(4f, up.GetComponent<SphereCollider>().radius);
		Assert.Equal(0.2f, other.intensity);
		Assert.Equal(0.1f, panel.materials[1].GetColor("_EmissionColor").r, 3);
		Assert.False(up.deactivateObject.activeSelf);

		up.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		Frames(1);
		Assert.Equal(0.2f, other.intensity);
		// With lightSpeed 3, the lights climb from 0.2 toward 4: partway after 0.2 s, and at 4
		// after another 3 s. Emission reaches 0.9 in each colour channel, and the Halo object is
		// turned on.
		up.SendMessage("OnTriggerEnter", player);
		Seconds(0.2f);
		Assert.InRange(other.intensity, 1f, 3.9f);
		Assert.True(up.deactivateObject.activeSelf);
		Seconds(3f);
		Assert.Equal(4f, own.intensity);
		Assert.Equal(4f, other.intensity);
		Assert.Equal(new Color(0.9f, 0.9f, 0.9f, 1f), panel.materials[1].GetColor("_EmissionColor"));

		// Lit: entering again changes nothing; once its light is switched off, an entry fades it up again.
		up.SendMessage("OnTriggerEnter", player);
		Frames(1);
		Assert.Equal(4f, other.intensity);
		// Disabling its own light is what rearms LightUp: the next entry re-enables it and starts
		// the fade again from the initial intensity.
		own.enabled = false;
		up.SendMessage("OnTriggerEnter", player);
		Frames(1);
		Assert.True(own.enabled);
		Assert.InRange(other.intensity, 0.2f, 1f);
		AssertNoErrors();
	}

	[Fact]
	public void LightOffTriggerZeroesItsLightsWhenThePlayerEntersAndLeavesThemOn()
	{
		Collider player = Rigs.Player(Vector3.zero).GetComponent<CharacterController>();
		Light[] lights = { new GameObject("A").AddComponent<Light>(), new GameObject("B").AddComponent<Light>() };
		lights[1].intensity = 2.5f;
		LightOffTrigger trigger = Make<LightOffTrigger>("Blackout", t => t.lights = lights);

		trigger.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		Assert.Equal(2.5f, lights[1].intensity);
		// The player zeroes every light's intensity but leaves the lights enabled, while the crate
		// before it left the 2.5 intensity untouched.
		trigger.SendMessage("OnTriggerEnter", player);
		Assert.All(lights, l => Assert.Equal(0f, l.intensity));
		Assert.All(lights, l => Assert.True(l.enabled));
		AssertNoErrors();
	}
}
