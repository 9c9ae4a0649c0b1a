/*
 * Fades a group of lights and emissive materials from initial to final values when the player
 * enters a sphere trigger. Start applies the initial state. OnTriggerEnter resets to that state
 * and starts LightMe. LightMe eases toward the final values each frame until close, then snaps.
 * The Light on this object and firstTime decide whether an entry relights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightUp : MonoBehaviour
{
    [Range(0, 8)]
    public float initialIntensity;
    [Range(0, 8)]
    public float finalIntensity;
    public float lightSpeed;

    [Range(0, 10)]
    public float triggerRange;
    bool lit = false;
    bool startToLight = false;
    public GameObject[] emission;
    public float initialEmis;
    public float finalEmis;
    private Light myLight;
    private Color emisCol;
    private float colorVal;
    public bool canLight = true;
    public Light[] lights;

    public int materialIndex;
    public GameObject deactivateObject;
    bool firstTime = true;

    private void Start()
    {
        // The trigger's radius follows triggerRange, so the inspector value sets how close the
        // player must come.
        GetComponent<SphereCollider>().radius = triggerRange;
        if (lit == false)
        {
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].intensity = initialIntensity;
            }

            colorVal = initialEmis;
            emisCol = new Color(colorVal, colorVal, colorVal, 1.0f);
            for (int i = 0; i < emission.Length; i++)
            {
                // Emission is a grey colour with all three channels equal to colorVal, written to
                // the material at materialIndex on each emission object.
                emission[i].GetComponent<MeshRenderer>().materials[materialIndex].SetColor("_EmissionColor", emisCol);
            }
            if (deactivateObject != null)
            {
                deactivateObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < lights.Length; i++)
            {
                lights[i].intensity = finalIntensity;
            }

            colorVal = finalEmis;
        }
    }

    public IEnumerator LightMe()
    {

        while (lit == false)
        {
            for (int i = 0; i < lights.Length; i++)
            {
                // Lerping from the current value by deltaTime*lightSpeed gives an easing curve:
                // with start 0, final 8, lightSpeed 2 and deltaTime 0.016, the first step reaches
                // 8*0.032 = 0.256 and later steps get smaller.
                lights[i].intensity = Mathf.Lerp(lights[i].intensity, finalIntensity, Time.deltaTime * lightSpeed);
            }

            colorVal = Mathf.Lerp(colorVal, finalEmis, Time.deltaTime * lightSpeed);
            emisCol = new Color(colorVal, colorVal, colorVal, 1.0f);
            for (int i = 0; i < emission.Length; i++)
            {
                emission[i].GetComponent<MeshRenderer>().materials[materialIndex].SetColor("_EmissionColor", emisCol);
            }
            // Only lights[0] is tested, so lights must not be empty; once it is within 0.05 all
            // values snap to final and lit ends the loop.
            if (Mathf.Abs(finalIntensity - lights[0].intensity) < 0.05)
            {
                startToLight = false;
                lit = true;
                for (int i = 0; i < lights.Length; i++)
                {
                    lights[i].intensity = finalIntensity;
                }

                colorVal = finalEmis;
                emisCol = new Color(colorVal, colorVal, colorVal, 1.0f);
                for (int i = 0; i < emission.Length; i++)
                {
                    emission[i].GetComponent<MeshRenderer>().materials[materialIndex].SetColor("_EmissionColor", emisCol);
                }
            }
            yield return new WaitForEndOfFrame();
        }
        // Resetting lit lets a later trigger entry run the fade again.
        lit = false;
    }


    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            // Relights on the first entry, or later only if this object's own Light component has
            // been disabled; a Light component on this object is required.
            if (GetComponent<Light>().enabled == false || firstTime == true)
            {
                if (canLight == true)
                {

                    colorVal = initialEmis;
                    emisCol = new Color(colorVal, colorVal, colorVal, 1.0f);
                    for (int i = 0; i < emission.Length; i++)
                    {
                        emission[i].GetComponent<MeshRenderer>().materials[materialIndex].SetColor("_EmissionColor", emisCol);
                    }

                    firstTime = false;
                    if (deactivateObject != null)
                    {
                        deactivateObject.SetActive(true);
                    }
                    for (int i = 0; i < lights.Length; i++)
                    {
                        lights[i].enabled = true;
                        lights[i].intensity = initialIntensity;
                    }
                    StartCoroutine(LightMe());
                }
            }
        }
    }

}
