// Engine stand-in: UnityEngine.AudioSource and its enums. Settings are kept; playback is a clock that advances with the frames.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioSourceCurveType { CustomRolloff = 0, SpatialBlend = 1, ReverbZoneMix = 2, Spread = 3 }

	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }

	/// <summary>Playback position advances by the frame's real time × |pitch| (audio ignores Time.timeScale), not while paused or while
	/// AudioListener.pause holds it; a clip ends after its length unless it loops. One-shots are recorded, not timed.</summary>
	public class AudioSource : Behaviour
	{
		// Stand-in only: every clip started by Play, PlayDelayed or PlayOneShot on any source, in order; cleared by EngineHost.Reset.
		public static readonly List<AudioClip> PlayedClips = new List<AudioClip>();

		static AudioSource()
		{
			EngineHost.OnReset(() => PlayedClips.Clear());
		}

		AudioClip m_Clip;
		float m_Volume = 1f, m_Pitch = 1f, m_PanStereo, m_SpatialBlend, m_ReverbZoneMix = 1f, m_DopplerLevel = 1f, m_Spread;
		float m_MinDistance = 1f, m_MaxDistance = 500f;
		int m_Priority = 128;
		bool m_Loop, m_Mute, m_PlayOnAwake = true, m_Spatialize;
		bool m_BypassEffects, m_BypassListenerEffects, m_BypassReverbZones, m_IgnoreListenerPause, m_IgnoreListenerVolume;
		AudioRolloffMode m_RolloffMode = AudioRolloffMode.Logarithmic;
		AudioVelocityUpdateMode m_VelocityUpdateMode = AudioVelocityUpdateMode.Auto;
		Audio.AudioMixerGroup m_Output;
		AnimationCurve m_RolloffCurve, m_SpatialBlendCurve, m_ReverbZoneMixCurve, m_SpreadCurve;

		[EngineState] bool playing, paused;
		[EngineState] float position, delay;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public int priority { get { return m_Priority; } set { m_Priority = value; } }
		public float panStereo { get { return m_PanStereo; } set { m_PanStereo = value; } }
		public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
		public bool spatialize { get { return m_Spatialize; } set { m_Spatialize = value; } }
		public float reverbZoneMix { get { return m_ReverbZoneMix; } set { m_ReverbZoneMix = value; } }
		public float dopplerLevel { get { return m_DopplerLevel; } set { m_DopplerLevel = value; } }
		public float spread { get { return m_Spread; } set { m_Spread = value; } }
		public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
		public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
		public AudioRolloffMode rolloffMode { get { return m_RolloffMode; } set { m_RolloffMode = value; } }
		public AudioVelocityUpdateMode velocityUpdateMode { get { return m_VelocityUpdateMode; } set { m_VelocityUpdateMode = value; } }
		public bool bypassEffects { get { return m_BypassEffects; } set { m_BypassEffects = value; } }
		public bool bypassListenerEffects { get { return m_BypassListenerEffects; } set { m_BypassListenerEffects = value; } }
		public bool bypassReverbZones { get { return m_BypassReverbZones; } set { m_BypassReverbZones = value; } }
		public bool ignoreListenerPause { get { return m_IgnoreListenerPause; } set { m_IgnoreListenerPause = value; } }
		public bool ignoreListenerVolume { get { return m_IgnoreListenerVolume; } set { m_IgnoreListenerVolume = value; } }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get { return m_Output; } set { m_Output = value; } }

		/// <summary>Playing, or waiting out a PlayDelayed delay; false while paused.</summary>
		public bool isPlaying { get { return playing && !paused; } }

		/// <summary>Never virtualised: there is no voice limit here.</summary>
		public bool isVirtual { get { return false; } }

		/// <summary>Playback position in seconds.</summary>
		public float time
		{
			get { return position; }
			set { position = m_Clip != null ? Mathf.Clamp(value, 0f, m_Clip.length) : Math.Max(0f, value); }
		}

		/// <summary>Playback position in sample frames of the clip.</summary>
		public int timeSamples
		{
			get { return m_Clip != null ? Math.Min((int)(position * m_Clip.frequency), m_Clip.samples) : 0; }
			set { position = m_Clip != null && m_Clip.frequency > 0 ? Mathf.Clamp(value, 0, m_Clip.samples) / (float)m_Clip.frequency : 0f; }
		}

		/// <summary>Starts the clip from the position set while stopped; restarts it from 0 if it was already playing.</summary>
		public void Play()
		{
			Begin(0f);
		}

		public void PlayDelayed(float delay)
		{
			Begin(Math.Max(0f, delay));
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		/// <summary>
		/// volumeScale is ignored and nothing starts, so isPlaying does not change; in Unity the
		/// one-shot is heard at volume × volumeScale and isPlaying is true while it lasts.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
				return;
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			PlayedClips.Add(clip);
		}

		public void Stop()
		{
			playing = paused = false;
			position = delay = 0f;
		}

		public void Pause()
		{
			if (playing)
				paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}

		/// <summary>A copy of the curve set; one never set reads as linear 1 → 0 (rolloff) or the matching property's value.</summary>
		public AnimationCurve GetCustomCurve(AudioSourceCurveType type)
		{
			AnimationCurve curve = CurveField(type);
			if (curve != null)
				return new AnimationCurve((Keyframe[])curve.keys.Clone());
			switch (type)
			{
				case AudioSourceCurveType.CustomRolloff: return AnimationCurve.Linear(0f, 1f, 1f, 0f);
				case AudioSourceCurveType.SpatialBlend: return new AnimationCurve(new Keyframe(0f, m_SpatialBlend));
				case AudioSourceCurveType.ReverbZoneMix: return new AnimationCurve(new Keyframe(0f, m_ReverbZoneMix));
				default: return new AnimationCurve(new Keyframe(0f, m_Spread));
			}
		}

		public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
		{
			AnimationCurve copy = curve != null ? new AnimationCurve((Keyframe[])curve.keys.Clone()) : null;
			switch (type)
			{
				case AudioSourceCurveType.CustomRolloff: m_RolloffCurve = copy; break;
				case AudioSourceCurveType.SpatialBlend: m_SpatialBlendCurve = copy; break;
				case AudioSourceCurveType.ReverbZoneMix: m_ReverbZoneMixCurve = copy; break;
				default: m_SpreadCurve = copy; break;
			}
		}

		AnimationCurve CurveField(AudioSourceCurveType type)
		{
			switch (type)
			{
				case AudioSourceCurveType.CustomRolloff: return m_RolloffCurve;
				case AudioSourceCurveType.SpatialBlend: return m_SpatialBlendCurve;
				case AudioSourceCurveType.ReverbZoneMix: return m_ReverbZoneMixCurve;
				default: return m_SpreadCurve;
			}
		}

		void Begin(float startDelay)
		{
			if (m_Clip == null)
				return;
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			if (playing)
				position = 0f;
			playing = true;
			paused = false;
			delay = startDelay;
			PlayedClips.Add(m_Clip);
		}

		internal override void EngineEnable()
		{
			if (m_PlayOnAwake && m_Clip != null)
				Play();
		}

		internal override void EngineDisable()
		{
			Stop();
		}

		internal override void EngineFrame()
		{
			if (!playing || paused || (AudioListener.pause && !m_IgnoreListenerPause))
				return;
			if (m_Clip == null)
			{
				Stop();
				return;
			}
			float dt = Time.unscaledDeltaTime;
			if (delay > 0f)
			{
				delay -= dt;
				if (delay > 0f)
					return;
				dt = -delay;
				delay = 0f;
			}
			position += dt * Math.Abs(m_Pitch);
			float length = m_Clip.length;
			if (position < length)
				return;
			if (m_Loop && length > 0f)
				position %= length;
			else
				Stop();
		}
	}
}
