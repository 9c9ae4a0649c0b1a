/*
 * Changes the volume and pitch of audio sources on objects inside this trigger according to their
 * distance from its centre. Objects that enter are added to a list. While that list is non-empty,
 * Update converts each object's distance through fadeDistance and passes the result to both
 * curves, on every AudioSourceInfluencer beneath the object. Each influence is keyed by this
 * sphere.
 */
using System.Collections.Generic;
using UnityEngine;
using Station.Audio;

public class SoundSuppressionSphere : MonoBehaviour
{
	List<Collider> colliders = new List<Collider>(16);

	[SerializeField]
	AnimationCurve volumeAdjustment;
	[SerializeField]
	AnimationCurve pitchAdjustment;
	[SerializeField]
	MinMax fadeDistance = new MinMax(0.6f, 0.7f);

	void OnTriggerEnter(Collider other)
	{
		colliders.Add(other);
		// Turning the component on is what makes Update run for the new collider.
		enabled = true;
	}
	void OnTriggerExit(Collider other)
	{
		var influencers = other.GetComponentsInChildren<AudioSourceInfluencer>();
		for(int i = 0; i < influencers.Length; i++)
		{
			// On exit the influence is set to the curves' value at 1, not removed.
			influencers[i].volume.SetInfluence(this, volumeAdjustment.Evaluate(1));
			influencers[i].pitch.SetInfluence(this, pitchAdjustment.Evaluate(1));
		}
		colliders.Remove(other);
		// Switches Update off once no collider is left.
		enabled = !(colliders.Count == 0);
	}

	void Update()
	{
		for (int i = 0; i < colliders.Count; i++)
		{
			float distance = Vector3.Distance(transform.position, colliders[i].transform.position);
			float t = fadeDistance.InverseLerp(distance);

			var influencers = colliders[i].GetComponentsInChildren<AudioSourceInfluencer>();
			for(int r = 0; r < influencers.Length; r++)
			{
				influencers[r].volume.SetInfluence(this, volumeAdjustment.Evaluate(t));
				influencers[r].pitch.SetInfluence(this, pitchAdjustment.Evaluate(t));
			}
		}
	}
}
