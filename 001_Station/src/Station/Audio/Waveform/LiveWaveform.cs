/*
 * Shows a live waveform of an AudioSource on a UI Image: Start wraps the Waveform's freshly
 * generated texture in a sprite, and each frame Update reloads samples when the source's clip
 * changes, then redraws the window around the current playback time into that same texture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Station.Audio.Waveform
{
    public class LiveWaveform : MonoBehaviour
    {
        [SerializeField]
        private AudioSource source;
        [SerializeField]
        private Image image;
        /// <summary>
        /// Offsets in seconds from source.time for the window's start (x) and end (y); (-1, 1)
        /// draws one second either side.
        /// </summary>
        [SerializeField]
        private Vector2 secondsToDraw;
        [SerializeField]
        private Rect spriteRect = new Rect(Vector2.zero, Vector2.one);
        [SerializeField]
        private Vector2 spritePivot = new Vector2(.5f, .5f);
        [SerializeField]
        private float spritePixelsPerUnit = 100f;

        [SerializeField]
        public Waveform waveform;

        public void Start()
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }
            if (source == null)
            {
                source = GetComponent<AudioSource>();
            }
            image.sprite = Sprite.Create(waveform.GenerateTexture(), spriteRect, spritePivot, spritePixelsPerUnit);
        }
        private void Update()
        {
            if (source.clip != waveform.Clip)
            {
                waveform.SetAudioClip(source.clip);
            }
            waveform.UpdateWaveformTexture(
                source.time + secondsToDraw.x,
                source.time + secondsToDraw.y,
                Waveform.WaveformStyle.Default
                );

        }
    }


}
