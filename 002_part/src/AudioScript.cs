/*
 * Clicking this object's collider plays the AudioSource attached to the same object.
 */
using UnityEngine;

[System.Serializable]
public class AudioScript : MonoBehaviour
{
	public AudioClip pickup;

	public virtual void OnMouseDown (){
	GetComponent<AudioSource>().Play();
}
	public virtual void Main (){
}
	public AudioScript() {}
}
