/*
 * Launches this object off its parent on request. EjectComponent detaches it, pushes it along its
 * local right axis, rescales it, moves it to layer 13 and removes this script, so it runs only
 * once. When the physics step is not 0.005 s, the force is quartered.
 */
using UnityEngine;

public class Unparent : MonoBehaviour
{
    Rigidbody ridge;
    public float exploForce;
    public float localScale = 1f;
    private void Start()
    {
        ridge = GetComponent<Rigidbody>();
        if(Time.fixedDeltaTime != 0.005f)
        {
            exploForce = exploForce / 4;
        }
    }

    public void EjectComponent()
    {
        transform.SetParent(null);
        ridge.AddForce(transform.right * exploForce);
        transform.localScale = new Vector3(localScale, localScale, localScale);
        gameObject.layer = 13;
        Destroy(this);
    }
}
