/*
 * Deactivates its own GameObject as soon as the assigned audio source is not playing. Nothing
 * happens while no source is assigned.
 */
using UnityEngine;

namespace Station.Audio {
    public class DestroyAfterPlaying : MonoBehaviour
    {
        public AudioSource audioSource;


        void Update()
        {
            if (audioSource != null && !audioSource.isPlaying)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
