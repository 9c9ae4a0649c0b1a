/*
 * Lets several scripts feed values into an AudioSource's settings (and optionally its
 * AudioLowPassFilter's) through influencer objects instead of writing them directly. Awake finds
 * the source, builds one influencer per adjustable setting from the source's current values, and
 * registers the component with AudioOcclusion; OnDestroy unregisters it. Each frame, Update
 * records the world position, polls the volume, pitch and mute influencers, and enables a pending
 * OcclusionEffect. The other members pass straight through to the wrapped source or filter, and an
 * implicit conversion lets the component stand in wherever an AudioSource is expected.
 */
using UnityEngine;

namespace Station.Audio
{
    using Station.Audio.Occlusion;

    /// <summary>
    /// RequireComponent makes Unity add an AudioSource along with this one, so the GetComponent
    /// fallback in Awake normally finds a source on the same object.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioSourceInfluencer : MonoBehaviour
    {
        [SerializeField]
        OcclusionDetectionTypes detectionType;

        /// <summary>
        /// May point at a source on another object, as AddInfuencer sets it. When left empty, Awake
        /// falls back to the AudioSource on this object.
        /// </summary>
        [SerializeField]
        AudioSource audioSource;
        [SerializeField]
        AudioLowPassFilter lowPassFilter;

        /// <summary>
        /// Cached world position, refreshed in Awake and every Update, so readers get the position
        /// as of the last frame without touching the transform.
        /// </summary>
        Vector3 position;
        /// <summary>
        /// Fetched once in Awake from this object; stays null when none is attached, which Update
        /// checks before using it.
        /// </summary>
        OcclusionEffect occlusionEffect;

        /// <summary>
        /// Resolves the filter lazily: the serialized reference first, then one on this object,
        /// then a new one. A new filter gets a 22000 Hz cutoff, at the top of human hearing, so
        /// adding it leaves the sound practically unfiltered. Only customCutoffCurve goes through
        /// here; SetupInfluencers reads the field, so the cutoff and resonance influencers exist
        /// only when a filter was already present at setup.
        /// </summary>
        AudioLowPassFilter LowPassFilter
        {
            get
            {
                if (!lowPassFilter)
                {
                    lowPassFilter = GetComponent<AudioLowPassFilter>();
                    if (!lowPassFilter)
                    {
                        lowPassFilter = gameObject.AddComponent<AudioLowPassFilter>();
                        lowPassFilter.cutoffFrequency = 22000;
                    }
                }
                return lowPassFilter;
            }
        }

        #region Properties
        public Vector3 Position
        {
            get { return position; }
        }
        public OcclusionEffect OcclusionEffect
        {
            get { return occlusionEffect; }
        }
        public OcclusionDetectionTypes DetectionType
        {
            get { return detectionType; }
            set { detectionType = value; }
        }
        #endregion Properties

        #region AudioSource Proxy

        /// <summary>
        /// Plain pass-throughs with no influencer in between: a write replaces the source's value
        /// directly.
        /// </summary>
        public AudioClip clip
        {
            get { return audioSource.clip; }
            set { audioSource.clip = value; }
        }
        public bool bypassEffects
        {
            get { return audioSource.bypassEffects; }
            set { audioSource.bypassEffects = value; }
        }
        public bool isPlaying
        {
            get { return audioSource.isPlaying; }
        }
        public bool isVirtual
        {
            get { return audioSource.isVirtual; }
        }
        public int priority
        {
            get { return audioSource.priority; }
            set { audioSource.priority = value; }
        }
        public int timeSamples
        {
            get { return audioSource.timeSamples; }
            set { audioSource.timeSamples = value; }
        }
        public float panStereo
        {
            get { return audioSource.panStereo; }
            set { audioSource.panStereo = value; }
        }
        public float time
        {
            get { return audioSource.time; }
            set { audioSource.time = value; }
        }
        public float maxDistance
        {
            get { return audioSource.maxDistance; }
            set { audioSource.maxDistance = value; }
        }
        public float minDistance
        {
            get { return audioSource.minDistance; }
            set { audioSource.minDistance = value; }
        }
        public bool spatialize
        {
            get { return audioSource.spatialize; }
            set { audioSource.spatialize = value; }
        }
        public bool ignoreListenerPause
        {
            get { return audioSource.ignoreListenerPause; }
            set { audioSource.ignoreListenerPause = value; }
        }
        public bool ignoreListenerVolume
        {
            get { return audioSource.ignoreListenerVolume; }
            set { audioSource.ignoreListenerVolume = value; }
        }
        public UnityEngine.Audio.AudioMixerGroup outputAudioMixerGroup
        {
            get { return audioSource.outputAudioMixerGroup; }
            set { audioSource.outputAudioMixerGroup = value; }
        }
        #region Rolloff AnimationCurves
        public AudioRolloffMode rolloffMode
        {
            get { return audioSource.rolloffMode; }
            set { audioSource.rolloffMode = value; }
        }
        #endregion
        public bool bypassListenerEffects
        {
            get { return audioSource.bypassListenerEffects; }
            set { audioSource.bypassListenerEffects = value; }
        }
        public AudioVelocityUpdateMode velocityUpdateMode
        {
            get { return audioSource.velocityUpdateMode; }
            set { audioSource.velocityUpdateMode = value; }
        }
        #endregion AudioSource Proxy

        #region AudioLowPassFilter Proxy
       
        /// <summary>
        /// Goes through LowPassFilter, so even reading this curve adds a filter to the object when
        /// none exists.
        /// </summary>
        public AnimationCurve customCutoffCurve
        {
            get { return LowPassFilter.customCutoffCurve; }
            set { LowPassFilter.customCutoffCurve = value; }
        }
        #endregion AudioLowPassFilter Proxy

        #region Influencers
        /// <summary>
        /// Built in SetupInfluencers from the target's value at that moment, with the property
        /// named as a string. They are null until then, and the two filter ones stay null when no
        /// filter was found.
        /// </summary>
        public FloatProductInfluencer volume, pitch,
            reverbZoneMix, spatialBlend, dopplerLevel, spread;
        public BoolInfluencer mute, loop, bypassReverbZones, playOnAwake;
        public FloatProductInfluencer cutoffFrequency, lowpassResonanceQ;
        #endregion

        /// <summary>
        /// Runs from Awake and again from AddInfuencer, each time replacing every influencer with a
        /// fresh object seeded from the source's current values. References that callers kept to
        /// the earlier objects no longer reach this source.
        /// </summary>
        private void SetupInfluencers()
        {
            if (audioSource)
            {
                volume = new FloatProductInfluencer(audioSource, "volume", audioSource.volume);
                // Volume, pitch and mute are the only influencers created with updateImmiediately
                // off, and they are the ones Update polls with UpdateIfDirty each frame. Turning
                // this off for another influencer needs a matching call there.
                volume.updateImmiediately = false;

                pitch = new FloatProductInfluencer(audioSource, "pitch", audioSource.pitch);
                pitch.updateImmiediately = false;

                reverbZoneMix = new FloatProductInfluencer(audioSource, "reverbZoneMix", audioSource.reverbZoneMix);
                spatialBlend = new FloatProductInfluencer(audioSource, "spatialBlend", audioSource.spatialBlend);
                dopplerLevel = new FloatProductInfluencer(audioSource, "dopplerLevel", audioSource.dopplerLevel);
                spread = new FloatProductInfluencer(audioSource, "spread", audioSource.spread);

                playOnAwake = new BoolInfluencer(audioSource, "playOnAwake", audioSource.playOnAwake);

                mute = new BoolInfluencer(audioSource, "mute", audioSource.mute);
                mute.updateImmiediately = false;

                bypassReverbZones = new BoolInfluencer(audioSource, "bypassReverbZones", audioSource.bypassReverbZones);
                loop = new BoolInfluencer(audioSource, "loop", audioSource.loop);
            }
            if (lowPassFilter)
            {
                cutoffFrequency = new FloatProductInfluencer(lowPassFilter, "cutoffFrequency", lowPassFilter.cutoffFrequency);
                lowpassResonanceQ = new FloatProductInfluencer(lowPassFilter, "lowpassResonanceQ", lowPassFilter.lowpassResonanceQ);
            }
        }

        private void Update()
        {
            position = transform.position;

            volume.UpdateIfDirty();
            pitch.UpdateIfDirty();
            mute.UpdateIfDirty();

            // The effect is switched on here, from its enableMe flag, rather than by whoever set
            // the flag. Clearing the flag makes each request take effect once.
            if (occlusionEffect != null && occlusionEffect.enableMe)
            {
                occlusionEffect.enabled = true;
                occlusionEffect.enableMe = false;
            }
        }

        /// <summary>
        /// Uses Unity's object equality, so a destroyed source compares equal to null.
        /// </summary>
        public bool CompareAudioSource(AudioSource other)
        {
            return other == audioSource;
        }

        #region Registry
        /// <summary>
        /// Ensure that there is an influencer on the given AudioSource
        /// </summary>
        /// <param name="audioSource">The source to get or add to</param>
        public static AudioSourceInfluencer AddInfuencer(AudioSource audioSource, GameObject gameObject = null)
        {
            // If the source has an influencer, return it
            AudioSourceInfluencer result = audioSource.GetInfluencer();
            // GetInfluencer is an extension on AudioSource. When it finds an existing influencer,
            // the optional host object is ignored.
            if (result != null)
                return result;

            // otherwise, create one

            if(gameObject == null)
                result = audioSource.gameObject.AddComponent<AudioSourceInfluencer>();
            else
                result = gameObject.AddComponent<AudioSourceInfluencer>();


            // Set after AddComponent, so Awake on the new component has already run against the
            // source found on the host object; the influencers are rebuilt for the given source.
            result.audioSource = audioSource;
            result.SetupInfluencers();

            return result;
        }
        #endregion
        /// <summary>
        /// Resolves the source before anything else. With none found, it logs an error and removes
        /// only this component, skipping the registration with AudioOcclusion at the end, which
        /// OnDestroy pairs with.
        /// </summary>
        private void Awake()
        {
            if (!audioSource)
            {
                audioSource = GetComponent<AudioSource>();
            }
            if (!audioSource)
            {
                Debug.LogError("NO AUDIOSOURCE SET ON THIS INFLUENCER", this);
            }
            if (audioSource)
            {
                SetupInfluencers();
            }
            else
            {
                Destroy(this);
                return;
            }
            position = transform.position;
            occlusionEffect = GetComponent<OcclusionEffect>();
            AudioOcclusion.AddAudioSource(this);
        }

        private void OnDestroy()
        {
            AudioOcclusion.RemoveAudioSource(this);
        }

        /// <summary>
        /// Converts me back to an AudioSource
        /// </summary>
        public static implicit operator AudioSource(AudioSourceInfluencer influencer)
        {
            // Uses Unity's null check, so a destroyed influencer converts to null instead of
            // handing out its old source.
            if (influencer == null)
                return null;
            return influencer.audioSource;
        }

        #region AudioSource Proxyish
        /// <summary>
        /// Each of these does nothing when no source is set.
        /// </summary>
        public void Play()
        {
            if (audioSource != null) audioSource.Play();
        }

        public void Stop()
        {
            if (audioSource != null) audioSource.Stop();
        }

        public void Pause()
        {
            if (audioSource != null) audioSource.Pause();
        }

        public void UnPause()
        {
            if (audioSource != null) audioSource.UnPause();
        }
        #endregion
    }
}
