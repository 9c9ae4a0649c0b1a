/*
 * Starts the drop: any collider entering the trigger enables the crane animator and sets "Drop" on
 * both the crane and box animators.
 */
using Station.Level.Maintenence.Puzzles;
using UnityEngine;

public class DropTrigger : MonoBehaviour
{

    public Animator crane;
    public Animator box;
    public WillCranePuzzle puzzle;

    void OnTriggerEnter(Collider collide)
    {
        crane.enabled = true;
        crane.SetBool("Drop", true);
        box.SetBool("Drop", true);
    }
}
