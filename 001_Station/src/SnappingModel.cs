/*
 * Snaps numbered model pieces into fixed slots on a base that holds one piece at a time. Entering
 * the trigger maps the piece's pieceNumber to a slot in piecePositions, marks the base and the
 * piece as taken, and pins the piece there with physics frozen. Leaving while the player carries
 * something frees the base at once. The piece's attached flag is cleared a second later, through a
 * queue that NotOccupied drains.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnappingModel : MonoBehaviour
{
    public Transform[] piecePositions;
    public bool isOccupied;

    private int arrayIndexer;
    private RaycastHit empty;
    private GameObject occupyingPiece;
    private readonly Queue<GameObject> releasedPieces = new Queue<GameObject>();

    [SerializeField]
    private UnityEngine.Events.UnityEvent playConnectSound;

    [SerializeField]
    private UnityEngine.Events.UnityEvent playDisconnectSound;
    
    void OnTriggerEnter(Collider collide)
    {
        if (collide.GetComponent<SnappingModelPiece>() && !isOccupied && !collide.GetComponent<SnappingModelPiece>().isAttachedToBase)
        {
            // Piece numbers 1 to 6 pick slots 0 to 5, so piece 3 lands on piecePositions[2]; any
            // other number gives -1 and nothing snaps.
            switch (collide.GetComponent<SnappingModelPiece>().pieceNumber)
            {
                case 1:
                    arrayIndexer = 0;
                    break;

                case 2:
                    arrayIndexer = 1;
                    break;

                case 3:
                    arrayIndexer = 2;
                    break;

                case 4:
                    arrayIndexer = 3;
                    break;

                case 5:
                    arrayIndexer = 4;
                    break;

                case 6:
                    arrayIndexer = 5;
                    break;

                default:
                    arrayIndexer = -1;
                    break;
            }

            if (arrayIndexer != -1)
            {
                isOccupied = true;
                occupyingPiece = collide.gameObject;

                collide.GetComponent<SnappingModelPiece>().isAttachedToBase = true;

                // If the player is holding this very piece, its Pickupable gets a left-click with
                // an empty hit before the piece is moved.
                if (Station.Player.CarriedObject != null && Station.Player.CarriedObject.gameObject == collide.gameObject)
                {
                    collide.GetComponent<Station.Interaction.Pickupable>().LeftClickDown(empty);
                }
                SetPosition();

                if ( playConnectSound != null )
                {
                    playConnectSound.Invoke();
                }
            }

            else
            {
                isOccupied = false;
            }
        }
    }

    void OnTriggerExit(Collider collide)
    {
        if (collide.gameObject == occupyingPiece && Station.Player.CarriedObject != null)
        {
            releasedPieces.Enqueue(occupyingPiece);
            // The piece keeps isAttachedToBase for one more second, which blocks an immediate
            // re-snap; the base can take another piece meanwhile.
            Invoke("NotOccupied", 1f);
            isOccupied = false;

            occupyingPiece.GetComponent<Station.Audio.PhysicalObject>().canMakeNoise = true;
            if (playDisconnectSound != null)
                playDisconnectSound.Invoke();
        }
    }

    public void SetPosition ()
    {
        occupyingPiece.GetComponent<Station.Audio.PhysicalObject>().canMakeNoise = false;
        occupyingPiece.GetComponent<Rigidbody>().useGravity = false;
        occupyingPiece.transform.position = piecePositions[arrayIndexer].position;
        occupyingPiece.transform.rotation = piecePositions[arrayIndexer].rotation;
        occupyingPiece.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
    }

    void NotOccupied ()
    {
        // Each delayed call clears the piece released earliest, so overlapping releases are
        // cleared in order.
        GameObject releasedPiece = releasedPieces.Count > 0 ? releasedPieces.Dequeue() : null;
        if (releasedPiece)
            releasedPiece.GetComponent<SnappingModelPiece>().isAttachedToBase = false;

        // occupyingPiece is kept if another piece snapped in during the delay.
        if (!isOccupied)
            occupyingPiece = null;
    }
}
