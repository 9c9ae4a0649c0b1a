/*
 * Offers four parameterless methods. Each plays a random clip from its own SoundCue through the
 * single audioSource, passing the fixed arguments 1, 1 and 0.
 */
using UnityEngine;

namespace Station.Audio
{
	public class AdditionalSwingPullSounds : MonoBehaviour
	{
		[SerializeField]
		private AudioSource audioSource;

		[SerializeField]
		private SoundCue sound_startToOpen;

		[SerializeField]
		private SoundCue sound_startToClose;

		[SerializeField]
		private SoundCue sound_finishClosing;

		[SerializeField]
		private SoundCue sound_finishOpening;

		public void PlayStartToOpen()
		{
			sound_startToOpen.PlayRandomClip(audioSource, 1f, 1f, 0f);
		}

		public void PlayStartToClose()
		{
			sound_startToClose.PlayRandomClip(audioSource, 1f, 1f, 0f);
		}

		public void PlayFinishClosing()
		{
			sound_finishClosing.PlayRandomClip(audioSource, 1f, 1f, 0f);
		}

		public void PlayFinishOpening()
		{
			sound_finishOpening.PlayRandomClip(audioSource, 1f, 1f, 0f);
		}
	}
}
