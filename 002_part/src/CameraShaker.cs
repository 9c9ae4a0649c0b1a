using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera under this object for a moment, then puts it back where it was. A shake
/// asked for while one runs makes the running one last shakeTime from then.
/// </summary>
[System.Serializable]
public class CameraShaker : MonoBehaviour
{
	public float shakeAmount = 0.1f;

	public float shakeTime = 0.5f;

	private Transform shakenCamera;
	private Vector3 restPosition;
	private float shakeEndTime;
	private bool shaking;

	public virtual IEnumerator CameraShake (){
	shakeEndTime = Time.time + shakeTime;
	if (shaking)
		yield break;
	shakenCamera = GetComponentInChildren<Camera>().transform;
	restPosition = shakenCamera.localPosition;
	shaking = true;
	// OnDisable ends the shake early by clearing shaking; it has put the camera back already.
	while (shaking && Time.time < shakeEndTime){
		shakenCamera.localPosition = restPosition + Random.insideUnitSphere * shakeAmount;
		yield return null;
	}
	if (shaking){
		shakenCamera.localPosition = restPosition;
		shaking = false;
	}
}
	/// <summary>
	/// The shake's coroutine may belong to another object, so it is ended here.
	/// </summary>
	public virtual void OnDisable (){
	if (shaking){
		shakenCamera.localPosition = restPosition;
		shaking = false;
	}
}
}
