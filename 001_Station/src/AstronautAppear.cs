/*
 * Shows the astronaut object the first time a Player-tagged collider enters this trigger, then
 * hides it after delayBeforeDestroy seconds.
 */
using UnityEngine;

public class AstronautAppear : MonoBehaviour {

	public GameObject astronaut;
	public float delayBeforeDestroy;
	public bool alreadyFired;

	void OnTriggerEnter (Collider collide){
		if (collide.CompareTag("Player") && !alreadyFired)
		{
			astronaut.SetActive(true);
			alreadyFired = true;
			Invoke ("DisableAstronaut", delayBeforeDestroy);
		}
	}

	public void DisableAstronaut()
	{
		astronaut.SetActive (false);
	}
}
