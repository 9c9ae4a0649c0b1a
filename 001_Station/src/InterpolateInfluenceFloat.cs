/*
 * Interpolates a float influence linearly between its start and end values.
 */
using UnityEngine;

public class InterpolateInfluenceFloat : InterpolateInfluence<float> {
	
	public InterpolateInfluenceFloat(
		Influencer<float> influencer, 
		MonoBehaviour behavior, 
		float duration, 
		float startValue, 
		float endValue, 
		YieldInstruction yieldInstruction = null, 
		bool useTimeScale = true
	):base(influencer, behavior, duration, startValue, endValue, yieldInstruction, useTimeScale){}

	protected override bool GetValue (float percentage, out float value)
	{
		// With start 2 and end 6, a percentage of 0.25 gives 3; reaching 1 ends the routine.
		value = Mathf.Lerp(startValue, endValue, percentage);
		return percentage >= 1f;
	}
}
