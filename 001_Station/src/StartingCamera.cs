/*
 * Stays active until the player exists and is active in the hierarchy, then disables its own
 * GameObject one second later. The instance flagged as listener is also kept in a static field.
 */
using UnityEngine;
using System.Collections;

public class StartingCamera : MonoBehaviour
{
	public bool isAudioListener;
	public static StartingCamera audioCamera;

	private void Awake()
	{
		if (isAudioListener)
		{
			audioCamera = this;

			if(LoadingScreenSingleton.Instance != null)
			{
				// With a loading screen present, this camera's listener starts disabled.
				GetComponent<AudioListener>().enabled = false;
			}
		}
		StartCoroutine(CheckForPlayer());
	}
	
	public IEnumerator CheckForPlayer()
	{
		while(Station.Player.ThePlayer == null || !Station.Player.ThePlayer.gameObject.activeInHierarchy)
		{
			yield return new WaitForEndOfFrame();
		}

		Invoke("TurnOff", 1);
	}

	private void TurnOff()
	{
		gameObject.SetActive(false);
	}
}
