/*
 * Pairs a value with the opacity used to blend it over lower layers.
 */
using System;
using UnityEngine;

[Serializable]
public struct OpacityLayer<T>{
	[SerializeField] public float opacity;
	[SerializeField] public T value;

	public OpacityLayer(T value, float opacity = 1f){
		this.opacity = opacity;
		this.value = value;
	}
	
}
