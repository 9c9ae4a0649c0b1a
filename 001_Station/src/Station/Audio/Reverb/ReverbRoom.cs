/*
 * A named set of mixer values for one reverb room. StartInterpolation runs a coroutine on the
 * AudioController that fades each mixer parameter from its present value to a target. That target
 * lies between the default room's value and this room's value, set by strength. The routine handle
 * is static, so starting any room's fade stops the fade running before it.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Audio;
using Station.Audio.Mixer;

namespace Station.Audio.Reverb
{
	[System.Serializable]
	public struct ReverbRoom
	{
		[SerializeField]
		public string roomName;
		[SerializeField]
		private float interpolationTime;
		[SerializeField]
		private MixerFloatValue[] mixerValues;



		public void StartInterpolation(AudioMixer mixer, float strength)
		{
			AudioController AC = AudioController.TheAudioController;
			if (AC != null) {
				if (interpolationRoutine != null) {
					AC.StopCoroutine(interpolationRoutine);
				}
				interpolationRoutine = AC.StartCoroutine(Interpolate(mixer, strength));
			}
		}

		/// <summary>
		/// This field is static, so every room shares one handle, and only one fade runs at a time.
		/// </summary>
		private static Coroutine interpolationRoutine = null;

		private IEnumerator Interpolate(AudioMixer mixer, float strength)
		{
			float startTime = Time.time;
			float endTime = startTime + interpolationTime;

			float[] originalValues = new float[mixerValues.Length];
			for (int i = 0; i < originalValues.Length; i++) {
				mixerValues[i].GetValue(mixer, out originalValues[i]);
			}
			// The default values are indexed by the same i, so they need at least as many entries
			// as this room, in the same order.
			ReverbRoom defaultValues = ReverbSystem.System.DefaultValues;

			do {
				float percent = Mathf.InverseLerp(startTime, endTime, Time.time);
				for (int i = 0; i < mixerValues.Length; i++) {
					// For example, a default of -10, a room value of 0 and a strength of 0.5 give
					// a target of -5. Halfway through the fade, the mixer is midway between its
					// original value and -5.
					float t = Mathf.Lerp(defaultValues.mixerValues[i].value, mixerValues[i].value, strength);
					mixer.SetFloat(mixerValues[i].name, Mathf.Lerp(originalValues[i], t, percent));
				}
				yield return new WaitForEndOfFrame();
			} while (Time.time < endTime);
			// The last loop sets the exact targets, since the final frame of the loop may fall
			// short of percent 1.
			for (int i = 0; i < mixerValues.Length; i++) {
				float t = Mathf.Lerp(defaultValues.mixerValues[i].value, mixerValues[i].value, strength);
				mixer.SetFloat(mixerValues[i].name, t);
			}
		}
	}
}
