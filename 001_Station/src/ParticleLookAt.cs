/*
 * Turns the object toward target if set, otherwise the main camera when arSprite is set, otherwise
 * the player; it re-aims every frame within distanceCutoff of the player and once a second beyond.
 */
using System.Collections;
using Station;
using UnityEngine;

public class ParticleLookAt : MonoBehaviour
{
	public bool arSprite;

	public Transform target;

	public Camera mainCam;

	public float distance;

	public float counter;

	public float distanceCutoff = 10f;

	private void OnEnable()
	{
		if (mainCam == null && target == null)
		{
			mainCam = Camera.main;
		}
		StartCoroutine(Watch());
	}

	public IEnumerator Watch()
	{
		WaitForSeconds waitSeconds = new WaitForSeconds(1f);
		// The player transform is read once, when Watch starts.
		Transform playerPos = Station.Player.ThePlayer.transform;
		while (true)
		{
			if (!arSprite && target == null)
			{
				base.gameObject.transform.LookAt(playerPos);
			}
			else if (target == null)
			{
				base.transform.LookAt(mainCam.transform);
			}
			else
			{
				base.transform.LookAt(target);
			}
			distance = Vector3.Distance(base.transform.position, playerPos.position);
			if (distance < distanceCutoff)
			{
				yield return null;
			}
			else
			{
				yield return waitSeconds;
			}
		}
	}
}
