/*
 * While enabled, this component takes the place of the same GameObject's PhysicalObject as a
 * listener on the assigned Pickupable. On the first pickup that has an AudioSource, it plays a
 * random pickup clip and disables itself, which hands listening back to the PhysicalObject.
 */
using UnityEngine;

using Station.Interaction;

namespace Station.Audio
{
	public class ExtraPickupSound : MonoBehaviour, PickupableActionListener
	{
		[SerializeField]
		private AudioSource audioSource;

		[SerializeField]
		private Pickupable pickupable;
		[SerializeField]
		private SoundCue sc_pickup;

		PhysicalObject physObj;

		private void OnEnable()
		{
			if (pickupable != null) {
				if (physObj == null) {
					physObj = GetComponent<PhysicalObject>();
				}
				if (physObj != null) {
					pickupable.RemoveEventListener(physObj);
				}
				pickupable.AddEventListener(this);
			}
		}

		private void OnDisable()
		{
			if (pickupable != null) {
				if (physObj == null) {
					physObj = GetComponent<PhysicalObject>();
				}
				if (physObj != null) {
					pickupable.AddEventListener(physObj);
				}
				pickupable.RemoveEventListener(this);
			}
		}

		public void OnPickup()
		{
			if (audioSource != null) {
				sc_pickup.PlayRandomClip(audioSource);
				// Disabling runs OnDisable, which restores the PhysicalObject listener, so the
				// clip plays once for each time this component is enabled.
				this.enabled = false;
			}
		}

		public void OnDrop() { }
	}
}
