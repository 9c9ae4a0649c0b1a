/*
 * A list-based variant of TriggerSound: each entry pairs a sound cue with its own AudioSource,
 * delay, repeat interval and play-once flag, and entries fire when an object tagged Player enters
 * or leaves. Entry sounds can wait for another TriggerSounds to finish by adding the remaining
 * length of that trigger's last clip to their delay. Once any entry sound has played, savingPlayed
 * blocks further entry handling. Subtitles work as in TriggerSound, with their own static counter.
 */
namespace Station.Audio
{
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Xml;
    using System.Globalization;

    public class TriggerSounds : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Delays the trigger for these sounds until the target TriggerSounds has finished playing.")]
        private TriggerSounds delayFor;

        /// <summary>
        /// Per-entry settings. time holds the earliest Time.time at which the entry may play again;
        /// time and played are kept out of serialization, so they start at 0 and false on every
        /// load.
        /// </summary>
        [System.Serializable]
        class SoundCueWithSource
        {
            [SerializeField]
            public AudioSource source;

            [Space(10)]
            [SerializeField]
            public bool playOnce = false;
            [SerializeField]
            public float delaySound = 0;
            [SerializeField]
            public float minTimeBetweenSounds = 1;
            [SerializeField]
            public SoundCue sounds;

            [NonSerialized]
            public float time = 0;

            [NonSerialized]
            public bool played = false;
        }

        [SerializeField]
        SoundCueWithSource[] enter;

        [SerializeField]
        SoundCueWithSource[] exit;

        [SerializeField]
        [HideInInspector]
        SoundCueWithSource[] stay;

        // guards against excess sounds being triggered
        [HideInInspector]
        public bool savingPlayed;

        public float duration;
        public int subtitleIndex = -1; //set to -1 to turn off
        public float delay;
        public Text subtitlesBox;
        public XmlNode data;
        public XmlNodeList nodeList;

        /// <summary>
        /// Static per class, so it is shared by all TriggerSounds but separate from TriggerSound's
        /// counter.
        /// </summary>
        public static int isRunning = 0;

        // The audioSource of the last played sounds. Used for chaining together triggers with delayFor.
        AudioSource lastPlayedSource;

        /// <summary>
        /// False until an entry sound has played, so a trigger that never fired never delays one
        /// that waits for it.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                if (lastPlayedSource != null)
                    return lastPlayedSource.isPlaying;
                return false;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // The check sits outside the loop, so every eligible entry still plays on the first
            // entry. Later entries stay blocked until something clears the public savingPlayed.
            if (!savingPlayed)
            {
                if (other.CompareTag("Player"))
                {
                    //enter
                    if (enter != null)
                        for (int i = 0; i < enter.Length; i++)
                        {
                            SoundCueWithSource soundCue = enter[i];
                            if (!soundCue.playOnce || !soundCue.played)
                            {
                                if (soundCue.time < Time.time)
                                {
                                    soundCue.time = Time.time + soundCue.minTimeBetweenSounds;

                                    float delay = soundCue.delaySound;
                                    // Example: if the other trigger's last clip is 10 seconds long
                                    // and 4 seconds in, 6 seconds are added to this entry's own
                                    // delay.
                                    if (delayFor != null && delayFor.IsPlaying)
                                    {
                                        delay += delayFor.lastPlayedSource.clip.length - delayFor.lastPlayedSource.time;
                                    }
                                    soundCue.sounds.PlayRandomClip(soundCue.source, delay: delay); // play sound

                                    soundCue.played = true;
                                    savingPlayed = true;
                                    // With several entries, the last one played in this pass is
                                    // the one that a trigger chained through delayFor waits on.
                                    lastPlayedSource = soundCue.source;
                                    // A subtitle starts for each played entry, so two entries
                                    // playing together start two coroutines showing the same text.
                                    if (subtitleIndex != -1) //does the sound have subtitles?
                                        StartCoroutine(Subtitles());
                                }
                            }
                        }
                }
            }
        }

        public IEnumerator Subtitles()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            float counter = 0;
            isRunning++; //adds to the number of coroutines running at the same time

            while (delay > counter)
            {
                counter += Time.deltaTime;
                yield return waitEnd;
            }
            
            data = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(subtitleIndex); //so far is the item that contains all the text
            nodeList = data.ChildNodes;
            subtitlesBox.lineSpacing = float.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
            subtitlesBox.fontSize = int.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
            subtitlesBox.text = nodeList.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;

            // counter carries over from the delay loop, so duration counts from the coroutine's
            // start, not from when the text appears.
            while (duration > counter)
            {
                counter += Time.deltaTime;
                yield return waitEnd;
            }

            isRunning--; //decreases it once this coroutine is ending

            if (isRunning == 0) //if there isn't another coroutine running, empty the container
            {
                subtitlesBox.text = string.Empty;
            }
        }

        /// <summary>
        /// Exit sounds ignore savingPlayed and delayFor and start no subtitle; only each entry's
        /// play-once flag and repeat interval apply.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            if (other.CompareTag("Player"))
            {
                // exit
                if (exit != null)
                    for (int i = 0; i < exit.Length; i++)
                    {
                        SoundCueWithSource soundCue = exit[i];
                        if (!soundCue.playOnce || !soundCue.played)
                        {
                            if (soundCue.time < Time.time)
                            {
                                soundCue.time = Time.time + soundCue.minTimeBetweenSounds;

                                soundCue.sounds.PlayRandomClip(soundCue.source, delay: soundCue.delaySound); // play sound
                                soundCue.played = true;
                            }
                        }
                    }
            }
        }
    }
}
