/*
 * Plays a random clip from a sound cue when an object tagged Player enters or leaves the trigger,
 * each with its own delay, minimum repeat interval and play-once option. On entry it can also show
 * a localized subtitle in a UI Text. The subtitle coroutine reads the line spacing, font size and
 * text for the current language from subtitle XML held by LocalizedTextBox. A static counter
 * shared by all instances lets the box be cleared only when the last running subtitle ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Station.Audio
{
    using System.Xml;
    using System.Globalization;
    using UnityEngine.UI;

    public class TriggerSound : MonoBehaviour
    {

        [SerializeField]
        private AudioSource source;

        [Space(32)]
        [SerializeField]
        private bool playEnterOnce = false;
        [SerializeField]
        private float delayEnterSound = 0;
        [SerializeField]
        private float minimumTimeBetweenEnterSounds = 1;
        [SerializeField]
        private SoundCue enterSounds;

        [Space(32)]
        [SerializeField]
        private bool playStayOnce = false;
        [SerializeField]
        private float delayStaySound = 0;
        [SerializeField]
        private float minimumTimeBetweenStaySounds = 1;
        [SerializeField]
        private SoundCue stayingSounds;

        [Space(32)]
        [SerializeField]
        private bool playExitOnce = false;
        [SerializeField]
        private float delayExitSound = 0;
        [SerializeField]
        private float minimumTimeBetweenExitSounds = 1;
        [SerializeField]
        private SoundCue exitSounds;

        public float duration;
        public float delay;
        public int subtitleIndex = -1; //set to -1 to turn off
        public Text subtitlesBox;
        public XmlNode data;
        public XmlNodeList nodeList;

        /// <summary>
        /// Shared by every TriggerSound, so overlapping subtitles from different triggers don't
        /// clear each other's text early.
        /// </summary>
        public static int isRunning = 0;


        float enterTime;
        float stayTime;
        float exitTime;

        public bool playedStay = false;
        public bool playedExit = false;
        /// <summary>
        /// Set after every played sound, but these flags block further plays only when the matching
        /// play-once option is on.
        /// </summary>
        public bool playedEnter = false;

        void OnTriggerEnter(Collider other)
        {
            if (!playEnterOnce || !playedEnter)
            {
                if (other.CompareTag("Player"))
                {
                    if (enterTime < Time.time)
                    {
                        // Example: with a one second minimum, an entry at time 5.0 sets enterTime
                        // to 6.0, and entries before then are ignored. Starting at 0, the first
                        // entry plays at once.
                        enterTime = Time.time + minimumTimeBetweenEnterSounds;
                        enterSounds.PlayRandomClip(source, delay: delayEnterSound); // play sound
                        playedEnter = true;

                        if (subtitleIndex != -1) //does the sound have subtitles?
                            StartCoroutine(Subtitles());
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
            // Child nodes come in three blocks of numberOfLanguages entries each: line spacing,
            // then font size, then text. With three languages and languageIndex 1, children 1, 4
            // and 7 are read.
            subtitlesBox.lineSpacing = float.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
            subtitlesBox.fontSize = int.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
            subtitlesBox.text = nodeList.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages*2) ).InnerText;


            // counter is not reset after the delay, so duration is measured from the coroutine's
            // start. Delay 1 and duration 3 show the text for about two seconds.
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

        void OnTriggerExit(Collider other)
        {
            if (!playExitOnce || !playedExit)
            {
                if (other.CompareTag("Player"))
                {
                    if (exitTime < Time.time)
                    {
                        exitTime = Time.time + minimumTimeBetweenExitSounds;
                        exitSounds.PlayRandomClip(source, delay: delayExitSound); // play sound
                        playedExit = true;
                    }
                }
            }
        }
    }
}
