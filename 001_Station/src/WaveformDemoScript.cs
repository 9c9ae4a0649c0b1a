using UnityEngine;

public class WaveformDemoScript : MonoBehaviour {

	// Use this for initialization
    void Awake ()
    {
		// Runs once on load; only active children and this object are included.
		foreach(Animator animator in GetComponentsInChildren<Animator>()) 
        {
            animator.SetBool("Open", true);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
