/*
 * Tracks which layer-13 objects sit inside a slot trigger and reports occupancy to the puzzle. An
 * entry sets the left or right slot flag after 0.1 seconds. An exit clears that flag once the list
 * is empty. isLeftSlot chooses the flag, and isRightSlot is not read here.
 */
using UnityEngine;
using System.Collections.Generic;
using Station.Interaction;


public class DetectObject : MonoBehaviour {

    public BoxCollider slotCollider;
    public EngineeringPuzzle puzzler;


    public bool isLeftSlot;
    public bool isRightSlot;
    public List<GameObject> listOfItems;

	void OnTriggerEnter (Collider collide) {
        if (collide.gameObject.layer == 13)
        {
            if (!listOfItems.Contains(collide.gameObject))
            {
                listOfItems.Add(collide.gameObject);
                // The delayed ActivateBlock rechecks the list, so an object that leaves within 0.1
                // seconds may not set the flag.
                Invoke("ActivateBlock", 0.1f);
               
            }
        }
	}


    void OnTriggerExit(Collider collide)
    {
        if (collide.gameObject.layer == 13)
        {
            if (listOfItems.Contains(collide.gameObject))
            {
                listOfItems.Remove(collide.gameObject);
            }
        }

        // This runs on every exit, whatever the layer.
        if (listOfItems.Count == 0)
        {
            if (isLeftSlot)
            {
                puzzler.slotControllerLeft = false;
            }
            else
            {
                puzzler.slotControllerRight = false;
            }
           
        }

        
    }


	void ActivateBlock()
	{

         if (listOfItems.Count == 0) return;
         if(isLeftSlot) {puzzler.slotControllerLeft = true;}
         else {puzzler.slotControllerRight = true;}

	}
}
