/*
 * Turns the object at velocityX, velocityY and velocityZ degrees per second about its local axes;
 * a velocityY of 90 gives a quarter turn per second.
 */
using UnityEngine;

[System.Serializable]
public class Rotate_Animation : MonoBehaviour
{
	public int velocityX;

	public int velocityY;

	public int velocityZ;

	public virtual void Update (){
	transform.Rotate(velocityX * Time.deltaTime, velocityY * Time.deltaTime, velocityZ * Time.deltaTime);
}
	public virtual void Main (){
}
	public Rotate_Animation() {}
}
