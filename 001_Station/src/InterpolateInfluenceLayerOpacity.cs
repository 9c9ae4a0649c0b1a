/*
 * Fades one layer of a layered influencer in or out by interpolating only its opacity, while the
 * layer's value stays fixed.
 */
using UnityEngine;

/// <summary>
/// A tool to smoothly interpolate the opacity of a layer in a layered influencer.
/// </summary>
public class InterpolateInfluenceLayerOpacity<T> : InterpolateInfluence<OpacityLayer<T>>{
	
	
	private T valueInside;
	public InterpolateInfluenceLayerOpacity(
		T valueInside,
		Influencer<OpacityLayer<T>> influencer, 
		MonoBehaviour behavior, 
		float duration, 
		OpacityLayer<T> startValue, 
		OpacityLayer<T> endValue, 
		YieldInstruction yieldInstruction = null, 
		bool useTimeScale = true
	):base (influencer, behavior, duration, startValue, endValue, yieldInstruction, useTimeScale) {
		this.valueInside = valueInside;
	}

	protected override bool GetValue (float percentage, out OpacityLayer<T> value)
	{
		value.opacity = Mathf.Lerp(startValue.opacity, endValue.opacity, percentage);
		// The layer value always comes from valueInside, so the value fields of startValue and
		// endValue are ignored.
		value.value = valueInside;
		return percentage >= 1;
	}
	
}
