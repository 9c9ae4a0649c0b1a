/*
 * Runs the audio components in a simulated scene and checks what each one plays. AudioRig builds
 * ramp-filled clips, cues with fixed volume and pitch, and sources that do not play on wake. Each
 * test sets up objects through Make, moves time with Seconds and Frames, and then checks the
 * pooled one-shot sources, source volumes and play times, and the shared AudioSource.PlayedClips
 * record. Private fields and private nested entry types are filled through Rigs.Set and reflection
 * inside the setup callback, before the component's first frame. TriggerSoundTests builds a
 * four-source pool, a player collider, localization and a subtitle Text in its constructor, so
 * each of its tests starts from them.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Station.Audio;
using Station.Audio.Filters;
using Station.Audio.Subtitles;
using Overlay = Station.Audio.Subtitles.Subtitles;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The audio objects the scenes hold: clips, cues and the pooled one-shot sources.</summary>
static class AudioRig
{
	/// <summary>A mono clip at 1 kHz of the given length, filled with a ramp.</summary>
	public static AudioClip Clip(string name, float seconds)
	{
		// The sample rate is 1000, so the sample count equals the length in milliseconds: 0.5 s
		// gives 500 samples. The cast truncates any fraction of a millisecond.
		int samples = (int)(seconds * 1000f);
		AudioClip clip = AudioClip.Create(name, samples, 1, 1000, false);
		// Each sample is i/samples, so a 500-sample clip runs 0, 0.002, … 0.998 and never reaches
		// 1. The data is written from offset 0.
		clip.SetData(Enumerable.Range(0, samples).Select(i => i / (float)samples).ToArray(), 0);
		return clip;
	}

	/// <summary>A cue of the given clips (weights and volumes as the inspector holds them), volume and pitch ranges fixed.</summary>
	public static SoundCue Cue(float volume, float pitch, params CueClip[] clips)
	{
		// Min and max are equal, so every pick uses exactly this volume and pitch. A clip's own
		// volume then scales the cue volume: 0.8 × 0.5 gives the 0.4 that the first test expects.
		SoundCue cue = new SoundCue { volumeMinMax = new Vector2(volume, volume), pitchMinMax = new Vector2(pitch, pitch) };
		// The CueClip entries are stored by field name exactly as given, zero and negative weights
		// included, so the weight rules can be tested directly.
		Rigs.Set(cue, "clips", clips);
		return cue;
	}

	public static SoundCue Cue(params AudioClip[] clips)
	{
		// This uses the SoundCue constructor that takes plain clips. The tests that call it each
		// pass a single clip.
		return new SoundCue(clips);
	}

	/// <summary>An object with an AudioSource at a position.</summary>
	public static AudioSource Source(string name, Vector3 position = default(Vector3))
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		return Source(go);
	}

	/// <summary>A source for cues, set not to play on wake (the pooled copies take that setting, and a pooled source woken
	/// with play-on-wake would first restart its last clip).</summary>
	public static AudioSource Source(GameObject go)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.playOnAwake = false;
		return source;
	}

	public static Collider PlayerCollider(Vector3 position)
	{
		// Trigger messages are sent with the player rig's CharacterController as the colliding
		// Collider.
		return Rigs.Player(position).GetComponent<CharacterController>();
	}
}

public class SoundCueTests : SceneTest
{
	[Fact]
	public void CueComponentPlaysItsWeightedClipThroughThePoolOrDelayedOnItsSource()
	{
		// A fixed seed makes the weighted pick repeat on every run.
		Random.InitState(7);
		AudioSource[] pool = Rigs.OneShotPool(2);
		AudioClip never = AudioRig.Clip("never", 1f), knock = AudioRig.Clip("knock", 0.5f);
		// The clip with weight 0 must never be chosen. Knock has weight 2 and its own volume of
		// 0.5.
		SoundCue cue = AudioRig.Cue(0.8f, 1.5f, new CueClip(never, 0f), new CueClip(knock, 2f, 0.5f));
		SoundCueComponent component = Make<SoundCueComponent>("Door", c => c.soundCue = cue);
		component.transform.position = new Vector3(3f, 0f, 0f);
		component.audioSource = AudioRig.Source(component.gameObject);

		// With no arguments, the call plays through the pool at the component's position of (3, 0,
		// 0), using volume 0.8 × 0.5 = 0.4 and pitch 1.5.
		component.PlayRandomClip();
		Assert.True(pool[0].gameObject.activeSelf);
		Assert.Same(knock, pool[0].clip);
		Assert.Equal(0.4f, pool[0].volume, 3);
		Assert.Equal(1.5f, pool[0].pitch, 3);
		Assert.Equal(new Vector3(3f, 0f, 0f), pool[0].transform.position);
		// By 0.5 s the half-second clip, played faster at pitch 1.5, has ended and the pooled
		// object is inactive again.
		Seconds(0.5f);
		Assert.False(pool[0].gameObject.activeSelf);

		// With a delay it plays on its own source once the delay is over.
		component.PlayRandomClip(1f, 1f, 0.5f);
		// A delayed play puts the clip on the component's own source at once, but starts it only
		// after the 0.5 s delay.
		Assert.Same(knock, component.audioSource.clip);
		Seconds(0.25f);
		// At 0.25 s the delay is still running, so playback has not moved.
		Assert.Equal(0f, component.audioSource.time);
		Seconds(0.5f);
		// At 0.75 s the clip has played for about 0.25 s past the delay, which is more than 0.2.
		Assert.True(component.audioSource.time > 0.2f);
		Assert.DoesNotContain(never, AudioSource.PlayedClips);
		AssertNoErrors();
	}

	[Fact]
	public void CuePicksClipsByWeightAndACueWithoutWeightPlaysNothing()
	{
		Random.InitState(3);
		AudioSource[] pool = Rigs.OneShotPool(1);
		AudioClip rare = AudioRig.Clip("rare", 0.2f), common = AudioRig.Clip("common", 0.2f);
		AudioSource source = AudioRig.Source("Speaker");
		SoundCue cue = AudioRig.Cue(1f, 1f, new CueClip(rare, 1f), new CueClip(common, 3f));
		// Weights of 1 and 3 should pick common about 3/4 of the time, so about 3000 of 4000
		// draws. The range allows 150 either way.
		Assert.InRange(Enumerable.Range(0, 4000).Count(i => cue.SetRandomClip(source) == common), 2850, 3150);

		// Weights of zero, or below (taken as zero), leave nothing to pick: the pooled source wakes silent and goes back.
		SoundCue silent = AudioRig.Cue(1f, 1f, new CueClip(rare, 0f), new CueClip(common, -2f));
		// The total weight counts the negative weight as zero, so no clip is returned.
		Assert.Null(silent.SetRandomClip(source));
		silent.PlayRandomClip(source);
		Frames(1);
		Assert.False(pool[0].gameObject.activeSelf);
		// The silent play adds nothing to the record of played clips.
		Assert.Empty(AudioSource.PlayedClips);
		AssertNoErrors();
	}

	[Fact]
	public void PoolDropsAOneShotWhileEverySourceIsBusy()
	{
		// With a single pooled source, a second one-shot has nowhere to play while the first is
		// still sounding.
		AudioSource[] pool = Rigs.OneShotPool(1);
		AudioClip first = AudioRig.Clip("first", 0.5f), second = AudioRig.Clip("second", 0.5f);
		AudioSource source = AudioRig.Source("Speaker");
		AudioRig.Cue(first).PlayRandomClip(source);
		// This call is dropped, so the record holds only the first clip.
		AudioRig.Cue(second).PlayRandomClip(source);
		Assert.Equal(new[] { first }, AudioSource.PlayedClips);
		// By 0.6 s the 0.5 s clip has ended and the source is free again, so the next call plays.
		Seconds(0.6f);
		AudioRig.Cue(second).PlayRandomClip(source);
		Assert.Same(second, pool[0].clip);
		Assert.True(pool[0].isPlaying);
	}

	[Fact]
	public void IntervalCuePlaysAOneShotAtAPositionAndDropsCallsWithinItsInterval()
	{
		AudioClip beep = AudioRig.Clip("beep", 0.5f);
		SoundCueIntervalComponent component = Make<SoundCueIntervalComponent>("Console", c =>
		{
			c.soundCue = AudioRig.Cue(beep);
			c.audioSource = AudioRig.Source(c.gameObject);
			// The 1 s interval is set before the first frame and is counted from each play that
			// succeeds.
			Rigs.Set(c, "interval", 1f);
		});
		Frames(1);
		// The one-shot takes the given position and volume, and the call returns the component
		// that plays it.
		OneShotAudioSource oneShot = component.PlayRandomOneShot(new Vector3(1f, 2f, 3f), 0.5f);
		// This second call falls inside the interval, so it returns null and plays nothing.
		Assert.Null(component.PlayRandomOneShot(Vector3.one));
		AudioSource played = oneShot.GetComponent<AudioSource>();
		Assert.Equal(new Vector3(1f, 2f, 3f), oneShot.transform.position);
		// Any position other than the origin makes the sound fully 3D.
		Assert.Equal(1f, played.spatialBlend);
		Assert.Equal(0.5f, played.volume);
		Assert.True(played.isPlaying);
		Seconds(0.6f);
		// Unity's bool check is false once the one-shot object has been destroyed after its 0.5 s
		// clip.
		Assert.False(oneShot);

		// Once the interval is over it plays again; at the origin the sound is 2D.
		Seconds(0.5f);
		// At 1.1 s the interval has passed. The default position is the origin, so spatialBlend is
		// 0.
		Assert.Equal(0f, component.PlayRandomOneShot().GetComponent<AudioSource>().spatialBlend);
	}

	[Fact]
	public void FadeableSourceStartsFadesUpAndDestroysItselfAtZero()
	{
		AudioSource source = AudioRig.Source("Hum");
		source.clip = AudioRig.Clip("hum", 1f);
		source.loop = true;
		source.volume = 0f;
		int completed = 0;
		FadeableAudioSource fader = Make<FadeableAudioSource>("Fader", f =>
		{
			f.Source = source;
			f.destroyGameObject = true;
			UnityEvent done = new UnityEvent();
			done.AddListener(() => completed++);
			// The completion event goes in by field name, so the test can count how many times it
			// fires.
			Rigs.Set(f, "completedEvent", done);
		}, source.transform);

		// The fade starts the silent looping source and ramps it from 0 to 0.8 over 1 s.
		fader.Fade(1f, 0.8f);
		Assert.True(source.isPlaying);
		Seconds(0.5f);
		// The fade is linear, so halfway through it gives 0.5 × 0.8 = 0.4, checked to one decimal
		// place.
		Assert.Equal(0.4f, source.volume, 1);
		Seconds(0.6f);
		// After 1.1 s the volume sits exactly on its target, and the event has fired once.
		Assert.Equal(0.8f, source.volume);
		Assert.False(fader.IsFadingVolume);
		Assert.Equal(1, completed);

		// Fading to zero with destroyGameObject set removes the source's object. The fader is its
		// child, so it goes too.
		fader.Fade(0.5f, 0f);
		Seconds(0.6f);
		Assert.False(source);
		Assert.False(fader);
	}

	[Fact]
	public void FadeFilterScalesTheBufferTowardItsTargetAndRemovesItsObject()
	{
		AudioSource source = AudioRig.Source("Music");
		FadeFilter filter = source.gameObject.AddComponent<FadeFilter>();
		filter.destroyGameObject = true;
		// The filter callback is fetched by reflection and called directly with a stereo buffer of
		// two frames.
		MethodInfo read = typeof(FadeFilter).GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.NonPublic);
		float[] buffer = { 1f, -1f, 0.5f, -0.5f };
		// This fade runs from full gain toward 0 over 1 s. At 0.5 s every sample is halved, so 0.5
		// becomes 0.25.
		filter.Fade(0f, 1f);
		Seconds(0.5f);
		read.Invoke(filter, new object[] { buffer, 2 });
		Assert.Equal(new[] { 0.5f, -0.5f, 0.25f, -0.25f }, buffer.Select(v => (float)System.Math.Round(v, 2)));
		Seconds(0.6f);
		// At 1.1 s the gain has reached 0, so even the halved samples go to 0.
		read.Invoke(filter, new object[] { buffer, 2 });
		Assert.Equal(0f, buffer[0]);
		Frames(1);
		// One frame after the fade reaches zero, the object has been destroyed because
		// destroyGameObject is set.
		Assert.False(source.gameObject);
	}

	[Fact]
	public void DestroyAfterPlayingPutsItsObjectAwayWhenTheSourceStops()
	{
		AudioSource source = AudioRig.Source("Voice");
		source.clip = AudioRig.Clip("line", 0.5f);
		source.Play();
		// The component is added after Play, so it watches a source that is already playing.
		source.gameObject.AddComponent<DestroyAfterPlaying>().audioSource = source;
		Seconds(0.25f);
		Assert.True(source.gameObject.activeSelf);
		Seconds(0.3f);
		// At 0.55 s the 0.5 s clip has stopped and the object has been deactivated.
		Assert.False(source.gameObject.activeSelf);
	}

	[Fact]
	public void ButtonsClickWithTheirSoundsOncePerCooldownAndMassSoundsReachChildButtons()
	{
		Rigs.OneShotPool(4);
		AudioClip hover = AudioRig.Clip("hover", 0.1f), press = AudioRig.Clip("press", 0.1f);
		SoundCueComponent enter = Make<SoundCueComponent>("Enter", c => { c.soundCue = AudioRig.Cue(hover); c.audioSource = AudioRig.Source(c.gameObject); });
		SoundCueComponent down = Make<SoundCueComponent>("Down", c => { c.soundCue = AudioRig.Cue(press); c.audioSource = AudioRig.Source(c.gameObject); });
		Button child = null;
		MassButtonSounds menu = Make<MassButtonSounds>("Menu", m =>
		{
			m.enter = enter;
			m.down = down;
			// Sounds of the same kind closer together than 0.2 s are dropped.
			m.minimumTimeBetweenSounds = 0.2f;
			child = new GameObject("Resume").AddComponent<Button>();
			// The child Button exists before the first frame, so the menu can give it its own
			// ButtonSounds.
			child.transform.SetParent(m.transform, false);
		});
		Frames(1);
		PointerEventData pointer = new PointerEventData(EventSystem.current);

		menu.OnPointerEnter(pointer);
		// Down right after Enter plays press. The second Down, 0.25 s later, is dropped, so the
		// record holds hover and press only.
		menu.OnPointerDown(pointer);
		Seconds(0.25f);
		menu.OnPointerDown(pointer);
		Assert.Equal(new[] { hover, press }, AudioSource.PlayedClips);

		ButtonSounds childSounds = child.GetComponent<ButtonSounds>();
		Assert.Same(down, childSounds.down);
		// The child's ButtonSounds shares the menu's down cue and adds a third play.
		childSounds.OnPointerDown(pointer);
		Assert.Equal(press, AudioSource.PlayedClips.Last());
		Assert.Equal(3, AudioSource.PlayedClips.Count);
	}

	[Fact]
	public void RandomTimedCueRepeatsUntilStopped()
	{
		Rigs.OneShotPool(2);
		AudioClip creak = AudioRig.Clip("creak", 0.2f);
		RandomTimeTriggeredSoundCue pipes = Make<RandomTimeTriggeredSoundCue>("Pipes", r =>
		{
			// The source is only added to the object; nothing assigns it to the component.
			AudioRig.Source(r.gameObject);
			r.minTime = 1f;
			// Equal bounds make every wait exactly 1 s.
			r.maxTime = 1f;
			r.sounds = AudioRig.Cue(creak);
		});
		Seconds(0.9f);
		Assert.Empty(AudioSource.PlayedClips);
		Seconds(2.05f);
		// At 2.95 s the cue has played at 1 s and at 2 s.
		Assert.Equal(2, AudioSource.PlayedClips.Count);
		pipes.StopSounds();
		Seconds(3f);
		// After StopSounds, three more seconds add no plays.
		Assert.Equal(2, AudioSource.PlayedClips.Count);
	}

	[Fact]
	public void AnimationTimedSoundsAddsEventsThatPlayTheCueAtTheirTimes()
	{
		Rigs.OneShotPool(2);
		AudioClip clunk = AudioRig.Clip("clunk", 0.3f), hum = AudioRig.Clip("hum", 0.3f);
		AnimationClip idle = new AnimationClip("Idle", 1f), open = new AnimationClip("Open", 2f);
		// The entry type is private and nested, so its instances and fields are reached by
		// reflection.
		System.Type entryType = typeof(AnimationTimedSounds).GetNestedType("SoundCueWithTime", BindingFlags.NonPublic);
		object Entry(AudioSource source, AnimationClip clip, float[] times, AudioClip sound)
		{
			object entry = System.Activator.CreateInstance(entryType);
			entryType.GetField("source").SetValue(entry, source);
			entryType.GetField("animationClip").SetValue(entry, clip);
			entryType.GetField("triggerTimes").SetValue(entry, times);
			entryType.GetField("soundCue").SetValue(entry, AudioRig.Cue(sound));
			return entry;
		}
		AnimationTimedSounds Hatch() => Make<AnimationTimedSounds>("Hatch", s =>
		{
			// The animator's controller holds the 1 s idle clip and the 2 s open clip.
			s.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Hatch", idle, open);
			System.Array cues = System.Array.CreateInstance(entryType, 2);
			// The second trigger time, 2.5 s, lies past the end of the 2 s open clip.
			cues.SetValue(Entry(AudioRig.Source(s.gameObject), open, new[] { 0.5f, 2.5f }, clunk), 0);
			cues.SetValue(Entry(AudioRig.Source(s.gameObject), idle, new[] { 1.5f }, hum), 1);
			Rigs.Set(s, "cues", cues);
		});
		AnimationTimedSounds sounds = Hatch();
		// The first source belongs to the open entry, and it is the one that plays the 2.5 s
		// sound.
		AudioSource late = sounds.GetComponents<AudioSource>()[0];
		// A second hatch playing the same clips adds nothing more to them.
		Hatch();

		// The open clip gets exactly two events, even though two hatches were built.
		Assert.Equal(new[] { "PlayDelayedAnimationSounds", "PlayAnimationSound" }, open.events.Select(e => e.functionName));
		// The clip's events fire as the animation reaches them; its start plays only its own cue's late sound, and an
		// index past the cues is ignored.
		sounds.SendMessage("PlayDelayedAnimationSounds", open.events[0].intParameter);
		sounds.SendMessage("PlayAnimationSound", open.events[1].intParameter);
		sounds.SendMessage("PlayAnimationSound", 5);
		// Both calls that reach a cue are recorded as clunk, and the call with index 5 adds
		// nothing.
		Assert.Equal(new[] { clunk, clunk }, AudioSource.PlayedClips);
		Seconds(2.4f);
		// At 2.4 s the late sound has not started yet.
		Assert.Equal(0f, late.time);
		Seconds(0.2f);
		// By 2.6 s it is playing, which matches its 2.5 s trigger time.
		Assert.True(late.time > 0f);
		AssertNoErrors();
	}

	[Fact]
	public void FadeZoneCrossFadesItsTwoSourcesByThePlayersPlaceAcrossTheBox()
	{
		Collider player = AudioRig.PlayerCollider(new Vector3(2.5f, 0f, 0f));
		AudioSource a = AudioRig.Source("A"), b = AudioRig.Source("B");
		AudioSourceFadeZone zone = Make<AudioSourceFadeZone>("Corridor", z =>
		{
			// The box spans x from −5 to 5. The player at 2.5 is (2.5 + 5) / 10 = 0.75 of the way
			// across, so A gets 0.75 and B gets 0.25.
			z.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 2f, 2f);
			Rigs.Set(z, "aSourceA", a);
			Rigs.Set(z, "aSourceB", b);
		});
		zone.SendMessage("OnTriggerStay", player);
		Assert.Equal(0.75f, a.volume, 3);
		Assert.Equal(0.25f, b.volume, 3);
	}
	[Fact]
	public void SwingPullSoundsPlayEachOfTheirFourCues()
	{
		Rigs.OneShotPool(4);
		// These are the component's four cue field names, each filled with its own clip.
		string[] cues = { "sound_startToOpen", "sound_finishOpening", "sound_startToClose", "sound_finishClosing" };
		AudioClip[] clips = cues.Select(c => AudioRig.Clip(c, 0.1f)).ToArray();
		AdditionalSwingPullSounds sounds = Make<AdditionalSwingPullSounds>("Locker", s =>
		{
			Rigs.Set(s, "audioSource", AudioRig.Source(s.gameObject));
			for (int i = 0; i < cues.Length; i++)
				Rigs.Set(s, cues[i], AudioRig.Cue(clips[i]));
		});
		sounds.PlayStartToOpen();
		sounds.PlayFinishOpening();
		sounds.PlayStartToClose();
		sounds.PlayFinishClosing();
		// The clips are recorded in the order of the four calls.
		Assert.Equal(clips, AudioSource.PlayedClips);
	}

	[Fact]
	public void SubtitleOverlayHidesItselfAndListsOneLinePerSpeaker()
	{
		Overlay overlay = Make<Overlay>("Subtitles");
		// The overlay deactivates itself once it is made.
		Assert.False(overlay.gameObject.activeSelf);
		// The two TriggerSounds serve only as speaker keys for the subtitle lines.
		MonoBehaviour mila = Make<TriggerSound>("Mila"), aiden = Make<TriggerSound>("Aiden");
		Overlay.EnqueueSubtitle(mila, new Subtitle("Over here.", SubtitleType.Narrative));
		Overlay.EnqueueSubtitle(aiden, new Subtitle("Coming.", SubtitleType.Narrative));
		Text text = overlay.GetComponent<Text>();
		// Each speaker has one line, and each line ends with a newline.
		Assert.Equal("Over here.\nComing.\n", text.text);
		Overlay.RemoveSubtitle(mila);
		// Removing a speaker leaves the other line followed by an empty one.
		Assert.Equal("Coming.\n\n", text.text);
	}
}

public class TriggerSoundTests : SceneTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets fresh clips and a fresh rig.
	/// </summary>
	readonly AudioClip knock = AudioRig.Clip("knock", 0.5f), hiss = AudioRig.Clip("hiss", 0.5f);
	readonly Text subtitles;
	readonly Collider player;

	public TriggerSoundTests()
	{
		Rigs.OneShotPool(4);
		player = AudioRig.PlayerCollider(Vector3.zero);
		// Localization has to exist before a subtitle index can be turned into text.
		Rigs.Localization();
		subtitles = new GameObject("Subtitles").AddComponent<Text>();
		// One frame lets the pool, player and localization start up before a test fires any
		// trigger.
		Frames(1);
	}

	[Fact]
	public void TriggerSoundPlaysEnterAndExitCuesAndShowsItsSubtitleForItsDuration()
	{
		TriggerSound trigger = Make<TriggerSound>("Vent", t =>
		{
			Rigs.Set(t, "source", AudioRig.Source(t.gameObject));
			Rigs.Set(t, "enterSounds", AudioRig.Cue(knock));
			Rigs.Set(t, "exitSounds", AudioRig.Cue(hiss));
			// The subtitle at index 1 appears 0.5 s after entry and is timed by duration.
			t.subtitleIndex = 1;
			t.delay = 0.5f;
			t.duration = 1.5f;
			t.subtitlesBox = subtitles;
		});
		trigger.SendMessage("OnTriggerEnter", player);
		// A second entry while the player is already inside plays nothing.
		trigger.SendMessage("OnTriggerEnter", player);
		Assert.Equal(new[] { knock }, AudioSource.PlayedClips);
		Seconds(0.3f);
		// At 0.3 s the 0.5 s delay has not passed, so the box is still empty.
		Assert.Equal("", subtitles.text);
		Seconds(0.4f);
		// At 0.7 s the localized line is shown at font size 40.
		Assert.Equal("Warning: main power offline.", subtitles.text);
		Assert.Equal(40, subtitles.fontSize);
		// Leaving the trigger plays the exit cue.
		trigger.SendMessage("OnTriggerExit", player);
		Assert.Equal(hiss, AudioSource.PlayedClips.Last());
		Seconds(1f);
		// By 1.7 s after entry, the subtitle box has been cleared.
		Assert.Equal("", subtitles.text);

		// Another collider than the player plays nothing.
		trigger.SendMessage("OnTriggerEnter", new GameObject("Crate").AddComponent<BoxCollider>());
		// The crate's collider is not the player's, so the count stays at 2.
		Assert.Equal(2, AudioSource.PlayedClips.Count);
		AssertNoErrors();
	}

	[Fact]
	public void TriggerSoundsPlaysItsCuesOnceAndWaitsForTheTriggerItFollows()
	{
		AudioSource first = null, second = null;
		// The intro cue starts 0.1 s after entry and lasts 0.5 s, so it plays until 0.6 s.
		TriggerSounds intro = Make<TriggerSounds>("Intro", t => Rigs.Set(t, "enter", Entries(t, knock, 0.1f, out first)));
		TriggerSounds reply = Make<TriggerSounds>("Reply", t =>
		{
			Rigs.Set(t, "enter", Entries(t, hiss, 0f, out second));
			// The reply waits for the intro to finish before its own sound starts.
			Rigs.Set(t, "delayFor", intro);
			t.subtitleIndex = 0;
			t.duration = 1f;
			t.subtitlesBox = subtitles;
		});

		intro.SendMessage("OnTriggerEnter", player);
		Seconds(0.2f);
		Assert.True(intro.IsPlaying);
		reply.SendMessage("OnTriggerEnter", player);
		// The reply sets its clip and shows subtitle 0 at once, even though its sound is held
		// back.
		Assert.Same(hiss, second.clip);
		Assert.Equal("Welcome aboard. Please proceed to the lounge.", subtitles.text);
		Seconds(0.2f);
		// At 0.4 s the intro is still playing, so the reply has not started.
		Assert.Equal(0f, second.time);
		Seconds(0.3f);
		// By 0.7 s the intro has ended and the reply is playing.
		Assert.True(second.isPlaying && second.time > 0f);

		// Once played, entering again plays nothing.
		Seconds(2f);
		intro.SendMessage("OnTriggerEnter", player);
		// The intro plays only once, so entering it again adds nothing.
		Assert.Equal(new[] { knock, hiss }, AudioSource.PlayedClips);
		AssertNoErrors();
	}

	/// <summary>One entry of TriggerSounds' cue list (its element type is private): a cue on a source of its own.</summary>
	static System.Array Entries(TriggerSounds trigger, AudioClip clip, float delay, out AudioSource source)
	{
		// The private nested entry type is reached by reflection, the same way as in the animation
		// test.
		System.Type type = typeof(TriggerSounds).GetNestedType("SoundCueWithSource", BindingFlags.NonPublic);
		object entry = System.Activator.CreateInstance(type);
		source = AudioRig.Source(trigger.gameObject);
		type.GetField("source").SetValue(entry, source);
		type.GetField("sounds").SetValue(entry, AudioRig.Cue(clip));
		type.GetField("delaySound").SetValue(entry, delay);
		// A one-element array of that exact type can be assigned to the component's enter field.
		System.Array list = System.Array.CreateInstance(type, 1);
		list.SetValue(entry, 0);
		return list;
	}
}
