/*
 * Plays a configured sequence of animator states as one benchmark room. It first unlocks every
 * InteractiveDoor in the scene and invokes the optional event. For each state it fades the HUD in,
 * then polls once per frame until the state's normalized time reaches 1. During that loop it
 * starts the HUD fade-out fadeOutTime seconds before the end and writes an XML "data" sample about
 * every 0.1 seconds to the caller's writer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Xml;
using System;

namespace Station.Benchmark
{
    [Serializable]
    public class BenchmarkRun
    {
        private List<BenchResult> results;

        [SerializeField, Tooltip("The title for the sequence of animations to be played.")]
        private string roomTitle;
		
        [SerializeField]
        private float fadeInTime = 2f,
            fadeOutTime = 2f;

        [SerializeField]
        private bool skipRoom;
        [SerializeField]
        private string[] animationStates;
        [SerializeField]
        private UnityEvent eventToInvoke;


        /// <summary>
        /// Meant to be run as a coroutine; if animationStates is empty it only unlocks doors and
        /// fires the event, then finishes.
        /// </summary>
        public IEnumerator StartRun(Animator animator, BenchmarkMaster master, XmlWriter writer, int graphics)
        {
		    
            // Find interactive doors
            Interaction.InteractiveDoor[] doors = UnityEngine.Object.FindObjectsOfType<Interaction.InteractiveDoor>();
            foreach(var door in doors)
            {
                door.Locked = false;
            }
            if(eventToInvoke != null)
            {
                eventToInvoke.Invoke();
            }

            foreach (var stateName in animationStates)
            {
                animator.Play(stateName);
                master.hud.Fade(false, fadeInTime);
                // Waiting one frame lets Play take effect, so the state info read next describes
                // the new state rather than the previous one.
                yield return new WaitForEndOfFrame();

                float length = animator.GetCurrentAnimatorStateInfo(0).length;
                // Converts the fade-out start into normalized time: length 10 and fadeOutTime 2
                // give InverseLerp(0, 10, 8) = 0.8; a fadeOutTime at or above length clamps to 0,
                // so the fade-out begins on the first loop pass.
                float normalizedFadeOut = Mathf.InverseLerp(0f, length, length - fadeOutTime);
                // Capacity is only a starting size, e.g. length 10.5 gives 11; the list is
                // replaced for every state.
                results = new List<BenchResult>(Mathf.CeilToInt(length * (1f)));

                bool startedFadeOut = false;
                float lastRecordTime = Time.time;

                // Loop whilst we're still running through an animation
                while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                {
                    results.Add(new BenchResult(Time.time, 5, 5));

                    // Fade out the display if we're at the fade out
                    if (!startedFadeOut)
                    {
                        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= normalizedFadeOut)
                        {
                            startedFadeOut = true;
                            master.hud.Fade(true, fadeOutTime);
                        }
                    }

                    // If we're passed the record time, record the data
                    if (Time.time - lastRecordTime >= (1.0f/10.0f))
                    {
                        // Resetting to the current time rather than adding 0.1 means samples fall
                        // on frame boundaries, e.g. at 30 fps about every 0.133 seconds.
                        lastRecordTime = Time.time;
                        RecordData(writer, graphics);
                    }
                    
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        private void RecordData(XmlWriter writer, int graphics)
        {
            writer.WriteStartElement("data");
            writer.WriteAttributeString("time", String.Format("{0}", Time.time));

            writer.WriteElementString("AvgFps", String.Format("{0}", BenchmarkMaster.fpscounter.fpsCounter.LastAverageValue));
            writer.WriteElementString("MinFps", String.Format("{0}", BenchmarkMaster.fpscounter.fpsCounter.LastMinimumValue));
            writer.WriteElementString("MaxFps", String.Format("{0}", BenchmarkMaster.fpscounter.fpsCounter.LastMaximumValue));
            writer.WriteElementString("mem", String.Format("{0}", BenchmarkMaster.fpscounter.memoryCounter.LastAllocatedValue));
            writer.WriteElementString("memTotal", String.Format("{0}", BenchmarkMaster.fpscounter.memoryCounter.LastTotalValue));
            writer.WriteElementString("memAllocated", String.Format("{0}", BenchmarkMaster.fpscounter.memoryCounter.LastAllocatedValue));
            writer.WriteElementString("graphicsLevel", String.Format("{0}", graphics));
            writer.WriteEndElement();
            // Flushing after each sample pushes it to the underlying output while the run is still
            // going.
            writer.Flush();
        }
    }
}
