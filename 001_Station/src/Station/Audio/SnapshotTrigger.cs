/*
 * Blends the mixer toward the listed snapshots, weighted by the matching weights, over timeToReach
 * seconds when the player's collider enters this trigger; other colliders are ignored.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Station.Audio {
    public class SnapshotTrigger : MonoBehaviour {
        [SerializeField] private AudioMixer mixer;
        [SerializeField] private float timeToReach;
        [SerializeField] private AudioMixerSnapshot[] shots;

        [SerializeField] private float[] weights;

        private void OnTriggerEnter(Collider other) {
            if (other.GetComponent<Player>() != Player.ThePlayer) {
                return;
            }

            mixer.TransitionToSnapshots(shots, weights, timeToReach);
        }
    }
}
