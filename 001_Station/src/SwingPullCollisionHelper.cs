/*
 * Trigger helper for a SwingPull drawer: a Pickupable object entering stops the drawer and flags a
 * bump, and a count keeps the bump set until every such object has left.
 */
using UnityEngine;
using Station.Interaction;

public class SwingPullCollisionHelper : MonoBehaviour
{
    public SwingPull drawerReference;

    public int collisionNum;

    private int objectCount = 0;

    private void OnTriggerEnter(Collider collide)
    {
        if (collide.GetComponent<Pickupable>())
        {
            // Records the mouse delta at contact, e.g. oldMouse 5 and newMouse 3 give 2.
            drawerReference.collideValue = drawerReference.oldMouse - drawerReference.newMouse;
            drawerReference.isMoving = false;
            drawerReference.itemBump = true;
            objectCount++;
        }
    }
    private void OnTriggerExit(Collider collide)
    {
        if (collide.GetComponent<Pickupable>())
        {
            objectCount--;

            if (objectCount == 0)
            {
                drawerReference.collideValue = 0;
                drawerReference.itemBump = false;
            }

        }
    }
}
