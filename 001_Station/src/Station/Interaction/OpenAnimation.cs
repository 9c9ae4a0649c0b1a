/*
 * Flips an Animator bool, named Open by default, each time the action key is used on this object;
 * other inputs do nothing.
 */
using UnityEngine;

namespace Station.Interaction
{
	[RequireComponent(typeof(Animator))]
	public class OpenAnimation : Interactive {


		public Animator animatorOverride;
		public string animatorControllerParamter = "Open";

		public override void RightClickDown (RaycastHit hit)
		{

		}

		public override void LeftClickDown (RaycastHit hit)
		{

		}

		public override void LeftClickUp ()
		{

		}


		public override void ActionKeyDown ()
		{
			// An assigned override wins; otherwise the Animator on this object is used, which
			// RequireComponent keeps present.
			Animator holder = animatorOverride;
			if (holder == null)
				holder = GetComponent<Animator> ();
			if (holder == null)
				GetComponentInParent<Animator> ();
			if (holder == null)
				transform.parent.parent.GetComponent<Animator> ();

			if (holder == null)
				return;
			
			// Flips the current value, e.g. false to true.
			holder.SetBool (animatorControllerParamter, !holder.GetBool (animatorControllerParamter));
		}

		public override void StartedLookingAt (RaycastHit hit)
		{
		}

		public override void StoppedLookingAt (RaycastHit hit)
		{
		}
	}
}
