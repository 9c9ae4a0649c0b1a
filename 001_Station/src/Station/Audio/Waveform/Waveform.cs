/*
 * Renders audio samples into a Texture2D in selectable styles. SetAudioClip copies a clip's
 * interleaved samples into data, GenerateTexture creates the texture and records its highest pixel
 * indices, and UpdateWaveformTexture maps a time window onto data, then Draw calls the style's
 * column method for each pixel column with a colour effect picked from waveEffect. Both a clip and
 * a texture must be set before drawing, and the texture is applied once per update.
 */
using UnityEngine;

namespace Station.Audio.Waveform
{
    [System.Serializable]
    public class Waveform
    {
        [SerializeField]
        public WaveformStyle waveStyle;
        [SerializeField]
        public WaveformEffect waveEffect;
        [SerializeField]
        public float waveEffectStrength = 1f;
        [SerializeField]
        public float zoom = 1f;
        [SerializeField]
        public float waveLineThickness = 1f;
        [SerializeField]
        public bool drawCenterLine = true;


        [SerializeField]
        private IntVector2 texturePixelSize;
        /// <summary>
        /// Highest pixel index on each axis (texturePixelSize minus IntVector2.one), refreshed by
        /// GenerateTexture and turned into the drawing Rect.
        /// </summary>
        private IntVector2 textureArraySize;

        public AudioClip Clip { get; protected set; }
        /// <summary>
        /// Interleaved samples of Clip, channels × samples long, so a stereo clip stores left and
        /// right values alternately.
        /// </summary>
        private float[] data;
        private Texture2D texture;

        delegate void ColumnMethod(int pixelColumn, int startAtPixel, int height, float value, WaveEffectMethod effectMethod);
        delegate Color WaveEffectMethod(bool wave, IntVector2 pixel, float value);

        public enum WaveformStyle : byte
        {
            Default,
            AbsoluteWave,
            SymmetricalAbsoluteWave,
            Wave,
            LineWave,
            HeatMap,
            DebugUV
        }

        public enum WaveformEffect : byte
        {
            None,
            Heat,
            Choppy,
            Fade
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
            for (int x = 0; x < textureArraySize.x; x++)
            {
                for (int y = 0; y < textureArraySize.y; y++)
                {
                    texture.SetPixel(x, y, t);
                }
            }
            texture.Apply();
            return texture;
        }

        public void SetAudioClip(AudioClip clip)
        {

            // GetData needs decompressed samples, so other load types are reported; the clip is
            // still assigned and GetData is still called.
            if (clip.loadType != AudioClipLoadType.DecompressOnLoad)
            {
                Debug.LogError(string.Format("The LoadType for {0}, is not set to DecompressOnLoad. Change it in the import inspector so the Waveform can generate.", clip.name));
            }
            Clip = clip;
            data = new float[clip.channels * clip.samples];
            clip.GetData(data, 0);
        }
        /// <summary>
        /// Maps a time proportionally over the whole interleaved array and clamps to 0..Length-1: a
        /// 10 s clip with 1001 values maps 2.5 s to 250 and 12 s to 1000.
        /// </summary>
        private int GetLegalAddressOnDataArray(float seconds)
        {
            int p = (int)((seconds / Clip.length) * (data.Length - 1));
            if (p > data.Length - 1)
            {
                return data.Length - 1;
            }
            else if (p < 0)
            {
                return 0;
            }
            else
            {
                return p;
            }
        }

