/*
 * When a collider tagged Player enters this trigger, every listed audio mixer snapshot starts a
 * transition lasting OverTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Transition_To_Snapshot_On_Player_Entry : MonoBehaviour
{
    public List<AudioMixerSnapshot> Snapshots;
    public float OverTime;

    void OnTriggerEnter( Collider other )
    {
        if (!other.CompareTag( "Player" ))
            return;

        foreach (var snapshot in Snapshots)
        {
            snapshot.TransitionTo( OverTime );
        }
    }
}
