/*
 * Each frame, turns this object from its starting rotation toward the player camera's rotation, by
 * no more than maxDegrees degrees.
 */
using UnityEngine;

public class ARFacePlayer : MonoBehaviour {

    Transform player;
    Quaternion origin;
    public float maxDegrees = 20;

    // Use this for initialization
    void Awake () {
        origin = transform.rotation;

        player = Station.Player.Camera.transform;
    }

    void Update()
    {
        transform.rotation = Quaternion.RotateTowards(origin, player.rotation, maxDegrees);
    }
	
}
