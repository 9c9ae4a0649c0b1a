/*
 * Makes an AR marker pulse: each loop ping-pongs the alpha of two sprites or two UI images and the
 * object's uniform scale, driven by Time.time. OnEnable picks the renderer pair from isImage and
 * starts the matching coroutine. That coroutine updates every frame while the player is within 30
 * units and only every 2 seconds beyond that, so distant markers jump between sparse steps.
 */
using System.Collections;
using System.Collections.Generic;
using Station;
using UnityEngine;

public class ARShimmer : MonoBehaviour
{
    public float timer;
    public float speed;
    public float startSize;
    public float endSize;
    public float scaleMultiplier;
    public bool isImage;
    /// <summary>
    /// When false, only the scale animates and both colours keep their last value.
    /// </summary>
    public bool alphaPing = true;
    Transform playerPos;
    SpriteRenderer color1;
    SpriteRenderer color2;
    UnityEngine.UI.Image color3;
    UnityEngine.UI.Image color4;

    void OnEnable()
    {
        if (!isImage)
        {
            // The search starts at the parent, so this object's own SpriteRenderer is skipped and
            // the nearest ancestor's is found; both renderers then get the same colour.
            color1 = transform.parent.GetComponentInParent<SpriteRenderer>();
            color2 = GetComponent<SpriteRenderer>();
        }
        else
        {
            color3 = transform.parent.GetComponentInParent<UnityEngine.UI.Image>();
            color4 = GetComponent<UnityEngine.UI.Image>();
        }

        // Captured once per enable and read on every loop for the distance check.
        playerPos = Player.ThePlayer.transform;

		if (!isImage)
        {
            StartCoroutine(Shimmer());
        }
        else
        {
            StartCoroutine(ImageShimmer());
        }
    }

    public IEnumerator ImageShimmer()
    {
        WaitForSeconds waitSeconds = new WaitForSeconds(2f);

        float distance = 0;

        while (true)
        {
            if (alphaPing)
            {
                UnityEngine.UI.Image color3 = this.color3;
                // PingPong over 0..0.7 plus 0.3 keeps alpha between 0.3 and 1; for example, speed
                // 1 at time 0.35 gives alpha 0.65.
                Color color = new Color(1f, 1f, 1f, Mathf.PingPong(Time.time * speed, 0.7f) + 0.3f);
                color4.color = color;
                color3.color = color;
            }

            // startSize is the swing and endSize the floor, so startSize 0.2 and endSize 1 scale
            // the object between 1.0 and 1.2 on all three axes.
            transform.localScale = new Vector3(Mathf.PingPong(Time.time * speed * scaleMultiplier, startSize) + endSize,
                Mathf.PingPong(Time.time * speed * scaleMultiplier, startSize) + endSize, Mathf.PingPong(Time.time * speed * scaleMultiplier, startSize) + endSize);

            distance = Vector3.Distance(transform.position, playerPos.position);
            // Beyond 30 units the loop waits 2 seconds per step, which keeps the animation cheap
            // but makes it visibly steppy.
            if (distance < 30)
            {
                yield return null;
            }
            else
            {
                yield return waitSeconds;
            }
        }
    }

    public IEnumerator Shimmer()
    {
        WaitForSeconds waitSeconds = new WaitForSeconds(2F);
        float distance = 0;

        while (true)
        {
            if (alphaPing)
            {
                SpriteRenderer color1 = this.color1;
                Color color = new Color(1f, 1f, 1f, Mathf.PingPong(Time.time * speed, 0.7f) + 0.3f);
                color2.color = color;
                color1.color = color;
            }

            transform.localScale = new Vector3(Mathf.PingPong(Time.time * speed * scaleMultiplier, startSize) + endSize,
                Mathf.PingPong(Time.time * speed * scaleMultiplier, startSize) + endSize, Mathf.PingPong(Time.time * speed * scaleMultiplier, startSize) + endSize);

            distance = Vector3.Distance(transform.position, playerPos.position);
            if (distance < 30)
            {
                yield return null;
            }
            else
            {
                yield return waitSeconds;
            }
        }
    }
}
