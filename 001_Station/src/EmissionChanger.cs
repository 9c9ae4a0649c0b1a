/*
 * Switches a renderer's emission colour between a good and a bad colour, and keeps two flags
 * recording which one is shown.
 */
using UnityEngine;

public class EmissionChanger : MonoBehaviour {

    [ColorUsage(true, true, 0, 20, 0, 20)]
    public Color                goodColor;
    [ColorUsage(true, true, 0, 20, 0, 20)]
    public Color                badColor;

    public bool                 startGood;
    public bool                 startBad;

                                bool isGood;
                                bool isBad;

    public Renderer             targetRenderer;

    void Start() {

        // If both start flags are set, the bad branch runs second and wins.
        if (startGood) {
            targetRenderer.material.SetColor("_EmissionColor", goodColor);
            isGood = true;
            isBad = false;
        }
        if(startBad) {
            targetRenderer.material.SetColor("_EmissionColor", badColor);
            isBad = true;
            isGood = false;
        }
    }

    /// <summary>
    /// This only toggles after a colour has been set. With neither start flag, nothing changes
    /// until SetGoodColor or SetBadColor is called.
    /// </summary>
    public void ChangeColor() {

        // Each Renderer.material access works on this renderer's own material instance, so other
        // objects sharing the material keep their colour.
        if(isGood) {
            targetRenderer.material.SetColor("_EmissionColor", badColor);
            isGood = false;
            isBad = true;
        }
        else if(isBad) {
            targetRenderer.material.SetColor("_EmissionColor", goodColor);
            isBad = false;
            isGood = true;
        }

    }

    public void SetGoodColor() {
        targetRenderer.material.SetColor("_EmissionColor", goodColor);
        isGood = true;
        isBad = false;
    }

    public void SetBadColor() {
        targetRenderer.material.SetColor("_EmissionColor", badColor);
        isBad = true;
        isGood = false;
    }
}
