/*
 * Draws a scrolling line waveform of an AudioSource into a UI Image and separately plays timed
 * subtitles read from XML. Update reloads samples on a clip change, advances its own clock once
 * playback starts and redraws by filling a shared colour buffer uploaded with SetPixels. The
 * Subtitles coroutine shows TextBox entries startSubtitles..endSubtitles with pauses, using static
 * flags and a log counter shared by all instances.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;
using System.Globalization;

namespace Station.Audio.Waveform
{

    public class WaveformOptimized : MonoBehaviour
    {
        [SerializeField]
        private AudioSource source;
        [SerializeField]
        private Image image;
        [SerializeField]
        private Vector2 secondsToDraw;

        public float[] subtitlePauses;
        public int dialogueIndex;
        public TextAsset xml;
        public Text subtitlesBox;
        public float runningTotal = 0.0f;
        public int startSubtitles;
        public int endSubtitles;

        /// <summary>
        /// Static, so shared by every instance: voiceSubtitles enables the coroutine,
        /// ambientSubtitles makes CanPlayAmbientSubtitles defer to running logs, and stopSubtitles
        /// ends a running sequence.
        /// </summary>
        public static bool voiceSubtitles;
        public static bool ambientSubtitles;
        public static bool stopSubtitles;
        public static int numberOfAudioLogsRunning;

        [SerializeField]
        public float zoom = 1f;
        [SerializeField]
        public float waveLineThickness = 1f;

        [SerializeField]
        private Color transparent = new Color(1, 1, 1, 0f);
        [SerializeField]
        private Color white = Color.white;


        [SerializeField]
        private IntVector2 texturePixelSize;
        private IntVector2 textureArraySize;
        private Rect textureArraySizeRect;

        private AudioClip clip;
        private float[] data;
        public Texture2D texture;
        /// <summary>
        /// One buffer shared by all instances and handed whole to SetPixels, which expects one
        /// colour per pixel, so the texture must have 16384 pixels, for example 128×128.
        /// </summary>
        private static Color[] picColorArray = new Color[16384];

        //Draw Vars
        private int startAtPixel, height, center, point, address, sPoint;
        private float value, xPercentage;
        private IntVector2 arrayChunk;

        public void OnEnable()
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }
            if (source == null)
            {
                source = GetComponent<AudioSource>();
            }
            image.sprite = Sprite.Create(GenerateTexture(), new Rect(0, 0, texturePixelSize.x, texturePixelSize.y), new Vector2(0.5f, 0.5f), 100f);
            // GenerateTexture above also sets textureArraySizeRect for drawing; resetting the
            // clock makes re-enabling restart the window at 0.
            runningTotal = 0.0f;
        }

        /// <summary>
        /// False only while ambient subtitles are on and at least one audio log is running.
        /// </summary>
        public static bool CanPlayAmbientSubtitles()
        {
            if (ambientSubtitles)
            {
                if (numberOfAudioLogsRunning != 0)
                {
                    return false;
                }
            }
            return true;
        }

        private void Update()
        {
            if (source.clip != clip)
            {
                if (source.clip.loadType != AudioClipLoadType.DecompressOnLoad)
                {
                    Debug.LogError(string.Format("The LoadType for {0}, is not set to DecompressOnLoad. Change it in the import inspector so the Waveform can generate.", source.clip.name));
                }
                clip = source.clip;
                data = new float[clip.channels * clip.samples];
                clip.GetData(data, 0);
            }
            // The clock starts once the source has played past 0 and then keeps running on
            // deltaTime even if the source stops, until OnEnable resets it; the window follows it,
            // not source.time.
            if (source.time > 0 || runningTotal > 0.0f)
            {
                runningTotal += Time.deltaTime;
                UpdateWaveformTexture(
                    runningTotal + secondsToDraw.x,
                    runningTotal + secondsToDraw.y
                    );
            }
        }

        public Texture2D ResizeTexture(IntVector2 size)
        {
            texturePixelSize = size;
            return texture = GenerateTexture();
        }

        public Texture2D GenerateTexture()
        {
            textureArraySize = texturePixelSize - IntVector2.one;
            texture = new Texture2D(texturePixelSize.x, texturePixelSize.y);
            Color t = new Color(1, 1, 1, 0f);

            for (int x = 0; x <= textureArraySize.x; x++)
            {
                for (int y = 0; y <= textureArraySize.y; y++)
                {
                    texture.SetPixel(x, y, t);
                }
            }
            texture.Apply();
            textureArraySizeRect = textureArraySize;
            return texture;
        }


        private int GetLegalAddressOnDataArray(float seconds)
        {
            sPoint = (int)((seconds / clip.length) * (data.Length - 1));
            if (sPoint > data.Length - 1)
            {
                return data.Length - 1;
            }
            else if (sPoint < 0)
            {
                return 0;
            }
            else
            {
                return sPoint;
            }
        }

        public void UpdateWaveformTexture(float startSeconds, float endSeconds)
        {
            arrayChunk.x = GetLegalAddressOnDataArray(startSeconds);
            arrayChunk.y = GetLegalAddressOnDataArray(endSeconds);


            int paintLoop = 0;

            // The outer loop uses the rect's y and height, the inner its x and width; as paintLoop
            // advances in the inner loop and SetPixels lays colours out row by row, each outer
            // step fills one texture row with one sample, offset horizontally from the middle.
            for (int x = (int)textureArraySizeRect.y; x <= textureArraySizeRect.y + textureArraySizeRect.height; x++)
            {
                xPercentage = x / (textureArraySizeRect.y + textureArraySizeRect.height);
                address = arrayChunk.LerpBetweenXAndY(xPercentage);
                value = (data[address]) * zoom;
                startAtPixel = (int)textureArraySizeRect.x;
                height = (int)textureArraySizeRect.width;
                center = startAtPixel + (height / 2);
                value = value * (height / 2);
                for (int y = startAtPixel; y <= startAtPixel + height; y++)
                {
                    point = y - center;
                    picColorArray[paintLoop] = (point) < (value + waveLineThickness) && (point) > (value - waveLineThickness) ? Color.white : transparent;
                    paintLoop++;
                }
            }
            texture.SetPixels(picColorArray);
            texture.Apply();
            return;
        }


        public void BeginSubtitles()
        {
            StartCoroutine("Subtitles");
        }

        public IEnumerator Subtitles()
        {
            // Needs one pause before the first entry plus one after each: startSubtitles 3 and
            // endSubtitles 5 show entries 3, 4, 5 and read pauses 0–3, so four values.
            if (subtitlePauses.Length > 0)
            {
                if (voiceSubtitles)
                {
                    // Counted before the first wait and released at the end if positive, so
                    // CanPlayAmbientSubtitles stays false for the whole sequence.
                    numberOfAudioLogsRunning++;
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(xml.text);
                    int index = 0;
                    int subInedxer = startSubtitles;
                    subtitlesBox.gameObject.SetActive(true);
                    string holderString = string.Empty;

                    yield return new WaitForSeconds(subtitlePauses[index]);
                    // Reset only after the opening pause, so a stop requested during it is
                    // cleared; afterwards it is checked once per entry, before showing it.
                    stopSubtitles = false;
                    while (subInedxer <= endSubtitles)
                    {
                        XmlNode subtitle = xmlDoc.GetElementsByTagName("TextBox").Item(subInedxer);
                        XmlNodeList texData = subtitle.ChildNodes;

                        if (stopSubtitles == true)
                        {
                            break;
                        }

                        // Each TextBox holds three groups of numberOfLanguages children: line
                        // spacings, font sizes, then texts; with 3 languages and index 1 that is
                        // children 1, 4 and 7.
                        subtitlesBox.text = texData.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
                        subtitlesBox.fontSize = int.Parse(texData.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.lineSpacing = float.Parse(texData.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);


                        yield return new WaitForSeconds(subtitlePauses[index + 1]);
                        subInedxer++;
                        index++;
                    }
                    // After a stop the last subtitle stays on screen; a normal finish clears it.
                    if (!stopSubtitles)
                    {
                        subtitlesBox.text = string.Empty;
                    }
                    if (numberOfAudioLogsRunning > 0)
                    {
                        numberOfAudioLogsRunning--;
                    }
                }
            }
        }
    }
}
