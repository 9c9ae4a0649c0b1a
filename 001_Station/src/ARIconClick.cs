/*
 * Forwards a left click on this icon to its ArTrigger so the player can open the AR card by
 * clicking; every other interaction override is empty.
 */
using Station.Interaction;
using UnityEngine;

public class ARIconClick : Interactive
{
    public ArTrigger trigger;
    public override void LeftClickDown(RaycastHit hit)
    {
        trigger.OpenCard();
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

    public override void ActionKeyDown()
    {
    }

    public override void LeftClickUp()
    {
    }


    void Start()
    {
        // An inspector assignment wins; otherwise the nearest ArTrigger on this object or a parent
        // is used.
        if (trigger == null)
        {
            trigger = GetComponentInParent<ArTrigger>();
        }
    }
}
