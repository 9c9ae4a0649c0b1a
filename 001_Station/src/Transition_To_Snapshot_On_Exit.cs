/*
 * When a collider tagged Player leaves this trigger, every listed mixer snapshot starts a
 * transition lasting OverTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Transition_To_Snapshot_On_Exit : MonoBehaviour
{
    public List<AudioMixerSnapshot> Snapshots;
    public float OverTime;

    void OnTriggerExit( Collider other )
    {
        if (!other.CompareTag( "Player" ))
            return;

        foreach (var snapshot in Snapshots)
        {
            snapshot.TransitionTo( OverTime );
        }
    }
}
