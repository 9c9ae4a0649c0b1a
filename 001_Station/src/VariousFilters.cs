/*
 * Runs the audio passing through this object through a per-channel biquad high-shelf filter, then
 * scales it by vol. FixedUpdate recomputes the coefficients from Q, Frequency and Gain, refreshing
 * the frequency terms at most once per second. OnAudioFilterRead applies the difference equation
 * to each sample using per-channel history. NicksAudioObstruction drives Gain and vol.
 */
using System;
using UnityEngine;

public class VariousFilters : MonoBehaviour 
{

    [Range(0.3f, 0.8f)]
    public double Q = 0.6; // Bandwidth 
    
    [Range(100.0f, 22000.0f)]
    public double Frequency = 250;
    
    [Range(-25.0f, 0)]
    public double Gain = -25;
    
	double a0, b0, b1, b2, a1, a2; //Coefficients
	 
	double w0, alpha, A;
	
	double bypass, allpass;

	double centerFrequency;

    double sampleRate;

    double cosW0, sqrtAAlpha;
	
	float NextExeTime;

    int channels;
    VariousFilters.DelayedSamples[] delayedsamples;

    public float vol {get; set;}

    void Awake()
    {
        // With the other coefficients left at zero, b0 = a0 = 1 passes audio through unchanged
        // until FixedUpdate computes real values.
        b0 = 1; a0 = 1;
		
		AudioSettings.OnAudioConfigurationChanged += AudioConfigurationChangeHandler;
    }

    private void AudioConfigurationChangeHandler(bool deviceWasChanged)
    {
        if (deviceWasChanged)
        {
            switch (AudioSettings.GetConfiguration().speakerMode)
            {
                case AudioSpeakerMode.Mode5point1:
                    channels = 6;
                    break;
                case AudioSpeakerMode.Mode7point1:
                    channels = 8;
                    break;
                case AudioSpeakerMode.Mono:
                    channels = 1;
                    break;
                case AudioSpeakerMode.Prologic:
                    channels = 2;
                    break;
                case AudioSpeakerMode.Quad:
                    channels = 4;
                    break;
                case AudioSpeakerMode.Stereo:
                    channels = 2;
                    break;
                case AudioSpeakerMode.Surround:
                    channels = 5;
                    break;
                default:
                    channels = 2;
                    break;
            }
        }
    }

    void Start()
    {
        sampleRate = AudioSettings.outputSampleRate;
        vol = 1.0f;
    }

    private void QandFrequencyCalculation()
    {
        // w0 is the frequency in radians per sample. At 250 Hz with a 48000 Hz output rate it is
        // about 0.0327.
        w0 = 2 * Math.PI * (Frequency / sampleRate);
        cosW0 = Math.Cos(w0);
        alpha = Math.Sin(w0) / (2 * Q);
    }// QandFrequencyCalculation

    void GainCalculation()
    {
        // A converts decibels to amplitude over 40, so a Gain of −25 gives 10^(−0.625) ≈ 0.237.
        A = Math.Pow(10, Gain / 40);
        sqrtAAlpha = Math.Sqrt(A) * alpha;
    }//Gain Method

    void FixedUpdate()
    {
        if (Time.fixedTime >= NextExeTime)
        {
            QandFrequencyCalculation();
            NextExeTime = Time.fixedTime + 1.0f;
        }

        // Gain is recomputed every fixed step, but changes to Q or Frequency can take up to a
        // second to apply.
        GainCalculation();

        b0 = A * ((A + 1) + (A - 1) * cosW0 + 2 * sqrtAAlpha);
        b1 = -2 * A * ((A - 1) + (A + 1) * cosW0);
        b2 = A * ((A + 1) + (A - 1) * cosW0 - 2 * sqrtAAlpha);
        a0 = (A + 1) - (A - 1) * cosW0 + 2 * sqrtAAlpha;
        a1 = 2 * ((A - 1) - (A + 1) * cosW0);
        a2 = (A + 1) - (A - 1) * cosW0 - 2 * sqrtAAlpha;
    }

    void OnAudioFilterRead(float[] data, int channels)
    {
        if (delayedsamples == null)
        {
            // The history array is sized from the channel count of the first callback. Samples on
            // channels beyond that size pass through unchanged.
            delayedsamples = new VariousFilters.DelayedSamples[channels];
        }

        for (int i = 0; i < data.Length; i++)
        {
            int ch = i % channels;
            if (ch < delayedsamples.Length)
            {
                VariousFilters.DelayedSamples tdl = delayedsamples[ch];
                double input = data[i];
                double rt = input * b0 + tdl.zb1 * b1 + tdl.zb2 * b2 - tdl.za1 * a1 - tdl.za2 * a2;
                // The output is divided by a0 before it is stored, so the feedback history holds
                // normalized values. vol scales only the written sample, not the history.
                rt = rt / a0;
                data[i] = (float)rt * vol;
                delayedsamples[ch].zb2 = tdl.zb1;
                delayedsamples[ch].zb1 = input;
                delayedsamples[ch].za2 = tdl.za1;
                delayedsamples[ch].za1 = rt;
            }
        }
    }

    private struct DelayedSamples
    {
        public double zb1;
        public double zb2;
        public double za1;
        public double za2;
    }
}// class
