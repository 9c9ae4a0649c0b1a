/*
 * Tests for the sounds of physical objects. The constructor builds an AudioController surface
 * system that looks up cues by title, a one-shot pool of two, and a carpet floor. The tests send
 * OnCollisionEnter and OnCollisionStay with collisions from EngineHost.MakeCollision and move
 * transforms by hand at 60 steps a second. They read the results from playing ParticleSoundEmitter
 * sources, from AudioSource.PlayedClips and from the looping sources. The cases are impacts, the
 * rolling loop, rotation clicks, footstep zones, and pick-up and drop sounds.
 */
using System.Linq;
using Station;
using Station.Audio;
using Station.Interaction;
using UnityEngine;
using Xunit;

public class PhysicalSoundTests : SceneTest
{
	/// <summary>
	/// Materials are matched by reference, so each one is its own instance.
	/// </summary>
	readonly PhysicMaterial metal = new PhysicMaterial(), glass = new PhysicMaterial(), carpet = new PhysicMaterial(), grate = new PhysicMaterial();
	/// <summary>
	/// The hit clips last 0.3 s, which sets how long an emitter stays alive.
	/// </summary>
	readonly AudioClip hit = AudioRig.Clip("hit", 0.3f), thud = AudioRig.Clip("thud", 0.3f), clink = AudioRig.Clip("clink", 0.3f),
		slide = AudioRig.Clip("slide", 1f), clang = AudioRig.Clip("clang", 0.3f);
	readonly Collider floor;

	/// <summary>The AudioController's surface system: metal hits (and slides) by default, thuds on carpet, clangs on
	/// grate, clinks on glass; the global curve passes the volume through.</summary>
	public PhysicalSoundTests()
	{
		// With no material, the default surface gives metal its hit and slide cues. The pair entry
		// names the metal-on-glass cue. Glass is listed as a child of metal with id 0.
		SurfaceCollisionSystem surfaces = new SurfaceCollisionSystem
		{
			defaultSurfaceCollsionSounds = Surface(null, Cues(metal, "Metal Hit", "Metal Slide")),
			objToObj_SoundCue_Titles = new[] { new MatOnMatTitlePointer(metal, glass, "Metal on Glass") },
			objectMaterialParents = new[] { new ParentPhysMaterial { material = metal, children = new[] { new ChildPhysMaterial { material = glass, id = 0 } } } },
		};
		SoundCueCollection collection = new SoundCueCollection();
		// Only "Metal Slide" has a lower volume bound (0.2). The other cues always play at full
		// volume before the global curve.
		Rigs.Set(collection, "cues", new[] { Titled("Metal Hit", hit), Titled("Metal Slide", slide, 0.2f), Titled("Metal on Carpet", thud), Titled("Metal on Grate", clang), Titled("Metal on Glass", clink) });
		Rigs.Set(surfaces, "soundCues", collection);
		// Carpet and grate have only an enter cue for metal, with no stay cue.
		Rigs.Set(surfaces, "objectToSurfaceCollisionSounds", new[] { Surface(carpet, Cues(metal, "Metal on Carpet", null)), Surface(grate, Cues(metal, "Metal on Grate", null)) });
		// The identity curve on 0–1 passes impact volumes through unchanged.
		Rigs.Set(surfaces, "globalObjectCollisionVolume", AnimationCurve.Linear(0f, 0f, 1f, 1f));
		Make<AudioController>("AudioController", c => Rigs.Set(c, "surfaceCollisionSystem", surfaces));
		Rigs.OneShotPool(2);
		// The floor starts as carpet. The rolling test clears its material.
		floor = new GameObject("Floor").AddComponent<BoxCollider>();
		floor.sharedMaterial = carpet;
	}

	static TitledSoundCue Titled(string title, AudioClip clip, float minVolume = 1f)
	{
		// Pitch is fixed at 1 and the volume range runs from minVolume to 1. The clip converts
		// implicitly to a CueClip.
		TitledSoundCue cue = new TitledSoundCue { title = title, volumeMinMax = new Vector2(minVolume, 1f), pitchMinMax = Vector2.one };
		Rigs.Set(cue, "clips", new CueClip[] { clip });
		return cue;
	}

	static SoundCuePhyscialMat Cues(PhysicMaterial material, string enter, string stay)
	{
		SoundCuePhyscialMat cues = new SoundCuePhyscialMat { material = material };
		Rigs.Set(cues, "enterSoundCue", enter);
		Rigs.Set(cues, "staySoundCue", stay);
		return cues;
	}

