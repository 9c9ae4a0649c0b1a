/*
 * Trigger volume that stamps pickupable objects on layer 13 with this volume's parentID and, while
 * they stay inside unparented and uncarried, moves them under the matching room transform held by
 * SinglePuzzleEvent.
 */
using UnityEngine;
using Station;
using Station.Interaction;

public class ItemCullingHelper : MonoBehaviour {

    public int parentID;
    

    private void OnTriggerEnter(Collider collide) {
        
        if(collide.gameObject.layer == 13) {
            if (collide.GetComponent<Pickupable>() != null && collide.GetComponent<Pickupable>().parentID != -1) {
                collide.GetComponent<Pickupable>().parentID = parentID;
            }
        }
    }

    void OnTriggerStay(Collider collide)
    {
        if(Station.Player.CarriedObject != null && Station.Player.CarriedObject.gameObject == collide.gameObject)
        {
            // A carried object keeps a parentID of -1 as -1; any other value is overwritten with
            // this volume's ID.
            collide.GetComponent<Pickupable>().parentID = collide.GetComponent<Pickupable>().parentID != -1 ? parentID : -1;
        }
        else if(collide.gameObject.layer == 13 && collide.transform.parent == null && collide.GetComponent<Pickupable>() != null && collide.GetComponent<Pickupable>().parentID != -1)
        {
            collide.GetComponent<Pickupable>().parentID = parentID;
            // parentID must be a valid index into parentingRooms or this lookup throws.
            if(SinglePuzzleEvent.Instance.parentingRooms[parentID].transform != null)
            {
                collide.transform.parent = SinglePuzzleEvent.Instance.parentingRooms[parentID].transform;
            }
        }
    }
}
