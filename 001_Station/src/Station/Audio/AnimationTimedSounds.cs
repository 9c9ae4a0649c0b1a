/*
 * At Awake, turns each cue's trigger times into animation events on its clip, if the Animator's
 * controller contains that clip. Times inside the clip become events that call PlayAnimationSound
 * with the cue index. Times at or past the clip's length go into outsideSounds and are played from
 * a time-0 event, with the trigger time passed as the delay. The obsolete shared AudioSource fills
 * in cues that have no source of their own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Station.Audio
{
	public class AnimationTimedSounds : MonoBehaviour
	{
		/// <summary>
		/// i is an index into cues; delay is the trigger time that fell beyond the clip's length.
		/// </summary>
		public struct DelayedSound
		{
			public int i;

			public float delay;
		}

		[Serializable]
		private struct SoundCueWithTime
		{
			public AudioSource source;

			public int animationLayer;

			public AnimationClip animationClip;

			public float[] triggerTimes;

			public SoundCue soundCue;
		}

		[SerializeField]
		private Animator animator;

		[SerializeField]
		[HideInInspector]
		[Obsolete("AudioSources are now unique to each SoundCueWithTime.")]
		private AudioSource audioSource;

		[SerializeField]
		private SoundCueWithTime[] cues;

		/// <summary>
		/// The queue is kept per instance, while the events live on shared clips.
		/// </summary>
		private List<DelayedSound> outsideSounds = new List<DelayedSound>(16);

		public void PlayAnimationSound(int i)
		{
			// Indices outside cues are ignored rather than throwing.
			if (i < cues.Length && i >= 0)
			{
				cues[i].soundCue.PlayRandomClip(cues[i].source, 1f, 1f, 0f);
			}
		}

		/// <summary>
		/// Plays the queued sounds of cue i, whose clip has just started.
		/// </summary>
		public void PlayDelayedAnimationSounds(int i)
		{
			foreach (DelayedSound outsideSound in outsideSounds)
			{
				if (outsideSound.i == i)
				{
					cues[outsideSound.i].soundCue.PlayRandomClip(cues[outsideSound.i].source, 1f, 1f, outsideSound.delay);
				}
			}
		}

		/// <summary>
		/// A clip is an asset shared by every object that plays it, so an event that another copy
		/// of this component has already added to it is not added again.
		/// </summary>
		private static void AddEventOnce(AnimationClip clip, AnimationEvent animationEvent)
		{
			foreach (AnimationEvent added in clip.events)
			{
				if (added.functionName == animationEvent.functionName && added.intParameter == animationEvent.intParameter && added.time == animationEvent.time)
				{
					return;
				}
			}
			clip.AddEvent(animationEvent);
		}

		private void Awake()
		{
			// Migrates the old shared AudioSource into every cue whose source is empty.
			if ((bool)audioSource && cues.Length >= 1)
			{
				for (int i = 0; i < cues.Length; i++)
				{
					if (cues[i].source == null)
					{
						cues[i].source = audioSource;
					}
				}
			}
			if (!animator)
			{
				animator = GetComponent<Animator>();
			}
			if (!animator)
			{
				Debug.LogError("No Animator linked to AnimationTimedSounds.", base.gameObject);
			}
			AnimationClip[] animationClips = animator.runtimeAnimatorController.animationClips;
			// A cue whose clip is not in the controller gets no events and no queued sounds.
			for (int j = 0; j < cues.Length; j++)
			{
				AnimationClip[] array = animationClips;
				foreach (AnimationClip animationClip in array)
				{
					if (!(animationClip == cues[j].animationClip))
					{
						continue;
					}
					// A time-0 event on the clip plays this cue's queued sounds that lie past its end.
					AnimationEvent animationEvent = new AnimationEvent();
					animationEvent.functionName = "PlayDelayedAnimationSounds";
					animationEvent.intParameter = j;
					animationEvent.time = 0f;
					AddEventOnce(animationClip, animationEvent);
					float[] triggerTimes = cues[j].triggerTimes;
					foreach (float num in triggerTimes)
					{
						// Example: a 2-second clip with trigger times {0.5, 3} gets an event at
						// 0.5, and 3 is queued to play with delay 3 whenever the clip starts.
						if (num >= animationClip.length)
						{
							DelayedSound item = new DelayedSound
							{
								delay = num,
								i = j
							};
							outsideSounds.Add(item);
							continue;
						}
						animationEvent = new AnimationEvent();
						animationEvent.intParameter = j;
						animationEvent.functionName = "PlayAnimationSound";
						animationEvent.time = num;
						AddEventOnce(animationClip, animationEvent);
					}
					// Stopping at the first matching clip keeps a clip listed twice in the
					// controller from queuing the cue's outside sounds twice.
					break;
				}
			}
		}
	}
}
