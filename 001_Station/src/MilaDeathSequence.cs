/*
 * Runs a scripted station death sequence: showing and hiding object groups, locking and unlocking
 * doors, emergency lights, escape pod animations and the explosion. The instance marked isSender
 * registers itself in the static sender. Every other instance waits in a coroutine until a sender
 * exists. It then copies the sender's references into its own empty slots (if isReceiver), gathers
 * emergency light Animators, and, with dieOnStart, replays both death scenes after one second. The
 * bool fields record which stages have run.
 */
using UnityEngine;
using System.Collections;
using Station.Interaction;
using Station.Level.Lounge;

public class MilaDeathSequence : MonoBehaviour {

    /// <summary>
    /// Set in Awake by the instance with isSender; receivers copy object references from it.
    /// </summary>
    public static MilaDeathSequence sender;
    public bool isSender, isReceiver; // to send object info
    public GameObject doorBlocker;
    public GameObject[] enableScene1, enableScene2; // objs to change on each level
    public GameObject[] disableScene1, disableScene2, disableRooms;
    public InteractiveDoor[] stairwellDoors, unlockDoors, lockDoors;
    public InteractiveDoor[] lockDoorsScene1;
    public InteractiveDoor lockDoor;
    public StationExplosion explosion;
    public Animator escapePod, milaLimp;
    public Animation secretDoor;
    public GameObject emergencyLightRoot;
    public Animator[] emergencyLights;
    public GameObject[] deactivateLights;
    public GameObject blockerBox;
    public InteractiveDoor milaDoor, bridgeDoor;
    public TurnOffLights turnLightsOut;
    public GameObject humanShip1, humanShip2, firstShake, secondShake, ceilingSparks;
    public GameObject escapePodBlocker;
    public GameObject hangarLights;

    public bool isEnabled;
    public bool scene1Enabled, scene2Enabled, canTriggerDoors = true;

    public bool dieOnStart;
    public bool warningOnStart;
    public bool milasDoorStart;
    public bool bridgeDoorStart;
    public bool milaStartAnim;
    public bool escapePodOpen;

    public GameObject podReady, podNotReady;

    public bool isBreached;

    public void Awake()
    {
        if (isSender)
        {
            sender = this;
        }
    }

    public void Start()
    {
        // A sender skips WaitToLoad, so it never rebuilds emergencyLights from the root and never
        // acts on dieOnStart.
        if (!isSender)
        {
            StartCoroutine(WaitToLoad());
        }
    }

    public IEnumerator WaitToLoad()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        // Polls once per frame; if no sender ever registers, the coroutine never moves on.
        while (sender == null)
        {
            yield return waitEnd;
        }
        if (isReceiver)
        {
            LoadInfo();
        }

        // Replaces any assigned emergencyLights with the Animators on the root's direct children;
        // a child without an Animator leaves a null entry.
        emergencyLights = new Animator[emergencyLightRoot.transform.childCount];
        for (int a = 0; a < emergencyLightRoot.transform.childCount; a++)
        {
            emergencyLights[a] = emergencyLightRoot.transform.GetChild(a).GetComponent<Animator>();
        }

