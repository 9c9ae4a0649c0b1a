/*
 * Plays a random pickup or drop cue on the assigned AudioSource whenever the assigned Pickupable
 * reports that event.
 */
using UnityEngine;

using Station.Interaction;

namespace Station.Audio
{
	public class PickupAndDropSounds : MonoBehaviour, PickupableActionListener
	{
		[SerializeField]
		private Pickupable pickupable;

		[SerializeField]
		private AudioSource audioSource;
		[SerializeField]
		private SoundCue sc_pickup;
		[SerializeField]
		private SoundCue sc_drop;



		/// <summary>
		/// Listening only while enabled keeps a disabled component from playing sounds.
		/// </summary>
		private void OnEnable()
		{
			if (pickupable != null) {
				pickupable.AddEventListener(this);
			}
		}

		private void OnDisable()
		{
			if (pickupable != null) {
				pickupable.RemoveEventListener(this);
			}
		}

		public void OnDrop()
		{
			sc_drop.PlayRandomClip(audioSource);
		}

		public void OnPickup()
		{
			sc_pickup.PlayRandomClip(audioSource);
		}
	}
}
