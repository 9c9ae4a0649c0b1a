// Engine stand-in: UnityEngine.Audio.AudioMixer, AudioMixerGroup and AudioMixerSnapshot. A mixer keeps its exposed floats and the snapshot blend last transitioned to.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> exposed = new Dictionary<string, float>();

		// Stand-in only: an asset the host makes in place of one set in the inspector.
		public AudioMixer(string name)
		{
			this.name = name;
		}

		// Stand-in only: the snapshots and weights of the last transition (null before any), its duration and when it began (Time.time).
		public AudioMixerSnapshot[] ActiveSnapshots { get; private set; }
		public float[] ActiveWeights { get; private set; }
		public float TransitionDuration { get; private set; }
		public float TransitionStartTime { get; private set; }

		/// <summary>Sets an exposed float; any name is taken as exposed once set.</summary>
		public bool SetFloat(string name, float value)
		{
			exposed[name] = value;
			return true;
		}

		/// <summary>False for a name never set.</summary>
		public bool GetFloat(string name, out float value)
		{
			return exposed.TryGetValue(name, out value);
		}

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			if (snapshots == null || weights == null)
				throw new ArgumentNullException(snapshots == null ? "snapshots" : "weights");
			if (snapshots.Length != weights.Length)
				throw new ArgumentException("snapshots and weights arrays must be of the same length");
			Record((AudioMixerSnapshot[])snapshots.Clone(), (float[])weights.Clone(), timeToReach);
		}

		internal void Record(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			ActiveSnapshots = snapshots;
			ActiveWeights = weights;
			TransitionDuration = timeToReach;
			TransitionStartTime = Time.time;
		}

		internal override Object CloneAsset()
		{
			AudioMixer copy = (AudioMixer)base.CloneAsset();
			copy.exposed = new Dictionary<string, float>(exposed);
			return copy;
		}
	}

	public class AudioMixerGroup : Object
	{
		// Stand-in only: an asset the host makes in place of one set in the inspector.
		public AudioMixerGroup(string name)
		{
			this.name = name;
		}
	}

	public class AudioMixerSnapshot : Object
	{
		// Stand-in only: an asset the host makes in place of one set in the inspector.
		public AudioMixerSnapshot(AudioMixer audioMixer, string name)
		{
			this.audioMixer = audioMixer;
			this.name = name;
		}

		public AudioMixer audioMixer { get; private set; }

		/// <summary>Makes this snapshot its mixer's only active one, at full weight.</summary>
		public void TransitionTo(float timeToReach)
		{
			if (audioMixer != null)
				audioMixer.Record(new[] { this }, new[] { 1f }, timeToReach);
		}
	}
}
