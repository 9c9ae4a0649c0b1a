/*
 * Combines values set by several MonoBehaviour callers into one result and hands that result to a
 * receiver delegate. Each caller owns at most one entry in the influences list. SetInfluence and
 * RemoveInfluence edit that list and, when updateImmiediately is on, recompute through the
 * subclass's CalculateValue and push the result at once. With it off they only mark the state
 * dirty, and UpdateIfDirty does the work later.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

public abstract class Influencer<T>{
	public delegate void Reciever(T value);
	public bool updateImmiediately = true;

	protected List<Influence<T>> influences;
	protected T totalValue;
	private Reciever TotalValueReciever;

	protected bool dirty;
	

	public Influencer(Reciever reciever, int initialInfluenceCapacity = 0){
		TotalValueReciever = reciever;
		if (initialInfluenceCapacity > 0){
			influences = new List<Influence<T>>(initialInfluenceCapacity);
		}
	}
	/// <summary>
	/// Binds the receiver to the setter of the named public property on propertyHolder, so the
	/// property's type must be T; if no such property exists, p is null and the setter lookup
	/// throws.
	/// </summary>
	public Influencer(Behaviour propertyHolder, string propertyName, int initialInfluenceCapacity = 0){
		Type delegateType = typeof(Reciever);
		PropertyInfo p = propertyHolder.GetType().GetProperty (propertyName);
		this.TotalValueReciever = (Reciever)Delegate.CreateDelegate(delegateType, propertyHolder, p.GetSetMethod ());
		if (initialInfluenceCapacity > 0){
			influences = new List<Influence<T>>(initialInfluenceCapacity);
		}
	}
	public List<Influence<T>> Influences{
		get{
			return influences;
		}
	}

	private T endValue;
	/// <summary>
	/// Only recomputes when updates are deferred and something has changed; otherwise it returns
	/// the last pushed value unchanged.
	/// </summary>
	public T UpdateIfDirty(){
		if (!updateImmiediately && dirty){
			dirty = false;

			endValue = CalculateValue(influences);
			TotalValueReciever(endValue);
		}
		return endValue;
	}

	public void SetInfluence(MonoBehaviour caller, T value){
		dirty = true;

		if (influences == null){
			influences = new List<Influence<T>>(3);
		}
		for (int i = 0; i < influences.Count; ++i){
			if (influences[i].component == caller){
				Influence<T> influence = influences[i];
				influence.value = value;
				influences[i] = influence;

				if (updateImmiediately){
					endValue = CalculateValue(influences);
					TotalValueReciever(endValue);
				}
				return;
			}
		}
		influences.Add (new Influence<T>(caller, value));

		if (updateImmiediately){
			endValue = CalculateValue(influences);
			TotalValueReciever(endValue);
		}
	}

	protected abstract T CalculateValue(List<Influence<T>> influences);
	
	/// <summary>
	/// This function will tell this influencer to remove any reference to this particular caller and reset the value.
	/// </summary>
	/// <param name="caller">Who are you.</param>
	public void RemoveInfluence(MonoBehaviour caller){
		dirty = true;
		if (influences != null){
			for (int i = 0; i < influences.Count; ++i){
				if (influences[i].component == caller){
					influences.RemoveAt(i);

					if (updateImmiediately){
						endValue = CalculateValue(influences);
						TotalValueReciever(endValue);
					}
					return;
				}
			}

			// A caller with no entry still triggers a recompute and a push of the current total.
			if (updateImmiediately){
				endValue = CalculateValue(influences);
				TotalValueReciever(endValue);
			}
		}
	}

	public T GetTotalValue(){
		return totalValue;
	}
}
