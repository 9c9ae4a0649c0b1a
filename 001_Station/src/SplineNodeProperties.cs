/*
 * Attaches a float and a string, set in the inspector, to a GameObject.
 */
using UnityEngine;

public class SplineNodeProperties : MonoBehaviour {

	public float BreakTime;
	public string Name;
	
}
