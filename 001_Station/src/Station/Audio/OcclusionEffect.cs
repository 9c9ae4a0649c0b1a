/*
 * Drives an AudioSourceInfluencer's volume and low-pass cutoff from an occlusion amount between 0
 * and 1. SetTarget records where that amount should go, and FixedUpdate moves it there at one unit
 * per second and maps it through the volume and low-pass curves. Each result is applied as an
 * influence owned by this component. OcclusionLayer is a bitmask of occlusion layers and
 * OcclusionLayerNames gives them display names.
 */
using UnityEngine;

namespace Station.Audio
{
public class OcclusionEffect : MonoBehaviour
{
    /// <summary>
    /// Starting at -1 makes the first target always differ, and the clamp in FixedUpdate lifts it
    /// to 0 on the first step.
    /// </summary>
    private float currentPercent = -1; //means not initialized
    private float targetPercent = 0;
    private const float speed = 1;
    public bool enableMe = false;

    [SerializeField]
    public AudioSourceInfluencer targetSource;
    [SerializeField]
    private bool customCurves = false;
    [SerializeField]
    private AnimationCurve volumeCurve;
    [SerializeField]
    private AnimationCurve lowPassCurve;
    /// <summary>
    /// Fully occluded, the default curves end at 0.1 volume and 0.0227 cutoff; clear, both are 1.
    /// </summary>
    private static readonly AnimationCurve DEFAULT_VOLUME_CURVE = AnimationCurve.EaseInOut(0, 1, 1, 0.1f),
        DEFAULT_LOWPASS_CURVE = AnimationCurve.EaseInOut(0, 1, 1, 0.0227f);

    [SerializeField]
    protected OcclusionLayer layer = new OcclusionLayer(1);

    public float CurrentPercent
    {
        get
        {
            return currentPercent;
        }
    }

    public OcclusionLayer Layer
    {
        get
        {
            return layer;
        }
    }

    void Awake()
    {
        if(!targetSource)
        {
            targetSource = GetComponent<AudioSourceInfluencer>();
        }
        if(!targetSource)
        {
            // Without an influencer to drive, the component removes itself.
            Destroy(this);
        }
    }

    public bool Mute
    {
        set
        {
            if(targetSource)
            {
                targetSource.mute.SetInfluence(this, value);
            }
        }
    }

    public void SetValueInstantly(bool occluded)
    {
        currentPercent = occluded ? 1 : 0;

        // Only the cutoff is set, as 1 − 0.9 × percent: 0.1 when occluded, 1 when clear; volume
        // keeps its last influence.
        targetSource.cutoffFrequency.SetInfluence(this, 1 - (0.9f) * currentPercent);
    }

    public void SetTarget(bool occluded)
    {
        SetTarget(occluded ? 1 : 0);
    }

    public void SetTarget(float target)
    {
        if (!Mathf.Approximately(currentPercent, target))
        {
            enableMe = true;
            targetPercent = target;
        }
    }

	void FixedUpdate ()
    {
        // Evaluated before this step, so the component disables itself on the step after the
        // amount reaches its target.
        enabled = !Mathf.Approximately(currentPercent, targetPercent);
        if (!targetSource)
        {
            Destroy(this);
            return;
        }

        if (targetPercent < currentPercent)
        {
            // Steps toward the target by deltaTime and snaps to it on overshoot; from 1 toward
            // 0.25 with deltaTime 0.02 it reaches 0.25 after 38 steps.
            currentPercent = Mathf.Clamp01(currentPercent + (-1) * Time.deltaTime);
            if (currentPercent <= targetPercent)
            {
                currentPercent = targetPercent;
            }
        }
        else
        {
            currentPercent = Mathf.Clamp01(currentPercent + (1) * Time.deltaTime);
            if (currentPercent >= targetPercent)
            {
                currentPercent = targetPercent;
            }
        }

        if (targetSource.cutoffFrequency != null)
        {
            targetSource.cutoffFrequency.SetInfluence(this, (customCurves ? lowPassCurve :
                DEFAULT_LOWPASS_CURVE).Evaluate(currentPercent));
        }
        targetSource.volume.SetInfluence(this, (customCurves ? volumeCurve : 
            DEFAULT_VOLUME_CURVE).Evaluate(currentPercent));
	}
}

[System.Serializable]
public struct OcclusionLayer
{
    public int value;

    public OcclusionLayer(int selection)
    {
        value = selection;
    }

    /// <summary>
    /// Sets the given bits; on a variable this changes it in place and also returns the result.
    /// </summary>
    public OcclusionLayer addLayer(int layer)
    {
        value |= layer;
        return this;
    }

    public OcclusionLayer removeLayer(int layer)
    {
        // Clears only bits present in both: 0b0110 minus 0b0011 subtracts 0b0010, giving 0b0100.
        value -= (value & layer);
        return this;
    }

    public int hasLayer(OcclusionLayer layer)
    {
        return (value & layer);
    }

    public static implicit operator int(OcclusionLayer layer)
    {
        return layer.value;
    }

    /// <summary>
    /// Operands arrive by value, so these operators leave them unchanged; ! is the same bitwise
    /// complement as ~.
    /// </summary>
    public static OcclusionLayer operator -(OcclusionLayer a, OcclusionLayer b)
    {
        return a.removeLayer(b);
    }

    public static OcclusionLayer operator +(OcclusionLayer a, OcclusionLayer b)
    {
        return a.addLayer(b);
    }

    public static OcclusionLayer operator ~(OcclusionLayer a)
    {
        a.value = ~a.value;
        return a;
    }

    public static OcclusionLayer operator !(OcclusionLayer a)
    {
        return ~a;
    }

    public static OcclusionLayer operator &(OcclusionLayer a, OcclusionLayer b)
    {
        return new OcclusionLayer(a.hasLayer(b));
    }
}

public class OcclusionLayerNames : MonoBehaviour
{
    [SerializeField]
    private string[] names = new string[31];

    public string GetName(int i)
    {
        if(i < 0 || i > 31)
        {
            Debug.Log(i);
        }
        // An empty name for layer 0 is replaced with DEFAULT and written back to the array.
        if(i == 0 && string.IsNullOrEmpty(names[i]))
        {
            names[0] = "DEFAULT";
        }
        return names[i];
    }
}
}
