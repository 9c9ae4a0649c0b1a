/*
 * Sets one named Animator bool from a bool, byte, int or float argument, treating any non-zero
 * number as true.
 */
using UnityEngine;

namespace Utility.Animation
{
	public class SetBool : MonoBehaviour
	{
		[SerializeField]
		public string animationBoolString;

		[SerializeField]
		public Animator animator;

		/// <summary>
		/// Falls back to the Animator on this object when none is assigned; the check runs on every
		/// enable.
		/// </summary>
		private void OnEnable()
		{
			if (animator == null)
			{
				animator = GetComponent<Animator>();
			}
		}

		public void SetValue(bool b)
		{
			animator.SetBool(animationBoolString, b);
		}

		public void SetValue(byte i)
		{
			animator.SetBool(animationBoolString, i != 0);
		}

		public void SetValue(int i)
		{
			animator.SetBool(animationBoolString, i != 0);
		}

		public void SetValue(float i)
		{
			// Example: 0.5 sets true; 0 and -0 both set false, since -0f equals 0f.
			animator.SetBool(animationBoolString, i != 0f);
		}
	}
}
