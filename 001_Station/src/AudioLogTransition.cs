/*
 * Shrinks an audio log's particles in ScaleIt, adding frame time to timer until it passes
 * shrinkTime plus one. Activate asks the attached AudioLogSphere to run ActivateLog after half a
 * second, disables the sphere collider and starts shrinking; EndLog shows the extra particles and
 * shrinks 1.5 seconds later. With scaleUp set, only the third particle system shrinks and the
 * first two then appear with the collider back on; otherwise DestroyThis follows 2.5 seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class AudioLogTransition : MonoBehaviour {

	public ParticleSystem[] particles;
	public float timer;
	public float shrinkTime;
	public float sizeDeduction;
	private float[] oldStartSize;
	public Station.Interaction.AudioLogSphere sphere;
	public ParticleSystem emit;
	public bool isDestroyed;
	public int saveID;
	public bool scaleUp;
	public ParticleSystem extraParticle;
	public GameObject extraParticleHolder;
	public bool dontSave;


	public void Start ()
	{
		sphere = GetComponent<Station.Interaction.AudioLogSphere> ();
		// Recorded once, so each shrink step is measured from the original sizes.
		oldStartSize = new float [particles.Length];
		for (int i = 0; i < particles.Length; i++) {
			oldStartSize [i] = particles [i].startSize;
		}
	}
		
	public void Activate ()
	{
		sphere.Invoke ("ActivateLog", 0.5f);
		GetComponent<SphereCollider> ().enabled = false;
		StartCoroutine (ScaleIt());
	}


	public void EndLog ()
	{
		extraParticleHolder.SetActive (true);
		Invoke ("StartScaling", 1.5f);
	}

	void StartScaling ()
	{
		GetComponent<Light> ().enabled = true;
		StartCoroutine (ScaleIt ());
	}

	public IEnumerator ScaleIt ()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
		isDestroyed = true;

		while (timer < shrinkTime + 1) {
			timer += Time.deltaTime;
			if (!scaleUp) {
				for (int i = 0; i < particles.Length; i++) {
					// With shrinkTime 2 and sizeDeduction 1, size falls 0.5 per second and ends
					// about 1.5 below its start when timer passes 3.
					particles [i].startSize = oldStartSize [i] - (sizeDeduction * (timer / shrinkTime));
				}
			} else {
				particles [2].startSize = oldStartSize[2] - (sizeDeduction * (timer / (shrinkTime + 1)));
			}
			yield return waitEnd;
		}
		if (!scaleUp) {
			Invoke ("DestroyThis", 2.5f);
		} else {
			particles [0].gameObject.SetActive (true);
			particles [1].gameObject.SetActive (true);
			GetComponent<SphereCollider> ().enabled = true;
			scaleUp = false;
			timer = 0;
			extraParticle.Stop ();
		}
	}

	public void DestroyThis ()
	{
		if (emit != null) {
			emit.Stop ();
		}
		if (GetComponent<Station.Interaction.AudioLogSphere> ().isSceneLog) {
			gameObject.SetActive (false);
		}
	}

	public void RemoteDestroyThis ()
	{
		StartCoroutine (WaitToDestroy());
	}

	public IEnumerator WaitToDestroy ()
	{
		WaitForEndOfFrame waitEnd = new WaitForEndOfFrame ();
		while (SaveGameMaster.finishedRoutines != 0) {
			yield return waitEnd;
		}
		DestroyThis ();
	}
}
