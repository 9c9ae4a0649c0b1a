using System;
using System.IO;
using System.Linq;
using Station;
using Station.Audio;
using Station.Audio.Waveform;
using Station.Character;
using Station.Interaction;
using Station.Interaction.AR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>The audio logs and their waveforms: Silas's "Life Support Fault" log before the player, the audio-log
/// panel, and the Tab menu's list of logs.</summary>
public class AudioLogTests : SceneTest
{
	sealed class Rig
	{
		public AudioLogGUI gui;
		public AudioLogSphere log;
		public WaveformOptimized wave;
		public PlayerMenu menu;
		public int opened;
	}

	const string Title = "Life Support Fault";

	/// <summary>A clip of seconds at 1 kHz: a 2 Hz sine of amplitude 0.8.</summary>
	static AudioClip Clip(float seconds)
	{
		AudioClip clip = AudioClip.Create("LifeSupportFault", (int)(seconds * 1000), 1, 1000, false);
		clip.SetData(Enumerable.Range(0, clip.samples).Select(i => 0.8f * Mathf.Sin(i * 2f * Mathf.PI * 2f / 1000f)).ToArray(), 0);
		return clip;
	}

	static Text Label(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		return go.AddComponent<Text>();
	}

	/// <summary>
	/// The player before the log (1 m ahead at eye height); the log's waveform (child 0, shown while it plays) draws the
	/// clip from its own muted source, which plays as it is shown, and shows the log's subtitles with the scene's timings;
	/// the Tab menu lists two logs, this one second.
	/// </summary>
	static Rig Scene(int language, bool sceneLog = false)
	{
		Rig rig = new Rig();
		Rigs.Player(Vector3.zero);
		WaveformOptimized.voiceSubtitles = true;
		EngineHost.Build(() =>
		{
			Rigs.Localization(language);
			Rigs.OneShotPool(2);

			// The Tab menu's audio-log list, out of the player's sight.
			PlayerMenu menu = rig.menu = new GameObject("PlayerMenu", typeof(RectTransform)).AddComponent<PlayerMenu>();
			menu.transform.position = new Vector3(0f, -50f, 0f);
			menu.MapButtonText = Label("Map", menu.transform);
			menu.AudioButtonText = Label("AudioLogs", menu.transform);
			menu.InventoryButtonText = Label("Inventory", menu.transform);
			menu.haveAudioLog = new bool[2];
			menu.audioLogTitles = new string[2];
			menu.audioLogTextBox = new[] { "Arrival Checklist", Title }.Select(t => { Text text = Label("Entry", menu.transform); text.text = t; return text; }).ToArray();
			menu.audioLogButtons = menu.audioLogTextBox.Select(t => { t.gameObject.AddComponent<BoxCollider>(); return t.gameObject.AddComponent<ButtonInteractive>(); }).ToArray();

			// The audio-log panel.
			AudioLogGUI gui = rig.gui = new GameObject("AudioLogPanel", typeof(RectTransform)).AddComponent<AudioLogGUI>();
			gui.animator = gui.gameObject.AddComponent<Animator>();
			gui.audioSource = gui.gameObject.AddComponent<AudioSource>();
			gui.go = new GameObject("Window", typeof(RectTransform));
			gui.go.transform.SetParent(gui.transform, false);
			gui.go.SetActive(false);
			gui.titleObject = Label("Title", gui.go.transform);
			gui.authorObject = Label("Author", gui.go.transform);
			gui.timeObject = Label("Time", gui.go.transform);
			gui.subtitlesBox = Label("Subtitles", gui.transform);
			gui.subtitlesBox.gameObject.SetActive(false);
			gui.silasColor = new Color(0f, 0.65f, 0.32f, 1f);
			gui.milaColor = new Color(0.2f, 0.29f, 0.59f, 1f);

			// The log, its waveform and, for a log placed in the scene, its clicked and vanishing sounds and shrinking sparks.
			GameObject log = new GameObject("AudioLog");
			log.transform.position = new Vector3(0f, 0.8f, 1f);
			log.AddComponent<SphereCollider>().radius = 0.2f;
			GameObject waveform = new GameObject("Waveform", typeof(RectTransform));
			waveform.transform.SetParent(log.transform, false);
			waveform.SetActive(false);
			waveform.AddComponent<Image>();
			AudioClip clip = Clip(25f);
			AudioSource voice = waveform.AddComponent<AudioSource>();
			voice.clip = clip;
			voice.mute = true;
			WaveformOptimized wave = rig.wave = waveform.AddComponent<WaveformOptimized>();
			Rigs.Set(wave, "texturePixelSize", new IntVector2(64, 32));
			Rigs.Set(wave, "secondsToDraw", new Vector2(-0.5f, 0.5f));
			wave.xml = Rigs.Data("AudioLogs/LifeSupportFault.xml");
			wave.subtitlesBox = gui.subtitlesBox;
			wave.startSubtitles = 0;
			wave.endSubtitles = 4;
			wave.subtitlePauses = new[] { 1f, 3f, 4f, 3.5f, 4.5f, 2f };

			AudioLogSphere sphere = rig.log = log.AddComponent<AudioLogSphere>();
			sphere.ac = clip;
			sphere.title = Title;
			sphere.author = "Silas Haze";
			sphere.isSceneLog = sceneLog;
			ItemPickup pickup = log.AddComponent<ItemPickup>();
			pickup.isAudioLog = true;
			pickup.inventoryIndex = 1;
			if (sceneLog)
			{
				AudioSource effects = log.AddComponent<AudioSource>();
				Rigs.Set(sphere, "clickedSoundCue", new SoundCue(new[] { AudioClip.Create("Clicked", 441, 1, 44100, false) }));
				Rigs.Set(sphere, "destroyedSoundCue", new SoundCue(new[] { AudioClip.Create("Vanished", 441, 1, 44100, false) }));
				Rigs.Set(sphere, "as_destroyedSound", effects);
				UnityEvent opened = new UnityEvent();
				opened.AddListener(() => rig.opened++);
				Rigs.Set(sphere, "openEvent", opened);
				AudioLogTransition transition = log.AddComponent<AudioLogTransition>();
				transition.particles = new[] { log.AddComponent<ParticleSystem>() };
				transition.particles[0].startSize = 3f;
				transition.shrinkTime = 2f;
				transition.sizeDeduction = 1f;
			}
		});
		Frames(1);
		return rig;
	}