        if (dieOnStart)
        {
            // scene2Enabled is set before the delayed EnableDeathScene runs, so both DeathScene1
            // and DeathScene2 run one second later.
            scene1Enabled = true;
            scene2Enabled = true;
            Invoke("EnableDeathScene", (1f));
        }

    }

    /// <summary>
    /// Fills only this object's null slots with the sender's object at the same index, leaving set
    /// slots alone. The loops run over this object's array lengths, so the sender's arrays must be
    /// at least as long.
    /// </summary>
    public void LoadInfo()
    {
        for (int a = 0; a < enableScene1.Length; a++)
        {
            if (sender.enableScene1[a] != null && enableScene1[a] == null)
            {
                enableScene1[a] = sender.enableScene1[a];
            }
        }

        for (int a = 0; a < disableScene1.Length; a++)
        {
            if (sender.disableScene1[a] != null && disableScene1[a] == null)
            {
                disableScene1[a] = sender.disableScene1[a];
            }
        }

        for (int a = 0; a < disableScene2.Length; a++)
        {
            if (sender.disableScene2[a] != null && disableScene2[a] == null)
            {
                disableScene2[a] = sender.disableScene2[a];
            }
        }

        for (int a = 0; a < disableRooms.Length; a++)
        {
            if (sender.disableRooms[a] != null && disableRooms[a] == null)
            {
                disableRooms[a] = sender.disableRooms[a];
            }
        }

        for (int a = 0; a < deactivateLights.Length; a++)
        {
            if (sender.deactivateLights[a] != null && deactivateLights[a] == null)
            {
                deactivateLights[a] = sender.deactivateLights[a];
            }
        }

        // Unlike the arrays, this is always replaced, even when the sender's value is null.
        hangarLights = sender.hangarLights;

    }

    /// <summary>
    /// Swaps the scene-1 objects and sets the door locks. lockDoors, unlockDoors and bridgeDoor are
    /// unlocked, while lockDoorsScene1 and lockDoor are locked. It then turns on the TurnOffLights
    /// component.
    /// </summary>
    public void DeathScene1()
    {
        for (int a = 0; a < disableScene1.Length; a++)
        {
            disableScene1[a].SetActive(false);
        }
        for (int a = 0; a < enableScene1.Length; a++)
        {
            enableScene1[a].SetActive(true);
        }
        for (int a = 0; a < lockDoors.Length; a++)
        {
            lockDoors[a].Locked = false;
        }
        for (int a = 0; a < lockDoorsScene1.Length; a++)
        {
            lockDoorsScene1[a].Locked = true;
        }
        for (int a = 0; a < unlockDoors.Length; a++)
        {
            unlockDoors[a].Locked = false;
        }
        bridgeDoor.Locked = false;
        lockDoor.Locked = true;
        turnLightsOut.enabled = true;
        scene1Enabled = true;
    }

    /// <summary>
    /// Besides swapping the scene-2 objects, this enables the secret door Animation component and
    /// this object's BoxCollider.
    /// </summary>
    public void DeathScene2()
    {
        for (int a = 0; a < disableScene2.Length; a++)
        {
            disableScene2[a].SetActive(false);
        }
        for (int a = 0; a < enableScene2.Length; a++)
        {
            enableScene2[a].SetActive(true);
        }
        secretDoor.enabled = true;
        this.GetComponent<BoxCollider>().enabled = true;
        scene2Enabled = true;
    }

    public void EnableDeathScene()
    {
        DeathScene1();
        // Scene 2 follows only when scene2Enabled was already set, as dieOnStart does.
        if (scene2Enabled)
        {
            DeathScene2();
        }
    }

    public void OpenPod()
    {
        escapePod.SetBool("OpenDoor", true);
        // The guard rises 1.2 s of scaled time after the door starts opening.
        Invoke("TriggerGuard", 1.2f);
    }

    public void LockMilaDoor()
    {
        // The door's sphere collider is turned off before closing and locking it. Three seconds
        // later, every room in disableRooms is hidden.
        milaDoor.GetComponent<SphereCollider>().enabled = false;
        milaDoor.CloseDoor();
        milaDoor.Locked = true;
        doorBlocker.SetActive(true);

        Invoke("DisableMilaDoor", 3f);
        milasDoorStart = true;

    }

    public void DisableMilaDoor()
    {
        for (int a = 0; a < disableRooms.Length; a++)
        {
            disableRooms[a].SetActive(false);
        }
    }

    public void LockBridgeDoor()
    {
        bridgeDoor.GetComponent<SphereCollider>().enabled = false;
        bridgeDoor.CloseDoor();
        bridgeDoor.Locked = true;
        bridgeDoorStart = true;
    }

    public void CloseMilaDoor()
    {
        // The open and close helpers do nothing once canTriggerDoors is false.
        if (canTriggerDoors)
        {
            milaDoor.CloseDoor();
        }
    }

    public void CloseBridgeDoor()
    {
        if (canTriggerDoors)
        {
            bridgeDoor.CloseDoor();
            // After the bridge door closes once, all four open and close helpers stop working.
            canTriggerDoors = false;
        }
    }

    public void OpenBridgeDoor()
    {
        if (canTriggerDoors)
        {
            bridgeDoor.OpenDoor();
        }
    }

    public void OpenMilaDoor()
    {
        if (canTriggerDoors)
        {
            milaDoor.OpenDoor();
            // Opening Mila's door also culls the scene through StreamIntroEnd and sets the puzzle
            // event's enableWarpAndCull flag.
            StreamIntroEnd.CullScene();
            SinglePuzzleEvent.Instance.enableWarpAndCull = true;
        }
    }

    public void TriggerGuard()
    {
        escapePod.SetBool("RaiseGuard", true);
    }

    public void EnableOtherDoors()
    {
        for (int a = 0; a < stairwellDoors.Length; a++)
        {
            stairwellDoors[a].Locked = false;
        }
    }

    public void ActivateWarningLights()
    {
        // For receivers, emergencyLights is only filled after WaitToLoad has run.
        for (int a = 0; a < emergencyLights.Length; a++)
        {
            emergencyLights[a].enabled = true;
        }
        for (int a = 0; a < lockDoors.Length; a++)
        {
            // This relocks lockDoors, which DeathScene1 unlocks.
            lockDoors[a].Locked = true;
        }
        for (int a = 0; a < deactivateLights.Length; a++)
        {
            deactivateLights[a].SetActive(false);
        }

        hangarLights.SetActive(false);

        turnLightsOut.TurnOffPower();
        warningOnStart = true;

        // Change XBox Presence to Explosion Warning
        if (XBoxManager.instance != null)
            XBoxManager.instance.SetPresence("explosion");
    }

    public void BlockerTrigger()
    {
        blockerBox.SetActive(true);
    }

    public void TriggerBreach()
    {
        // This and the next two trigger methods only set their flag; nothing in this class reads
        // these flags.
        isBreached = true;
    }

    public void TriggerLeaning()
    {
        milaStartAnim = true;
    }

    public void TriggerEscapeDoor()
    {
        escapePodOpen = true;
    }

    public void LeaningOnControls()
    {
        firstShake.SetActive(false);
        ceilingSparks.SetActive(true);
        milaLimp.gameObject.SetActive(true);
        // The "DieLong" trigger plays at three times normal speed.
        milaLimp.speed = 3f;
        milaLimp.SetTrigger("DieLong");
    }

    public void EscapePodScreens()
    {
        podReady.SetActive(true);
        podNotReady.SetActive(false);
    }

    public void EscapePodDoor()
    {
        firstShake.SetActive(false);
        EscapePodScreens();
        ceilingSparks.SetActive(true);
        milaLimp.gameObject.SetActive(true);
        milaLimp.SetTrigger("DeathPose");
        // OpenPod also raises the guard 1.2 s later.
        OpenPod();
    }

    public void ActivateExplosionSequence()
    {
        escapePodBlocker.SetActive(false);
        explosion.gameObject.SetActive(true);
    }

}
