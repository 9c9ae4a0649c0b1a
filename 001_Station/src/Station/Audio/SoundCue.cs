/*
 * Plays randomly chosen audio clips, where each clip's chance follows its frequency weight.
 * CueClip holds one clip with its weight and volume, and its static helpers pick a clip by weight
 * and then either play it or only load it into an AudioSource. SoundCue keeps an array of them,
 * scales the requested volume and pitch by random factors from its ranges, then hands off to those
 * helpers. SoundCueCollection finds titled cues by name, and the components play a cue on their
 * own AudioSource, with a delay or a minimum interval. The material subclasses attach
 * PhysicMaterials to a cue.
 */
using System;
using UnityEngine;

namespace Station.Audio {

    [Serializable]
    public struct CueClip {
        [SerializeField] public AudioClip audioClip;
        /// <summary>
        /// Relative weight of this clip; the constructor turns negative values into 0, which adds
        /// nothing to the total.
        /// </summary>
        [SerializeField] private float frequency;
        [Range(0f, 2f)] [SerializeField] public float volume;

        public CueClip(AudioClip clip, float freq = 1f, float vol = 1f) {
            audioClip = clip;
            frequency = freq < 0 ? 0 : freq;
            volume = vol;
        }

        public float Frequency { get { return frequency; } }
        /// <summary>
        /// Converting a bare clip gives weight 1 and volume 1; PickRandomCueClip converts a null
        /// clip this way to return an empty result.
        /// </summary>
        public static implicit operator CueClip(AudioClip clip) {
            return new CueClip() { audioClip = clip, frequency = 1f, volume = 1f };
        }

        public void SetAudioSourceValues(AudioSource source, float volumeMultiplier) {
            source.clip = audioClip;
            source.volume = volume * volumeMultiplier;
        }

        /// <summary>
        /// Pitch is set on the source in both paths. With a delay, the clip replaces the source's
        /// clip and plays through PlayDelayed; without one it plays as a one-shot through the
        /// extension singleton at volume times multiplier.
        /// </summary>
        public void PlayAtAudioSource(AudioSource source, float volumeMultiplier = 1f, float pitchMultiplier = 1f, float delay = 0) {
            source.pitch = pitchMultiplier;
            if (delay > 0) {
                source.volume = volume * volumeMultiplier;
                source.clip = audioClip;
                source.PlayDelayed(delay);
            } else {
                AudioSourcePlayOneShotImprovedExtension.instance.PlayOneShotImproved(source, audioClip, volume * volumeMultiplier);
            }
        }

        /// <summary>
        /// The stored volume is multiplied by the argument; e.g. 0.8 and 0.5 give 0.4.
        /// </summary>
        public OneShotAudioSource PlayOneShot(Vector3 position = new Vector3(), float volume = 1f, float pitch = 1f, Vector2 distances = new Vector2()) {
            return OneShotAudioSource.CreateAudioSource(audioClip, position, this.volume * volume, pitch, distances);
        }

        /// <summary>
        /// Sums all weights; 0 for a null or empty array.
        /// </summary>
        public static float TotalFrequency(CueClip[] clips) {
            if (clips == null || clips.Length == 0) {
                return 0;
            }
            float total = 0f;
            foreach (var c in clips) {
                total += c.frequency;
            }
            return total;
        }

        /// <summary>
        /// With weights 1 and 3 the total is 4; a draw of 2.5 leaves 1.5 after the first clip and
        /// -1.5 after the second, so the second is chosen, three times in four on average. A draw
        /// of exactly 0 returns the first clip.
        /// </summary>
        public static CueClip PickRandomCueClip(CueClip[] clips) {
            if (clips == null) {
                return (AudioClip)null;
            }
            float total = TotalFrequency(clips);

            // No clip has weight, so the result carries a null clip.
            if (total <= 0) {
                return (AudioClip)null;
            }

            float rnd = UnityEngine.Random.Range(0, total);

            foreach (var c in clips) {
                if ((rnd -= c.frequency) <= 0f) {
                    return c;
                }
            }

            // Reached only if the draw stays above zero after every subtraction.
            return clips[0];
        }

        public static void PlayRandomCueClip(AudioSource source, CueClip[] clips, float volumeMultiplier = 1.0f, float pitchMultiplier = 1.0f, float delay = 0f) {
            CueClip pickedCue = PickRandomCueClip(clips);
            pickedCue.PlayAtAudioSource(source, volumeMultiplier, pitchMultiplier, delay);
        }

        /// <summary>
        /// Loads a weighted pick into the source without playing it and returns the clip, which may
        /// be null; a null array leaves the source untouched.
        /// </summary>
        public static AudioClip SetRandomCueClip(AudioSource source, CueClip[] clips, float volumeMultiplier = 1.0f, float pitchMultiplier = 1.0f) {
            if (clips == null) {
                return null;
            }

            CueClip pickedCue = PickRandomCueClip(clips);

            source.clip = pickedCue.audioClip;
            source.volume = pickedCue.volume * volumeMultiplier;
            source.pitch = pitchMultiplier;
            return pickedCue.audioClip;
        }

