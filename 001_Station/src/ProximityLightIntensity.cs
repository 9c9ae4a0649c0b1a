/*
 * Sets a light's intensity and a renderer's emission brightness from the player's distance, using
 * a line fitted in OnEnable and applied by a coroutine that polls at each frame's end when near
 * and every 3 seconds when far.
 */
using UnityEngine;
using System.Collections;

public class ProximityLightIntensity : MonoBehaviour {

    public Light lightSource;
    public Renderer emissive;
    public Transform posDetector;

    public float minIntensity;
    public float maxIntensity;

    public float minDistance;
    public float maxDistance;

    public Transform playerPos;

    float slopeVal;
    float addVal;

    [ColorUsage(true, true, 0f, 20f, 0f, 20f)]
    Color newColor;
    float colorIntensity;
    void OnEnable()
    {
        // The line passes through (minDistance, minIntensity) and (maxDistance, maxIntensity):
        // with intensities 0 and 2 over distances 1 and 5, slopeVal is 0.5, addVal is -0.5 and 3
        // units gives 1. The two distances must differ.
        slopeVal = (maxIntensity - minIntensity) / (maxDistance - minDistance);
        addVal = maxIntensity - slopeVal * maxDistance;
        // Without a posDetector, distance is measured from lightSource, which must then be set.
        if (posDetector == null)
        {
            posDetector = lightSource.transform;
        }

        newColor = Color.white;

        if (emissive != null)
        {
            emissive.material.EnableKeyword("_EMISSION");
        }


        StartCoroutine(AdjustLightIntensity());
    }

    public IEnumerator AdjustLightIntensity()
    {
        WaitForSeconds waitSeconds = new WaitForSeconds(3);
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        float currentDistance = 0;
        while (true)
        {
            currentDistance = Vector3.Distance(posDetector.position, playerPos.position);
            // Only distances strictly between the limits update anything; outside them the last
            // values set stay in place.
            if (currentDistance > minDistance && currentDistance < maxDistance)
            {
                if (lightSource != null)
                {
                    lightSource.intensity = slopeVal * currentDistance + addVal;
                    {
                        if (lightSource.intensity <= minIntensity)
                        {
                            lightSource.intensity = minIntensity;
                        }
                        if (lightSource.intensity >= maxIntensity)
                        {
                            lightSource.intensity = maxIntensity;
                        }
                    }
                }
                if(emissive != null)
                {
                    colorIntensity = slopeVal * currentDistance + addVal;
                    if (colorIntensity <= minIntensity)
                    {
                        colorIntensity = minIntensity;
                    }
                    if (colorIntensity >= maxIntensity)
                    {
                        colorIntensity = maxIntensity;
                    }
                    emissive.material.SetColor("_EmissionColor", newColor * colorIntensity);
                }
            }
            // Far beyond the range the loop sleeps 3 seconds: with maxDistance 10, a player 16
            // units away waits, while at 15 it runs again at the end of the frame.
            if(currentDistance > maxDistance + 5)
            {
                yield return waitSeconds;
            }
            else
            {
                yield return waitEnd;
            }
        }
    }
}
