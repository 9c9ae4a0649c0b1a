/*
 * Exposes the fill of an AR progress bar as the x value of its RectTransform's anchorMax, read and
 * written as a fraction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Station.AR
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField] public RectTransform progressBar;

        public float Percentage
        {
            get { return Mathf.Clamp01(progressBar.anchorMax.x); }
            set
            {
                Vector2 anchorMax = progressBar.anchorMax;
                // Values are clamped to 0..1, so 1.5 is stored as 1 and -0.2 as 0; y and anchorMin
                // are left alone.
                anchorMax.x = Mathf.Clamp01(value);
                progressBar.anchorMax = anchorMax;
            }
        }
    }
}
