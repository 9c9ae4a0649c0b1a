/*
 * Clickable interactive that fires an inspector-wired UnityEvent on left click; every other input
 * override is empty.
 */
#pragma warning disable 618

using UnityEngine;
using UnityEngine.Events;
using Station;
using Station.Interaction;

public class InteractiveActivate : Interactive 
{
    public bool destroyAfterFirst = false;
    public UnityEvent triggerEvent;
    
#region Updating Border
    public override void ActionKeyDown()
      {
      }

      public override void RightClickDown(RaycastHit hit)
      {
      }

      public override void StartedLookingAt(RaycastHit hit)
      {
    }

      public override void StoppedLookingAt(RaycastHit hit)
      {
      }

    public override void LeftClickUp()
    {
    }

    public override void LeftClickDown(RaycastHit hit)
    {
        triggerEvent.Invoke();
        if(destroyAfterFirst)
        {
            // Removes only this component, so the object stays in the scene but later clicks fire
            // nothing.
            Destroy(this);
        }
    }
#endregion


}
