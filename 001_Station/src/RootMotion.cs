/*
 * Moves the object on each animator update by scaling two vectors with animator float values, then
 * sinks it toward a fixed height after goDown seconds.
 */
using UnityEngine;

public class RootMotion : MonoBehaviour {
	public float speed;

	public Vector3 direction;
	public Vector3 direction2;

	public float timer;
	public float goDown;

	void Start () {
		// Stored in local space so that the world direction used below turns with the object.
		direction = transform.InverseTransformVector(direction);
	}

	void OnAnimatorMove(){
		Animator anim = GetComponent<Animator>();
		if(anim) {
			timer += Time.deltaTime;
			Vector3 newPosition = transform.position;
			newPosition += anim.GetFloat ("WalkBob") * Time.deltaTime * transform.TransformVector(direction);
			newPosition += anim.GetFloat ("WlkUpDown") * Time.deltaTime * direction2;
			transform.position = newPosition;

			// Only y moves toward -0.28, by at most speed units per second.
			if(timer > goDown) {
				transform.position = Vector3.MoveTowards (transform.position, new Vector3(transform.position.x, -0.28f, transform.position.z), Time.deltaTime * speed);
			}
		}
	}
}
