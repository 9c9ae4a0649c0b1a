/*
 * Changes Time.timeScale when an object with objectTag enters this trigger. It restores 1 when
 * that object leaves or when an optional unscaled-time countdown ends. Awake forces the required
 * collider into a trigger, and with useOnce the whole GameObject is destroyed after normal speed
 * is restored.
 */
using UnityEngine;

[AddComponentMenu("uTime/uTimeTriggerControl")]
[RequireComponent(typeof(Collider))]
public class uTimeTriggerControl : MonoBehaviour
{
    [Header("Main Settings")]
    public float timeInSpeed = 2.0f;
    public float timeInSlow = 0.5f;

    [Space(5)]
    public bool speedOnTrigger = false;
    public bool slowOnTrigger = true;
    public bool pauseOnTrigger = false;

    [Space(3)]
    public bool useSmoothedPause = false;

    [Header("Fallback Options")]
    public bool disableOnExit = true;
    public bool disableAfterTime = false;
    public bool useOnce = true;
    [Space(2)]
    public float disableTime = 3.0f;
    public string objectTag = "Player";

    //*Private Members
    private float curentTimeInCounter;
    private bool startCount;
    private bool lerpToPause = false;

    void Awake()
    {
        this.GetComponent<Collider>().isTrigger = true;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == objectTag)
        {
            if (disableAfterTime)
            {
                startCount = true;
                curentTimeInCounter = disableTime;
            }

            if (speedOnTrigger)
                Time.timeScale = timeInSpeed;

            // Slow is assigned after speed, so if both flags are true the slow scale wins.
            if (slowOnTrigger)
                Time.timeScale = timeInSlow;

            // The else below binds to the inner useSmoothedPause check, so neither branch runs
            // unless pauseOnTrigger is true.
            if (pauseOnTrigger)
                if (useSmoothedPause)
                    lerpToPause = true;

            else if (!useSmoothedPause)
                Time.timeScale = 0;
        }
    }

    void OnTriggerExit(Collider col)
    {
        bool u = true;
        if (col.tag == objectTag && disableOnExit == u)
        {
            lerpToPause = false;
            Time.timeScale = 1;

            if (useOnce)
                Destroy(this.gameObject);
        }
    }

    void Update()
    {
        bool u = true;

        // Eases timeScale a fixed fraction toward 0 each frame, for example 0.1 of the remaining
        // value when fixedDeltaTime is 0.02.
        if (lerpToPause == u)
            Time.timeScale = Mathf.Lerp(Time.timeScale, 0, Time.fixedDeltaTime * 5);

        // Decrements by unscaledDeltaTime on each Update call.
        if (startCount == u && curentTimeInCounter > 0)
            curentTimeInCounter -= 1 * Time.unscaledDeltaTime;

        // The countdown uses unscaledDeltaTime, so it still runs once timeScale has reached 0.
        if (startCount == u && curentTimeInCounter <= 0)
        {
            startCount = false;
            lerpToPause = false;
            Time.timeScale = 1;

            if (useOnce)
                Destroy(this.gameObject);
        }
    }
}
