/*
 * Plays an audio log through one AudioSource and shows its title, author and elapsed time in an
 * animated panel. Callers use the static PlayAudioLog, which reaches the instance stored in Awake
 * and starts the StartNewLog coroutine. Asking for the title already on screen closes the panel
 * instead of replaying the log. All running coroutines share the static logPlaying flag, so
 * clearing it ends the playback loop of an earlier log. Once playback passes 97% of the clip, the
 * panel closes and DeactivateWaveform hides the waveform one second later.
 */
using System.Collections;
using Station.Interaction;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using System;
using System.Xml;
using System.Globalization;

namespace Station.Character {

    public class AudioLogGUI : MonoBehaviour {
        /// <summary>
        /// This flag is static, so every StartNewLog coroutine reads the same value, and setting it
        /// false ends the playback loop of any log still running.
        /// </summary>
        public static bool logPlaying;

        public Animator animator;
        public Text titleObject;
        public Text authorObject;
        public Text timeObject;
        public Text subtitlesBox;
        public Image waveformGraphic;
        public RectTransform rt;
        public Color waveformBlack;
        public Color waveformWhite;
        public AudioSource audioSource;
        public float waveformAlphaMin = 0.2f;
        public float waveformAlphaSpike = 0.8f;
        private bool currentlyPlaying;
        private string shownTitle;
        public GameObject go;
        public float startMinX;
        public float startMaxX;
        public float waveformAnimOffset;


        public Color silasColor;
        public Color milaColor;
        public Color aidenColor;
        public Color eliasColor;



        /// <summary>
        /// Awake sets this to the most recent instance, and PlayAudioLog calls through it, so no
        /// log can play before an instance has awoken.
        /// </summary>
        public static AudioLogGUI audioLogGui;
        public static GameObject waveformObject;
        public XmlNode data;
        public XmlNodeList allItems;
        public XmlNodeList nodeList;
        public float runningTotal = 0f;

        private void Awake() {


            audioLogGui = this;
            logPlaying = false;
        }



        public static void PlayAudioLog(string title, string author, AudioClip ac, Sprite s, float waveformSize, float offsetW, float volume) {
            audioLogGui.AudioLog(title, author, ac, s, waveformSize, offsetW, volume);
        }

        private void AudioLog(string title, string author, AudioClip ac, Sprite s, float waveformSize, float offset, float volume) {
          StartCoroutine(StartNewLog(title, author, ac, s, waveformSize, offset, volume));
        }

        IEnumerator StartNewLog(string title, string author, AudioClip ac, Sprite s, float waveformSize, float offsetWave, float volume) {
            var waitEnd = new WaitForEndOfFrame();
                // Comparing against shownTitle makes a second request for the log on screen act as
                // a toggle, and the else branch closes that log.
                if (!title.Equals(shownTitle)) {
                    shownTitle = title;
                    subtitlesBox.text = " ";
                    var targetMinX = startMinX - startMaxX;
                    var targetMaxX = startMinX;

                    audioSource.Stop();
                    runningTotal = 0f;
                    currentlyPlaying = true;

                    // For any language other than index 1, the title is looked up in the
                    // localisation XML. Any TextBox with a child whose text equals the title
                    // supplies line spacing, font size and text from columns spaced
                    // numberOfLanguages apart. For example, with 5 languages and languageIndex 2,
                    // children 2, 7 and 12 are read. If nothing matches, the title text stays as
                    // it was.
                    if (LocalizedTextBox.instance.languageIndex != 1) {
                        allItems = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox");

                        for (int i = 0; i < allItems.Count; i++) {

                            nodeList = allItems.Item(i).ChildNodes;

                            for (int j = 0; j < nodeList.Count; j++) {
                                if (title.Equals(nodeList.Item(j).InnerText)) {
                                    titleObject.lineSpacing = float.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);

                                    titleObject.fontSize = int.Parse(nodeList.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);

                                    titleObject.text = nodeList.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages*2)).InnerText;
                                }
                            }
                        }
                    } else {
                        titleObject.text = title;
                    }



