/*
 * Starts Sampler_tank at a random point between 0 and 7 seconds, so copies play out of step.
 */
using UnityEngine;

public class Offset_Anim : MonoBehaviour
{
	private void Awake()
	{
		float time = Random.Range(0f, 7f);
		base.GetComponent<Animation>()["Sampler_tank"].time = time;
		base.GetComponent<Animation>().Play("Sampler_tank");
	}
}
