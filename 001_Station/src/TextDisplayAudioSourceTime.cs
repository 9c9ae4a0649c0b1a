/*
 * Shows an AudioSource's playback position as zero-padded hh:mm:ss text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDisplayAudioSourceTime : MonoBehaviour
{
    [SerializeField]
    private AudioSource source;
    [SerializeField]
    private Text text;

    void Update ()
    {
        float time = source.time;
        // For example, 3725.4 s gives 5 seconds, 62 % 60 = 2 minutes and 1 hour, shown as
        // 01:02:05.
        int seconds = (int)time % 60;
        int minutes = (int)time/60 % 60;
        int hours = (int)(time / 60) / 60 % 60;

        text.text = string.Format ("{0}{1}{2}{3}{4}{5}",
                        hours < 10 ? "0" : "", hours,
            minutes < 10 ? ":0" : ":", minutes,
            seconds < 10 ? ":0" : ":", seconds);
    }
}