        public static void PlayRandomOneShotClip(Vector3 position, CueClip[] clips, float volumeMultiplier = 1.0f, float pitchMultiplier = 1.0f) {
        }
    }

    /// <summary>
    /// Links two physic materials to a cue title.
    /// </summary>
    [Serializable]
    public struct MatOnMatTitlePointer {
        [SerializeField] public PhysicMaterial mat1;
        [SerializeField] public PhysicMaterial mat2;
        [SerializeField] public string title;
        private SoundCue cue;

        public MatOnMatTitlePointer(PhysicMaterial mat1, PhysicMaterial mat2, string title) {
            this.mat1 = mat1;
            this.mat2 = mat2;
            this.title = title;
            cue = null;
        }
    }

    [Serializable]
    public class SoundCue {
        [SerializeField] private CueClip[] clips;
        [SerializeField] public Vector2 volumeMinMax;
        [SerializeField] public Vector2 pitchMinMax;

        //Essentially, one full unit of frequency is equal to 1 clip having a fully random chance.
        //How to get the chance: (clipFrequency) / (totalFrequencies)
        //How to get the chance with just division: (clipFrequency) / (clips.Length) (assuming all clips' frequencies total to the length of 'clips').
        [SerializeField] private float frequenciesTotal;

        /// <summary>
        /// Each clip gets weight 1 and volume 1 through the implicit conversion, and both ranges
        /// start at (1, 1), so nothing varies until they are changed.
        /// </summary>
        public SoundCue(AudioClip[] audioClips) {
            clips = new CueClip[audioClips.Length];
            for (int i = 0; i < clips.Length; ++i) {
                clips[i] = audioClips[i];
            }
            frequenciesTotal = clips.Length;
            volumeMinMax = Vector2.one;
            pitchMinMax = Vector2.one;
        }

        public SoundCue() {
            pitchMinMax = Vector2.one;
            volumeMinMax = Vector2.one;
        }

        /// <summary>
        /// Turns the influencer into an AudioSource with its cast; a null influencer or a null
        /// result plays nothing.
        /// </summary>
        public void PlayRandomClipOnInfluencer(AudioSourceInfluencer influencer, float volume = 1.0f, float pitch = 1.0f, float delay = 0f) {
            AudioSource source = null;
            if (influencer != null) {
                source = (AudioSource)influencer;
            }

            if (source == null) {
                return;
            }

            // Random factors apply only when neither range is (0, 0); with volumeMinMax (0.8, 1),
            // a requested volume of 0.5 becomes something from 0.4 to 0.5.
            if (volumeMinMax != Vector2.zero && pitchMinMax != Vector2.zero) {
                volume *= UnityEngine.Random.Range(volumeMinMax.x, volumeMinMax.y);
                pitch *= UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
            }

            CueClip.PlayRandomCueClip(source, clips, volume, pitch, delay);
        }

        public AudioClip SetRandomClipOnInfluencer(AudioSourceInfluencer influencer, float volume = 1.0f, float pitch = 1.0f) {
            AudioSource source = null;
            if (influencer != null) {
                source = (AudioSource)influencer;
            }

            if (source == null) {
                return null;
            }

            if (volumeMinMax != Vector2.zero && pitchMinMax != Vector2.zero) {
                volume *= UnityEngine.Random.Range(volumeMinMax.x, volumeMinMax.y);
                pitch *= UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
            }

            return CueClip.SetRandomCueClip(source, clips, volume, pitch);
        }

        /// <summary>
        /// A null source plays nothing; the random factors are drawn once per call before the clip
        /// is picked.
        /// </summary>
        public void PlayRandomClip(AudioSource source, float volume = 1.0f, float pitch = 1.0f, float delay = 0f) {
            if (source == null) {
                return;
            }

            if (volumeMinMax != Vector2.zero && pitchMinMax != Vector2.zero) {
                volume *= UnityEngine.Random.Range(volumeMinMax.x, volumeMinMax.y);
                pitch *= UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
            }

            CueClip.PlayRandomCueClip(source, clips, volume, pitch, delay);
        }

        public AudioClip SetRandomClip(AudioSource source, float volume = 1.0f, float pitch = 1.0f) {
            if (source == null) {
                return null;
            }

            if (volumeMinMax != Vector2.zero && pitchMinMax != Vector2.zero) {
                volume *= UnityEngine.Random.Range(volumeMinMax.x, volumeMinMax.y);
                pitch *= UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
            }

            return CueClip.SetRandomCueClip(source, clips, volume, pitch);
        }

        /// <summary>
        /// Needs no source: CueClip.PlayOneShot creates one at the given position.
        /// </summary>
        public OneShotAudioSource PlayRandomOneShot(Vector3 position = new Vector3(), float volume = 1.0f, float pitch = 1.0f, Vector2 distances = new Vector2()) {
            if (volumeMinMax != Vector2.zero && pitchMinMax != Vector2.zero) {
                volume *= UnityEngine.Random.Range(volumeMinMax.x, volumeMinMax.y);
                pitch *= UnityEngine.Random.Range(pitchMinMax.x, pitchMinMax.y);
            }
            return CueClip.PickRandomCueClip(clips).PlayOneShot(position, volume, pitch, distances);
        }