	static Color[] Pixels(Rig rig) { return rig.wave.texture.GetPixels(0); }

	[Fact]
	public void ClickingALogLogsItAndPlaysItWithItsTimerWaveformAndSubtitlesUntilItEnds()
	{
		Rig rig = Scene(1);
		EngineHost.SetButton(MenuControl.interactInput, true);
		Frames(1);
		EngineHost.SetButton(MenuControl.interactInput, false);

		// Logged in the Tab menu; the panel opens with the title and Silas's coloured name; the waveform starts clear.
		Assert.True(rig.menu.haveAudioLog[1]);
		Assert.Equal(Title, rig.menu.audioLogTextBox[1].text);
		Assert.Equal(" ", rig.menu.audioLogTextBox[0].text);
		Assert.True(rig.gui.animator.GetBool("Open"));
		Assert.Equal(new[] { Title, "Silas Haze", "00:00:00" }, new[] { rig.gui.titleObject, rig.gui.authorObject, rig.gui.timeObject }.Select(t => t.text));
		Assert.Equal(rig.gui.silasColor, rig.gui.authorObject.color);
		Assert.True(rig.wave.gameObject.activeInHierarchy);
		Assert.All(Pixels(rig), p => Assert.Equal(new Color(1f, 1f, 1f, 0f), p));
		Assert.False(rig.gui.audioSource.isPlaying);

		// Quarter-second frames: a second after the click the clip plays; its first subtitle comes a second later.
		EngineHost.RunSeconds(1.5f, 0.25f);
		Assert.True(rig.gui.audioSource.isPlaying);
		Assert.Same(rig.log.ac, rig.gui.audioSource.clip);
		Assert.Contains(Color.white, Pixels(rig));
		EngineHost.RunSeconds(1f, 0.25f);
		Assert.Equal("Silas Haze, life support log.", rig.gui.subtitlesBox.text);
		Assert.Equal(40, rig.gui.subtitlesBox.fontSize);
		EngineHost.RunSeconds(3f, 0.25f);
		Assert.Equal("The scrubbers failed again at three in the morning.", rig.gui.subtitlesBox.text);
		Assert.Equal("00:00:05", rig.gui.timeObject.text);
		Assert.Equal(1, WaveformOptimized.numberOfAudioLogsRunning);

		// The last line goes after 18 s; at 97 % of the clip (24.25 s) the panel closes and a second later the waveform hides.
		EngineHost.RunSeconds(13f, 0.25f);
		Assert.Equal("", rig.gui.subtitlesBox.text);
		Assert.Equal(0, WaveformOptimized.numberOfAudioLogsRunning);
		Assert.True(rig.gui.animator.GetBool("Open"));
		EngineHost.RunSeconds(6.5f, 0.25f);
		Assert.Equal("00:00:24", rig.gui.timeObject.text);
		Assert.False(rig.gui.animator.GetBool("Open"));
		Assert.False(AudioLogGUI.logPlaying);
		EngineHost.RunSeconds(1.25f, 0.25f);
		Assert.False(rig.wave.gameObject.activeSelf);
		Assert.Equal("", rig.gui.titleObject.text);
		AssertNoErrors();
	}

