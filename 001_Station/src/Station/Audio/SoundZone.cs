/*
 * Plays music and ambience by zone: a SoundZone hands its properties to the organizer for its
 * sound type when the player enters, and takes them back on exit or disable. The organizer
 * resolves the properties to a clip and fades existing sources toward it or away from it. For a
 * clip not already playing it creates a new FadeableAudioSource on the AudioController's
 * GameObject. In Zone mode zones layer their clips; in Trigger mode each added zone crossfades all
 * other sources to silence.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Audio;
using Station.Audio.Reverb;
using Station.Audio.Mixer;

namespace Station.Audio
{

    public class SoundZone : MonoBehaviour
    {
        [SerializeField]
        public SoundZoneProperties properties = new SoundZoneProperties(SoundType.Music, 0, 3f, 1f);

        /// <summary>
        /// Looked up through the AudioController on each access, so the zone follows whichever
        /// controller is current.
        /// </summary>
        private ZoneOrganizer Organizer { get { return AudioController.TheAudioController.GetOrganizer(properties.type); } }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag("Player"))
                AddThisZone();
        }
        
        public void AddThisZone()
        {
            Organizer.AddZone(properties);
        }

        private void OnTriggerExit(Collider other)
        {
            // In Trigger mode leaving a zone does nothing, and its clip keeps playing until
            // another zone is added; disabling still removes it.
            if(Organizer.TriggeredBy == ZoneOrganizer.ZoneTriggerType.Zone && other.gameObject.CompareTag("Player"))
            {
                RemoveThisZone();
            }
        }

        private void OnDisable()
        {
            RemoveThisZone();
        }

        public void RemoveThisZone()
        {
            Organizer.RemoveZone(properties);
        }

    }

    [Serializable]
    public struct SoundZoneProperties
    {
        [SerializeField]
        public SoundType type;
        [SerializeField]
        public int trackNumber;
        [SerializeField]
        public AudioClip clip;
        [SerializeField]
        public float fadeTime;
        [SerializeField,Range(0f,2f)]
        public float volume;

        [SerializeField, Space(20)]
        public bool reverbTriggerEnabled;
        [SerializeField]
        public RoomPointer reverbRoom;

        public SoundZoneProperties (SoundType type, int trackNumber, float fadeTime, float volume)
        {
            this.type = type;
            this.trackNumber = trackNumber;
            // fadeTime is clamped to 0 to 30 s and volume to 0 to 10 in both constructors, a wider
            // range than the inspector's 0 to 2 slider.
            this.fadeTime = Mathf.Clamp(fadeTime, 0f, 30f);
            this.volume = Mathf.Clamp(volume, 0f, 10f);
            reverbRoom = new RoomPointer();
            reverbTriggerEnabled = false;
            clip = null;
        }
        public SoundZoneProperties(SoundType type, AudioClip clip, float fadeTime, float volume)
        {
            this.type = type;
            this.clip = clip;
            this.fadeTime = Mathf.Clamp(fadeTime, 0f, 30f);
            this.volume = Mathf.Clamp(volume, 0f, 10f);
            reverbRoom = new RoomPointer();
            reverbTriggerEnabled = false;
            // A clip-based zone has trackNumber -1, which also becomes CurrentlyPlayingTrack when
            // the zone is added.
            trackNumber = -1;
        }

        public AudioClip Clip
        {
            get
            {
                // An assigned clip wins; otherwise a non-negative trackNumber is looked up in the
                // organizer's zoneTracks; otherwise the zone stands for silence.
                if (clip != null)
                    return clip;
                if(trackNumber >= 0)
                    return AudioController.TheAudioController.GetOrganizer(type).GetTrack(trackNumber);
                return null;
            }
        }
    }
    
    [Serializable]
    public class ZoneOrganizer
    {
        public enum ZoneTriggerType : byte { Zone, Trigger }

        [SerializeField]
        private ZoneTriggerType triggeredBy;
        [SerializeField]
        private bool loopTracks = true;
        [SerializeField]
        private AudioMixerGroup defaultAudioMixer;
        [SerializeField]
        private AudioClip[] zoneTracks;

        /// <summary>
        /// Sources are matched to zones by clip alone, so two zones with the same clip share one
        /// source.
        /// </summary>
        private List<FadeableAudioSource> audioSources;

        public ZoneTriggerType TriggeredBy { get { return triggeredBy; } protected set { triggeredBy = value; } }
        public int CurrentlyPlayingTrack { get; private set; }

        public void StopFadingAllTracks()
        {
            if (audioSources == null)
                audioSources = new List<FadeableAudioSource>(32);

            foreach (FadeableAudioSource source in audioSources)
            {
                if (source)
                    source.StopFade();
            }
        }

        internal void StopAllImmiediately()
        {
            if(audioSources != null)
            { 
                foreach (FadeableAudioSource source in audioSources)
                {
                    // Destroyed sources stay in the list; Unity's null check treats them as false,
                    // which is why every loop tests each source before using it.
                    if (source)
                        UnityEngine.Object.Destroy(source);
                }
            }
        }

        public bool IsPlayingZone(SoundZoneProperties props)
        {
            var clip = props.Clip;
            if(audioSources != null)
            { 
                foreach (FadeableAudioSource source in audioSources)
                {
                    if (source && source.Source.clip == clip)
                        return true;
                }
            }
            return false;
        }

        public AudioClip GetTrack(int track)
        {
            // Out-of-range indices and empty slots log an error and yield null, which AddZone
            // treats as a silent zone.
            if (zoneTracks.Length > track && track >= 0 && zoneTracks[track] != null)
                return zoneTracks[track];
            Debug.LogError("Track doesn't exist! :C");
            return null;
        }

        private FadeableAudioSource CreateAudioSource()
        {
            if(AudioController.TheAudioController != null)
            { 
                FadeableAudioSource fader = AudioController.TheAudioController.gameObject.AddComponent<FadeableAudioSource>();
                AudioSource source = fader.Source;

                // spatialBlend 0 makes the source 2D, so it sounds the same wherever the player
                // stands.
                source.spatialBlend = 0f;
                source.loop = loopTracks;
                source.outputAudioMixerGroup = defaultAudioMixer;
                source.playOnAwake = true;

                audioSources.Add(fader);
                return fader;
            }
            return null;
        }

        private FadeableAudioSource CreateAudioSource(AudioClip clip)
        {
            FadeableAudioSource fader = CreateAudioSource();
            if (fader != null)
                fader.Source.clip = clip;
            return fader;
        }

        private FadeableAudioSource CreateAudioSource(AudioClip clip, float volume)
        {
            FadeableAudioSource fader = CreateAudioSource(clip);
            if (fader != null)
                fader.Source.volume = volume;
            return fader;

        }
        
        public void AddZone(SoundZoneProperties props)
        {
            if (props.reverbTriggerEnabled)
                ReverbSystem.System.SetRoom(props.reverbRoom.room, props.reverbRoom.strength);

            if (audioSources == null)
                audioSources = new List<FadeableAudioSource>(32);

            AudioClip clip = props.Clip;
            bool currentlyPlaying = false;

            // A zone with no clip stops fades in progress and then silences everything. Sources
            // are destroyed at once when fadeTime is 0 or less; otherwise they fade to 0.
            if (clip == null)
            {
                StopFadingAllTracks();
                if(props.fadeTime <= 0)
                {
                    StopAllImmiediately();
                }
                else
                {
                    foreach (FadeableAudioSource source in audioSources)
                    {
                        if (source)
                            source.Fade(props.fadeTime, 0f);
                    }
                }
            }
            

            if(TriggeredBy == ZoneTriggerType.Zone)
            {
                foreach (FadeableAudioSource source in audioSources)
                {
                    // In Zone mode, a source already playing this clip fades to the zone's volume
                    // and nothing else changes here.
                    if (source && source.Source.clip == clip)
                    {
                        source.Fade(props.fadeTime, props.volume);
                        return;
                    }
                }
            }
            else
            {
                // In Trigger mode every source fades. With A and B playing and a zone for B at
                // volume 0.8, A fades to 0 and B to 0.8, and no source is created.
                foreach (FadeableAudioSource source in audioSources)
                {
                    if (source)
                    {
                        currentlyPlaying |= source.Source.clip == clip;
                        source.Fade(props.fadeTime, source.Source.clip == clip ? props.volume : 0f);
                    }
                }
            }
            
                
            CurrentlyPlayingTrack = props.trackNumber;
            
            // New clips start at volume 0 and fade up over fadeTime, for example from 0 to 1 over
            // 3 s with the default properties.
            if(!currentlyPlaying)
            {
                FadeableAudioSource source = CreateAudioSource(clip, 0);
                source.Fade(props.fadeTime, props.volume);
            }
        }

        public void RemoveZone(SoundZoneProperties props)
        {
            AudioClip clip = props.Clip;
            if(audioSources != null)
            { 
                foreach (FadeableAudioSource source in audioSources)
                {
                    if (source && source.Source.clip == clip)
                    {
                        // Matching sources fade to silence but stay in the list, so re-entering
                        // the zone fades the same source back up.
                        source.Fade(props.fadeTime, 0f);
                    }
                }
            }
        }

    }
}