        public Texture2D UpdateWaveformTexture(float startSeconds, float endSeconds, WaveformStyle specificStyle = default(WaveformStyle))
        {
            // Default means use the inspector style; if waveStyle is itself Default, the switch
            // falls to its default case and draws Wave.
            if (specificStyle == WaveformStyle.Default)
            {
                specificStyle = waveStyle;
            }

            // Start and end sample indices held as x and y; Draw interpolates between them across
            // the columns.
            IntVector2 arrayChunk = new IntVector2(GetLegalAddressOnDataArray(startSeconds), GetLegalAddressOnDataArray(endSeconds));
            Rect position = textureArraySize;

            switch (specificStyle)
            {
                case WaveformStyle.AbsoluteWave:
                    Draw(position, arrayChunk, new ColumnMethod(AbsoluteWave));
                    DrawCenterLine(0);
                    break;

                case WaveformStyle.SymmetricalAbsoluteWave:
                    // Upper half: height halves and the start row moves to the middle, so with y 0
                    // and height 64 it draws rows 32–64 upward.
                    position.height /= 2;
                    position.y += position.height;
                    Draw(position, arrayChunk, new ColumnMethod(AbsoluteWave));
                    // Negating the height makes AbsoluteWave draw from the same middle row
                    // downwards, mirroring the upper half.
                    position.height = -position.height;
                    Draw(position, arrayChunk, new ColumnMethod(AbsoluteWave));
                    DrawCenterLine(textureArraySize.y / 2);
                    break;

                case WaveformStyle.HeatMap:
                    Draw(position, arrayChunk, new ColumnMethod(Heatmap));
                    break;
                case WaveformStyle.DebugUV:
                    Draw(position, arrayChunk, new ColumnMethod(DebugUV));
                    DrawCenterLine(0);
                    break;
                case WaveformStyle.LineWave:
                    Draw(position, arrayChunk, new ColumnMethod(LineWave));
                    break;
                default:
                    Draw(position, arrayChunk, new ColumnMethod(Wave));
                    DrawCenterLine(textureArraySize.y / 2);
                    break;
            }
            texture.Apply();
            return texture;
        }

        /// <summary>
        /// Paints a white row across the full texture width when drawCenterLine is set; it runs
        /// after Draw, so it lies on top.
        /// </summary>
        private void DrawCenterLine(int pixelRow)
        {
            if (drawCenterLine)
            {
                for (int x = 0; x < texturePixelSize.x; x++)
                {
                    texture.SetPixel(x, pixelRow, Color.white);
                }
            }
        }


        private Color DefaultEffect(bool wave, IntVector2 pixel, float value)
        {
            return (wave) ? Color.white : new Color(1f, 1f, 1f, 0f);
        }
        /// <summary>
        /// Alpha is value times the strength; value is the absolute sample in Heatmap but a scaled
        /// pixel quantity in the other column methods.
        /// </summary>
        private Color HeatEffect(bool wave, IntVector2 pixel, float value)
        {
            return (wave) ? new Color(1, 1, 1, value * waveEffectStrength) : new Color(1, 1, 1, 0f);
        }

        /// <summary>
        /// Hides alternating stripes about waveEffectStrength pixels wide: with strength 4, x 8
        /// gives 2 (even, hidden) and x 4 gives 1 (shown).
        /// </summary>
        private Color ChoppyEffect(bool wave, IntVector2 pixel, float value)
        {
            return ((Mathf.Round(pixel.x / waveEffectStrength) % 2) == 0) ? new Color(1, 1, 1, 0f) : (wave) ? Color.white : new Color(1, 1, 1, 0f);
        }

        /// <summary>
        /// Off-wave pixels keep last frame's colour scaled by the strength, so with 0.9 a drawn
        /// pixel's alpha falls 1, 0.9, 0.81 over later frames.
        /// </summary>
        private Color FadeEffect(bool wave, IntVector2 pixel, float value)
        {
            return (wave) ? Color.white : texture.GetPixel(pixel.x, pixel.y) * waveEffectStrength;
        }

        /// <summary>
        /// Walks columns position.x to position.x + width inclusive; the fraction x / (x + width)
        /// picks a sample between chunk start and end, e.g. column 51 of 0–255 is 0.2.
        /// </summary>
        private void Draw(Rect position, IntVector2 arrayChunk, ColumnMethod drawMethod)
        {
            float v, point_Percentage;
            int point_OnDataArray;

            for (int x = (int)position.x; x <= position.x + position.width; x++)
            {
                point_Percentage = x / (position.x + position.width);
                point_OnDataArray = arrayChunk.LerpBetweenXAndY(point_Percentage);
                v = (data[point_OnDataArray]) * zoom;

                WaveEffectMethod w;
                switch (waveEffect)
                {
                    case WaveformEffect.Choppy:
                        w = new WaveEffectMethod(ChoppyEffect);
                        break;
                    case WaveformEffect.Heat:
                        w = new WaveEffectMethod(HeatEffect);
                        break;
                    case WaveformEffect.Fade:
                        w = new WaveEffectMethod(FadeEffect);
                        break;
                    default:
                        w = new WaveEffectMethod(DefaultEffect);
                        break;
                }

                drawMethod(x, (int)position.y, (int)position.height, v, w);
            }
        }

