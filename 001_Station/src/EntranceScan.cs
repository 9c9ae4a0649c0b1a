/*
 * Drives an entrance scanner. When the configured fuel cell enters the trigger while the player is
 * carrying something, the cell is taken from the player and slid into place, and the scanner
 * animation is triggered if no scan has finished yet. The other public methods (scan effect, door
 * lock and unlock, culling, lowering, tutorial prompt) are not called within this class. LoadState
 * restores the finished look when finishedScan is set.
 */
using UnityEngine;
using System.Collections;
using Station.Interaction;

public class EntranceScan : MonoBehaviour
{
    public Demo1 scanEffect;
    public ScannerCameraEffect cameraEffect;
    public InteractiveDoor doorToLounge;
    public InteractiveDoor doorToEntrance;
    public GameObject badMessage;
    public GameObject goodMessage;
    public LoungeTutorial tutorialTriggers;
    public Animator tutorialMessage;
    public GameObject interactivePrompt;
    public Transform endReferenceTrans;
    public Transform startReferenceTrans;
    public GameObject fuelCell;
    public float slideSpeed;
    public Animator scanner;
    public GameObject cullVolume;
    public SphereCollider doorCollider;
    public bool finishedScan;

    private RaycastHit empty;

    [Space(25)]
    [SerializeField] private AudioSource as_canisterPlaced;
    [SerializeField] private Station.Audio.SoundCue sc_canisterPlaced;

    void OnTriggerEnter(Collider collide)
    {
        // Requires the player to be carrying some object at that moment; it does not check that
        // the carried object is the cell.
        if(collide.gameObject == fuelCell && Station.Player.CarriedObject != null)
        {
            collide.GetComponent<Pickupable>().parentID = -1;
            collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
            collide.GetComponent<Rigidbody>().isKinematic = true;
            collide.gameObject.layer = 2;
            StartCoroutine(SlideCanister());
        }
    }

    public void EnableCulling()
    {
        cullVolume.SetActive(true);
        doorCollider.enabled = true;
    }

    /// <summary>
    /// Restores a completed scan: scanner pose, good message, and the cell made kinematic on layer
    /// 2. The cell's position is not changed here.
    /// </summary>
    public void LoadState()
    {
        if (finishedScan == true)
        {
            scanner.SetTrigger("Pose");
            badMessage.SetActive(false);
            goodMessage.SetActive(true);
            fuelCell.GetComponent<Rigidbody>().isKinematic = true;
            fuelCell.gameObject.layer = 2;
        }
    }

    void ActivateScan()
    {
        scanner.SetTrigger("Scan");
    }

    public void ScanEffect()
    {
        scanEffect.enabled = true;
        cameraEffect.enabled = true;
        scanEffect.Scan();
    }

    public void LockDoorSphere()
    {
        cullVolume.SetActive(false);
        doorCollider.enabled = false;
    }

    public void UnlockDoors()
    {
        doorToLounge.Locked = false;
        scanEffect.enabled = false;
        cameraEffect.enabled = false;
        finishedScan = true;
    }

    /// <summary>
    /// Locks and closes the entrance door and disables its sphere collider, but only before the
    /// pickup tutorial has run.
    /// </summary>
    public void LockDoor()
    {
        if (tutorialTriggers.pickupTriggered == false)
        {
            doorToEntrance.Locked = true;
            doorToEntrance.CloseDoor();
            doorToEntrance.GetComponent<SphereCollider>().enabled = false;
        }
    }

    public void LowerScanner()
    {
        scanner.SetBool("Lower", true);
    }

    /// <summary>
    /// Runs once. Setting pickupTriggered here also stops LockDoor from acting afterwards.
    /// </summary>
    public void ActivateTutorialMessage()
    {
        if (tutorialTriggers.pickupTriggered == false)
        {
            interactivePrompt.SetActive(true);
            tutorialMessage.SetTrigger("FadeIn");
            tutorialTriggers.pickupTriggered = true;
            StartCoroutine(WaitForPickup());
        }
    }

    /// <summary>
    /// Polls every frame until the player holds anything, then fades the tutorial out and hides the
    /// prompt 2 s later.
    /// </summary>
    public IEnumerator WaitForPickup()
    {
        while (Station.Player.CarriedObject == null)
        {
            yield return null;
        }
        tutorialMessage.SetTrigger("FadeOut");
        yield return new WaitForSeconds(2f);
        interactivePrompt.SetActive(false);
    }

    /// <summary>
    /// Snaps the cell to the start pose and moves it each frame until its x is within 0.01 of the
    /// end x, so the end must lie at smaller x than the start. It then plays the placement sound,
    /// shows the good message and starts the scan unless one has already finished.
    /// </summary>
    public IEnumerator SlideCanister()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

        fuelCell.transform.rotation = startReferenceTrans.rotation;
        fuelCell.transform.position = startReferenceTrans.position;

        while (true)
        {
            fuelCell.transform.position = Vector3.MoveTowards(fuelCell.transform.position, endReferenceTrans.position,
                                                             Time.deltaTime * slideSpeed);

            if (fuelCell.transform.position.x - .01f <= endReferenceTrans.position.x)
            {
                fuelCell.transform.position = endReferenceTrans.position;
                break;
            }
            yield return waitEnd;
        }
        sc_canisterPlaced.PlayRandomClip(as_canisterPlaced);
        badMessage.SetActive(false);
        goodMessage.SetActive(true);
        if (finishedScan == false)
        {
            ActivateScan();
        }
    }
}
