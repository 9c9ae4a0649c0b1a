/*
 * Each frame, moves this object to the target's position plus a fixed offset, but only while a
 * target is assigned.
 */
using UnityEngine;

public class FollowScript : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] Vector3 offset;

    void Update()
    {
        if (target)
            transform.position = target.position + offset;
    }
}
