/*
 * Drives a timed astronaut appearance. Exiting the main trigger while isReady, or calling
 * EngineeringAstronaut, opens the door, shows the astronaut and starts WaitForEnd, which adds
 * frame time to timer until it reaches duration. It then closes the door and disables its
 * collider, hides the astronaut after 3 seconds and resets the light after 2, and ResetLight
 * re-enables the door collider a second later. A second instance with closeDoorVolume set reaches
 * the main instance through mainVolume and shortens its wait.
 */
using UnityEngine;
using System.Collections;
using Station.Interaction;

public class AstronautShadow : MonoBehaviour {

	public GameObject astronaut;
	public GameObject door;
	public GameObject player;
	public GameObject raycastVolume;
	public bool isReady;
	public float timer;
	public float duration;
	public RaycastHit hit;
	public float cutoffDistance;
	public Light hallLight;
	public GameObject lightStand;
	public GameObject startPosition;
	public GameObject endPosition;
	public GameObject lightShafts;
	public GameObject lightShaftsPS4;
	public SceneCulling occludedActive;

	public GameObject[] occludedActivate;

	public bool isFinished;
	public bool hasExited;
	public bool closeDoorVolume;
	public AstronautShadow mainVolume;
	bool closeEarly = false;


	void OnTriggerEnter (Collider collide)
	{
		// Only the helper volume reacts, and only once the main volume has started its sequence;
		// with duration 15 and timer 3, one entry jumps timer to 13.
		if (closeDoorVolume && mainVolume.hasExited && collide.gameObject.CompareTag ("Player")) {
			mainVolume.IncreaseTime ();
		}
	}
	void ActivateAstronaut ()
	{
		if (occludedActive != null) {
			occludedActive.turnOn = true;
			occludedActive.DisableRoom ();
		}
		door.GetComponent<InteractiveDoor> ().OpenDoor ();
		lightStand.transform.position = endPosition.transform.position;
		hallLight.range = 90;
		hallLight.intensity = 7;
		astronaut.SetActive (true);
		isReady = false;
		hasExited = true;
		StartCoroutine (WaitForEnd ());
	}

	void OnTriggerExit (Collider collide)
	{
		// Clearing isReady means a further exit does nothing until isReady is set true again, and
		// isFinished blocks this path once a sequence has ended.
		if (isReady && !closeDoorVolume && collide.gameObject.CompareTag("Player") && !isFinished) {
			isReady = false;
			ActivateAstronaut ();
		}
	}

	IEnumerator WaitForEnd ()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame ();
		while (timer < duration) {
			timer += Time.deltaTime;
			yield return waitEnd;
		}
		// CancelInvoke clears every pending Invoke on this component before the new ones are
		// scheduled.
		CancelInvoke ();
		Invoke ("DisableAstronaut", 3);
		door.GetComponent<InteractiveDoor> ().CloseDoor ();
		door.GetComponent<SphereCollider>().enabled = false;
		Invoke ("ResetLight", 2);
		isFinished = true;
		timer = 0;
	}

	public void IncreaseTime()
	{
		timer += 10f;
	}
	public void ResetLight ()
	{
		if (hallLight != null) {
			hallLight.range = 7.37f;
			hallLight.intensity = 10;
			lightStand.transform.position = startPosition.transform.position;
		}
		if (PS4Mananger.instance != null) {
			if (lightShaftsPS4 != null) {
				lightShaftsPS4.SetActive (false);
			}
		}
		else if (lightShafts != null) {
			lightShafts.SetActive (false);
		}
		Invoke ("ActivateDoor", 1);
	}

	public void ActivateDoor()
	{
		door.GetComponent<SphereCollider>().enabled = true;
	}

	public void EngineeringAstronaut ()
	{
		if (occludedActive != null) {
			occludedActive.turnOn = true;
			occludedActive.DisableRoom ();
		}
		door.GetComponent<InteractiveDoor> ().OpenDoor ();
		if (PS4Mananger.instance != null) {
			if (lightShaftsPS4 != null) {
				lightShaftsPS4.SetActive (true);
			}
		}
		else if (lightShafts != null) {
			lightShafts.SetActive (true);
		}
		astronaut.SetActive (true);
		isReady = true;
		hasExited = true;
		StartCoroutine (WaitForEnd ());
	}

	public void DisableAstronaut()
	{
		astronaut.SetActive (false);
	}
}
