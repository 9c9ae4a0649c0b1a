// Engine stand-in: UnityEngine.AudioListener, AudioSettings, AudioConfiguration, AudioSpeakerMode and AudioLowPassFilter; values kept, nothing heard.
// The audio thread's part runs in the frame loop: each frame, the scripts beside a playing AudioSource get
// OnAudioFilterRead with one stereo block covering the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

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

	public static partial class EngineHost
	{
		/// <summary>After LateUpdate: for each live object with a playing AudioSource, one block of outputSampleRate × the
		/// frame's time sample frames in 2 channels, passed through OnAudioFilterRead on its enabled scripts that have one,
		/// in their order; it holds the clip's samples from the source's position where the clip has data, else silence.</summary>
		static void RunAudioFilters(float deltaTime)
		{
			int frames = (int)Math.Round(AudioSettings.outputSampleRate * deltaTime);
			foreach (GameObject go in LiveGameObjects())
			{
				AudioSource source = go.GetComponent<AudioSource>();
				Component[] filters = source != null && source.isPlaying
					? go.components.Where(c => c is MonoBehaviour && c.live && FilterRead(c.GetType()) != null).ToArray() : new Component[0];
				if (filters.Length == 0)
					continue;
				float[] data = new float[frames * 2];
				AudioClip clip = source.clip;
				float[] clipData = clip != null ? new float[clip.channels] : null;
				for (int i = 0; clip != null && i < frames; i++)
				{
					if (!clip.GetData(clipData, source.timeSamples + (int)((long)i * clip.frequency / AudioSettings.outputSampleRate)))
						break;
					data[i * 2] = clipData[0];
					data[i * 2 + 1] = clipData[clip.channels - 1];
				}
				foreach (Component c in filters)
					try
					{
						FilterRead(c.GetType()).Invoke(c, new object[] { data, 2 });
					}
					catch (TargetInvocationException e)
					{
						Debug.LogException(e.InnerException);
					}
			}
		}

		static readonly Dictionary<Type, MethodInfo> filterReads = new Dictionary<Type, MethodInfo>();

		static MethodInfo FilterRead(Type type)
		{
			MethodInfo m;
			if (filterReads.TryGetValue(type, out m))
				return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod("OnAudioFilterRead", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, new[] { typeof(float[]), typeof(int) }, null);
			return filterReads[type] = m;
		}
	}
}
