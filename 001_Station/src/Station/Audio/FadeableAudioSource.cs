/*
 * Fades an AudioSource's volume over time and, separately, its spatial blend. The volume fade uses
 * the component's enabled flag as its running state: Awake disables it, Fade records start, target
 * and bounds and enables it, and Update interpolates each frame until the target is reached.
 * Update then disables the component, fires the completion event and, for fades to silence, may
 * destroy the source. The spatial blend fade runs as a coroutine instead, so the two can overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Station.Audio
{
    public class FadeableAudioSource : MonoBehaviour
    {
        [SerializeField]
        private AudioSource source;

        [SerializeField]
        public bool destroyGameObject = false;

        [SerializeField]
        public float defaultFadeTime;
        [SerializeField]
        private UnityEvent completedEvent;
        [SerializeField]
        public bool destroyWhenVolumeIsZero = true;

        #region Private Variables
        private float
            startTime, startVol,
            minVolume, maxVolume, targetVolume,
            fadeTime,
            spatial_startTime, spatial_endTime, spatial_startBlend, spatial_currentPercentage, sptial_endBlend;
        private Coroutine spatialBlendRoutine = null;
        #endregion Private Variables

        /// <summary>
        /// Looks for a fader on the source's own object first, then on any object in the scene, and
        /// otherwise adds one. The added component's Awake has already created a spare AudioSource,
        /// which the Source setter destroys when the target is assigned.
        /// </summary>
        public static FadeableAudioSource FindMatchingFadeComponent(AudioSource targetSource)
        {
            FadeableAudioSource[] localFades = targetSource.gameObject.GetComponents<FadeableAudioSource>();
            foreach (FadeableAudioSource fade in localFades)
            {
                if (fade.source == targetSource) return fade;
            }

            FadeableAudioSource[] allFades = GameObject.FindObjectsOfType<FadeableAudioSource>();
            foreach (FadeableAudioSource fade in allFades)
            {
                if (fade.source == targetSource) return fade;
            }

            FadeableAudioSource test = targetSource.gameObject.AddComponent<FadeableAudioSource>();
            test.Source = targetSource;
            test.destroyWhenVolumeIsZero = false;
            return test;
        }

        #region Properties
        /// <summary>
        /// The source that gets faded.
        /// </summary>
        public AudioSource Source
        {
            get
            {
                if (source == null)
                    source = gameObject.AddComponent<AudioSource>();
                return source;
            }
            // Assigning destroys the previous AudioSource component, so handing over another
            // source removes the old one from its object.
            set
            {
                if (source != null)
                    Destroy(source);
                source = value;
            }
        }
        public bool IsFadingVolume
        {
            get { return enabled; }
        }
        public bool IsFadingSpatial
        {
            get { return spatialBlendRoutine != null; }
        }
        public float VolumeFadeTarget
        {
            get { return targetVolume; }
        }
        public float SpatialFadeTarget
        {
            get { return sptial_endBlend; }
        }
        public bool AudioSourceAlreadyInstantiated
        {
            get { return source != null; }
        }
        #endregion


        protected void Awake()
        {
            if (source == null)
                source = gameObject.AddComponent<AudioSource>();
            enabled = false;
        }

        public void StopFade()
        {
            enabled = false;
        }

        /// <summary>
        /// A fadeTime of -1 means defaultFadeTime. A time of about zero sets the volume at once,
        /// without enabling Update or firing the completion event. Playback starts only for a
        /// non-zero target, so a fade-out never starts a silent source.
        /// </summary>
        public void Fade(float fadeTime = -1, float volume = 1)
        {
            if (!Source.isPlaying && Source.isActiveAndEnabled && volume != 0)
            {
                source.Play();
            }
            if (fadeTime == -1)
                fadeTime = defaultFadeTime;
            if (Mathf.Approximately(fadeTime, 0))
            {
                Source.volume = volume;
                return;
            }
            this.fadeTime = fadeTime;
            targetVolume = volume;
            startTime = Time.time;
            startVol = source.volume;
            minVolume = startVol < volume ? startVol : volume;
            maxVolume = startVol >= volume ? startVol : volume;
            enabled = true;
        }
        /// <summary>
        /// A call with one argument binds here rather than to the two-parameter overload, so
        /// Fade(0.5f) means volume 0.5 with the default fade time.
        /// </summary>
        public void Fade(float volume = 1)
        {
            Fade(-1, volume);
        }

        /// <summary>
        /// Stops any running spatial fade first, so two coroutines never write spatialBlend
        /// together. A time of zero or less applies the value at once.
        /// </summary>
        public void FadeSpatialBlend(float fadeTime, float spatialBlend = 1)
        {
            if (spatialBlendRoutine != null)
            {
                StopCoroutine(spatialBlendRoutine);
                spatialBlendRoutine = null;
            }
            if (fadeTime <= 0)
            {
                Source.spatialBlend = spatialBlend;
            }
            else
            {
                spatialBlendRoutine = StartCoroutine(SpatialFadeRoutine(fadeTime, spatialBlend));
            }
        }


        protected void Update()
        {
            // Mathf.Lerp clamps its factor to 0..1, so once fadeTime has passed, the volume equals
            // targetVolume exactly and the equality below ends the fade. Example: with start 0.2,
            // target 1 and fadeTime 2, one second in gives 0.6.
            source.volume = Mathf.Clamp(Mathf.Lerp(startVol, targetVolume, (Time.time - startTime) / fadeTime), minVolume, maxVolume);
            if (source.volume == targetVolume)
            {
                StopFade();
                if (completedEvent != null)
                {
                    completedEvent.Invoke();
                }
            }
            // Runs when a fade to 0 reaches zero, so a fade-out to 0 removes the source,
            // this component and, if set, the whole object.
            if (destroyWhenVolumeIsZero && targetVolume == 0 && source.volume == 0)
            {
                Destroy(source);
                Destroy(this);
                if (destroyGameObject)
                    Destroy(gameObject);
            }

        }

        private IEnumerator SpatialFadeRoutine(float fadeTime, float spatialBlend = 1)
        {
            sptial_endBlend = spatialBlend;
            spatial_startTime = Time.time;
            spatial_endTime = spatial_startTime + fadeTime;
            spatial_startBlend = Source.spatialBlend;

            // InverseLerp maps the current time into the fade window, 0 at the start and 1 at the
            // end. The assignment after the loop makes the blend land exactly on the target.
            while ((spatial_currentPercentage = Mathf.InverseLerp(spatial_startTime, spatial_endTime, Time.time)) < 1)
            {
                source.spatialBlend = Mathf.Lerp(spatial_startBlend, sptial_endBlend, spatial_currentPercentage);
                yield return new WaitForEndOfFrame();
            }
            source.spatialBlend = sptial_endBlend;
        }

        /// <summary>
        /// Also removes the source when only this component is destroyed, including a source
        /// assigned through Source from another object.
        /// </summary>
        protected void OnDestroy()
        {
            if (source != null)
            {
                Destroy(source);
            }
        }
    }
}
