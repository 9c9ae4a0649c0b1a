/*
 * Cycles a Light's cookie through CookieBatch at fps frames per second, through a chain of
 * coroutines that each schedule the next.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LightCake : MonoBehaviour
{
	public Texture[] CookieBatch;

	private int BatchNr;

	public float fps;

	public virtual IEnumerator Start (){
	if (CookieBatch.Length == 0)
		yield break;
	yield return typeof(WaitForEndOfFrame);
	AnimateTexture();
}
	public virtual void AnimateTexture (){
	if (Application.isPlaying)	{
		// BatchNr wraps to 0 at or past the array length, so three textures show 0, 1, 2, 0.
		if ((BatchNr == CookieBatch.Length) || (BatchNr > CookieBatch.Length)){
			BatchNr = 0;
		}
		transform.GetComponent<Light>().cookie = CookieBatch[BatchNr];
		++BatchNr;
		StartCoroutine(Loop());
	}
}
	public virtual IEnumerator Loop (){
	// 1/fps is float division, so the default of 25 waits 0.04 s.
	yield return new WaitForSeconds(1 / fps);
	AnimateTexture();
}
	public virtual void Main (){
}
	public LightCake (){
	fps = 25;
}
}
