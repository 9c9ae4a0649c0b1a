/*
 * While a Player-tagged collider stays in this trigger, clears outOfRoom on lightVolume.
 */
using Station.Level.Lounge;
using UnityEngine;

public class VolumetricLightHelper : MonoBehaviour
{
	public TurnOffLights lightVolume;
		
	void OnTriggerStay (Collider collide) {
		if (collide.CompareTag ("Player")) 
		{
			lightVolume.outOfRoom = false;
		}
	}
}
