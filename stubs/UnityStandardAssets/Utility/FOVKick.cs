// Stand-in for the Standard Assets utility missing from the repository: UnityStandardAssets.Utility.FOVKick (widens a camera's field of view for a moment, e.g. when running).
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	[Serializable]
	public class FOVKick
	{
		public Camera camera;
		/// <summary>Degrees added to the original field of view at the top of the kick.</summary>
		public float fovIncrease = 3f;
		public float timeToIncrease = 1f;
		public float timeToDecrease = 1f;
		/// <summary>Share of fovIncrease (0..1) over the kick's progress (0..1).</summary>
		public AnimationCurve increaseCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		float originalFov;

		/// <summary>Remembers the camera and its field of view at rest.</summary>
		public void Setup(Camera camera)
		{
			if (camera == null)
				throw new ArgumentNullException("camera", "FOVKick needs a camera.");
			this.camera = camera;
			originalFov = camera.fieldOfView;
		}

		/// <summary>Coroutine: from where the kick stands now up to the original plus fovIncrease over timeToIncrease.</summary>
		public IEnumerator FOVKickUp()
		{
			float t = Progress() * timeToIncrease;
			while (t < timeToIncrease)
			{
				camera.fieldOfView = originalFov + increaseCurve.Evaluate(t / timeToIncrease) * fovIncrease;
				t += Time.deltaTime;
				yield return null;
			}
			camera.fieldOfView = originalFov + fovIncrease;
		}

		/// <summary>Coroutine: from where the kick stands now back down to the original over timeToDecrease.</summary>
		public IEnumerator FOVKickDown()
		{
			float t = Progress() * timeToDecrease;
			while (t > 0f)
			{
				camera.fieldOfView = originalFov + increaseCurve.Evaluate(t / timeToDecrease) * fovIncrease;
				t -= Time.deltaTime;
				yield return null;
			}
			camera.fieldOfView = originalFov;
		}

		/// <summary>How far up the kick the camera is (0..1), judged from its field of view.</summary>
		float Progress()
		{
			if (fovIncrease == 0f)
				return 0f;
			return Mathf.Clamp01((camera.fieldOfView - originalFov) / fovIncrease);
		}
	}
}
