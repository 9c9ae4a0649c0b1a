/*
 * Spins the object each frame at a new random rate per axis, 100 to 249 degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class RandRotation_Anim : MonoBehaviour
{
	public virtual void Update (){
	transform.Rotate(Random.Range(100, 250) * Time.deltaTime, Random.Range(100, 250) * Time.deltaTime, Random.Range(100, 250) * Time.deltaTime );
}
	public virtual void Main (){
}
	public RandRotation_Anim() {}
}
