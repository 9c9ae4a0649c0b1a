/*
 * When a Player-tagged collider enters, this starts the CameraShake coroutine of the CameraShaker
 * that Start found on the object named "Player", then destroys this trigger after six seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShakeTrigger : MonoBehaviour
{
	private CameraShaker camerashake;

	public AudioClip Audio;

	public virtual void Start (){
	camerashake = (CameraShaker) GameObject.Find("Player").GetComponent(typeof(CameraShaker));
}
	public virtual IEnumerator OnTriggerEnter (Collider Col){
	if ((Col.tag == "Player")){
		StartCoroutine(camerashake.CameraShake());
		yield return new WaitForSeconds(6);
		Destroy(gameObject);
	}
}
	public virtual void Main (){
}
	public ShakeTrigger() {}
}
