using UnityEngine;
using System.Collections;

namespace Station.Audio
{
    /// <summary>
    /// Repeatedly waits a random time between minTime and maxTime, plays a random clip from the cue
    /// and fires the particle systems.
    /// </summary>
    public class RandomTimeTriggeredSoundCue : MonoBehaviour
    {
        [SerializeField]
        AudioSource audio;
        [SerializeField]
        public float minTime,maxTime;
        [SerializeField]
        ParticleSystem[] particles;
        [SerializeField]
        float soundDelay;
        [SerializeField]
        float particleDelay;
        [SerializeField]
        public SoundCue sounds;

        bool running;
        Coroutine loop;

        void Awake()
        {
            if (!audio)
            {
                audio = GetComponent<AudioSource>();
            }

            StartSounds();
        }
        public void StopSounds()
        {
            // Ends the loop at once; a clip that is already playing runs out.
            running = false;
            if (loop != null)
            {
                StopCoroutine(loop);
                loop = null;
            }
        }
        public void StartSounds()
        {
            // The running flag keeps a second call from starting another loop alongside the first.
            if (!running)
            {
                running = true;
                loop = StartCoroutine(checkForUpdate());
            }
        }

        IEnumerator checkForUpdate()
        {
            while (running) // I guess this is there just  in case we want to turn this off for some reason
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(minTime, maxTime)); // wait for a random amount of time
                sounds.PlayRandomClip(audio, 1, 1, soundDelay);
                if (particleDelay > 0)
                {
                    StartCoroutine(ParticleDelayRoutine());
                }
                else
                {
                    foreach (ParticleSystem system in particles)
                    {
                        system.Play(true);
                    }
                }
                // wait for the clip to play out
                yield return new WaitWhile(() => audio.isPlaying);
            }
        }
        
        IEnumerator ParticleDelayRoutine()
        {
            yield return new WaitForSeconds(particleDelay);
            foreach(ParticleSystem system in particles)
            {
                system.Play(true);
            }
        }
    }
}