	static SurfaceMaterial Surface(PhysicMaterial material, params SoundCuePhyscialMat[] cues)
	{
		SurfaceMaterial surface = new SurfaceMaterial { surfaceMaterial = material };
		Rigs.Set(surface, "objectSoundCues", cues);
		return surface;
	}

	/// <summary>An object of the given material with its rigidbody, collider and source, and the sound script.</summary>
	static T Body<T>(string name, PhysicMaterial material, Vector3 position) where T : PhysicalObject
	{
		// The object is built inside EngineHost.Build. Its source has a spatialBlend of 1 so a
		// test can check that emitted sounds copy it.
		T body = null;
		EngineHost.Build(() =>
		{
			GameObject go = new GameObject(name);
			go.transform.position = position;
			go.AddComponent<BoxCollider>().sharedMaterial = material;
			go.AddComponent<Rigidbody>();
			AudioRig.Source(go).spatialBlend = 1f;
			body = go.AddComponent<T>();
		});
		return body;
	}

	/// <summary>Moves the object as the physics would, at a speed, for a time.</summary>
	static void Move(Component body, Vector3 velocity, float seconds)
	{
		// Each step moves one sixtieth of the velocity and runs one frame. For example, 0.6 s
		// gives RoundToInt(36) = 36 steps.
		for (int i = 0; i < Mathf.RoundToInt(seconds * 60f); i++)
		{
			body.transform.position += velocity / 60f;
			Frames(1);
		}
	}

	static AudioSource[] Emitted()
	{
		// Only emitters whose source is still playing are counted.
		return Object.FindObjectsOfType<ParticleSoundEmitter>().Select(e => e.GetComponent<AudioSource>()).Where(s => s.isPlaying).ToArray();
	}

