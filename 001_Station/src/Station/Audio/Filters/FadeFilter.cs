/*
 * Scales the audio passing through this object's AudioSource by a gain that moves from a start
 * level to a target level. The span is measured on the DSP clock in samples. Fade sets the span,
 * OnAudioFilterRead applies the gain to each buffer, and Update destroys the GameObject after the
 * span ends when destroyGameObject is set.
 */
using UnityEngine;

namespace Station.Audio.Filters
{
    [RequireComponent(typeof(AudioSource))]
    public class FadeFilter : MonoBehaviour
    {
        [SerializeField, Tooltip("If no fade time is specified this will be used.")]
        public float defaultTime = 0f;

        [SerializeField, Tooltip("Destroy this GameObject after fading.")]
        public bool destroyGameObject;

        private bool destroyNow;
        private bool running;
        private int outputRate;
        private double startTime;
        private double endTime;
        private float targetVolume;
        private float percent;
        private float volume = 1f;


        private void Update()
        {
            if (destroyGameObject && destroyNow)
                Destroy(gameObject);
        }

        public void Fade(float volume) { Fade(volume, defaultTime); }
        public void Fade(float volume, float time)
        {

            // A fade started mid-fade begins from the last applied gain; the first fade starts
            // from 1.
            if (running) this.volume = percent;
            targetVolume = volume;

            // Work out how many samples to fade over
            outputRate = AudioSettings.outputSampleRate;
            startTime = AudioSettings.dspTime * outputRate;
            // At 48000 Hz, dspTime 10 and a time of 2, the span runs from sample 480000 to 576000.
            endTime = (AudioSettings.dspTime + time) * outputRate;

            // Set running flag so fader gets going
            running = true;
        }

        void OnAudioFilterRead(float[] data, int channels)
        {
            if (!running)
                return;

            double curTime = AudioSettings.dspTime * outputRate;

            if (curTime > endTime)
            {
                destroyNow = true;
            }

            int m = data.Length / channels;

            for (int i = 0; i < m; i++)
            {
                // curTime is read once per buffer, so every frame in a buffer gets the same gain;
                // Clamp01 keeps it within 0 to 1 even for targets above 1.
                percent = Mathf.Clamp01(
                    Mathf.Lerp(
                        volume,
                        targetVolume,
                        Mathf.InverseLerp((float)startTime, (float)endTime, (float)curTime)
                ));
                for (int c = 0; c < channels; c++)
                {
                    data[i * channels + c] *= percent;
                }
            }
        }
    }
}
