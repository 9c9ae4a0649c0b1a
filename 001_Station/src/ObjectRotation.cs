/*
 * Spins the object about its local axes at the set degrees-per-second rates.
 */
using UnityEngine;

public class ObjectRotation : MonoBehaviour
{
	public float velocityX;

	public float velocityY;

	public float velocityZ;

	private void Update()
	{
		base.transform.Rotate(velocityX * Time.deltaTime, velocityY * Time.deltaTime, velocityZ * Time.deltaTime);
	}
}
