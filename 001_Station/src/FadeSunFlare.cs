using UnityEngine;

public class FadeSunFlare : MonoBehaviour {
	public LensFlare sunFlare;
	public float flareStrength;

	// Update is called once per frame
	void Update () {
		sunFlare.brightness = flareStrength;
	}
}
