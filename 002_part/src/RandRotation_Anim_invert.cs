/*
 * Spins the object each frame at fresh random negative rates per axis, drawn between -100 and -400
 * degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class RandRotation_Anim_invert : MonoBehaviour
{
	public virtual void Update (){
	transform.Rotate(Random.Range(-100, -400) * Time.deltaTime, Random.Range(-100, -400) * Time.deltaTime, Random.Range(-100, -400) * Time.deltaTime );
}
	public virtual void Main (){
}
	public RandRotation_Anim_invert() {}
}
