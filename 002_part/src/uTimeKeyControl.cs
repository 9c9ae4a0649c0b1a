/*
 * Changes Time.timeScale from keyboard input. Pressing speedKey or slowKey sets a fixed scale, and
 * pauseKey stops time either at once or by easing toward zero. Releasing a key restores 1 when
 * disableOnKeyUp is set. An optional countdown, measured in unscaled time, returns the scale to 1
 * after disableTime seconds. All checks run in order within one Update, so a later block can
 * override a scale set earlier in the same frame.
 */
using UnityEngine;

[AddComponentMenu("uTime/uTimeKeyControl")]
public class uTimeKeyControl : MonoBehaviour
{
    [Header("Main Settings")]
    public KeyCode speedKey;
    public KeyCode slowKey;
    public KeyCode pauseKey;
    [Space(4)]
    public float timeInSpeed = 2.0f;
    public float timeInSlow = 0.5f;

    [Space(5)]
    public bool canUseSpeed = true;
    public bool canUseSlow = true;
    public bool canUsePause = true;

    [Space(3)]
    public bool useSmoothedPause = false;

    [Header("Fallback Options")]
    public bool disableOnKeyUp = true;
    public bool disableAfterTime = false;
    [Space(2)]
    public float disableTime = 3.0f;

    //*Private Members
    private float curentTimeInCounter;
    private bool startCount;
    private bool lerpToPause = false;
    private bool canLerp = false;

    void Update()
    {
        bool u = true;

        // This error is logged on every Update while all three flags are true.
        if (useSmoothedPause == u && canUseSlow == u && canUsePause == u)
            Debug.LogError("You cannot use slow time and pause together with [useSmoothedPause] active! It will mess up the timeScale!");

        if (canUseSpeed == u && Input.GetKeyDown(speedKey))
        {
            Time.timeScale = timeInSpeed;
            if (disableAfterTime)
            {
                startCount = true;
                curentTimeInCounter = disableTime;
            }
        }

        if (disableOnKeyUp == u && Input.GetKeyUp(speedKey))
            Time.timeScale = 1;


        if (canUseSlow == u && Input.GetKeyDown(slowKey))
        {
            Time.timeScale = timeInSlow;
            if (disableAfterTime)
            {
                startCount = true;
                curentTimeInCounter = disableTime;
            }
        }

        if (disableOnKeyUp == u && Input.GetKeyUp(slowKey))
            Time.timeScale = 1;


        if (canUsePause == u && Input.GetKeyDown(pauseKey))
        {
            if (useSmoothedPause)
            {
                lerpToPause = true;
                canLerp = false;
            }

            else if (!useSmoothedPause)
                Time.timeScale = 0;
        }

        if (disableOnKeyUp == u && Input.GetKeyUp(pauseKey))
        {
            if (useSmoothedPause)
            {
                lerpToPause = false;
                canLerp = true;
            }

            else if (!useSmoothedPause)
                Time.timeScale = 1;
        }


        if (lerpToPause == u)
        {
            // Each call moves timeScale a fixed fraction toward 0. With fixedDeltaTime 0.02 that
            // fraction is 0.1, so 1 becomes 0.9, then 0.81, approaching zero without exactly
            // reaching it.
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0, Time.fixedDeltaTime * 5);
            // While lerpToPause stays true this resets the countdown every frame, so the timed
            // reset only begins counting once the pause key is released.
            if (disableAfterTime)
            {
                startCount = true;
                curentTimeInCounter = disableTime;
            }
        }

        // canLerp keeps this easing back toward 1 running after the pause key is released, and it
        // stops once timeScale is no longer below 1.
        if (!lerpToPause && canLerp == u && Time.timeScale < 1)
        {
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1, Time.fixedDeltaTime * 5);
        }

        // Counts down by unscaledDeltaTime on each Update call.
        if (startCount == u && curentTimeInCounter > 0)
            curentTimeInCounter -= 1 * Time.unscaledDeltaTime;

        // Once the counter reaches zero, normal speed is set once and the count ends.
        if (startCount == u && curentTimeInCounter <= 0)
        {
            Time.timeScale = 1;
            startCount = false;
        }
    }
}
