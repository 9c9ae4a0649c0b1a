/*
 * Shows a fraction as a row of colored blocks. Setting Percentage stores the value and recolors
 * every Image, filling each one whose index is at or below the scaled value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Station.AR
{
    public class BlockProgressBar : MonoBehaviour
    {
        public Color filled;

        public Color empty;

        public Image[] blocks;

        float percent;

        public float Percentage
        {
            set
            {
                percent = value;

                // With 5 blocks and 0.5, this is 2, so blocks 0 to 2 are filled. Block 0 is filled
                // even at 0.
                float valueToSet = (blocks.Length - 1) * value;

                for (int i = 0; i < blocks.Length; i++)
                {
                    blocks[i].color = (i <= valueToSet) ? filled : empty;
                    
                }
            }
            get
            {
                return percent;
            }
        }
    }
}
