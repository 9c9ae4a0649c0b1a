// Stand-in for the Standard Assets utility missing from the repository: UnityStandardAssets.Utility.CurveControlledBob (head bob: sways a camera's local position along a curve as the player walks).
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	[Serializable]
	public class CurveControlledBob
	{
		/// <summary>Largest sideways offset, in local units.</summary>
		public float horizontalRange = 0.1f;
		/// <summary>Largest up/down offset, in local units.</summary>
		public float verticalRange = 0.1f;
		/// <summary>One bob cycle, from -1 to 1 and back; its last key's time is the cycle's length.</summary>
		public AnimationCurve curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f), new Keyframe(1.5f, -1f), new Keyframe(2f, 0f));
		/// <summary>How many vertical cycles run per sideways cycle (a dip per step, a sway per two steps).</summary>
		public float verticalCyclesPerSway = 2f;

		float horizontalCycle, verticalCycle, interval, cycleLength;
		Vector3 originalPosition;

		/// <summary>Remembers the camera's local position at rest and the distance one bob cycle takes.</summary>
		public void Setup(Camera camera, float bobBaseInterval)
		{
			if (camera == null)
				throw new ArgumentNullException("camera", "CurveControlledBob needs a camera.");
			interval = bobBaseInterval;
			originalPosition = camera.transform.localPosition;
			cycleLength = curve.length > 0 ? curve.keys[curve.length - 1].time : 0f;
			horizontalCycle = 0f;
			verticalCycle = 0f;
		}

		/// <summary>The camera's resting local position offset by the curve at the current point of the cycle;
		/// the cycle then moves on by speed × Time.deltaTime / bobBaseInterval.</summary>
		public Vector3 DoHeadBob(float speed)
		{
			float x = originalPosition.x + curve.Evaluate(horizontalCycle) * horizontalRange;
			float y = originalPosition.y + curve.Evaluate(verticalCycle) * verticalRange;

			if (interval > 0f && cycleLength > 0f)
			{
				float step = speed * Time.deltaTime / interval;
				horizontalCycle = Wrap(horizontalCycle + step);
				verticalCycle = Wrap(verticalCycle + step * verticalCyclesPerSway);
			}
			return new Vector3(x, y, originalPosition.z);
		}

		float Wrap(float cycle)
		{
			cycle %= cycleLength;
			return cycle < 0f ? cycle + cycleLength : cycle;
		}
	}
}
