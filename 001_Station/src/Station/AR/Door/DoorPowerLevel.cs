/*
 * Passes a power fraction to a BlockProgressBar and shows it as a rounded percentage. The full
 * title is shown only when the value is exactly 1, and the low title otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Station.AR.Door
{
    public class DoorPowerLevel : MonoBehaviour
    {
        [SerializeField]
        BlockProgressBar bar;

        [SerializeField]
        Text percentageText;

        [SerializeField]
        Text titleText;

        [SerializeField]
        string lowTitle;

        [SerializeField]
        string fullTitle;

        public float Percetange
        {
            set
            {
                bar.Percentage = value;
                // 0.456 becomes Mathf.Round(45.6) = 46 and is shown as "46%".
                percentageText.text = string.Format("{0}%", Mathf.Round(value * 100));
                titleText.text = (value == 1) ? fullTitle : lowTitle;
            }
        }
        
    }
}
