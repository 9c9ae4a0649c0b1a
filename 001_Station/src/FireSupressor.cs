/*
 * Docks one chosen object into a fixed slot. When the target enters this trigger while attaching
 * is allowed, it is dropped from the player's hands if carried, snapped to the reference pose, and
 * frozen in place without gravity. Attaching starts disabled and is enabled only 1.5 seconds after
 * the target leaves.
 */
using UnityEngine;
using Station;
public class FireSupressor : MonoBehaviour {
	public Transform referenceTrans;
	public GameObject targetObject;
	bool canExit = true;
	bool canAttach = false;
	RaycastHit empty = new RaycastHit();
	void OnTriggerEnter(Collider collide) {
		if (collide.gameObject == targetObject && canAttach == true) {
			if (Player.CarriedObject != null) {
				if (Player.CarriedObject.gameObject == collide.gameObject) {
					// A blank hit is passed because the pickup's click handler takes a RaycastHit.
					collide.GetComponent<Station.Interaction.Pickupable>().LeftClickDown(empty);
				}
			}

			collide.transform.position = referenceTrans.position;
			collide.transform.rotation = referenceTrans.rotation;
			collide.GetComponent<Rigidbody>().useGravity = false;
			collide.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			Invoke("AllowExit", 1.5f);
		}
	}
	void OnTriggerExit(Collider collide) {
		if (collide.gameObject == targetObject) {
			Invoke ("AllowAttach", 1.5f); 
		}
	}
	void AllowAttach() {
		canAttach = true;
	}
	void AllowExit() {
		canExit = true;
	}
}
