/*
 * Makes a trigger volume hold loose objects. A Pickupable without a Magnet that enters is parented
 * to this object, moved to objectLayerStart and marked with inParentVolume and parentDrawer; when
 * it leaves, it is unparented onto objectLayer. Setting parentUnparent to true turns that off.
 * When isCrate is set, entering objects get crateNum and leaving ones get 0.
 */
using UnityEngine;
using Station.Interaction;

public class TriggerParent : MonoBehaviour {

    [Tooltip("If false then parent set to this, if true then you don't do anything.")]
    public bool parentUnparent;

    [Tooltip("If this is an inventory crate.")]
    public bool isCrate;
    [Tooltip("The crate number.")]
    public int crateNum;

    [Tooltip("The layer to set the objects to.")]
    public int objectLayerStart;

    [Tooltip("The layer to set the objects to when they are unparented.")]
    public int objectLayer;
    
    [Tooltip("Checks if the player is in the volume.")]
    public bool isInVolume;

    void OnTriggerEnter(Collider collide)
    {
       
        if (collide.gameObject.GetComponent<Pickupable>() && !parentUnparent&& !collide.gameObject.GetComponent<Magnet>())
        {
            collide.transform.parent = this.transform;
            collide.gameObject.layer = objectLayerStart;
            collide.gameObject.GetComponent<Pickupable>().inParentVolume = true;
            collide.gameObject.GetComponent<Pickupable>().parentDrawer = this.gameObject;
        }
        if(isCrate)
        {
            if(collide.GetComponent<Pickupable>() &&!collide.gameObject.GetComponent<Magnet>())
            {
                collide.GetComponent<Pickupable>().crateNum = crateNum;
            }
        }
    }

    void OnTriggerExit(Collider collide)
    {
        if (collide.gameObject.GetComponent<Pickupable>() && !parentUnparent && !collide.gameObject.GetComponent<Magnet>())
        {
            // Setting the parent to null puts the object back at the scene root.
            collide.transform.parent = null;
            collide.gameObject.layer = objectLayer;
        }
        if (isCrate)
        {
            if (collide.GetComponent<Pickupable>() && !collide.gameObject.GetComponent<Magnet>())
            {
                collide.GetComponent<Pickupable>().crateNum = 0;
            }
        }
        // Cleared for every leaving Pickupable, including Magnet objects and when parentUnparent
        // is true, which the parenting branch skips.
        if (collide.GetComponent<Pickupable>())
        {
            
            collide.GetComponent<Pickupable>().inParentVolume = false;
        }
    }
}
