/*
 * Keeps one audio controller that owns the music and ambience zone organizers, the surface
 * collision system and the master mixer. Only the first instance to wake keeps the role; later
 * ones remove their own component.
 */
using UnityEngine;
using Station.Audio.Mixer;

namespace Station.Audio
{

    public class AudioController : MonoBehaviour
    {

        private static AudioController theAudioController;
        
        [SerializeField]
        private ZoneOrganizer musicOrganizer;
        [SerializeField]
        private ZoneOrganizer ambientOrganizer;

        [SerializeField]
        private SurfaceCollisionSystem surfaceCollisionSystem;

        [SerializeField]
        private MasterMixer mixer = new MasterMixer();

        private void Awake()
        {
            if (theAudioController == null)
                theAudioController = this;
            else
            {
                // Only this component is destroyed, not its GameObject, and the return skips
                // mixer.Awake, so only the kept controller wakes its mixer.
                Destroy(this);
                return;
            }

            mixer.Awake();
        }

        public static AudioController TheAudioController
        {
            get
            {
                // Falls back to a scene search when read before any Awake has run or after the
                // cached instance was destroyed.
                if (theAudioController == null)
                    theAudioController = FindObjectOfType<AudioController>();
                return theAudioController;
            }
        }

        public ZoneOrganizer Music{ get { return musicOrganizer; } }
        public ZoneOrganizer Ambience{ get { return ambientOrganizer; } }
        public ZoneOrganizer GetOrganizer(SoundType type)
        {
            switch (type)
            {
                case SoundType.Music:
                    return Music;
                case SoundType.Ambience:
                    return Ambience;
            }
            // Any type other than Music or Ambience gets the music organizer.
            return Music;
        }

        public void StopAllZones(SoundType type)
        {
            GetOrganizer(type).StopAllImmiediately();
        }

        public void StopAllMusic()
        {
            StopAllZones(SoundType.Music);
        }

        public void StopAllAmbience()
        {
            StopAllZones(SoundType.Ambience);
        }

        public SurfaceCollisionSystem SurfaceSystem { get { return surfaceCollisionSystem; } }

        public Mixer.MasterMixer TheMixer { get { return mixer; } }
    }
}
