/*
 * Fades an audio source up while the object is held and down when it is dropped, by listening to
 * the Pickupable on the same object and calling Fade with the inspector volumes and fade time.
 */
using UnityEngine;
using Station.Audio;
using Station.Interaction;

namespace Station.Audio
{
    public class EmitSoundWhileHeld : MonoBehaviour, PickupableActionListener
    {

        [SerializeField]
        FadeableAudioSource fadeableAudioSource;
        [SerializeField]
        float droppedVolume;
        [SerializeField]
        float fadeTime = 1;
        [SerializeField]
        float pickedUpVolume = 1;

        #region Interface PickupableActionListener
        /// <summary>
        /// Registers only when a fadeable source is assigned, and turns off destroyWhenVolumeIsZero
        /// so that fading to a dropped volume of 0 keeps the source alive for the next pickup.
        /// </summary>
        private void OnEnable()
        {
            if (fadeableAudioSource != null)
            {
                GetComponent<Pickupable>().AddEventListener(this);
                fadeableAudioSource.destroyWhenVolumeIsZero = false;
            }
        }
        private void OnDisable()
        {
            if (fadeableAudioSource != null)
            {
                GetComponent<Pickupable>().RemoveEventListener(this);
            }
        }
        public void OnDrop()
        {
            if (fadeableAudioSource != null)
            {
                fadeableAudioSource.Fade(fadeTime, droppedVolume);
            }
        }

        public void OnPickup()
        {
            if (fadeableAudioSource != null)
            {
                fadeableAudioSource.Fade(fadeTime, pickedUpVolume);
            }
        }
        #endregion

    }
}
