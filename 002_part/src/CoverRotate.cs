/*
 * Entering this trigger turns rotateObject about z once by 90 × 50 × deltaTime degrees, which is
 * 90 degrees at a 0.02 s frame; leaving turns it back by the same formula.
 */
using UnityEngine;

[System.Serializable]
public class CoverRotate : MonoBehaviour
{
	public GameObject rotateObject;

	public virtual void OnTriggerEnter (){
	print("Come look in here");
	rotateObject.transform.Rotate(new Vector3(0, 0, 90) * Time.deltaTime * 50);
}
	public virtual void OnTriggerExit (){
	print("Leaving so soon?");
	rotateObject.transform.Rotate(new Vector3(0, 0, -90) * Time.deltaTime * 50);
}
	public virtual void Main (){
}
	public CoverRotate() {}
}
