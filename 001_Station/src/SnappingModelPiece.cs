/*
 * Lets a piece carry one arm, which is any piece numbered above 6. The arm is parented to this
 * piece, made kinematic and frozen at attachPoint. A piece accepts an arm only while it sits on
 * the base, or once before its first snap when the player's hands are empty. Detaching is blocked
 * for a quarter second after attaching, and the slot is freed one second after the arm leaves.
 */
using UnityEngine;

public class SnappingModelPiece : MonoBehaviour
{
    public int pieceNumber;
    public bool armAttached;
    public bool isAttachedToBase;
    public bool isArmAndAttached;

    public Transform attachPoint;
    public GameObject occupyingPiece;

    private bool canDisconnect;

    private RaycastHit empty;
    public bool firstSnap = true;

    [SerializeField]
    private UnityEngine.Events.UnityEvent playConnectSound;

    [SerializeField]
    private UnityEngine.Events.UnityEvent playDisconnectSound;

    void OnTriggerEnter(Collider collide)
    {
        if (collide.GetComponent<SnappingModelPiece>() && collide.GetComponent<SnappingModelPiece>().pieceNumber > 6 && !armAttached)
        {
            if (isAttachedToBase || (firstSnap && Station.Player.CarriedObject == null))
            {
                if (!collide.GetComponent<SnappingModelPiece>().isArmAndAttached)
                {
                    if (Station.Player.CarriedObject == collide.GetComponent<Station.Interaction.Pickupable>())
                        collide.GetComponent<Station.Interaction.Pickupable>().LeftClickDown(empty);
                    collide.GetComponent<Rigidbody>().useGravity = false;
                    collide.GetComponent<Rigidbody>().isKinematic = true;
                    // The carrier is tagged "Ignore" while holding an arm and goes back to
                    // "Untagged" when the arm leaves.
                    gameObject.tag = "Ignore";
                    collide.transform.parent = transform;
                    firstSnap = false;

                    collide.transform.position = attachPoint.position;
                    collide.transform.rotation = attachPoint.rotation;
                    collide.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;

                    collide.GetComponent<SnappingModelPiece>().isArmAndAttached = true;
                    occupyingPiece = collide.gameObject;
                    armAttached = true;
                    canDisconnect = false;
                    // Exits in the first 0.25 s after snapping are ignored, so the arm stays
                    // attached through that window.
                    Invoke("CanDisconnect", 0.25f);

                    if ( playConnectSound != null )
                        playConnectSound.Invoke();
                }
            }
        }
    }

    void OnTriggerExit(Collider collide)
    {
        if (collide.gameObject == occupyingPiece && canDisconnect)
        {
            // armAttached stays true for that second, so no other arm can attach until NotOccupied
            // runs.
            Invoke("NotOccupied", 1f);
            gameObject.tag = "Untagged";
            if (playDisconnectSound != null)
                playDisconnectSound.Invoke();
        }
    }

    void NotOccupied ()
    {
        armAttached = false;

        if (occupyingPiece)
            occupyingPiece.GetComponent<SnappingModelPiece>().isArmAndAttached = false;

        occupyingPiece = null;
    }

    void CanDisconnect()
    {
        canDisconnect = true;
    }
}
