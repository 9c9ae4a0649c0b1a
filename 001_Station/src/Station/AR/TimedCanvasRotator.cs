/*
 * Extends CanvasRotator by slowly reducing the inherited speedMultiplier: starting 3 seconds after
 * Awake, each 0.01 seconds of accumulated frame time multiplies it by 0.999.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Station.AR
{
    public class TimedCanvasRotator : CanvasRotator
    {
        float startTime;
        float frameTime;
        float elapsedTime = 3;
        float callEvery = 0.01f;

        void Awake()
        {
            startTime = Time.time;
        }

        public void Update()
        {
            // frameTime accumulates from the start, so the first frame past 3 seconds drains about
            // 300 steps at once, cutting the multiplier to about 0.74 (0.999^300); after that,
            // about 100 steps per second remove roughly 9.5% per second.
            frameTime += Time.deltaTime;

            if (Time.time - startTime >= elapsedTime) {

                while (frameTime > callEvery)
                {
                    frameTime -= callEvery;
                    speedMultiplier *= 0.999f;
                }
            }

        }
    }
}
