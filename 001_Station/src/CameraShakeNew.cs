/*
 * Shakes a camera along a sine wave around its local position, with the amplitude shrinking after
 * each full cycle. It also turns off head bob on the FirstPersonController on this GameObject
 * while the shake runs. Shake saves the camera's start position and the head-bob setting, resets
 * the counters and starts the Shaking coroutine. When the loop ends, Shaking puts the position and
 * head bob back and disables the glitch effect.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Characters.FirstPerson;

public class CameraShakeNew : MonoBehaviour 
{
	public Camera cam;
	private float hitTime;
	private float originalPositionX;
	private float originalPositionY;
	private float originalPositionZ;
	private float shake;
	public float startingShakeDistanceX = .8f;
	public float startingShakeDistanceY = .8f;
	public float startingShakeDistanceZ = .8f;
	public float decreasePercentage = .5f;
	private float shakeDistanceX;
	private float shakeDistanceY;
	private float shakeDistanceZ;
	public float shakeSpeed = 50f;
	public float numberOfShakes = 10f;
	private float timer;
	public bool oldHeadBob;
	public GlitchEffect glitch;
	public float glitchTimer = 1f;
	
	public void Shake()	
	{
		// The head-bob setting is saved here so that Shaking can restore it when the shake ends.
		oldHeadBob = GetComponent<FirstPersonController>().useHeadBob;
		GetComponent<FirstPersonController>().useHeadBob = false;
		hitTime = Time.time;
		originalPositionX = cam.transform.localPosition.x;
		originalPositionY = cam.transform.localPosition.y;
		originalPositionZ = cam.transform.localPosition.z;
		shake = numberOfShakes;
		shakeDistanceX = startingShakeDistanceX;
		shakeDistanceY = startingShakeDistanceY;
		shakeDistanceZ = startingShakeDistanceZ;
		StartCoroutine(Shaking());
	}
	
	public IEnumerator Shaking()
	{
		var waitEnd = new WaitForEndOfFrame();
		//passing a value for this to the if set
		float glitchHolder = 0f;
		// The loop runs until both shakes are used up and the X amplitude is at or below 0.1. With
		// the defaults, 10 shakes at a factor of .5 take X from .8 to about .0008, so it stops
		// after 10 cycles.
		while (shake > 0 || shakeDistanceX > .1f)
		{
			//increasing the holder value of glitch
			glitchHolder += Time.deltaTime;
			timer = (Time.time - hitTime) * shakeSpeed;
			cam.transform.localPosition = new Vector3(originalPositionX + Mathf.Sin (timer) * shakeDistanceX, originalPositionY + Mathf.Sin (timer) * shakeDistanceY, originalPositionZ + Mathf.Sin (timer) * shakeDistanceZ);
			
			// A timer above 2π means one full sine period has passed. At a shakeSpeed of 50 that
			// is about 0.126 s. The period then restarts and every axis amplitude is scaled by
			// decreasePercentage.
			if (timer > (Mathf.PI * 2f)) 
			{
				hitTime = Time.time;
				shakeDistanceX = shakeDistanceX * decreasePercentage;
				shakeDistanceY = shakeDistanceY * decreasePercentage;
				shakeDistanceZ = shakeDistanceZ * decreasePercentage;
				shake -= 1;
			}
			// The glitch is switched off once glitchTimer seconds have passed, even while the
			// shake goes on.
			if(glitchHolder > glitchTimer)
			{
				glitch.enabled = false;
			}
			yield return waitEnd;
		}				
		cam.transform.localPosition = new Vector3(originalPositionX, originalPositionY, originalPositionZ);
		timer = 0;
		GetComponent<FirstPersonController>().useHeadBob = oldHeadBob;
		glitch.enabled = false;
	}
}
