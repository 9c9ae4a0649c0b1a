/*
 * Adds no behaviour; its Main method and constructor are both empty.
 */
using UnityEngine;

[System.Serializable]
public class LightCakeEditor : MonoBehaviour
{
	public virtual void Main (){
}
	public LightCakeEditor() {}
}