                    //AUTHOR NAME COLOUR CHANGE
                    if (author == "Silas Haze") {
                        authorObject.color = silasColor;
                    }
                    else if (author == "Mila Lexa") {
                        authorObject.color = milaColor;
                    }
                    else if (author == "Aiden Vyse") {
                        authorObject.color = aidenColor;

                    }
                    else if (author == "Elias Volante"){
                        authorObject.color = eliasColor;
                    }

                    // Only language index 6 uses translated names. Elias Volante and any unlisted
                    // author keep whatever author text was shown before.
                    if (LocalizedTextBox.instance.languageIndex != 6) {
                        authorObject.text = author;
                    } else {
                        if (author == "Mila Lexa") {
                            authorObject.text = "Мила Лекса";
                        }
                        if (author == "Aiden Vyse") {
                            authorObject.text = "Эйден Вайз";
                        }
                        if (author == "Silas Haze") {
                            authorObject.text = "Сайлас Хейз";
                        }
                    }

                    timeObject.text = "00:00:00";
                    go.SetActive(true);
                    animator.SetBool("Open", true);
                    // A volume of 0 is taken to mean full volume.
                    audioSource.volume = (volume == 0f) ? 1f : volume;

                    audioSource.clip = ac;

                    runningTotal = 0f;
                    logPlaying = false;
                    // Playback starts one second later, and only if the waveform is active at that
                    // moment. Otherwise logPlaying stays false, so the loop below runs once and
                    // exits without closing the panel.
                    yield return new WaitForSeconds(1f);

                    if (waveformObject.activeInHierarchy) {
                        audioSource.Play();
                        logPlaying = true;
                    }

                    float percentage;
                    do {
                        // Elapsed time is built from frame deltas and is not read from the
                        // AudioSource, so the clock runs independently of the source's own
                        // playback position.
                        runningTotal += Time.deltaTime;
                        percentage = Mathf.Clamp01(runningTotal / audioSource.clip.length);

                        // This formats the time as hh:mm:ss with zero padding. For 75.4 seconds,
                        // hours 0.02 gives 00, minutes 1.26 gives :01 and seconds 15.4 gives :15,
                        // so the result is 00:01:15.
                        timeObject.text = ((((runningTotal / 3600) % 24) < 10) ? "0" : string.Empty) + (int)((runningTotal / 3600) % 24) +
                            (((runningTotal / 60) % 60) < 10 ? ":0" : ":") + (int)((runningTotal / 60) % 60) +
                          ((runningTotal % 60) < 10 ? ":0" : ":") + (int)(runningTotal % 60);
                     
                        yield return waitEnd;
                    } while (percentage < 0.97f && logPlaying);
                    
                    currentlyPlaying = false;
                    // The panel closes here only for a log that reached 97%. When a log is cut
                    // short by logPlaying going false, the code that cleared the flag is left to
                    // do the closing.
                    if (percentage >= 0.97f) {
                        animator.SetBool("Open", false);
                        if (waveformObject != null) {
                            Invoke("DeactivateWaveform", 1f);
                        }
                        logPlaying = false;
                    }
                }
                else {
                    // The same title was requested again. The panel closes first, and after a
                    // frame logPlaying is cleared so the earlier coroutine's loop exits and skips
                    // its own closing step.
                    DoubleClickEnd();
                    yield return new WaitForEndOfFrame();
                    logPlaying = false;
                }
            }


        /// <summary>
        /// This runs through Invoke one second after a log finishes. The currentlyPlaying check
        /// stops it from hiding a log that started during that second.
        /// </summary>
        void DeactivateWaveform() {
            if (!currentlyPlaying) {
                waveformObject.SetActive(false);
                subtitlesBox.text = " ";
                titleObject.text = string.Empty;
                shownTitle = string.Empty;
            }
        }

        /// <summary>
        /// Unlike DeactivateWaveform, this hides the waveform without any check and also clears
        /// currentlyPlaying.
        /// </summary>
        void DeactivateWaveformDouble() {
            waveformObject.SetActive(false);
            subtitlesBox.text = " ";
            titleObject.text = string.Empty;
            currentlyPlaying = false;
        }

        void DoubleClickEnd() {
          

            if (waveformObject != null) {
                DeactivateWaveformDouble();
            }
            animator.SetBool("Open", false);
            audioSource.Stop();
            titleObject.text = string.Empty;
            shownTitle = string.Empty;
        }
    }
}
