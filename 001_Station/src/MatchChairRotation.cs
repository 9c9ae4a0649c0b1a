using UnityEngine;

/// <summary>
/// Copies the world rotation of targetRotation onto adjustedRotation every frame.
/// </summary>
public class MatchChairRotation : MonoBehaviour
{

    //this script makes chair rotate with player's camera
    public Transform targetRotation;
    public Transform adjustedRotation;

    //match rotation
    private void Update()
    {
        // This is an exact quaternion comparison; the assignment alone would give the same result.
        if (adjustedRotation.rotation != targetRotation.rotation)
        {
            adjustedRotation.rotation = targetRotation.rotation;
        }
    }
}
