/*
 * Blends layered values onto a default. Each influence is an OpacityLayer applied in list order
 * over the result so far, and the final total always has opacity 1.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LayeredInfluencer<T>: Influencer<OpacityLayer<T>>{

	private T defaultValue;
	public T DefaultValue{
		get{
			return defaultValue;
		}
		set{
			defaultValue = value;
			dirty = true;
			UpdateIfDirty();
		}
	}
	
	public LayeredInfluencer(T defaultValue, Reciever reciever, int initialInfluenceCapacity = 0): base (reciever, initialInfluenceCapacity){
		this.defaultValue = defaultValue;
	}
	public LayeredInfluencer(T defaultValue, Behaviour propertyHolder, string propertyName, int initialInfluenceCapacity = 0): base (propertyHolder, propertyName, initialInfluenceCapacity){
		this.defaultValue = defaultValue;
	}

	public abstract T Lerp (T start, T end, float percent);
	protected override OpacityLayer<T> CalculateValue (List<Influence<OpacityLayer<T>>> influences)
	{
		
		int count = influences.Count;
		if (count == 0){
			return new OpacityLayer<T>(defaultValue, 1f);
		}
		

		// With default 0 and layers (10, 0.5) then (20, 0.25), Lerp(0,10,0.5) gives 5 and then
		// Lerp(5,20,0.25) gives 8.75, so later entries sit on top.
		OpacityLayer<T> answer = new OpacityLayer<T>(Lerp(defaultValue, influences[0].value.value, influences[0].value.opacity), 1f);
		for (int i = 1; i < count; ++i){
			answer = new OpacityLayer<T>(Lerp (answer.value, influences[i].value.value, influences[i].value.opacity), 1f);
		}
		return answer;
	}
}
