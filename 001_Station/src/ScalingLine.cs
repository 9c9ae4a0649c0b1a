/*
 * Trigger on keypad line parts. Plain segments add or remove their flagger in userCombination.
 * Button segments crossed while eliminateExtra is set push or pop an extra click and set its
 * nothingBlocking flag.
 */
using UnityEngine;

public class ScalingLine : MonoBehaviour
{
	public int flagger;
	public Keypad key;
	public bool isButton;
	public int buttonNumber;

	void OnTriggerEnter (Collider collide)
	{
		if (!isButton)
		{
			key.AddToCombination (flagger);
		}

		else
		{
			if (key.eliminateExtra)
			{
				key.clicks [key.clickNumber] = buttonNumber;
				key.clickNumber++;
				key.nothingBlocking [key.blockingCounter] = true;
			}
		}
	}

	void OnTriggerExit (Collider collide)
	{
		if (!isButton)
		{
			key.SubtractFromCombination (flagger);
		}

		else
		{
			if (key.eliminateExtra)
			{
				key.clickNumber--;
				key.clicks [key.clickNumber] = -1;
				key.nothingBlocking [key.blockingCounter - 1] = false;
			}
		}
	}
}
