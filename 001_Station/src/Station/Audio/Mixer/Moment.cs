/*
 * Scripted audio event: InitiateMoment, optionally after a starting delay, fades in exposed mixer
 * values and audio sources and adds a music zone, and EndMoment reverses all of that and cancels
 * pending timers. A nonzero duration schedules EndMoment automatically.
 */
using UnityEngine;
using System.Collections;

namespace Station.Audio.Mixer
{
public class Moment : MonoBehaviour
{
    [SerializeField]
    private float startingDelay = 0;
    /// <summary>
    /// Set when the moment actually starts, not when the delay begins, and never cleared by
    /// EndMoment, so with onlyTriggerOnce a moment plays once per object unless BeenTriggered is
    /// reset.
    /// </summary>
    private bool beenTriggered;
    [SerializeField]
    private bool onlyTriggerOnce = true;
    public bool resetAtStart;
    [SerializeField]
    private float duration;

    [SerializeField]
    private Mixer.ExsposedPropertyValue[] exsposedValues;
    [SerializeField]
    private FadeableAudioSource[] fadeableAudioSources;
    private Coroutine waitingRoutine;
    /// <summary>
    /// Lets InitiateMoment tell the call made by the delay coroutine apart from an outside call;
    /// cleared once the moment starts so the next trigger waits again.
    /// </summary>
    private bool startingDelayFinished;

    [SerializeField]
    private bool musicEnabled;
    [SerializeField]
    private SoundZoneProperties music;
    private Coroutine waitingToEndCoroutine;

    public bool BeenTriggered
    {
        get
        {
            return beenTriggered;
        }

        set
        {
            beenTriggered = value;
        }
    }

    IEnumerator WaitForStartingDelay()
    {
        yield return new WaitForSeconds(startingDelay);
        waitingRoutine = null;
        startingDelayFinished = true;
        InitiateMoment();
    }

    IEnumerator WaitToEndAfterDuration()
    {
        yield return new WaitForSeconds(duration);
        EndMoment();
    }

    void Awake()
    {
        if(resetAtStart)
        {
            // With resetAtStart the moment begins in its ended state: values fade to off and
            // sources fade to silence.
            EndMoment();
        }
    }

	public void InitiateMoment ()
    {
        if(onlyTriggerOnce && beenTriggered)
        {
            return;
        }
		// The first call starts the delay coroutine; further calls while it is pending are
		// ignored, and the coroutine calls back in here with startingDelayFinished set.
		if(startingDelay != 0 && !startingDelayFinished)
        {
            if(waitingRoutine == null)
            {
                waitingRoutine = StartCoroutine(WaitForStartingDelay());
            }
        }
        else
        {
            beenTriggered = true;
            startingDelayFinished = false;
            for(int i = 0; i < exsposedValues.Length; i++)
            {
                exsposedValues[i].StartInterpolating(this, true);
            }
            for(int i = 0; i < fadeableAudioSources.Length; i++)
            {
                if(fadeableAudioSources[i] != null)
                {
                    // Play restarts each source before fading it up to full.
                    fadeableAudioSources[i].Source.Play();
                    fadeableAudioSources[i].Fade(1);
                }
            }
            if(musicEnabled)
            {
                AudioController audioController = AudioController.TheAudioController;
                if(audioController != null)
                {
                    audioController.Music.AddZone(music);
                }
            }
            // A running end timer isn't restarted, so a retrigger doesn't extend the moment.
            if(duration != 0 && waitingToEndCoroutine == null)
            {
                waitingToEndCoroutine = StartCoroutine(WaitToEndAfterDuration());
            }
        }
    }

    public void EndMoment()
    {
        if(waitingRoutine != null)
        {
            StopCoroutine(waitingRoutine);
            waitingRoutine = null;
        }
        for(int i = 0; i < exsposedValues.Length; i++)
        {
            exsposedValues[i].StartInterpolating(this, false);
        }
        for(int i = 0; i < fadeableAudioSources.Length; i++)
        {
            if(fadeableAudioSources[i] != null)
            {
                fadeableAudioSources[i].Fade(0);
            }
        }
        if(musicEnabled)
        {
            AudioController audioController = AudioController.TheAudioController;
            if (audioController != null)
            {
                audioController.Music.RemoveZone(music);
            }
        }
        // Also runs from inside WaitToEndAfterDuration; clearing the handle lets a later trigger
        // schedule a new end.
        if(waitingToEndCoroutine != null)
        {
            StopCoroutine(waitingToEndCoroutine);
            waitingToEndCoroutine = null;
        }
    }
}
}
