/*
 * Spins each configured target around its local Z axis every frame and enables the canvas Animator
 * once. The loop runs in a coroutine started on each enable and resumes after the frame ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Station.AR
{
    public class CanvasRotator : MonoBehaviour
    {
        /// <summary>
        /// Scales every rotation; TimedCanvasRotator decays it over time.
        /// </summary>
        [SerializeField] public float speedMultiplier = 1;
        public Animator canvasAnimator;
        [SerializeField] RotatingObject[] objects;
        Transform playerGuy;
        bool isAnimating;

        void Awake()
        {
            if (GetComponent<Animator>())
            {
                canvasAnimator = GetComponent<Animator>();
            }
        }

        public void OnEnable () {
            StartCoroutine(UpdateRotation());
        }

		public IEnumerator UpdateRotation ()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            while (true)
            {
                for (int i = 0; i < objects.Length; i++)
                {
                    if (objects[i].target != null)
                    {
                        // The rate is amount × 100 × speedMultiplier degrees per second; for
                        // example, amount 0.5 at multiplier 1 turns 50 degrees per second, about
                        // 0.83 per frame at 60 fps.
                        objects[i].target.Rotate(new Vector3(0, 0, -objects[i].amount * 100 * Time.deltaTime * speedMultiplier));
                    }
                }

                if (canvasAnimator)
                {
                    // isAnimating is never reset, so the Animator is switched on only the first
                    // time an Animator is found.
                    if (isAnimating != true)
                    {
                        canvasAnimator.enabled = true;
                        isAnimating = true;
                    }
                }
                yield return waitEnd;
            }
        }
	}
}