	/// <summary>Turns the player's view down by pitch degrees and puts the log distance metres ahead along it.</summary>
	static void LookDownAt(Rig rig, float pitch, float distance)
	{
		Player.ThePlayer.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().ResetCamera(pitch, 0f);
		Seconds(1f);
		rig.log.transform.position = Player.Camera.transform.position + Player.Camera.transform.forward * (distance + 0.2f);
		Frames(1);
	}

	[Theory]
	[InlineData(1, Title, "Silas Haze", "Silas Haze, life support log.")]
	[InlineData(2, "Fallo del soporte vital", "Silas Haze", "Silas Haze, registro del soporte vital.")]
	[InlineData(6, "Сбой жизнеобеспечения", "Сайлас Хейз", "Сайлас Хейз, журнал жизнеобеспечения.")]
	public void ASecondClickClosesTheLogAtOnceAndOneBeyondReachDoesNothing(int language, string title, string author, string subtitle)
	{
		Rig rig = Scene(language);

		// Looking down stretches the player's reach for things on the floor, but not the log's own.
		LookDownAt(rig, 60f, 2.0f);
		Press(MenuControl.interactInput);
		Assert.False(rig.gui.animator.GetBool("Open"));
		Assert.False(rig.menu.haveAudioLog[1]);

		LookDownAt(rig, 60f, 1.2f);
		Press(MenuControl.interactInput);
		Assert.True(rig.gui.animator.GetBool("Open"));
		Assert.Equal(new[] { title, author }, new[] { rig.gui.titleObject.text, rig.gui.authorObject.text });
		Seconds(2.5f);
		Assert.True(rig.gui.audioSource.isPlaying);
		Assert.Equal(subtitle, rig.gui.subtitlesBox.text);

		Press(MenuControl.interactInput);
		Assert.False(rig.gui.animator.GetBool("Open"));
		Assert.False(rig.gui.audioSource.isPlaying);
		Assert.False(rig.wave.gameObject.activeSelf);
		Assert.False(AudioLogGUI.logPlaying);
		Seconds(2f);
		Assert.False(rig.gui.audioSource.isPlaying);

		// A third click plays it again from the start.
		Press(MenuControl.interactInput);
		Seconds(2.5f);
		Assert.True(rig.gui.audioSource.isPlaying);
		Assert.Equal("00:00:01", rig.gui.timeObject.text);
		AssertNoErrors();
	}

	/// <summary>Starting another log hides the first one's waveform, and the first one's subtitle line goes with it.</summary>
	[Fact]
	public void StartingAnotherLogClearsTheFirstLogsSubtitle()
	{
		Rig rig = Scene(1);
		// Mila's six-second log, with no lines of its own, waits behind the player.
		AudioLogSphere second = UnityEngine.Object.Instantiate(rig.log, new Vector3(0f, 0.8f, -5f), Quaternion.identity);
		second.title = "Arrival Checklist";
		second.author = "Mila Lexa";
		second.ac = Clip(6f);
		second.GetComponentInChildren<WaveformOptimized>(true).subtitlePauses = new float[0];
		Press(MenuControl.interactInput);
		Seconds(2.5f);
		Assert.Equal("Silas Haze, life support log.", rig.gui.subtitlesBox.text);

		// The two logs change places and the player clicks the second.
		second.transform.position = rig.log.transform.position;
		rig.log.transform.position = new Vector3(0f, 0.8f, -5f);
		Frames(1);
		Press(MenuControl.interactInput);
		Assert.False(rig.wave.gameObject.activeSelf);
		Assert.Equal(" ", rig.gui.subtitlesBox.text);
		Seconds(3f);
		Assert.Same(second.ac, rig.gui.audioSource.clip);
		Assert.True(rig.gui.audioSource.isPlaying);
		Assert.Equal(" ", rig.gui.subtitlesBox.text);
		AssertNoErrors();
	}

