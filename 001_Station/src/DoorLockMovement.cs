/*
 * Makes two rings bob along local z in step with each other around their starting depth. The
 * animation restarts from zero whenever the component is enabled. It ticks every frame while the
 * player is within distanceCutoff and only once per second beyond it.
 */
using Station;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DoorLockMovement : MonoBehaviour {


	public Transform		ring1;
	public Transform		ring2;
	public float			increaseZDistance;
	public float			speed;
	public float			distanceCutoff	= 10.0f;
				float		distance;
	public bool				moveBack;

						Vector3		startingPos1;
						Vector3		endingPos1;

						Vector3		startingPos2;
						Vector3		endingPos2;

						float		zPos1;
						float		zPos2;

						float		timer			= 0.0f;

	// Use this for initialization
	void Awake () {

		startingPos1 = ring1.localPosition;
		startingPos2 = ring2.localPosition;

		endingPos1 = new Vector3(ring1.localPosition.x, ring1.localPosition.y, ring1.localPosition.z + increaseZDistance);
		endingPos2 = new Vector3(ring2.localPosition.x, ring2.localPosition.y, ring2.localPosition.z + increaseZDistance);

		// The oscillation is centred on these depths, so the rings swing between z -
		// increaseZDistance and z + increaseZDistance.
		zPos1	= ring1.localPosition.z;
		zPos2	= ring2.localPosition.z;
	}

	void OnEnable()
	{
		StartCoroutine(Move());
	}


	public IEnumerator Move ()
	{
		WaitForSeconds	waitSeconds	= new WaitForSeconds(1f);
		Transform		playerPos	= Player.ThePlayer.transform;
		// For example, with speed 2 and increaseZDistance 0.5, timer reaches π/2 after about 0.785
		// s of frames and the rings sit 0.5 forward.
		timer = 0.0f;

		while (true)
		{
			// Each step adds one frame's deltaTime, even after a one-second wait, so far from the
			// player the motion advances very slowly.
			timer += Time.deltaTime * speed;
			ring1.localPosition	= new Vector3(ring1.localPosition.x, ring1.localPosition.y, zPos1 + increaseZDistance * Mathf.Sin(timer));
			ring2.localPosition	= new Vector3(ring2.localPosition.x, ring2.localPosition.y, zPos2 + increaseZDistance * Mathf.Sin(timer));


			distance	= Vector3.Distance(transform.position, playerPos.position);
			if (distance < distanceCutoff)
				yield return null;
			else
				yield return waitSeconds;

		}
	}
}