        /// <summary>
        /// Creates a GameObject at point with a ParticleSoundEmitter; when a source is given, a new
        /// AudioSource copies its settings first.
        /// </summary>
        public static ParticleSoundEmitter SpawnEmitter(Vector3 point, AudioSource originalAudioSource = null) {
            GameObject go = new GameObject();
            go.transform.position = point;
            if (originalAudioSource != null) {
                originalAudioSource.CopyValuesTo(go.AddComponent<AudioSource>());
            }
            return go.AddComponent<ParticleSoundEmitter>();
        }
    }

    [Serializable]
    public class SoundCueCollection {
        [SerializeField] private bool editorCarrotExapanded; //For editor scripts only &not a feature.
        [SerializeField] private TitledSoundCue[] cues;

        /// <summary>
        /// Returns the first cue whose title matches exactly, or null for a null or empty title or
        /// no match.
        /// </summary>
        public TitledSoundCue FindSoundCue(string title) {
            if (string.IsNullOrEmpty(title)) {
                return null;
            }

            for (int i = 0; i < cues.Length; ++i) {
                if (cues[i].title == title) {
                    return cues[i];
                }
            }
            return null;
        }
    }

    public class SoundCueComponent : MonoBehaviour {
        [SerializeField] public AudioSource audioSource;
        [SerializeField] public float delay;
        [SerializeField] public bool playOneShot;
        [SerializeField] public SoundCue soundCue;

        /// <summary>
        /// A delay of -1 means the serialized delay. In one-shot mode a coroutine waits and then
        /// plays a one-shot, so repeated calls overlap; otherwise the delay goes to PlayDelayed,
        /// which replaces the clip on the source. Nothing plays without audioSource.
        /// </summary>
        public virtual void PlayRandomClip(float volume = 1f, float pitch = 1f, float delay = -1f) {
            if (delay == -1f)
                delay = this.delay;
            if (audioSource) {
                if (playOneShot) {
                    StartCoroutine(DelayedPlay(delay, volume, pitch));
                } else {
                    soundCue.PlayRandomClip(audioSource, volume, pitch, delay);
                }
            }
        }

        /// <summary>
        /// Passes -1 so the serialized delay applies.
        /// </summary>
        public void PlayRandomClip() {
            PlayRandomClip(1f, 1f, -1f);
        }

        public virtual OneShotAudioSource PlayRandomOneShot(Vector3 position = new Vector3(), float volume = 1.0f, float pitch = 1.0f, Vector2 distances = new Vector2()) {
            return soundCue.PlayRandomOneShot(position, volume, pitch, distances);
        }

        /// <summary>
        /// Lets the component be passed where a SoundCue is expected.
        /// </summary>
        public static implicit operator SoundCue(SoundCueComponent scc) {
            return scc.soundCue;
        }

        /// <summary>
        /// WaitForSeconds follows scaled time; the delay of 0 afterwards selects the one-shot path.
        /// </summary>
        private System.Collections.IEnumerator DelayedPlay(float delay, float volume = 1.0f, float pitch = 1.0f) {
            yield return new WaitForSeconds(delay);
            soundCue.PlayRandomClip(audioSource, volume, pitch, 0);
        }
    }

    /// <summary>
    /// Drops, rather than queues, any request made within interval seconds of the last one that
    /// played.
    /// </summary>
    public class SoundCueIntervalComponent : SoundCueComponent {
        [SerializeField] private float interval;
        private float nextTime;

        public override void PlayRandomClip(float volume = 1, float pitch = 1, float delay = -1) {
            if (delay == -1f)
                delay = this.delay;
            if (audioSource) {
                // nextTime starts at 0, so the first call plays once Time.time is above 0.
                if (Time.time > nextTime) {
                    nextTime = Time.time + interval;
                    base.PlayRandomClip(volume, pitch, delay);
                }
            }
        }

        /// <summary>
        /// Returns null when throttled or when audioSource is missing, even though the one-shot
        /// itself creates its own source.
        /// </summary>
        public override OneShotAudioSource PlayRandomOneShot(Vector3 position = new Vector3(), float volume = 1.0f, float pitch = 1.0f, Vector2 distances = new Vector2()) {
            if (audioSource) {
                if (Time.time > nextTime) {
                    nextTime = Time.time + interval;
                    return base.PlayRandomOneShot(position, volume, pitch, distances);
                }
            }
            return null;
        }
    }

    [Serializable]
    public class SoundCueMaterial : SoundCue {
        public PhysicMaterial materialForSound;

        public SoundCueMaterial(AudioClip[] clips, PhysicMaterial physMat) : base(clips) {
            materialForSound = physMat;
        }
    }

    [Serializable]
    public class SoundCueMatOnMat : SoundCueMaterial {
        public PhysicMaterial materialForOtherObject;

        /// <summary>
        /// Both material fields receive the same physMat.
        /// </summary>
        public SoundCueMatOnMat(AudioClip[] clips, PhysicMaterial physMat) : base(clips, physMat) {
            materialForOtherObject = physMat;
        }
    }
}
