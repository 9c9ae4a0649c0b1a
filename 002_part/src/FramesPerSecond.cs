/*
 * Shows the average frame rate in the GUIText on the same object, refreshed every updateInterval
 * seconds.
 */
using UnityEngine;

[System.Serializable]
public class FramesPerSecond : MonoBehaviour
{
	public float updateInterval;

	private float accum;

	private int frames;

	private float timeleft;

	public virtual void Start (){
	// Without a GUIText the component disables itself, so Update never runs.
	if (!GetComponent<GUIText>()){
		print("FramesPerSecond needs a GUIText component!");
		enabled = false;
		return;
	}
	timeleft = updateInterval;
}
	public virtual void Update (){
	timeleft -= Time.deltaTime;
	// Adds each frame's rate scaled by timeScale; at 60 fps for 0.5 s, 30 frames sum to 1800,
	// averaging 60.
	accum += Time.timeScale / Time.deltaTime;
	++frames;
	if (timeleft <= 0.0){
		var fps = accum / frames;
		GetComponent<GUIText>().text = ("" + fps.ToString("f2"));
		timeleft = updateInterval;
		accum = 0.0f;
		frames = 0;
	}
}
	public virtual void Main (){
}
	public FramesPerSecond (){
	updateInterval = 0.5f;
}
}
