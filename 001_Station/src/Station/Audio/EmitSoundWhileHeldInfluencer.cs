/*
 * Drives the volume influencer of an AudioSourceInfluencer from pickup state. Pickup and drop
 * events only set a target. Update moves the current volume toward it by one unit per fadeTime
 * seconds and passes the result in as this component's influence; currentVolume starts at 0.
 */
using UnityEngine;
using Station.Audio;
using Station.Interaction;

namespace Station.Audio
{
    public class EmitSoundWhileHeldInfluencer : MonoBehaviour, PickupableActionListener
    {

        [SerializeField]
        AudioSourceInfluencer influencer;
        [SerializeField]
        float droppedVolume;
        [SerializeField]
        float fadeTime = 1;
        [SerializeField]
        float pickedUpVolume = 1;

        float currentVolume, targetVolume;
        #region Interface PickupableActionListener
        private void OnEnable()
        {
            if (influencer != null)
            {
                GetComponent<Pickupable>().AddEventListener(this);
                influencer.volume.SetInfluence(this, currentVolume);
            }
        }
        private void OnDisable()
        {
            if (influencer != null)
            {
                GetComponent<Pickupable>().RemoveEventListener(this);
            }
        }
        public void OnDrop()
        {
            targetVolume = droppedVolume;
        }

        public void OnPickup()
        {
            targetVolume = pickedUpVolume;
        }
        #endregion

        private void Update()
        {
            if (influencer != null)
            {
                // The result is clamped to the dropped to picked-up range. With fadeTime 1,
                // dropped 0 and picked-up 1, half a second after a pickup from silence the
                // influence is 0.5.
                currentVolume = Mathf.Clamp(Mathf.MoveTowards(currentVolume, targetVolume, Time.deltaTime / fadeTime), droppedVolume, pickedUpVolume);
                influencer.volume.SetInfluence(this, currentVolume);
            }
        }
    }
}
