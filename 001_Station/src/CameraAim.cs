using UnityEngine;

/// <summary>
/// Also runs in edit mode, so the aim updates in the Scene view without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class CameraAim : MonoBehaviour 
{
	[SerializeField] public Transform camera;	// The camera that will do the looking
	[SerializeField] public Transform target;	// The target that the cameramen desires to witness

	void Update () 
	{
		if (camera && target) 
		{
			camera.rotation = Quaternion.LookRotation (target.position - camera.position, Vector3.up);
		}
	}
}
