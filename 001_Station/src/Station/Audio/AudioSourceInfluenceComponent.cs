/*
 * Pushes a set of inspector-configured audio settings into an AudioSourceInfluencer as this
 * component's influences. Each property setter stores the value and registers it with the matching
 * Influencer on that object through SetValue, but only when an influencer is assigned. Update
 * re-applies every stored field through those setters. It runs once from Awake, and afterwards
 * each frame only when updateEveryFrame is on. Assigning AudioSource re-applies all values at
 * once.
 */
using UnityEngine;

namespace Station.Audio
{
    public class AudioSourceInfluenceComponent : MonoBehaviour
    {
        #region Member Variables
        [SerializeField] private AudioSourceInfluencer audioSourceInfluencer = null;
        /// <summary>
        /// When false, Awake disables the component, so values are pushed once and then only on
        /// assignment.
        /// </summary>
        [SerializeField] private bool updateEveryFrame = false;
        [Space(10), SerializeField] private float volume = default;
        [Space(10), SerializeField] private float pitch = default;
        [Space(10), SerializeField] private float reverbZoneMix = default;
        [Space(10), SerializeField] private float spatialBlend = default;
        [Space(10), SerializeField] private float dopplerLevel = default;
        [Space(10), SerializeField] private float spread = default;
        [SerializeField] private bool mute = false;
        [SerializeField] private bool loop = false;
        [SerializeField] private bool bypassReverbZones = false;
        [SerializeField] private bool playOnAwake = false;
        #endregion

        #region Properties
        public AudioSourceInfluencer AudioSource
        {
            get { return audioSourceInfluencer; }
            set
            {
                audioSourceInfluencer = value;
                // Re-applies all stored values to the newly assigned influencer; assigning null
                // makes Update do nothing.
                Update();
            }
        }
        public float Volume
        {
            get { return volume; }
            // Without an influencer the assignment is discarded and the stored field keeps its old
            // value; the same holds for every setter below.
            set { if (audioSourceInfluencer) volume = SetValue(audioSourceInfluencer.volume, value); }
        }
        public float Pitch
        {
            get { return pitch; }
            set { if (audioSourceInfluencer) pitch = SetValue(audioSourceInfluencer.pitch, value); }
        }
        public float ReverbZoneMix
        {
            get { return reverbZoneMix; }
            set { if (audioSourceInfluencer) reverbZoneMix = SetValue(audioSourceInfluencer.reverbZoneMix, value); }
        }
        public float SpatialBlend
        {
            get { return spatialBlend; }
            set { if (audioSourceInfluencer) spatialBlend = SetValue(audioSourceInfluencer.spatialBlend, value); }
        }
        public float DopplerLevel
        {
            get { return dopplerLevel; }
            set { if (audioSourceInfluencer) dopplerLevel = SetValue(audioSourceInfluencer.dopplerLevel, value); }
        }
        public float Spread
        {
            get { return spread; }
            set { if (audioSourceInfluencer) spread = SetValue(audioSourceInfluencer.spread, value); }
        }
        public bool Mute
        {
            get { return mute; }
            set { if (audioSourceInfluencer) mute = SetValue(audioSourceInfluencer.mute, value); }
        }
        public bool Loop
        {
            get { return loop; }
            set { if (audioSourceInfluencer) loop = SetValue(audioSourceInfluencer.loop, value); }
        }
        public bool BypassReverbZones
        {
            get { return bypassReverbZones; }
            set { if (audioSourceInfluencer) bypassReverbZones = SetValue(audioSourceInfluencer.bypassReverbZones, value); }
        }
        public bool PlayOnAwake
        {
            get { return playOnAwake; }
            set { if (audioSourceInfluencer) playOnAwake = SetValue(audioSourceInfluencer.playOnAwake, value); }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Registers value as this component's influence on the given influencer, skipping a null
        /// influencer, and returns the value so each setter can store it in one expression.
        /// </summary>
        private T SetValue<T>(Influencer<T> influencer, T value)
        {
            if (influencer != null) influencer.SetInfluence(this, value);
            return value;
        }
        #endregion

        #region Unity Methods
        private void Awake()
        {
            // A disabled component no longer gets Unity's per-frame Update, so Update is called
            // here once by hand to apply the initial values.
            enabled = updateEveryFrame;
            Update();
        }

        public void Update()
        {
            // Each assignment goes through its public setter, which re-registers the current field
            // value as this component's influence.
            if (audioSourceInfluencer)
            {
                Volume = volume;
                Pitch = pitch;
                ReverbZoneMix = reverbZoneMix;
                SpatialBlend = spatialBlend;
                DopplerLevel = dopplerLevel;
                Spread = spread;
                Mute = mute;
                Loop = loop;
                BypassReverbZones = bypassReverbZones;
                PlayOnAwake = playOnAwake;
            }
        }
        #endregion
    }
}
