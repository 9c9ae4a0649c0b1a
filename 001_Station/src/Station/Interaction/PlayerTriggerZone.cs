/*
 * Raises the enter or exit event set in the editor when a Player-tagged collider enters or leaves
 * this object's trigger.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Station.Interaction 
{
	public class PlayerTriggerZone : MonoBehaviour
	{
		[SerializeField]
		private UnityEvent enterEvent, stayEvent, exitEvent;

		private void OnTriggerEnter(Collider other) {
			if (other.gameObject.CompareTag ("Player"))
				enterEvent.Invoke ();
		}

		private void OnTriggerExit(Collider other) {
			if (other.gameObject.CompareTag ("Player"))
				exitEvent.Invoke ();
		}
	}
}
