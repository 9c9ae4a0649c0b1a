// Engine stand-in: UnityEngine.AudioListener, AudioSettings, AudioConfiguration, AudioSpeakerMode and AudioLowPassFilter; values kept, nothing heard.
namespace UnityEngine
{
	public enum AudioSpeakerMode { Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }

	public struct AudioConfiguration
	{
		public AudioSpeakerMode speakerMode;
	}

	/// <summary>The listener component; its static volume and pause apply to every source (pause stops sources advancing).</summary>
	public class AudioListener : Behaviour
	{
		static AudioListener()
		{
			EngineHost.OnReset(() =>
			{
				volume = 1f;
				pause = false;
			});
		}

		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	/// <summary>A fixed stereo 48 kHz output; dspTime follows Time.realtimeSinceStartup. Nothing raises the change event.</summary>
	public static class AudioSettings
	{
		public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);

		public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;

		static AudioSettings()
		{
			EngineHost.OnReset(() => OnAudioConfigurationChanged = null);
		}

		public static double dspTime { get { return Time.realtimeSinceStartup; } }
		public static int outputSampleRate { get { return 48000; } }

		public static AudioConfiguration GetConfiguration()
		{
			return new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo };
		}
	}

	public class AudioLowPassFilter : Behaviour
	{
		float m_CutoffFrequency = 5000f, m_LowpassResonanceQ = 1f;
		AnimationCurve m_CustomCutoffCurve = new AnimationCurve(new Keyframe(0f, 1f));

		public float cutoffFrequency { get { return m_CutoffFrequency; } set { m_CutoffFrequency = value; } }
		public float lowpassResonanceQ { get { return m_LowpassResonanceQ; } set { m_LowpassResonanceQ = value; } }
		public AnimationCurve customCutoffCurve { get { return m_CustomCutoffCurve; } set { m_CustomCutoffCurve = value; } }
	}
}
