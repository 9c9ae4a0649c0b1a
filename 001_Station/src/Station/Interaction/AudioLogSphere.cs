/*
 * Turns a clickable audio log into playback: a click within the player's reach either runs the
 * in-scene sequence (click and destroyed sounds, open event, description transition, optional
 * escape-pod alignment) or hands the clip, title, author and sprite to AudioLogGUI.
 * AudioLogGUI.waveformObject is static and holds one waveform at a time, so activating a log hides
 * the previous log's waveform before showing its own. The static lastAudioLog title decides
 * whether subtitles restart, which lets a click on the log that is still playing leave its
 * subtitles running.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using Station.Character;

namespace Station.Interaction
{
   public class AudioLogSphere : Interactive
   {
      // Audio.
      [SerializeField] public AudioClip ac;
      [SerializeField] public Sprite sprite;
      [SerializeField] public string title;
      [SerializeField] public string author;

            [SerializeField] private Audio.SoundCue clickedSoundCue;
            [SerializeField] private Audio.SoundCue destroyedSoundCue;
            [SerializeField, FormerlySerializedAs("audioSource")] private AudioSource as_destroyedSound;
            [SerializeField, Tooltip("The volume of the AudioLogs voice acting.")] private float monologueVolume = 1.0f;

            //UnityEvents.
            [SerializeField] private UnityEvent openEvent;

      // Trigger animation on description window.
      public AudioLogTransition trans;

      public bool isEndLog;
      public TerminalAlign escapePodAlign;
      /// <summary>
      /// Shared by every log and compared by title only, so two logs with the same title count as
      /// the same log.
      /// </summary>
      public static string lastAudioLog;

      private GameObject waveformObject;
      public bool isSceneLog;

      public override void ActionKeyDown() { }
      public override void RightClickDown(RaycastHit hit) { }
      public override void LeftClickUp() { }
      public override void StartedLookingAt(RaycastHit hit) { }
      public override void StoppedLookingAt(RaycastHit hit) { }
      /// <summary>
      /// Child 0 must be the waveform object; a log with no children fails here.
      /// </summary>
      public void Start()
      {
         // Grabs the child containing the waveform animator.
         waveformObject = transform.GetChild(0).gameObject;
      }

            private void PlayDestroyedSound()
            {
                destroyedSoundCue.PlayRandomClip(as_destroyedSound, 1f, 1f, 0f);
            }

            public override void LeftClickDown(RaycastHit hit)
            {
                // Clicks farther away than the player's reach do nothing.
                if (Player.maxReachDistance < hit.distance)
                {
                    return;
                }

                if (isSceneLog)
                {
                    // Stops whatever this source is playing, plays the click cue now and the
                    // destroyed cue one second later on the same source.
                    if (as_destroyedSound)
                    {
                        as_destroyedSound.Stop();
                        clickedSoundCue.PlayRandomClip(as_destroyedSound, 1f, 1f, 0f);
                        Invoke("PlayDestroyedSound", 1f);
                    }

                    if (openEvent != null)
                    {
                        openEvent.Invoke();
                    }

                    // Looked up again on each click, so this object must carry an
                    // AudioLogTransition or the delayed Activate call cannot be made.
                    trans = GetComponent<AudioLogTransition>();
                    waveformObject.SetActive(true);
                    trans.Invoke("Activate", 0.1f);

                    if (isEndLog)
                    {
                        // escapePodAlign must be assigned whenever isEndLog is set.
                        escapePodAlign.Align();
                        if (PlayerMenu.PanelActive)
                        {
                            PlayerMenu.instance.DeactivateMenu();
                        }
                    }
                }
                else
                {
                    ActivateLog();
                }
            }

      // Updates the AudioLogGUI with the clicked log.
      public void ActivateLog()
      {
         if (GetComponent<ItemPickup>())
         {
            GetComponent<ItemPickup>().OnMouseDown();
         }

         if (isSceneLog)
         {
            // Unparents the waveform so it no longer follows this object's transform.
            waveformObject.transform.parent = null;
         }
         // Hides the waveform of the log activated before this one, so only one is visible.
         if (AudioLogGUI.waveformObject != null)
         {
            AudioLogGUI.waveformObject.SetActive(false);
         }
         AudioLogGUI.waveformObject = waveformObject;
         AudioLogGUI.waveformObject.SetActive(true);

         AudioLogGUI.PlayAudioLog(title, author, ac, sprite, 1f, 0f, monologueVolume);

         // Runs for a new title, or for the same title once AudioLogGUI reports nothing playing;
         // clicking the log that is still playing skips it.
         if (!title.Equals(AudioLogSphere.lastAudioLog) || !AudioLogGUI.logPlaying)
         {
                    Audio.Waveform.WaveformOptimized.stopSubtitles = true;
                    // BeginSubtitles is only called when the waveform is active in the hierarchy,
                    // not merely enabled on itself.
                    if (waveformObject.activeInHierarchy)
                    {
                        waveformObject.GetComponent<Audio.Waveform.WaveformOptimized>().BeginSubtitles();
                    }
                    lastAudioLog = title;
                }
      }
   }
}
