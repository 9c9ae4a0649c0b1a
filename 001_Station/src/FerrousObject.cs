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
            // With no Rigidbody the object counts as kinematic.
            return rigidbody ? rigidbody.isKinematic : true;
        }
    }

    void OnCollisionEnter(Collision collide)
    {
        if (collide.gameObject.CompareTag("Player"))
        {

            // Only the MeshCollider is excluded; if the object's collider is of another type this
            // gets null.
            Physics.IgnoreCollision(collide.collider, gameObject.GetComponent<MeshCollider>());
        }
    }
}
