/*
 * Pulls the first-person player toward this object's position at moveSpeed units per second while
 * the static keepFloating flag is true, with character movement switched off. When the flag is
 * cleared, the coroutine ends and control returns.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;

public class AntiGravityPlayer : MonoBehaviour
{
	public static bool keepFloating;

	private Transform playerPos;

	public FirstPersonController player;

	public float moveSpeed;

	private void Start()
	{
		// Because keepFloating starts false, DisableGravity restores control on its first step
		// unless the flag is set true beforehand.
		keepFloating = false;
		playerPos = player.transform;
	}

	public void DisableGravity()
	{
		player.verticalSlice = true;
		player.canMoveCharacter = false;
		StartCoroutine(PlayerFloat());
	}

	public IEnumerator PlayerFloat()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		while (keepFloating)
		{
			playerPos.position = Vector3.MoveTowards(playerPos.position, new Vector3(base.transform.position.x, base.transform.position.y, base.transform.position.z), Time.deltaTime * moveSpeed);
			yield return waitEnd;
		}
		player.verticalSlice = false;
		player.canMoveCharacter = true;
	}
}