        /// <summary>
        /// Every row gets the on-wave colour, so only an effect reading value, such as Heat, varies
        /// the column; otherwise it is solid white.
        /// </summary>
        private void Heatmap(int pixelColumn, int startAtPixel, int height, float value, WaveEffectMethod effectMethod)
        {
            value = Mathf.Abs(value);
            Color t = new Color(1, 1, 1, value);

            for (int y = startAtPixel; y <= startAtPixel + height; y++)
            {
                texture.SetPixel(pixelColumn, y, effectMethod(true, new IntVector2(pixelColumn, y), value));
            }


        }
        private void AbsoluteWave(int pixelColumn, int startAtPixel, int height, float value, WaveEffectMethod effectMethod)
        {
            Color t = new Color(1f, 1f, 1f, 0f);
            // Threshold row: with start 0, height 64 and value 0.5 it is 32, so rows 0–31 are on
            // the wave.
            value = Mathf.Abs(value) * height + (startAtPixel);

            if (height > 0)
            {
                for (int y = startAtPixel; y <= startAtPixel + height; y++)
                {
                    texture.SetPixel(pixelColumn, y, effectMethod(y < value, new IntVector2(pixelColumn, y), value));
                }
            }
            else
            {
                // Negative height walks downward and marks rows above the threshold: start 32,
                // height −32, value 0.5 gives threshold 16 and marks rows 32–17.
                for (int y = startAtPixel; y >= startAtPixel + height; y--)
                {
                    texture.SetPixel(pixelColumn, y, effectMethod(y > value, new IntVector2(pixelColumn, y), value));
                }
            }

        }

        private void Wave(int pixelColumn, int startAtPixel, int height, float value, WaveEffectMethod effectMethod)
        {
            int halfHeight = startAtPixel + (height / 2);
            Color t = new Color(1f, 1f, 1f, 0f);

            // The sample becomes a pixel offset from the middle row: height 64 and value 0.25 give
            // offset 8, filling rows 33–39.
            value = value * (height / 2);
            for (int y = startAtPixel; y <= startAtPixel + height; y++)
            {
                // Rows above the centre count when their offset is below value, rows at or below
                // when above value, so only the side matching value's sign fills.
                if (y - halfHeight > 0)
                {
                    texture.SetPixel(pixelColumn, y, effectMethod((y - halfHeight < value), new IntVector2(pixelColumn, y), value));
                }
                else
                {
                    texture.SetPixel(pixelColumn, y, effectMethod((y - halfHeight > value), new IntVector2(pixelColumn, y), value));
                }
            }
        }
        /// <summary>
        /// Draws a line rather than a fill: a row is on the wave when its offset from the middle is
        /// within waveLineThickness of the scaled value.
        /// </summary>
        private void LineWave(int pixelColumn, int startAtPixel, int height, float value, WaveEffectMethod effectMethod)
        {
            int halfHeight = startAtPixel + (height / 2);
            Color t = new Color(1f, 1f, 1f, 0f);
            value = value * (height / 2);
            int remainder;

            for (int y = startAtPixel; y <= startAtPixel + height; y++)
            {
                remainder = y - halfHeight;
                texture.SetPixel(pixelColumn, y, effectMethod((remainder) < (value + waveLineThickness) && (remainder) > (value - waveLineThickness), new IntVector2(pixelColumn, y), value));
            }
        }

        /// <summary>
        /// Diagnostic column: red rises with the row's fraction of the height, and rows below the
        /// absolute-wave threshold are overwritten white; the effect is ignored.
        /// </summary>
        private void DebugUV(int pixelColumn, int startAtPixel, int height, float value, WaveEffectMethod effectMethod)
        {
            value = Mathf.Abs(value) * height + (startAtPixel);
            for (int y = startAtPixel; y <= startAtPixel + height; y++)
            {
                texture.SetPixel(pixelColumn, y, new Color((float)(y - startAtPixel) / height, 0f, 0f, 1f));
                if (y < value)
                {
                    texture.SetPixel(pixelColumn, y, Color.white);
                }
            }
        }

    }
}
