/*
 * Holds UnityEvents that can be fired one by index or all in order. All of them fire when a
 * Player-tagged collider enters, but only if isTriggerVolume is set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Utility.Animation
{
	public class AnimationEventCaller : MonoBehaviour
	{
		[SerializeField]
		private UnityEvent[] triggers;

		public bool isTriggerVolume;

		public void CallEvent(int i)
		{
			// i must be a valid index into triggers.
			triggers[i].Invoke();
		}

		public void CallAllEvents()
		{
			UnityEvent[] array = triggers;
			foreach (UnityEvent unityEvent in array)
			{
				unityEvent.Invoke();
			}
		}

		public void OnTriggerEnter(Collider collide)
		{
			if (isTriggerVolume && collide.CompareTag("Player"))
			{
				CallAllEvents();
			}
		}
	}
}
