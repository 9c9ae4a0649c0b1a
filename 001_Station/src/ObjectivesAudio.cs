/*
 * Plays the clip at the given index on the assigned source through the static one-shot helper
 * instance.
 */
using UnityEngine;

public class ObjectivesAudio : MonoBehaviour 
{
	[SerializeField]
	private AudioSource source;
	
	[SerializeField]
	private AudioClip[] clips;
	
	public void PlayObjSound(int index)
	{
		AudioSourcePlayOneShotImprovedExtension.instance.PlayOneShotImproved(source, clips[index]);
	}
}
