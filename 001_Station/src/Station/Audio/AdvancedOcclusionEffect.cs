/*
 * Turns a stream of samples into an occlusion target: SetArray keeps the last 128 in a ring buffer
 * and passes their mean, clamped to 0..1, to OcclusionEffect.SetTarget.
 */
using UnityEngine;

namespace Station.Audio
{
[RequireComponent(typeof(AudioSourceInfluencer))]
public class AdvancedOcclusionEffect : OcclusionEffect
{
    public const int OCCLUSION_ARRAY_SIZE = 128;
    int hitArrayPoint = 0;
    [SerializeField]
    private float average = 0;
    [SerializeField]
    private float detectionSize = 1;

    int[] hitArray = new int[OCCLUSION_ARRAY_SIZE];

    public float DetectionSize
    {
        get
        {
            return detectionSize;
        }
    }

    public void SetArray(int value)
    {
        hitArrayPoint++;
        if (hitArrayPoint >= OCCLUSION_ARRAY_SIZE)
        {
            hitArrayPoint = 0;
        }
        // Swapping the oldest slot out of the running sum keeps each call constant-time; 64 ones
        // among 128 slots gives a target of 0.5.
        average -= hitArray[hitArrayPoint];
        average += (hitArray[hitArrayPoint] = value);
        SetTarget(Mathf.Clamp01(average / OCCLUSION_ARRAY_SIZE) );
    }
}
}
