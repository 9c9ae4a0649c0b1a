/*
 * Turns this object every frame to face target, when one is assigned.
 */
using UnityEngine;

public class WorldSpaceUI : MonoBehaviour
{
    public Transform target;

    private void Update()
    {
        if (target != null) {
            transform.LookAt(target);
           
        }
    }
}
