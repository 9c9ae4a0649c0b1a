/*
 * Picks the influence with the highest priority. A default with priority 0 is registered under a
 * null caller, so the list starts with an entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public struct Priority<V>{
	[SerializeField] public ulong priority;
	[SerializeField] public V value;

	public Priority(ulong priority, V value){
		this.priority = priority;
		this.value = value;
	}
}

public class PriorityInfluencer<J> : Influencer<Priority<J>>{
	public PriorityInfluencer(J defaultValue, Reciever reciever, int initialInfluenceCapacity = 0): base (reciever, initialInfluenceCapacity){
		SetInfluence(null, new Priority<J>(0, defaultValue));
	}

	protected override Priority<J> CalculateValue (List<Influence<Priority<J>>> influences)
	{
		Priority<J> answer = (Priority<J>)influences[0];
		for (int i = 1; i < influences.Count; ++i){
			// The strict comparison keeps the earlier entry on ties, so of two priority-5 entries
			// the first one added wins.
			if (answer.priority < influences[i].value.priority){
				answer = (Priority<J>)influences[i];
			}
		}
		return answer;
	}
}
