// Engine stand-in: UnityEngine.Animator, AnimatorStateInfo, AnimatorUpdateMode and RuntimeAnimatorController. Parameters are kept; no state machine runs.
// Each frame after Update, scripts beside an enabled Animator get OnAnimatorMove (the Animator moves nothing itself).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public struct AnimatorStateInfo
	{
		readonly float m_Length, m_NormalizedTime;

		internal AnimatorStateInfo(float length, float normalizedTime)
		{
			m_Length = length;
			m_NormalizedTime = normalizedTime;
		}

		public float length { get { return m_Length; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public class RuntimeAnimatorController : Object
	{
		readonly AnimationClip[] clips;

		// Stand-in only: an asset the host makes in place of one set in the inspector.
		public RuntimeAnimatorController(string name, params AnimationClip[] clips)
		{
			this.name = name;
			this.clips = clips ?? new AnimationClip[0];
		}

		public AnimationClip[] animationClips { get { return (AnimationClip[])clips.Clone(); } }
	}

	/// <summary>Bool, float, int and trigger parameters by name (any name; unset reads as 0 / false). Play(state) makes that the
	/// current state, whose time advances with the frames (× speed; unscaled in UnscaledTime mode) over its length: the length of
	/// the controller's clip of the same name, else DefaultStateLength. No transitions, no animation events, no root motion.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		float m_Speed = 1f;
		AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
		RuntimeAnimatorController m_Controller;
		[EngineState] string state = "";
		[EngineState] float stateTime;

		// Stand-in only: the state last given to Play ("" before any), every trigger set in order, and the length of a state without a clip.
		public string CurrentState { get { return state; } }
		public readonly List<string> TriggersFired = new List<string>();
		public float DefaultStateLength = 1f;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

		public bool GetBool(string name)
		{
			bool value;
			return bools.TryGetValue(name, out value) && value;
		}

		public void SetBool(string name, bool value) { bools[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetFloat(string name, float value) { floats[name] = value; }

		public int GetInteger(string name)
		{
			int value;
			return ints.TryGetValue(name, out value) ? value : 0;
		}

		public void SetInteger(string name, int value) { ints[name] = value; }

		public void SetTrigger(string name) { TriggersFired.Add(name); }

		public void Play(string stateName)
		{
			state = stateName ?? "";
			stateTime = 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float length = StateLength();
			return new AnimatorStateInfo(length, length > 0f ? stateTime / length : 0f);
		}

		float StateLength()
		{
			if (m_Controller != null)
				foreach (AnimationClip clip in m_Controller.animationClips)
					if (clip != null && clip.name == state)
						return clip.length;
			return DefaultStateLength;
		}

		internal override void EngineFrame()
		{
			stateTime += (m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * m_Speed;
		}
	}

	public static partial class EngineHost
	{
		/// <summary>The animation step after Update: OnAnimatorMove on the started scripts beside a live Animator.</summary>
		static void RunAnimatorMoves()
		{
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour script && c.live && script.started && c.gameObject.GetComponent<Animator>() is Animator animator && animator.live)
					Call(script, "OnAnimatorMove");
		}
	}
}
