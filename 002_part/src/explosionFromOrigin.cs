/*
 * Pushes every Rigidbody within radius of this object away from it, either when explodeKey is
 * pressed or when explode is called.
 */
using UnityEngine;

public class explosionFromOrigin : MonoBehaviour
{
    [Header("Explosion Settings")]
    public float radius = 5.0f;
    public float power = 10.0f;

    [Space(3)]
    public KeyCode explodeKey;

    void Update()
    {
        if (Input.GetKeyDown(explodeKey))
            explode();
    }

    public void explode()
    {
        Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            // The final 3.0 is the upwards modifier, so hit bodies are also thrown upward.
            if (rb != null)
                rb.AddExplosionForce(power, explosionPos, radius, 3.0f);
        }
    }
}
