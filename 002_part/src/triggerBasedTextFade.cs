/*
 * Fades this object's material alpha up while something is inside its trigger, and back down after
 * it leaves. Awake starts the material fully transparent. The trigger callbacks flip canFade, and
 * Update steps alpha each frame in the direction that canFade selects.
 */
using UnityEngine;

public class triggerBasedTextFade : MonoBehaviour
{
    public float fadeSpeed = 5.0f;

    //*private members
    private float fadeState;
    private bool canFade = false;

    void Awake()
    {
        this.GetComponent<Renderer>().material.color = new Color(this.GetComponent<Renderer>().material.color.r,
                                                                   this.GetComponent<Renderer>().material.color.g,
                                                                   this.GetComponent<Renderer>().material.color.b,
                                                                   0);
    }

    void OnTriggerEnter()
    {
        canFade = true;
    }

    void OnTriggerExit()
    {
        canFade = false;
    }
    void Update()
    {
        bool u = true;

        // fadeState holds the alpha from before this frame's step, and the range checks below test
        // that value.
        fadeState = this.GetComponent<Renderer>().material.color.a;

        if (canFade == u && fadeState <= 1)
        {
            // Each frame adds 0.1 × fixedDeltaTime × fadeSpeed. With fixedDeltaTime 0.02 and
            // fadeSpeed 5 that is 0.01, so going from 0 to 1 takes about 100 Update calls.
            float fadeAlpha = this.GetComponent<Renderer>().material.color.a + 0.1f * Time.fixedDeltaTime * fadeSpeed;
            this.GetComponent<Renderer>().material.color = new Color(this.GetComponent<Renderer>().material.color.r,
                                                this.GetComponent<Renderer>().material.color.g,
                                                this.GetComponent<Renderer>().material.color.b,
                                                fadeAlpha);
        }

        else if (!canFade && fadeState >= 0)
        {
            float fadeAlpha = this.GetComponent<Renderer>().material.color.a - 0.1f * Time.fixedDeltaTime * fadeSpeed;
            this.GetComponent<Renderer>().material.color = new Color(this.GetComponent<Renderer>().material.color.r,
                                           this.GetComponent<Renderer>().material.color.g,
                                           this.GetComponent<Renderer>().material.color.b,
                                           fadeAlpha);
        }
    }
}
