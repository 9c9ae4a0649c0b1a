/*
 * Exercises the audio zone components in a test scene by playing each one through timed steps and
 * reading back its results. Controller builds an AudioController whose music and ambience
 * organizers, MasterMixer and ReverbSystem get their private fields through Rigs.Set. The
 * MasterMixer and the Config snapshots share the mixer field. Zones are entered by sending
 * OnTriggerEnter and OnTriggerExit messages or by calling AddThisZone, and time moves with Frames
 * and Seconds. The tests then check source volumes, active snapshots and mixer floats. Playing
 * finds a clip's source on the controller, so a null result means a faded-out source has been
 * removed.
 */
using System.Linq;
using Station.Audio;
using Station.Audio.Mixer;
using Station.Audio.Reverb;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class AudioZoneTests : SceneTest
{
	/// <summary>
	/// A new mixer per test instance, so snapshots, weights and floats set by the code under test
	/// are read back from this same object.
	/// </summary>
	readonly AudioMixer mixer = new AudioMixer("Master");
	/// <summary>
	/// Playing matches sources by these clip instances, so each zone or moment must reference the
	/// same object to be found.
	/// </summary>
	readonly AudioClip calm = AudioRig.Clip("calm", 5f), tense = AudioRig.Clip("tense", 5f), hum = AudioRig.Clip("hum", 5f);

	/// <summary>The scene's AudioController: music switched by triggers, ambience by zones, the mixer with a default
	/// snapshot and a reverb system whose room 1 ("Hall") has a Decay of 3 against the default 1.</summary>
	AudioController Controller(params AudioClip[] musicTracks)
	{
		return Make<AudioController>("AudioController", c =>
		{
			ZoneOrganizer music = new ZoneOrganizer(), ambience = new ZoneOrganizer();
			// Only the music organizer is set to switch by trigger; zoneTracks are the clips that
			// numbered track zones index into.
			Rigs.Set(music, "triggeredBy", ZoneOrganizer.ZoneTriggerType.Trigger);
			Rigs.Set(music, "zoneTracks", musicTracks);
			Rigs.Set(ambience, "zoneTracks", new AudioClip[0]);
			ReverbSystem reverb = new ReverbSystem();
			// The default Decay of 1 is the baseline that a reverb zone's strength interpolates
			// from.
			Rigs.Set(reverb, "defaultValues", Room("Default", 1f));
			// Room indices follow this array: 0 is Cabin and 1 is Hall, which the reverb test
			// expects CurrentRoom to report.
			Rigs.Set(reverb, "rooms", new[] { Room("Cabin", 0.5f), Room("Hall", 3f) });
			MasterMixer master = new MasterMixer();
			Rigs.Set(master, "mixer", mixer);
			Rigs.Set(master, "defaultMixerConfig", Config("Default"));
			Rigs.Set(master, "theReverbSystem", reverb);
			Rigs.Set(c, "musicOrganizer", music);
			Rigs.Set(c, "ambientOrganizer", ambience);
			Rigs.Set(c, "mixer", master);
		});
	}

	static ReverbRoom Room(string name, float decay)
	{
		object room = new ReverbRoom { roomName = name };
		// With a 1 s interpolationTime, every reverb change in these tests takes one second to
		// reach its target.
		Rigs.Set(room, "interpolationTime", 1f);
		Rigs.Set(room, "mixerValues", new[] { new MixerFloatValue("Decay", decay) });
		return (ReverbRoom)room;
	}

	MixerConfiguration Config(string snapshot)
	{
		// One snapshot at full weight; the 0.5 interpolationTime is what the priority test reads
		// back as TransitionDuration.
		return new MixerConfiguration { snapshots = new[] { new AudioMixerSnapshot(mixer, snapshot) }, weights = new[] { 1f }, interpolationTime = 0.5f };
	}

	static SoundZone Zone(string name, SoundZoneProperties properties)
	{
		return Make<SoundZone>(name, z =>
		{
			z.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			z.properties = properties;
		});
	}

	static AudioSource Playing(AudioController controller, AudioClip clip)
	{
		// SingleOrDefault returns null when no source holds the clip and throws if two do, so a
		// duplicate source for one clip fails the test.
		return controller.GetComponents<AudioSource>().SingleOrDefault(s => s.clip == clip);
	}

	[Fact]
	public void EnteringZonesCrossFadesTheMusicAndAnAmbienceZoneFadesOutOnLeaving()
	{
		AudioController controller = Controller();
		Collider player = AudioRig.PlayerCollider(Vector3.zero);
		// The timings below treat the third argument as the fade time in seconds and the fourth as
		// the target volume.
		SoundZone lounge = Zone("Lounge", new SoundZoneProperties(SoundType.Music, calm, 1f, 0.8f));
		SoundZone lab = Zone("Lab", new SoundZoneProperties(SoundType.Music, tense, 1f, 1f));
		SoundZone engine = Zone("Engine", new SoundZoneProperties(SoundType.Ambience, hum, 0.5f, 0.5f));
		// One frame lets the freshly made components initialise before any trigger is sent.
		Frames(1);

		lounge.SendMessage("OnTriggerEnter", player);
		// 1.1 s passes the lounge's 1 s fade, so calm has reached its 0.8 target.
		Seconds(1.1f);
		AudioSource calmSource = Playing(controller, calm);
		Assert.True(calmSource.isPlaying && calmSource.loop);
		Assert.Equal(0.8f, calmSource.volume);

		lab.SendMessage("OnTriggerEnter", player);
		Seconds(0.5f);
		// Halfway through the lab's 1 s cross-fade, calm has fallen from 0.8 to 0.4 and tense has
		// risen from 0 to 0.5, checked to one decimal place.
		Assert.Equal(0.4f, calmSource.volume, 1);
		Assert.Equal(0.5f, Playing(controller, tense).volume, 1);
		Seconds(0.6f);
		// The faded-out calm source has been destroyed, and a destroyed Unity object compares as
		// false.
		Assert.False(calmSource);
		// Music changes only by entering another zone: leaving this one keeps it.
		lab.SendMessage("OnTriggerExit", player);
		Seconds(1.1f);
		Assert.Equal(1f, Playing(controller, tense).volume);

		engine.SendMessage("OnTriggerEnter", player);
		Seconds(0.6f);
		Assert.Equal(0.5f, Playing(controller, hum).volume);
		// Ambience plays alongside the music rather than replacing it.
		Assert.True(Playing(controller, tense).isPlaying);
		engine.SendMessage("OnTriggerExit", player);
		Seconds(0.6f);
		// Leaving the ambience zone fades hum out over 0.5 s, after which its source is gone.
		Assert.Null(Playing(controller, hum));
		AssertNoErrors();
	}

	[Fact]
	public void TrackZonesPlayTheOrganizersTrackTheDebugMaterialMarksThemAndAMissingTrackFadesTheMusicOut()
	{
		AudioController controller = Controller(calm, tense);
		// An integer in place of a clip selects a track by index from the organizer's zoneTracks:
		// 0 is calm and 1 is tense.
		SoundZone first = Zone("First", new SoundZoneProperties(SoundType.Music, 0, 0.5f, 1f));
		SoundZone second = Zone("Second", new SoundZoneProperties(SoundType.Music, 1, 0.5f, 1f));
		Make<SoundZoneMaterialSpawner>("ZoneDebug", s =>
		{
			System.Type look = typeof(SoundZoneMaterialSpawner).GetNestedType("ZoneMaterialParameters", System.Reflection.BindingFlags.NonPublic);
			// The parameter type is private and nested, so it is found and built by reflection,
			// with arguments in its constructor's order.
			Rigs.Set(s, "defaultMusicMaterial", System.Activator.CreateInstance(look, Color.cyan, 8f, -0.07f, 10f));
		});
		Frames(1);

		// AddThisZone enters the zone directly, with no trigger message.
		second.AddThisZone();
		Seconds(0.6f);
		Assert.Equal(1, controller.Music.CurrentlyPlayingTrack);
		Assert.Equal(1f, Playing(controller, tense).volume);
		// The active zone's material reports _Activated as 1 while the other music zone's reports
		// 0.
		Assert.Equal(1f, second.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_Activated"));
		Assert.Equal(0f, first.GetComponent<MeshRenderer>().sharedMaterial.GetFloat("_Activated"));

		// Index 5 is past the two tracks, so an error is logged and the current music fades out
		// instead.
		Zone("Broken", new SoundZoneProperties(SoundType.Music, 5, 0.5f, 1f)).AddThisZone();
		Assert.Contains("[Error] Track doesn't exist! :C", EngineHost.Log);
		Seconds(0.6f);
		Assert.Null(Playing(controller, tense));
	}

	[Fact]
	public void TopPriorityMixerConfigurationPicksTheSnapshotsAndADuplicateControllerLeavesThemAlone()
	{
		Controller();
		// Building the controller applies the default configuration straight away.
		Assert.Equal("Default", mixer.ActiveSnapshots.Single().name);
		MonoBehaviour terminal = Make<SoundZone>("Terminal"), alarm = Make<SoundZone>("Alarm");
		MasterMixer.AddMixerConfig(terminal, Config("Terminal"), 5);
		MasterMixer.AddMixerConfig(alarm, Config("Alarm"), 10);
		// The same owner again at priority 20 with an empty configuration; the test expects Alarm
		// to stay active.
		MasterMixer.AddMixerConfig(terminal, new MixerConfiguration(), 20);
		// Of the registered priorities, 10 wins over 5.
		Assert.Equal("Alarm", mixer.ActiveSnapshots.Single().name);
		Assert.Equal(0.5f, mixer.TransitionDuration);

		// A second controller (a scene mistake it checks for) removes itself and leaves the registered configurations.
		AudioController duplicate = Controller();
		Frames(1);
		// After one frame the duplicate has destroyed itself, but the registrations made before it
		// remain.
		Assert.False(duplicate);
		MasterMixer.RemoveMixerConfig(alarm);
		// Removing the top configuration falls back to the next one, and removing the last falls
		// back to Default.
		Assert.Equal("Terminal", mixer.ActiveSnapshots.Single().name);
		MasterMixer.RemoveMixerConfig(terminal);
		Assert.Equal("Default", mixer.ActiveSnapshots.Single().name);
	}

	[Fact]
	public void MomentFadesItsMixerValueSourceAndMusicInAndOutMoreThanOnce()
	{
		AudioController controller = Controller();
		// LowPass starts at 22000 so the test can check that EndMoment returns it there.
		mixer.SetFloat("LowPass", 22000f);
		// The type is looked up by its name as spelled and filled by reflection.
		System.Type valueType = typeof(Moment).Assembly.GetType("Station.Audio.Mixer.ExsposedPropertyValue");
		object lowPass = System.Activator.CreateInstance(valueType);
		valueType.GetField("propertyName").SetValue(lowPass, "LowPass");
		valueType.GetField("targetValue").SetValue(lowPass, 500f);
		valueType.GetField("interpolationTime").SetValue(lowPass, 1f);
		System.Array values = System.Array.CreateInstance(valueType, 1);
		values.SetValue(lowPass, 0);
		AudioSource drone = AudioRig.Source("Drone");
		drone.clip = hum;
		drone.volume = 0f;
		Moment moment = Make<Moment>("Blackout", m =>
		{
			FadeableAudioSource fader = m.gameObject.AddComponent<FadeableAudioSource>();
			fader.Source = drone;
			fader.defaultFadeTime = 0.5f;
			// A moment that runs again needs its sources kept at zero volume (by default a fader destroys them).
			fader.destroyWhenVolumeIsZero = false;
			// With onlyTriggerOnce false the moment can run in both rounds of the loop.
			Rigs.Set(m, "startingDelay", 0.5f);
			Rigs.Set(m, "onlyTriggerOnce", false);
			Rigs.Set(m, "exsposedValues", values);
			Rigs.Set(m, "fadeableAudioSources", new[] { fader });
			Rigs.Set(m, "musicEnabled", true);
			Rigs.Set(m, "music", new SoundZoneProperties(SoundType.Music, tense, 0.5f, 1f));
		});
		Frames(1);

		for (int round = 0; round < 2; round++)
		{
			moment.InitiateMoment();
			// 0.4 s is still inside the 0.5 s startingDelay, so the drone has not started fading
			// in.
			Seconds(0.4f);
			Assert.Equal(0f, drone.volume);
			// At 1.6 s, 0.5 s of delay is over, and LowPass has finished its 1 s move to 500. The
			// drone's 0.5 s fade and the music have also finished.
			Seconds(1.2f);
			float value;
			Assert.True(mixer.GetFloat("LowPass", out value));
			Assert.Equal(500f, value, 1);
			Assert.True(drone.isPlaying);
			Assert.Equal(1f, drone.volume);
			Assert.Equal(1f, Playing(controller, tense).volume);

			moment.EndMoment();
			// 1.1 s after EndMoment, LowPass is back at 22000 and the drone is at zero but still
			// present, while the music source is gone.
			Seconds(1.1f);
			mixer.GetFloat("LowPass", out value);
			Assert.Equal(22000f, value, 1);
			Assert.Equal(0f, drone.volume);
			Assert.Null(Playing(controller, tense));
		}
		AssertNoErrors();
	}

	[Fact]
	public void ReverbZoneLerpsTheMixerTowardItsRoomByStrengthAndUnknownRoomsAreIgnored()
	{
		Controller();
		mixer.SetFloat("Decay", 1f);
		SoundZoneProperties properties = new SoundZoneProperties(SoundType.Ambience, hum, 0f, 1f);
		properties.reverbTriggerEnabled = true;
		// "Hall" resolves to room 1 at strength 0.5.
		properties.reverbRoom = new RoomPointer("Hall", 0.5f);
		Zone("Hall", properties).AddThisZone();
		Assert.Equal(1, ReverbSystem.System.CurrentRoom);
		Seconds(0.5f);
		float decay;
		mixer.GetFloat("Decay", out decay);
		// Target Decay = 1 + (3 − 1) × 0.5 = 2, reached over Hall's 1 s interpolation, so at 0.5 s
		// it is 1.5.
		Assert.Equal(1.5f, decay, 1);
		Seconds(0.6f);
		mixer.GetFloat("Decay", out decay);
		Assert.Equal(2f, decay);

		// Index 7 is past the rooms array and leaves the current room as it was. A name matching
		// no room gives index -1.
		ReverbSystem.System.SetRoom(7);
		Assert.Equal(1, ReverbSystem.System.CurrentRoom);
		Assert.Equal(-1, new RoomPointer("Attic").room);
	}

	[Fact]
	public void SnapshotTriggersTransitionWhenThePlayerEntersOrLeaves()
	{
		Collider player = AudioRig.PlayerCollider(Vector3.zero);
		AudioMixerSnapshot quiet = new AudioMixerSnapshot(mixer, "Quiet"), loud = new AudioMixerSnapshot(mixer, "Loud");
		SnapshotTrigger blend = Make<SnapshotTrigger>("Blend", t =>
		{
			Rigs.Set(t, "mixer", mixer);
			Rigs.Set(t, "timeToReach", 2f);
			Rigs.Set(t, "shots", new[] { quiet, loud });
			Rigs.Set(t, "weights", new[] { 0.25f, 0.75f });
		});
		// A collider that is not the player's is ignored, so no snapshot has been set.
		blend.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		Assert.Null(mixer.ActiveSnapshots);
		blend.SendMessage("OnTriggerEnter", player);
		// Entering with the player passes the weights unchanged and uses timeToReach as the
		// transition time.
		Assert.Equal(new[] { 0.25f, 0.75f }, mixer.ActiveWeights);
		Assert.Equal(2f, mixer.TransitionDuration);

		Transition_To_Snapshot_On_Player_Entry entry = Make<Transition_To_Snapshot_On_Player_Entry>("Entry", t => t.Snapshots = new System.Collections.Generic.List<AudioMixerSnapshot> { quiet });
		Transition_To_Snapshot_On_Exit exit = Make<Transition_To_Snapshot_On_Exit>("Exit", t => t.Snapshots = new System.Collections.Generic.List<AudioMixerSnapshot> { loud });
		entry.SendMessage("OnTriggerEnter", player);
		Assert.Same(quiet, mixer.ActiveSnapshots.Single());
		exit.SendMessage("OnTriggerExit", player);
		// The exit trigger reacts to the player leaving and sets its own snapshot.
		Assert.Same(loud, mixer.ActiveSnapshots.Single());
	}
}