	[Fact]
	public void ASceneLogSoundsOpensItsEventPlaysAndShrinksAway()
	{
		Rig rig = Scene(1, sceneLog: true);
		Press(MenuControl.interactInput);
		Assert.Equal(1, rig.opened);
		Assert.Contains("Clicked", AudioSource.PlayedClips.Select(c => c.name));
		Assert.True(rig.wave.gameObject.activeSelf);
		Assert.False(rig.gui.animator.GetBool("Open"));

		// The transition hands over to the log after 0.6 s: its waveform leaves it for the scene root; the sparks shrink.
		Seconds(1f);
		Assert.False(rig.log.GetComponent<SphereCollider>().enabled);
		Assert.True(rig.gui.animator.GetBool("Open"));
		Assert.True(rig.menu.haveAudioLog[1]);
		Assert.Null(rig.wave.transform.parent);
		Assert.Contains("Vanished", AudioSource.PlayedClips.Select(c => c.name));
		Assert.InRange(rig.log.GetComponent<ParticleSystem>().startSize, 2f, 2.8f);

		// Shrunk for 3 s (to 3 - 1 x 3/2), gone 2.5 s later; the log plays on.
		Seconds(4.8f);
		Assert.False(rig.log.gameObject.activeSelf);
		Assert.Equal(1.5f, rig.log.GetComponent<ParticleSystem>().startSize, 1);
		Assert.True(rig.wave.gameObject.activeSelf);
		Assert.True(rig.gui.audioSource.isPlaying);
		AssertNoErrors();
	}

	static void Click(int button)
	{
		EngineHost.SetMouseButton(button, true);
		Frames(1);
		EngineHost.SetMouseButton(button, false);
		Frames(1);
	}

	[Fact]
	public void TheDemoWaveformCyclesItsStylesAndEffectsOnClicksWhileThePlayerIsNear()
	{
		Rigs.Player(Vector3.zero);
		LiveWaveform live = null;
		Animator card = null;
		Text clock = null;
		EngineHost.Build(() =>
		{
			GameObject demo = new GameObject("WaveformDemo");
			demo.AddComponent<WaveformDemoScript>();
			card = demo.AddComponent<Animator>();
			GameObject screen = new GameObject("Screen", typeof(RectTransform));
			screen.transform.SetParent(demo.transform, false);
			screen.transform.position = new Vector3(0f, 0.8f, 1f);
			screen.AddComponent<BoxCollider>();
			screen.AddComponent<Image>();
			AudioSource source = screen.AddComponent<AudioSource>();
			source.clip = Clip(10f);
			source.loop = true;
			live = screen.AddComponent<LiveWaveform>();
			live.waveform = new Waveform();
			Rigs.Set(live.waveform, "texturePixelSize", new IntVector2(64, 32));
			Rigs.Set(live, "secondsToDraw", new Vector2(-0.5f, 0.5f));
			Rigs.Set(live, "spriteRect", new Rect(0f, 0f, 64f, 32f));
			screen.AddComponent<WaveformDemoToggleScript>();
			clock = Label("Clock", screen.transform);
			TextDisplayAudioSourceTime display = screen.AddComponent<TextDisplayAudioSourceTime>();
			Rigs.Set(display, "source", source);
			Rigs.Set(display, "text", clock);
		});
		Seconds(2.1f);
		Assert.True(card.GetBool("Open"));
		Assert.Equal("00:00:02", clock.text);
		Texture2D texture = live.GetComponent<Image>().sprite.texture;
		Color[] before = texture.GetPixels(0);
		Assert.Contains(Color.white, before);

		// Left clicks step through the seven styles and round again; right clicks through the four effects.
		Click(0);
		Assert.Equal(Waveform.WaveformStyle.AbsoluteWave, live.waveform.waveStyle);
		Assert.NotEqual(before, texture.GetPixels(0));
		for (int i = 0; i < 6; i++)
			Click(0);
		Assert.Equal(Waveform.WaveformStyle.Default, live.waveform.waveStyle);
		Click(1);
		Assert.Equal(Waveform.WaveformEffect.Heat, live.waveform.waveEffect);
		for (int i = 0; i < 3; i++)
			Click(1);
		Assert.Equal(Waveform.WaveformEffect.None, live.waveform.waveEffect);

		// Two metres or more away the display stops.
		Player.ThePlayer.transform.position = new Vector3(0f, 0f, -1.5f);
		Frames(1);
		Assert.False(live.enabled);
		Player.ThePlayer.transform.position = Vector3.zero;
		Frames(1);
		Assert.True(live.enabled);
		AssertNoErrors();
	}

	[Theory]
	[InlineData(3725.4f, "01:02:05")]
	[InlineData(36125f, "10:02:05")]
	public void TheClockShowsTheSourcesTimeInHoursMinutesAndSeconds(float seconds, string shown)
	{
		Text clock = null;
		TextDisplayAudioSourceTime display = Make<TextDisplayAudioSourceTime>("Clock", d =>
		{
			AudioSource source = d.gameObject.AddComponent<AudioSource>();
			source.clip = AudioClip.Create("Long", 40000, 1, 1, false);
			source.time = seconds;
			Rigs.Set(d, "source", source);
			Rigs.Set(d, "text", clock = d.gameObject.AddComponent<Text>());
		});
		Frames(1);
		Assert.Equal(shown, clock.text);
	}
}