	[Fact]
	public void ImpactsPlayTheCueForTheSurfaceOrTheOtherObjectsMaterialOnlyOnceTheObjectHasSettled()
	{
		PhysicalObject can = Body<PhysicalObject>("Can", metal, new Vector3(0f, 2f, 0f));
		PhysicalObject bottle = Body<PhysicalObject>("Bottle", glass, new Vector3(1f, 0f, 0f));
		// Right after spawning, and again 2.1 s later with the can still at rest, a collision must
		// play nothing.
		can.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(floor, Vector3.zero));
		Seconds(2.1f);
		can.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(floor, Vector3.zero));
		Assert.Empty(Emitted());

		// Falling at 0.625 m/s (a quarter of the speed for full volume on the object's scale): it lands on the carpet.
		Move(can, new Vector3(0f, -0.625f, 0f), 0.6f);
		// After 0.6 s of falling, the contact with the carpet floor must play the carpet cue.
		can.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(floor, new Vector3(0f, 0f, 0.5f), new Vector3(0f, 0f, -0.5f)));
		AudioSource landed = Emitted().Single();
		Assert.Same(thud, landed.clip);
		// 0.625 m/s is a quarter of full-volume speed. Through the identity curve that gives a
		// volume of 0.25.
		Assert.Equal(0.25f, landed.volume, 2);
		Assert.Equal(1f, landed.spatialBlend);
		Frames(1);
		// A frame later there is still just the one emitter, with no second sound for the same
		// landing.
		Assert.Single(Object.FindObjectsOfType<ParticleSoundEmitter>());

		// Metal on glass: one sound for the pair, though both objects report the contact.
		Seconds(0.3f);
		can.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(bottle.GetComponent<Collider>(), new Vector3(0.5f, 0f, 0f)));
		bottle.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(can.GetComponent<Collider>(), new Vector3(0.5f, 0f, 0f)));
		// The can and the bottle both report the contact, but only one clink is added after the
		// earlier thud.
		Assert.Equal(new[] { thud, clink }, AudioSource.PlayedClips);
		Seconds(0.4f);
		// 0.4 s is longer than the 0.3 s clip, so the emitter has gone by then.
		Assert.Empty(Object.FindObjectsOfType<ParticleSoundEmitter>());
		AssertNoErrors();
	}

	[Fact]
	public void RollingLoopStartsAndFollowsTheSpeedInTheRollingObjectsSoundSettings()
	{
		PhysicalObject ball = Body<PhysicalObject>("Ball", metal, Vector3.zero);
		// With no floor material, the default surface's slide cue is used.
		floor.sharedMaterial = null;
		Seconds(3f);
		// Exactly one FadeableAudioSource is expected on the object after three seconds, with
		// spatialBlend copied from the object's source.
		FadeableAudioSource rolling = ball.GetComponents<FadeableAudioSource>().Single();
		Assert.Equal(1f, rolling.Source.spatialBlend);
		ball.SendMessage("OnCollisionStay", EngineHost.MakeCollision(floor));
		for (int i = 0; i < 3; i++)
		{
			// Three bursts at 3.75 m/s, each followed by a stay report, should leave the loop
			// playing the slide clip at about 0.6.
			Move(ball, new Vector3(3.75f, 0f, 0f), 0.25f);
			ball.SendMessage("OnCollisionStay", EngineHost.MakeCollision(floor));
		}
		Frames(1);
		Assert.Same(slide, rolling.Source.clip);
		Assert.True(rolling.Source.isPlaying && rolling.Source.loop);
		Assert.Equal(0.6f, rolling.Source.volume, 1);

		// At 6 m/s the loop is expected at full volume.
		Move(ball, new Vector3(6f, 0f, 0f), 0.6f);
		ball.SendMessage("OnCollisionStay", EngineHost.MakeCollision(floor));
		Frames(1);
		Assert.Equal(1f, rolling.Source.volume, 2);

		Seconds(0.6f);
		ball.SendMessage("OnCollisionStay", EngineHost.MakeCollision(floor));
		Seconds(0.1f);
		// After resting and one stay report, the volume falls to zero within 0.1 s. The component
		// is still there, since Unity's bool test is true while an object is not destroyed.
		Assert.Equal(0f, rolling.Source.volume);
		Assert.True(rolling);
	}

	[Fact]
	public void TurningObjectClicksEveryTriggerAngle()
	{
		AudioClip tick = AudioRig.Clip("tick", 0.05f);
		PhysicalObjectWithRotationalSounds dial = Body<PhysicalObjectWithRotationalSounds>("Dial", metal, Vector3.zero);
		Rigs.Set(dial, "rotatingSounds", AudioRig.Cue(tick));
		// A turn in the first frame makes no click. After two seconds, nine 10° steps of six
		// frames each, 90° in all, should give three ticks.
		dial.transform.Rotate(0f, 90f, 0f);
		Frames(1);
		Assert.Empty(AudioSource.PlayedClips);
		Seconds(2f);
		for (int i = 0; i < 9; i++)
		{
			dial.transform.Rotate(0f, 10f, 0f);
			Frames(6);
		}
		Assert.Equal(new[] { tick, tick, tick }, AudioSource.PlayedClips);
	}

	[Fact]
	public void SmallestFootstepZoneSetsTheFootstepMaterialForThePlayerAndForObjectsInIt()
	{
		Player player = Rigs.Player(Vector3.zero);
		AudioSource feet = AudioRig.Source(player.gameObject);
		SoundCueMaterial onGrate = new SoundCueMaterial(new[] { clang }, grate), onCarpet = new SoundCueMaterial(new[] { thud }, carpet);
		// Each footstep set pairs clips with a material, so the active zone's material picks the
		// clip.
		Rigs.Set(player, "footstepsSoundClips", new[] { onCarpet, onGrate });
		// Hall is 10 × 10 and Catwalk 2 × 2, both around the origin. Inside both, the smaller one
		// should win.
		FootstepZone hall = Zone("Hall", carpet, 10f), catwalk = Zone("Catwalk", grate, 2f);
		Collider body = player.GetComponent<CharacterController>();

		hall.SendMessage("OnTriggerEnter", body);
		catwalk.SendMessage("OnTriggerEnter", body);
		Assert.Same(grate, player.FootStepZonePMat);
		player.SendMessage("PlayFootstepSound", false);
		Assert.Same(clang, AudioSource.PlayedClips.Last());
		catwalk.SendMessage("OnTriggerExit", body);
		// Leaving the catwalk falls back to the hall's carpet. Leaving both clears the material to
		// null.
		Assert.Same(carpet, player.FootStepZonePMat);
		hall.SendMessage("OnTriggerExit", body);
		Assert.Null(player.FootStepZonePMat);

		// A crate landing inside the catwalk zone sounds as on a grate, whatever it touches.
		PhysicalObject crate = Body<PhysicalObject>("Crate", metal, Vector3.zero);
		// The crate skips the ignored first collision, so the contact after 2.1 s counts. At the
		// origin it is inside the catwalk zone, so grate wins over the carpet floor.
		crate.SkipIgnoreFirstCollision();
		Seconds(2.1f);
		crate.SendMessage("OnCollisionEnter", EngineHost.MakeCollision(floor));
		Assert.Same(clang, Emitted().Single().clip);
	}

	[Fact]
	public void PickingUpAndDroppingPlaysTheirCuesAndFadesTheHeldLoops()
	{
		Rigs.Player(Vector3.zero);
		AudioClip lift = AudioRig.Clip("lift", 0.1f), put = AudioRig.Clip("put", 0.1f), first = AudioRig.Clip("first", 0.1f);
		// The radio sits 1 unit in front of the player and 0.8 up, where the held button is
		// expected to grab it.
		PhysicalObject radio = Body<PhysicalObject>("Radio", metal, new Vector3(0f, 0.8f, 1f));
		AudioSource hum = null, buzz = null;
		EngineHost.Build(() =>
		{
			Pickupable pickupable = radio.gameObject.AddComponent<Pickupable>();
			// The pickup, drop and extra-pickup cues share this one source.
			AudioSource cues = AudioRig.Source(radio.gameObject);
			PickupAndDropSounds sounds = radio.gameObject.AddComponent<PickupAndDropSounds>();
			Rigs.Set(sounds, "pickupable", pickupable);
			Rigs.Set(sounds, "audioSource", cues);
			Rigs.Set(sounds, "sc_pickup", AudioRig.Cue(lift));
			Rigs.Set(sounds, "sc_drop", AudioRig.Cue(put));
			ExtraPickupSound extra = radio.gameObject.AddComponent<ExtraPickupSound>();
			Rigs.Set(extra, "pickupable", pickupable);
			Rigs.Set(extra, "audioSource", cues);
			Rigs.Set(extra, "sc_pickup", AudioRig.Cue(first));

			// The hum loop runs through the fader at 0.2 and rises while held. The buzz runs
			// through the influencer and fades out when dropped.
			hum = AudioRig.Source(radio.gameObject);
			hum.clip = AudioRig.Clip("hum", 2f);
			hum.loop = true;
			hum.volume = 0.2f;
			FadeableAudioSource fader = radio.gameObject.AddComponent<FadeableAudioSource>();
			fader.Source = hum;
			EmitSoundWhileHeld held = radio.gameObject.AddComponent<EmitSoundWhileHeld>();
			Rigs.Set(held, "fadeableAudioSource", fader);
			Rigs.Set(held, "droppedVolume", 0.2f);
			Rigs.Set(held, "fadeTime", 0.5f);

			buzz = AudioRig.Source(radio.gameObject);
			AudioSourceInfluencer influencer = radio.gameObject.AddComponent<AudioSourceInfluencer>();
			Rigs.Set(influencer, "audioSource", buzz);
			EmitSoundWhileHeldInfluencer heldInfluence = radio.gameObject.AddComponent<EmitSoundWhileHeldInfluencer>();
			Rigs.Set(heldInfluence, "influencer", influencer);
			Rigs.Set(heldInfluence, "fadeTime", 0.5f);
		});
		Frames(2);
		// The buzz starts silent before any pickup.
		Assert.Equal(0f, buzz.volume);

		for (int round = 0; round < 2; round++)
		{
			// The player, looking at the radio, holds the interact button to carry it.
			EngineHost.SetButton("LeftClick", true);
			// 0.6 s covers the 0.5 s fades: while held, both loops are at 1. Once dropped, the hum
			// is back at 0.2 and the buzz at 0.
			Seconds(0.6f);
			Assert.Same(radio.GetComponent<Pickupable>(), Player.CarriedObject);
			Assert.Equal(1f, hum.volume);
			Assert.Equal(1f, buzz.volume);
			EngineHost.SetButton("LeftClick", false);
			Seconds(0.6f);
			Assert.Equal(0.2f, hum.volume);
			Assert.Equal(0f, buzz.volume);
		}
		// The extra cue takes the first pickup only; the second hands back to the object's own sounds.
		Assert.Equal(new[] { lift, first, put, lift, put }, AudioSource.PlayedClips.Where(c => c != hum.clip));
		AssertNoErrors();
	}

	static FootstepZone Zone(string name, PhysicMaterial material, float size)
	{
		FootstepZone zone = null;
		EngineHost.Build(() =>
		{
			BoxCollider box = new GameObject(name).AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(size, 1f, size);
			box.sharedMaterial = material;
			zone = box.gameObject.AddComponent<FootstepZone>();
		});
		return zone;
	}
}
