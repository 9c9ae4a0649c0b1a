// Engine stand-in: UnityEngine.Animation (legacy), AnimationState, AnimationClip and AnimationEvent. Plays are recorded; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName { get; set; } = "";
		public int intParameter { get; set; }
		public float time { get; set; }
	}

	public class AnimationClip : Object
	{
		float m_Length;
		List<AnimationEvent> m_Events = new List<AnimationEvent>();

		// Stand-in only: an asset the host makes in place of one set in the inspector.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }

		/// <summary>The events added, sorted by time (nothing fires them).</summary>
		public AnimationEvent[] events { get { return m_Events.ToArray(); } }

		public void AddEvent(AnimationEvent evt)
		{
			int i = m_Events.Count;
			while (i > 0 && m_Events[i - 1].time > evt.time)
				i--;
			m_Events.Insert(i, evt);
		}

		internal override Object CloneAsset()
		{
			AnimationClip copy = (AnimationClip)base.CloneAsset();
			copy.m_Events = new List<AnimationEvent>(m_Events);
			return copy;
		}
	}

	public class AnimationState
	{
		internal AnimationState(string name)
		{
			this.name = name;
		}

		public string name { get; private set; }

		/// <summary>Kept as set; it does not advance.</summary>
		public float time { get; set; }
	}

	/// <summary>Legacy animation component: states are made on first use by name; Play records the state played.</summary>
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// Stand-in only: the state names given to Play, in order ("" for Play() with no name).
		public readonly List<string> PlayedStates = new List<string>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s))
					states[name] = s = new AnimationState(name);
				return s;
			}
		}

		public bool Play()
		{
			PlayedStates.Add("");
			return true;
		}

		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			PlayedStates.Add(s.name);
			return true;
		}
	}
}
