/*
 * Plays one-shot clips through a pool of AudioSources held by a single persistent instance. Each
 * call copies the caller's settings and position onto the first inactive pooled source and plays
 * the clip without looping; Update deactivates sources that have stopped, returning them to the
 * pool. If every source is active, the clip is not played.
 */
using UnityEngine;

public class AudioSourcePlayOneShotImprovedExtension : MonoBehaviour {

	public static AudioSourcePlayOneShotImprovedExtension instance;
	public AudioSource[] audioSources;

	void Awake (){
		// The first instance survives scene loads; later copies destroy their own GameObject.
		if (!instance) {
			DontDestroyOnLoad (gameObject);
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public void PlayOneShotImproved (AudioSource source, AudioClip clip)
	{
		for(int i = 0; i < audioSources.Length; i++)
		{
			if(!audioSources[i].gameObject.activeSelf)
			{
				audioSources[i].gameObject.SetActive(true);
				audioSources[i].transform.position = source.transform.position;
				source.CopyValuesTo(audioSources[i]);
				audioSources[i].clip = clip;
				audioSources[i].loop = false;
				audioSources[i].Play();
				break;
			}
		}
	}

	public void PlayOneShotImproved (AudioSource source, AudioClip clip, float volume)
	{
		for (int i = 0; i < audioSources.Length; i++) {
			if (!audioSources [i].gameObject.activeSelf) {
				audioSources [i].gameObject.SetActive (true);
				audioSources [i].transform.position = source.transform.position;
				source.CopyValuesTo (audioSources [i]);
				audioSources [i].clip = clip;
				audioSources [i].volume = volume;
				audioSources [i].loop = false;
				audioSources [i].Play ();
				break;
			}
		}
	}

	void Update ()
	{
		for(int i = 0; i < audioSources.Length; i++)
		{
			if(audioSources[i].gameObject.activeSelf && audioSources[i].isPlaying == false)
			{
				audioSources[i].gameObject.SetActive(false);
			}
		}
	}
}
