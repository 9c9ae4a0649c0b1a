/*
 * Moves the object by its velocity every frame and flags it done once its z position drops below
 * lifeDistance.
 */
using UnityEngine;

public class Galaxy : MonoBehaviour
{
    private float farPoint, nearPoint;
    public Vector3 velocity;
    public bool done;
    public float lifeDistance;

    void Update()
    {
        transform.position += velocity * Time.deltaTime;
        if (transform.position.z < lifeDistance)
            done = true;
    }
}
