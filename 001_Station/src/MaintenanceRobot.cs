/*
 * Repairs a robot from two parts dropped into its trigger. An object tagged MagObject and one
 * tagged GlowObject are each accepted once: the part is released from the player's hand if held,
 * destroyed, shown as a slot mesh and reported to the card. A shared counter reaches two when both
 * parts are in, which starts the robot animation, schedules the life-support objective and moves
 * the card on. UpdatePieces rebuilds the same end state from the two flags, without sounds. A
 * separate coroutine turns the head toward a target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Station.Interaction;
using Station.Audio;
using Station;

public class MaintenanceRobot : MonoBehaviour
{
    public GameObject magSlot;
    public GameObject glowSlot;
    public Animator robot;
    public UniqueARCardFunction card;
    public ItemPickup lifeSupportObjective;
    public float lifeSupportDelay;
    public Renderer[] thingsToGlow;
    [ColorUsage(true, true, 0f, 20f, 0f, 20f)]
    public Color glowColor;
    public Transform headReference;
    public Transform head;
    public Transform liftOff;
    public Transform playerHead;
    public float lookSpeed;
    public GameObject particlesActivate;

    public ArTrigger incorrectPart;


    /// <summary>
    /// Never assigned; its default value is passed to LeftClickDown only to make the player let go
    /// of the carried part.
    /// </summary>
    RaycastHit empty;
    public bool magOnce = true;
    public bool glowOnce = true;
    /// <summary>
    /// Counts accepted parts. For example, the mag part gives 1 and the glow part gives 2, at which
    /// point the completion block runs and resets it to 0.
    /// </summary>
    int unlock;

    [SerializeField]
    private AudioSource as_ObjectInsert;

    [SerializeField]
    private SoundCue sc_MagObjectInsert;

    [SerializeField]
    private SoundCue sc_GlowObject;

    private void OnTriggerEnter(Collider collide)
    {
        if (collide.gameObject.CompareTag("MagObject") && magOnce == true)
        {
            if (Player.CarriedObject != null && Player.CarriedObject.gameObject == collide.gameObject)
            {
                collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
            }
            sc_MagObjectInsert.PlayRandomClip(as_ObjectInsert);
            collide.gameObject.GetComponent<Pickupable>().DestroyThis();
            magSlot.GetComponent<MeshRenderer>().enabled = true;
            magOnce = false;
            card.hasMagnetic = true;
            card.Robot();
            unlock += 1;
        }
        else if (collide.gameObject.CompareTag("GlowObject") && glowOnce == true)
        {
            if (Player.CarriedObject != null && Player.CarriedObject.gameObject == collide.gameObject)
            {
                collide.gameObject.GetComponent<Pickupable>().LeftClickDown(empty);
            }
            sc_GlowObject.PlayRandomClip(as_ObjectInsert);
            collide.gameObject.GetComponent<Pickupable>().DestroyThis();
            glowSlot.GetComponent<MeshRenderer>().enabled = true;
            card.hasGlow = true;
            card.Robot();
            glowOnce = false;
            unlock += 1;
        }
        else if (collide.gameObject.CompareTag("BadPart") && (Player.CarriedObject == null || !Player.CarriedObject.GetComponent<Magnet>()))
        {
            incorrectPart.OpenCard();
        }
        if (unlock == 2)
        {
            unlock = 0;
            if (robot != null)
            {
                robot.SetBool("Play", true);
            }
            // Invoke looks the method up by its name string, so renaming ActivateObjective breaks
            // this delayed call.
            Invoke("ActivateObjective", lifeSupportDelay);
            gameObject.transform.parent = null;
            card.lifeSupport = true;
            card.Bridge();
        }
    }

    private void OnTriggerExit(Collider collide)
    {
        if (collide.gameObject.CompareTag("BadPart"))
        {
            incorrectPart.CloseCard();
        }
    }

    /// <summary>
    /// Restores inserted parts from magOnce and glowOnce, which must already be false. On
    /// completion the robot object is deactivated instead of animated, and no objective is
    /// scheduled.
    /// </summary>
    public void UpdatePieces()
    {
        if (magOnce == false)
        {
            magSlot.GetComponent<MeshRenderer>().enabled = true;
            card.hasMagnetic = true;
            card.Robot();
            unlock += 1;
        }
        if (glowOnce == false)
        {
            glowSlot.GetComponent<MeshRenderer>().enabled = true;
            card.hasGlow = true;
            card.Robot();
            unlock += 1;
        }
        if (unlock == 2)
        {
            unlock = 0;
            if (robot != null)
            {
                robot.gameObject.SetActive(false);
            }
            card.lifeSupport = true;
            card.Bridge();
        }
    }

    public void LookUp()
    {
        playerHead = liftOff;
        lookSpeed = 1;
    }

    public void ActivateObjective()
    {
        lifeSupportObjective.UpdateFields();
    }

    /// <summary>
    /// ActivateGlow lights entry 0 and ActivateGlow2 lights entries 1 and 2, so thingsToGlow needs
    /// at least three renderers.
    /// </summary>
    public void ActivateGlow()
    {
        thingsToGlow[0].material.SetColor("_EmissionColor", glowColor);
    }
    public void ActivateGlow2()
    {
        thingsToGlow[1].material.SetColor("_EmissionColor", glowColor);
        thingsToGlow[2].material.SetColor("_EmissionColor", glowColor);
        particlesActivate.SetActive(true);
    }


    public void StartWatching()
    {
        StartCoroutine(WatchPlayer());
    }
    /// <summary>
    /// Runs forever once started. Each frame headReference aims at playerHead and head turns by the
    /// fraction deltaTime*lookSpeed of the remaining angle; for example, 0.02 s at speed 1 covers
    /// 2%.
    /// </summary>
    IEnumerator WatchPlayer()
    {
        var waitEnd = new WaitForEndOfFrame();

        while (true)
        {
            headReference.transform.LookAt(playerHead.transform);
            head.transform.rotation = Quaternion.Lerp(head.transform.rotation, headReference.transform.rotation, Time.deltaTime * lookSpeed);
            yield return waitEnd;
        }
    }
}
