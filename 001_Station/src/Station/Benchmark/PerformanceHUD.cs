/*
 * Holds a serializable benchmark record of time, RAM and VRAM, and a HUD component that fades a
 * full-screen black image. Fade starts FadeRoutine, which lerps the image alpha from its current
 * value to 1 when fading out, or to 0 otherwise. The lerp runs over the given number of seconds,
 * and the image is then moved to the first sibling so that it draws behind the rest.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Station.AR;
using UnityStandardAssets.Characters.FirstPerson;

namespace Station.Benchmark
{
	[System.Serializable]
	public struct BenchResult
	{
		public float time;
		public int ram;
		public int vram;

		public BenchResult(float time, int ram, int vram)
		{
			this.time = time;
			this.ram = ram;
			this.vram = vram;
		}
	}

	public class PerformanceHUD : MonoBehaviour
	{
		[SerializeField] Image blackScreen;
		[SerializeField] GameObject hudCanvas;
		[SerializeField] GameObject benchmarkBody;
		[SerializeField] GameObject loadingScreen;
		[SerializeField] Text roomTitle;
		[SerializeField] Text currentFPS;
		[SerializeField] Text highestFPS;
		[SerializeField] Text lowestFPS;
		[SerializeField] Text ramUsage;
		[SerializeField] Text vramUsage;
		[SerializeField] ProgressBar ramPBar;
		[SerializeField] ProgressBar vramPBar;
		[SerializeField] ProgressBar roomAnimationPBar;
		[SerializeField] ProgressBar entireBenchmarkPBar;
		[SerializeField] ProgressBar levelLoadingPBar;

		public void Fade(bool fadingOut, float seconds)
		{
			StartCoroutine(FadeRoutine(fadingOut, seconds));
		}
		IEnumerator FadeRoutine(bool fadingOut, float seconds)
		{
			// Without an assigned image the routine does nothing, including the sibling move.
			if (blackScreen)
			{
				var color = blackScreen.color;
				float startAlpha = color.a;
				float targetAlpha = fadingOut ? 1 : 0;

				float startTime = Time.time;
				float endTime = startTime + seconds;

				// If seconds is 0 or less, the loop never runs and the alpha stays unchanged, but
				// the image is still moved to the back.
				while (Time.time < endTime)
				{
					yield return new WaitForEndOfFrame();

					// For example, a 2 s fade that is 1 s in gives an InverseLerp of 0.5, so the
					// alpha sits halfway between the start and target values. The clamp keeps the
					// fraction at 1 once the end time has passed.
					color.a = Mathf.Lerp
					(
						startAlpha,
						targetAlpha,
						Mathf.Clamp01(Mathf.InverseLerp(startTime, endTime, Time.time))
					);
					blackScreen.color = color;
				}
				// move the image to back so it wont block
				blackScreen.transform.SetAsFirstSibling();
			}
		}
	}
}
