/*
 * Scales the object uniformly from startingScale toward scaleValue by speed units per second, one
 * step per frame in a coroutine. Start begins it when automaticScaling is set, or a caller can run
 * ScaleObject. For example, going from 0 to 1 at speed 2 takes about half a second. The loop ends
 * at the target or, when shrinking, near zero, and the scale is then snapped exactly to
 * scaleValue.
 */
using UnityEngine;
using System.Collections;

public class ScaleUp : MonoBehaviour
{
    public float scaleValue;
    public float speed;
    public float startingScale;
    public bool scaleDown = false;
    public bool automaticScaling = false;
    public bool isScaled = false;
    public bool turnOffAfter = false;

    float timer = 0f;

    void Start()
    {
        transform.localScale = new Vector3(startingScale, startingScale, startingScale);
        if (automaticScaling == true)
            ScaleObject();
    }

    public void ScaleObject()
    {
        StartCoroutine(ScaleIt());
    }


    public IEnumerator ScaleIt()
    {
        while (true)
        {
            // Only x is compared, and y and z take the same steps, so they stay equal only if they
            // start equal. The last step can overshoot, and the snap after the loop removes it.
            if (!scaleDown && transform.localScale.x < scaleValue)
            {
                transform.localScale = new Vector3(transform.localScale.x + (speed * Time.deltaTime), transform.localScale.y + (speed * Time.deltaTime), transform.localScale.z + (speed * Time.deltaTime));
                yield return new WaitForEndOfFrame();
            }
            else if (scaleDown && transform.localScale.x > scaleValue)
            {
                // When shrinking toward zero or below, the loop stops once x reaches 0.0001, and
                // the snap then applies scaleValue.
                if (transform.localScale.x > .0001f)
                {
                    transform.localScale = new Vector3(transform.localScale.x - (speed * Time.deltaTime), transform.localScale.y - (speed * Time.deltaTime), transform.localScale.z - (speed * Time.deltaTime));
                    yield return new WaitForEndOfFrame();
                }
                else
                { break; }
            }
            else
            { break; }
            // Set only after a step has been taken and never cleared, so it stays false if the
            // object already started at the target.
            isScaled = true;

        }

        transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
        // The object is deactivated only after shrinking, never after growing.
        if (turnOffAfter && scaleDown)
            gameObject.SetActive(false);
        
    }

    public void ResetScale()
    {
        transform.localScale = new Vector3(startingScale, startingScale, startingScale);
    }
}
