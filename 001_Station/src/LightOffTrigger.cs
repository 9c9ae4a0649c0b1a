/*
 * Sets every assigned light's intensity to zero when the Player-tagged object enters while
 * isTrigger is set, or when turnOffLights is called directly.
 */
using UnityEngine;

public class LightOffTrigger : MonoBehaviour {

    public Light[] lights;
    public bool isTrigger = true;

    private void OnTriggerEnter(Collider col)
    {
        if (isTrigger == true && col.gameObject.tag == "Player")
        {
            turnOffLights();
        }
    }

    public void turnOffLights()
    {
        foreach (Light light in lights)
        {
            light.intensity = 0;
        }
    }

    
}
