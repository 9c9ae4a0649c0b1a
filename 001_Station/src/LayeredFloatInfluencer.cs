/*
 * Layered influencer for floats, whose layers blend with Mathf.Lerp.
 */
using UnityEngine;

public class LayeredFloatInfluencer: LayeredInfluencer<float>{
	public LayeredFloatInfluencer(float defaultValue, Reciever reciever, int initialInfluenceCapacity = 0): base (defaultValue, reciever, initialInfluenceCapacity){

	}
	public LayeredFloatInfluencer(float defaultValue, Behaviour propertyHolder, string propertyName, int initialInfluenceCapacity = 0): base (defaultValue, propertyHolder, propertyName, initialInfluenceCapacity){

	}
	
	public override float Lerp (float start, float end, float percent)
	{
		// Mathf.Lerp clamps percent to 0–1, so opacities outside that range act as 0 or 1.
		return Mathf.Lerp(start, end, percent);
	}
	
	
}
