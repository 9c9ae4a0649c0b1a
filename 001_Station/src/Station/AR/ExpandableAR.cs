/*
 * Shows a "press E" prompt while the player looks at this object by setting the prompt Animator's
 * "Open" bool; the click and action-key overrides are empty.
 */
using Station.Interaction;
using UnityEngine;
using UnityEngine.UI;

namespace Station.AR
{
    public class ExpandableAR : Interactive
    {
        public Animator pressE_AR;
        public Animator[] arObjects;

        public override void ActionKeyDown()
        {
        }

        public override void RightClickDown(RaycastHit hit)
        {
        }

        public override void LeftClickDown(RaycastHit hit)
        {
        }

        public override void LeftClickUp()
        {
        }

        public override void StartedLookingAt(RaycastHit hit)
        {
            // The prompt's Animator needs a bool parameter named "Open".
            pressE_AR.SetBool("Open", true);
        }

        public override void StoppedLookingAt(RaycastHit hit)
        {
            pressE_AR.SetBool("Open", false);
        }
    }
}
