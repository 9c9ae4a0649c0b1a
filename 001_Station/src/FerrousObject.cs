/*
 * Holds a strength setting (0 to 100) and a distance for the object, reports it as kinematic
 * unless an attached Rigidbody says otherwise, and turns off collisions with any Player-tagged
 * collider it touches.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (Collider))]
public class FerrousObject : MonoBehaviour
{
    [Range(0f, 100f)]
    public float magneticStrength = 1;
    public float magDistance = 0;

    public bool IsKinematic
    {
        get
        {
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            // With no Rigidbody attached, the object counts as kinematic.
            return rigidbody ? rigidbody.isKinematic : true;
        }
    }

    void OnCollisionEnter(Collision collide)
    {
        if (collide.gameObject.CompareTag("Player"))
        {

            // The object's required collider is excluded, whatever its type.
            Physics.IgnoreCollision(collide.collider, gameObject.GetComponent<Collider>());
        }
    }
}
