/*
 * Fades the emission colour of every material on the listed renderers from black up toward
 * mid-grey and back down once. It then sets them all to black and removes this component two
 * seconds later.
 */
using System.Collections;
using UnityEngine;

public class StationBlink : MonoBehaviour
{
	public Renderer[] blinkComponents;
	public bool blink;
	public float lerpDuration = 3f;
	private bool goUp = true;
	private bool finished = false;
	public float timer = 0;
	private bool goDown = false;
	public float blinkCounter = 0;
	public bool once = false;
	public static bool blinker = false;

	public void StartLerping()
	{
		StartCoroutine(LerpMaterial());
	}

	public IEnumerator LerpMaterial()
	{
		// blinkCounter rises once at the top of the ramp and once at the bottom, so the loop ends
		// after one rise and one fall. The timer moves by deltaTime / lerpDuration per frame and
		// peaks just under 0.5, so with lerpDuration 3 each half takes about 1.5 seconds.
		while(blinkCounter < 2)
		{
			Color lerpedColor = Color.Lerp(Color.black, Color.white, timer);

			if (timer + Time.deltaTime / lerpDuration < 0.5f && goUp == true)
			{
				timer += Time.deltaTime / lerpDuration;
			}
			else
			{
				if (goDown == false)
				{
					blinkCounter++;
				}

				goUp = false;
				goDown = true;
			}

			if (timer - Time.deltaTime / lerpDuration > 0 && goDown == true)
			{
				timer -= Time.deltaTime / lerpDuration;
			}
			else
			{
				if (goUp == false)
				{
					blinkCounter++;
				}

				goUp = true;
				goDown = false;
			}

			for(int j = 0; j < blinkComponents.Length; j++)
			{
				foreach(Material meshMaterial in blinkComponents[j].materials)
				{
					meshMaterial.SetColor("_EmissionColor", lerpedColor);
				}
			}

			yield return new WaitForEndOfFrame();
		}

		for (int j = 0; j < blinkComponents.Length; j++)
		{
			foreach (Material meshMaterial in blinkComponents[j].materials)
			{
				meshMaterial.SetColor("_EmissionColor", Color.black);
			}
		}

		Destroy(this, 2f);
	}
}
