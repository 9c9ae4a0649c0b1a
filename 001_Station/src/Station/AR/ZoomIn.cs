/*
 * Derives from Interactive and overrides the action key, left and right click, and look start and
 * stop callbacks, each with an empty body, so this component reacts to none of them.
 */
using UnityEngine;
using Station.Interaction;

namespace Station.AR {
    public class ZoomIn : Interactive {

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
            
        }

        public override void StoppedLookingAt(RaycastHit hit)
        {
            
        }
    }
}
