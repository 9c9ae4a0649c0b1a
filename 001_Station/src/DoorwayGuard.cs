/*
 * Pushes layer-13 rigidbodies out through a doorway trigger for 0.2 seconds after each Push call.
 * Each object it pushes is reassigned to this doorway's room and reparented under that room's
 * transform.
 */
using Station.Interaction;
using UnityEngine;

public class DoorwayGuard : MonoBehaviour {

	private				bool canExit		= true;
    private				bool canEnter       = true;
	public				Vector3 force;
	public				bool pushObjects;
	public				int parentID;
	
	void Start () {
		// The force is tuned for a 0.005 physics step; any other step gets a quarter of it, once.
		if (Time.fixedDeltaTime != 0.005f) 
			{force /= 4;}
	}

	public void Push () {
		
		pushObjects = true;
		// Each call schedules its own StopPushing, so an earlier call's timer can end a later push
		// early.
		Invoke ("StopPushing", 0.2f );
	}
	
	void StopPushing () {
		
	 	pushObjects = false;	
	}
	
	void OnTriggerStay(Collider collide) {

		if (pushObjects && collide.gameObject.layer == 13) {

			// Only top-level bodies or bodies whose parent has no Rigidbody are pushed, so a child
			// of a carried body is left alone.
			if (collide.gameObject.transform.parent == null ||
					collide.gameObject.transform.parent.GetComponent<Rigidbody>() == null) {
				// Bodies heavier than 1 get 6.5 times the force, so a mass of 2 receives force *
				// 6.5.
				if (collide.GetComponent<Rigidbody> ().mass > 1.0f)
					collide.GetComponent<Rigidbody> ().AddForce (force * 6.5f);
				else
					collide.GetComponent<Rigidbody> ().AddForce (force);

				// Objects whose Pickupable parentID is -1 are pushed but keep their room and
				// parent. The object must have both a Rigidbody and a Pickupable.
				if (collide.GetComponent<Pickupable> ().parentID != -1) {
					collide.GetComponent<Pickupable> ().parentID = parentID;

					if(SinglePuzzleEvent.Instance.parentingRooms[parentID].transform != null)
					{
						collide.transform.parent = SinglePuzzleEvent.Instance.parentingRooms[parentID].transform;
					}
				}
			}
        }
    }
}
