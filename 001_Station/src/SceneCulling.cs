/*
 * Turns groups of station objects on and off as the player moves between trigger volumes, using
 * static flags that every instance shares. One component marked master holds room arrays that are
 * switched all at once. A helper holds parents whose children are switched a slice per frame. At
 * start the master waits for the helper and for SceneDisabler.codeEnabled, then culls its selected
 * rooms. Each volume selects rooms with its is-flags: entering turns them on and blocks other
 * volumes from culling them, while leaving releases them and schedules an off pass 1.5 seconds
 * later. A paired otherVolume cancels that pass while the player stays inside it. Every pass walks
 * the rooms in a fixed order, one switched room per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneCulling : MonoBehaviour
{
    public bool dontCullUnselected = false;
    public bool dontTurnOffLights = false;

    /// <summary>
    /// Per-room record of the last pass that changed the room: true after it was turned off, false
    /// after it was turned on, and left alone while keepValues is set. All start true except
    /// cullUpperViewing and cullEntrance, which start false below, so SelectiveDisable skips those
    /// two until a pass has turned them off.
    /// </summary>
    public static bool cullLounge = true;
    public static bool cullDiningRoom = true;
    public static bool cullMedical = true;
    public static bool cullLockerRoom = true;
    public static bool cullBridge = true;
    public static bool cullMaintenance = true;
    public static bool cullUpperHallway = true;
    public static bool cullMilasRoom = true;
    public static bool cullAidensRoom = true;
    public static bool cullSilasRoom = true;
    public static bool cullUpperLab = true;
    public static bool cullSecretRoom = true;
    public static bool cullLowerLab = true;
    public static bool cullConferenceRoom = true;
    public static bool cullScienceWing = true;
    public static bool cullHangar = true;
    public static bool cullMilasOffice = true;
    public static bool cullLowerHallway = true;
    public static bool cullEngineering = true;
    public static bool cullViewingRoomB = true;
    public static bool cullPlanet = true;
    public static bool cullEscapePod = true;
    public static bool cullStationFront = true;
    public static bool cullStationBack = true;
    public static bool cullStationLeft = true;
    public static bool cullStationRight = true;
    public static bool cullStationTop = true;
    public static bool cullStationBottom = true;
    public static bool cullUpperLights = true;
    public static bool cullLowerLights = true;

    /// <summary>
    /// Per-room permission for off passes: a pass with turnOn false only switches a selected room
    /// whose flag here is true. A volume sets its rooms' flags false while the player is inside and
    /// true again on exit. canCullUpperLights starts false, so upper lights are culled only after
    /// one of those writes sets it.
    /// </summary>
    public static bool canCullLounge = true;
    public static bool canCullDiningRoom = true;
    public static bool canCullMedical = true;
    public static bool canCullLockerRoom = true;
    public static bool canCullBridge = true;
    public static bool canCullMaintenance = true;
    public static bool canCullUpperHallway = true;
    public static bool canCullMilasRoom = true;
    public static bool canCullAidensRoom = true;
    public static bool canCullSilasRoom = true;
    public static bool canCullUpperViewing = true;
    public static bool cullUpperViewing = false;
    public static bool canCullUpperLab = true;
    public static bool canCullEntrance = true;
    public static bool cullEntrance = false;
    public static bool canCullSecretRoom = true;
    public static bool canCullLowerLab = true;
    public static bool canCullConferenceRoom = true;
    public static bool canCullScienceWing = true;
    public static bool canCullHangar = true;
    public static bool canCullMilasOffice = true;
    public static bool canCullLowerHallway = true;
    public static bool canCullEngineering = true;
    public static bool canCullViewingRoomB = true;
    public static bool canCullPlanet = true;
    public static bool canCullEscapePod = true;
    public static bool canCullStationFront = true;
    public static bool canCullStationBack = true;
    public static bool canCullStationLeft = true;
    public static bool canCullStationRight = true;
    public static bool canCullStationTop = true;
    public static bool canCullStationBottom = true;
    public static bool canCullLowerLights = true;
    /// <summary>
    /// Set by the helper's Awake and cleared by the master after its first cull. The master's
    /// WaitToCull polls it every frame.
    /// </summary>
    public static bool startCull = false;
    /// <summary>
    /// Every ActivateRooms pass waits a frame at a time at its start while this is false.
    /// </summary>
    public static bool levelLoaded = true;
    public static bool canCullUpperLights = false;

    /// <summary>
    /// True between the player's enter and exit on this volume. OnTriggerStay acts only while it is
    /// set.
    /// </summary>
    public bool hasEntered = false;

    /// <summary>
    /// Select the rooms this component acts on. The arrays that get switched are taken from the
    /// master and helper, not from this component. SelectiveDisable overwrites these from the cull
    /// flags, replacing the inspector choice.
    /// </summary>
    public bool isLounge = false;
    public bool isDiningRoom = false;
    public bool isMedical = false;
    public bool isLockerRoom = false;
    public bool isBridge = false;
    public bool isMaintenance = false;
    public bool isUpperHallway = false;
    public bool isMilasRoom = false;
    public bool isAidensRoom = false;
    public bool isSilasRoom = false;
    public bool isUpperViewing = false;
    public bool isUpperLab = false;
    public bool isEntrance = false;
    public bool isSecretRoom = false;
    public bool isLowerLab = false;
    public bool isConferenceRoom = false;
    public bool isScienceWing = false;
    public bool isHangar = false;
    public bool isMilasOffice = false;
    public bool isLowerHallway = false;
    public bool isEngineering = false;
    public bool isViewingRoomB = false;
    public bool isPlanet = false;
    public bool isEscapePod = false;
    public bool isStationFront = false;
    public bool isStationBack = false;
    public bool isStationLeft = false;
    public bool isStationRight = false;
    public bool isStationTop = false;
    public bool isStationBottom = false;
    public bool isUpperLights = false;
    public bool isLowerLights = false;
    /// <summary>
    /// Awake stores a component with either flag in the matching static. Every pass reads both
    /// statics when it switches a room, so it throws if either was never set.
    /// </summary>
    public bool isMasterSceneCuller = false;
    public bool isHelperCuller = false;

    /// <summary>
    /// Room contents. This class reads them only from the master instance, where every element is
    /// switched in the same frame, and from the helper instance, where the children of the last
    /// element are switched in slices.
    /// </summary>
    public GameObject[] inLounge;
    public GameObject[] inDiningRoom;
    public GameObject[] inMedical;
    public GameObject[] inLockerRoom;
    public GameObject[] inBridge;
    public GameObject[] inMaintenance;
    public GameObject[] inUpperHallway;
    public GameObject[] inMilasRoom;
    public GameObject[] inAidensRoom;
    public GameObject[] inSilasRoom;
    public GameObject[] inUpperViewing;
    public GameObject[] inUpperLab;
    public GameObject[] inEntrance;
    public GameObject[] inSecretRoom;
    public GameObject[] inLowerLab;
    public GameObject[] inConferenceRoom;
    public GameObject[] inScienceWing;
    public GameObject[] inHangar;
    public GameObject[] inMilasOffice;
    public GameObject[] inLowerHallway;
    public GameObject[] inEngineering;
    public GameObject[] inViewingRoomB;
    public GameObject[] inPlanet;
    public GameObject[] inEscapePod;
    public GameObject[] inStationFront;
    public GameObject[] inStationBack;
    public GameObject[] inStationLeft;
    public GameObject[] inStationRight;
    public GameObject[] inStationTop;
    public GameObject[] inStationBottom;
    public GameObject[] inUpperLights;
    public GameObject[] inLowerLights;

    /// <summary>
    /// Volume whose pending delayed DisableRoom is cancelled on each physics step while the player
    /// stays in this one.
    /// </summary>
    public SceneCulling otherVolume = null;

    public static SceneCulling masterScriptInstance;
    public static SceneCulling codeHelperInstance;

    /// <summary>
    /// Set only by passes that turn rooms on. DisableRoom refuses to start an off pass while it is
    /// true.
    /// </summary>
    public bool isRunning = false;
    /// <summary>
    /// Direction of every pass: true turns rooms on, false turns them off. SetRoomState reads it
    /// per room, so a change mid-pass switches the direction for the rooms still to come.
    /// </summary>
    public bool turnOn = false;
    /// <summary>
    /// Makes a pass switch every room, selected or not. It is cleared when the pass ends.
    /// </summary>
    public bool turnAllOn = false;
    public bool onOff = false;
    /// <summary>
    /// While true, SetRoomState returns each cull flag unchanged. This lets EnableAll keep the
    /// record of which rooms were culled, so SelectiveDisable can restore it.
    /// </summary>
    private bool keepValues = false;

    SceneCulling cullingDummy = null;
    private bool oldCamState = true;

    void Awake()
    {
        // Unselected rooms on the master get canCull false, so off passes skip them until some
        // volume's exit sets them true.
        if (dontCullUnselected && isMasterSceneCuller)
        {
            DisableCulling();
        }

        if (dontTurnOffLights == true)
        {
            Station.Level.Lounge.TurnOffLights.allLightsOn = true;
        }

        if (isHelperCuller)
        {
            // Registering the helper is what releases the master's WaitToCull.
            codeHelperInstance = this;
            startCull = true;
        }


        if (isMasterSceneCuller)
        {
            masterScriptInstance = this;
            StartCoroutine(WaitToCull());
        }
    }
    /// <summary>
    /// Start-up cull for the master. It waits for the helper to register, then one more second,
    /// then for SceneDisabler.codeEnabled, so the staggered changes begin only after that component
    /// has reactivated its items. With turnOn at its default false, DisableRoom then runs an off
    /// pass over the master's selected rooms that allow culling.
    /// </summary>
    public IEnumerator WaitToCull()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        while (!startCull)
        {
            yield return waitEnd;
        }
        yield return new WaitForSeconds(1);
        while (!SceneDisabler.codeEnabled)
        {
            yield return waitEnd;
        }

        DisableRoom();
        startCull = false;
    }

    /// <summary>
    /// Only while the player is inside this volume, CancelInvoke with no arguments cancels every
    /// pending Invoke on otherVolume, including its delayed DisableRoom. Example: walking from A
    /// into B with B.otherVolume set to A, A's exit schedules DisableRoom in 1.5 s and B's stay
    /// cancels it.
    /// </summary>
    private void OnTriggerStay(Collider collide)
    {
        if (hasEntered == true && collide.CompareTag("Player"))
        {
            if (otherVolume != null && otherVolume.IsInvoking() ==true)
            otherVolume.CancelInvoke();

        }
    }
    /// <summary>
    /// Turns this volume's selected rooms on. Pending invokes here, such as a DisableRoom from a
    /// recent exit, are cancelled first so they cannot switch the rooms back off.
    /// </summary>
    private void OnTriggerEnter(Collider collide)
    {
        if (collide.CompareTag("Player"))
        {
            hasEntered = true;
            if (IsInvoking())
                CancelInvoke();

            // A pass still running, left and re-entered before it finished, starts over rather
            // than running beside a second one, so the rooms it turned off since come back on.
            if (isRunning == true)
                StopCoroutine("ActivateRooms");

            // Claiming the rooms before the pass makes an off pass started by another volume that
            // shares a room skip it. Example: volumes A and B both select Lounge. If B's enter
            // runs after A's exit, canCullLounge ends false and A's delayed pass leaves Lounge on.
            turnOn = true;
            DoubleRoomCull(false);
            // Started by name because StopCoroutine with a string stops only coroutines that were
            // started with that same name.
            StartCoroutine("ActivateRooms");
        }
    }
    /// <summary>
    /// Releases the selected rooms and schedules the off pass 1.5 s later, which gives a
    /// neighbouring volume time to claim shared rooms or cancel the call. If this exit runs after
    /// the neighbour's enter, this write sets a shared room's flag back to true, and only the
    /// neighbour's OnTriggerStay cancel keeps that room on.
    /// </summary>
    private void OnTriggerExit(Collider collide)
    {
        if (collide.CompareTag("Player"))
        {
            hasEntered = false;
            turnOn = false;

            DoubleRoomCull(true);
            Invoke("DisableRoom", 1.5f);
        }
    }
    /// <summary>
    /// Selects every room on this component without starting a pass.
    /// </summary>
    public void AllTrue()
    {
        isLounge = true;
        isBridge = true;
        isMedical = true;
        isUpperLab = true;
        isDiningRoom = true;
        isAidensRoom =true;
        isMilasRoom=true;
        isSilasRoom=true;
        isUpperViewing=true;
        isConferenceRoom = true;
        isHangar = true;
        isLowerLab = true;
        isSecretRoom = true;
        isMaintenance = true;
        isScienceWing = true;
        isEngineering = true;
        isViewingRoomB = true;
        isLowerHallway = true;
        isMilasOffice = true;
        isEntrance = true;
        isLockerRoom = true;
        isUpperHallway = true;
        isPlanet = true;
        isEscapePod = true;
        isStationFront = true;
        isStationBack = true;
        isStationLeft = true;
        isStationRight = true;
        isStationTop = true;
        isStationBottom = true;
        isLowerLights = true;
        isUpperLights = true;
    }

    /// <summary>
    /// Turns every room on, selected or not, because turnAllOn passes each room test by itself.
    /// keepValues keeps the cull flags as they were. turnOn stays true after the pass ends, and
    /// unlike DisableRoom this starts even while another pass is running.
    /// </summary>
    public void EnableAll()
    {
        keepValues = true;
        turnOn = true;
        turnAllOn = true;

        StartCoroutine("ActivateRooms");
    }

    /// <summary>
    /// Re-culls the rooms recorded as off: it selects exactly the rooms whose cull flag is true and
    /// runs an off pass. That pass still skips any room whose canCull is false, unless turnAllOn is
    /// still set. Example: after EnableAll the cull flags still hold the earlier state, so this
    /// call turns only those rooms back off.
    /// </summary>
    public void SelectiveDisable()
    {
        turnOn = false;
        isLounge = cullLounge;
        isBridge = cullBridge;
        isMedical = cullMedical;
        isUpperLab = cullUpperLab;
        isDiningRoom = cullDiningRoom;
        isAidensRoom = cullAidensRoom;
        isMilasRoom = cullMilasRoom;
        isSilasRoom = cullSilasRoom;
        isUpperViewing = cullUpperViewing;
        isConferenceRoom = cullConferenceRoom;
        isHangar = cullHangar;
        isLowerLab = cullLowerLab;
        isSecretRoom = cullSecretRoom;
        isMaintenance = cullMaintenance;
        isScienceWing = cullScienceWing;
        isEngineering = cullEngineering;
        isViewingRoomB = cullViewingRoomB;
        isLowerHallway = cullLowerHallway;
        isMilasOffice = cullMilasOffice;
        isEntrance = cullEntrance;
        isLockerRoom = cullLockerRoom;
        isUpperHallway = cullUpperHallway;
        isPlanet = cullPlanet;
        isEscapePod = cullEscapePod;
        isStationFront = cullStationFront;
        isStationBack = cullStationBack;
        isStationLeft = cullStationLeft;
        isStationRight = cullStationRight;
        isStationTop = cullStationTop;
        isStationBottom = cullStationBottom;
        isUpperLights = cullUpperLights;
        isLowerLights = cullLowerLights;

        StartCoroutine("ActivateRooms");
    }


    /// <summary>
    /// Starts a pass only if no on pass is running. Its direction is whatever turnOn holds, which
    /// is false after an exit and by default, so exits and start-up use this as the off pass.
    /// </summary>
    public void DisableRoom()
    {
        if (isRunning == false)
        {
            StartCoroutine("ActivateRooms");
        }
    }

    /// <summary>
    /// Same as DisableRoom but two seconds later. An enter on this volume cancels it through
    /// CancelInvoke.
    /// </summary>
    public void DisableRoomLoad()
    {
        Invoke("DisableRoom", 2);

    }
    /// <summary>
    /// Copies this component's selection into the permission flags, overwriting any earlier value:
    /// selected rooms may be culled and all others may not.
    /// </summary>
    public void DisableCulling()
    {
        canCullLounge       = isLounge;
        canCullBridge       = isBridge;
        canCullMedical      = isMedical;
        canCullUpperLab     = isUpperLab;
        canCullDiningRoom   = isDiningRoom;
        canCullAidensRoom   = isAidensRoom;
        canCullMilasRoom    = isMilasRoom;
        canCullSilasRoom    = isSilasRoom;
        canCullUpperViewing = isUpperViewing;
        canCullConferenceRoom = isConferenceRoom;
        canCullHangar       = isHangar;
        canCullLowerLab     = isLowerLab;
        canCullSecretRoom   = isSecretRoom;
        canCullMaintenance  = isMaintenance;
        canCullScienceWing  = isScienceWing;
        canCullEngineering  = isEngineering;
        canCullViewingRoomB = isViewingRoomB;
        canCullLowerHallway = isLowerHallway;
        canCullMilasOffice  = isMilasOffice;
        canCullEntrance     = isEntrance;
        canCullLockerRoom   = isLockerRoom;
        canCullUpperHallway = isUpperHallway;
        canCullPlanet       = isPlanet;
        canCullEscapePod    = isEscapePod;
        canCullStationFront = isStationFront;
        canCullStationBack  = isStationBack;
        canCullStationLeft  = isStationLeft;
        canCullStationRight = isStationRight;
        canCullStationTop   = isStationTop;
        canCullStationBottom = isStationBottom;
        canCullUpperLights = isUpperLights;
        canCullLowerLights = isLowerLights;
    }

    /// <summary>
    /// Writes cullIt to the permission flag of each selected room and leaves unselected rooms'
    /// flags untouched. False claims the rooms for this volume and true releases them.
    /// </summary>
    public void DoubleRoomCull(bool cullIt)
    {
        if (isLounge)
            canCullLounge = cullIt;
        if (isBridge)
            canCullBridge = cullIt;
        if (isMedical)
            canCullMedical = cullIt;
        if (isUpperLab)
            canCullUpperLab = cullIt;
        if (isDiningRoom)
            canCullDiningRoom = cullIt;
        if (isAidensRoom)
            canCullAidensRoom = cullIt;
        if (isMilasRoom)
            canCullMilasRoom = cullIt;
        if (isSilasRoom)
            canCullSilasRoom = cullIt;
        if (isUpperViewing)
            canCullUpperViewing = cullIt;
        if (isConferenceRoom)
            canCullConferenceRoom = cullIt;
        if (isHangar)
            canCullHangar = cullIt;
        if (isLowerLab)
            canCullLowerLab = cullIt;
        if (isSecretRoom)
            canCullSecretRoom = cullIt;
        if (isMaintenance)
            canCullMaintenance = cullIt;
        if (isScienceWing)
            canCullScienceWing = cullIt;
        if (isEngineering)
            canCullEngineering = cullIt;
        if (isViewingRoomB)
            canCullViewingRoomB = cullIt;
        if (isLowerHallway)
            canCullLowerHallway = cullIt;
        if (isMilasOffice)
            canCullMilasOffice = cullIt;
        if (isEntrance)
            canCullEntrance = cullIt;
        if (isLockerRoom)
            canCullLockerRoom = cullIt;
        if (isUpperHallway)
            canCullUpperHallway = cullIt;
        if (isPlanet)
            canCullPlanet = cullIt;
        if (isEscapePod)
            canCullEscapePod = cullIt;
        if (isStationFront)
            canCullStationFront = cullIt;
        if (isStationBack)
            canCullStationBack = cullIt;
        if (isStationLeft)
            canCullStationLeft = cullIt;
        if (isStationRight)
            canCullStationRight = cullIt;
        if (isStationTop)
            canCullStationTop = cullIt;
        if (isStationBottom)
            canCullStationBottom = cullIt;
        if (isUpperLights)
            canCullUpperLights = cullIt;
        if (isLowerLights)
            canCullLowerLights = cullIt;
    }




    /// <summary>
    /// Switches one room: the master's array at once and, through a separate coroutine, the
    /// helper's parent a slice per frame. It returns the new cull flag: true after turning off,
    /// false after turning on, or the passed value unchanged while keepValues is set.
    /// </summary>
    bool SetRoomState(GameObject[] roomComponents, GameObject[] objectComponents, bool staticRoomState)
    {
        if (turnOn == true)
        {
            RoomChange(roomComponents, true);
            // Because the staggered change runs as its own coroutine, stopping ActivateRooms
            // leaves it running. An on change and an off change to the same helper parent can
            // therefore interleave.
            StartCoroutine(SlowCodeStateChange(objectComponents, true, false));
        }
        else
        {
            RoomChange(roomComponents, false);
            StartCoroutine(SlowCodeStateChange(objectComponents, false, true));
        }


        if (keepValues == false && turnOn == false)
            staticRoomState = true;

        if (keepValues == false && turnOn == true)
            staticRoomState = false;

        return staticRoomState;
    }

    /// <summary>
    /// Sets each non-null element to activeState. A null array and null elements are skipped.
    /// </summary>
    public void RoomChange(GameObject[] roomComponents, bool activeState)
    {
        if (roomComponents != null)
        {
            for (int a = 0; a < roomComponents.Length; a++)
            {
                if (roomComponents[a] != null)
                {
                    if (activeState == false)
                        roomComponents[a].SetActive(false);
                    else
                        roomComponents[a].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Only the last element's direct children are staggered. After one frame they are switched in
    /// slices of about a sixth of the child count, with a frame between slices, then after one more
    /// frame every element of the array is set at once. Example: 30 children give a threshold of 5,
    /// so six slices and eight frames in all. With 3 children the threshold is 0.5, so each child
    /// gets its own frame. Nothing happens for a null or empty array or a null last element.
    /// </summary>
    IEnumerator SlowCodeStateChange(GameObject[] parentObject, bool activeState, bool callFunction)
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        if (parentObject != null && parentObject.Length > 0 && parentObject[parentObject.Length - 1] != null)
        {
            float childNum = parentObject[parentObject.Length - 1].transform.childCount;
            int counter = 0;
            yield return waitEnd;
            foreach (Transform child in parentObject[parentObject.Length - 1].transform)
            {
                if (child != null)
                {
                    child.gameObject.SetActive(activeState);
                }

                counter++;
                if (counter >= childNum / 6f)
                {
                    counter = 0;
                    yield return waitEnd;
                }
            }
            yield return waitEnd;

            RoomChange(parentObject, activeState);
        }
    }

    /// <summary>
    /// One pass over all rooms in a fixed order. Each switched room's result is stored in its
    /// shared cull flag, then the pass waits a frame. A room is switched when it is selected and
    /// cullable, or selected while turnOn is set. Because &amp;&amp; binds tighter than ||,
    /// turnAllOn alone also qualifies every room: EnableAll on a volume with only isLounge set
    /// still switches Bridge.
    /// </summary>
    public IEnumerator ActivateRooms()
    {
        WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();

        // Only on passes mark isRunning, so DisableRoom will not start an off pass during one,
        // while two off passes can still run side by side.
        if (turnOn || turnAllOn)
            isRunning = true;
        while (levelLoaded == false)
        {
            yield return waitEndFrame;
        }
        if ((isLounge == true && canCullLounge == true) || (isLounge == true && turnOn == true || turnAllOn == true))
        {
            cullLounge = SetRoomState(masterScriptInstance.inLounge, codeHelperInstance.inLounge, cullLounge);
            yield return waitEndFrame;
        }
        if ((isBridge == true && canCullBridge == true) || (isBridge == true && turnOn == true || turnAllOn == true))
        {
            cullBridge = SetRoomState(masterScriptInstance.inBridge, codeHelperInstance.inBridge, cullBridge);
            yield return waitEndFrame;
        }
        if ((isHangar == true && canCullHangar == true) || (isHangar == true && turnOn == true || turnAllOn == true))
        {
            cullHangar = SetRoomState(masterScriptInstance.inHangar, codeHelperInstance.inHangar, cullHangar);
            yield return waitEndFrame;
        }

        if ((isMedical == true && canCullMedical == true) || (isMedical == true && turnOn == true || turnAllOn == true))
        {
            cullMedical = SetRoomState(masterScriptInstance.inMedical, codeHelperInstance.inMedical, cullMedical);
            yield return waitEndFrame;
        }
        if ((isLockerRoom == true && canCullLockerRoom == true) || (isLockerRoom == true && turnOn == true || turnAllOn == true))
        {
            cullLockerRoom = SetRoomState(masterScriptInstance.inLockerRoom, codeHelperInstance.inLockerRoom, cullLockerRoom);
            yield return waitEndFrame;
        }
        if ((isAidensRoom == true && canCullAidensRoom == true) || (isAidensRoom == true && turnOn == true || turnAllOn == true))
        {
            cullAidensRoom = SetRoomState(masterScriptInstance.inAidensRoom, codeHelperInstance.inAidensRoom, cullAidensRoom);
            yield return waitEndFrame;
        }
        if ((isMilasRoom == true && canCullMilasRoom == true) || (isMilasRoom == true && turnOn == true || turnAllOn == true))
        {
            cullMilasRoom = SetRoomState(masterScriptInstance.inMilasRoom, codeHelperInstance.inMilasRoom, cullMilasRoom);
            yield return waitEndFrame;
        }
        if ((isSilasRoom == true && canCullSilasRoom == true) || (isSilasRoom == true && turnOn == true || turnAllOn == true))
        {
            cullSilasRoom = SetRoomState(masterScriptInstance.inSilasRoom, codeHelperInstance.inSilasRoom, cullSilasRoom);
            yield return waitEndFrame;
        }
        if ((isUpperLab == true && canCullUpperLab == true) || (isUpperLab == true && turnOn == true || turnAllOn == true))
        {
            cullUpperLab = SetRoomState(masterScriptInstance.inUpperLab, codeHelperInstance.inUpperLab, cullUpperLab);
            yield return waitEndFrame;
        }
        if ((isLowerLab == true && canCullLowerLab == true) || (isLowerLab == true && turnOn == true || turnAllOn == true))
        {
            cullLowerLab = SetRoomState(masterScriptInstance.inLowerLab, codeHelperInstance.inLowerLab, cullLowerLab);
            yield return waitEndFrame;
        }
        if ((isUpperHallway == true && canCullUpperHallway == true) || (isUpperHallway == true && turnOn == true || turnAllOn == true))
        {
            cullUpperHallway = SetRoomState(masterScriptInstance.inUpperHallway, codeHelperInstance.inUpperHallway, cullUpperHallway);
            yield return waitEndFrame;
        }
        if ((isLowerHallway == true && canCullLowerHallway == true) || (isLowerHallway == true && turnOn == true || turnAllOn == true))
        {
            cullLowerHallway = SetRoomState(masterScriptInstance.inLowerHallway, codeHelperInstance.inLowerHallway, cullLowerHallway);
            yield return waitEndFrame;
        }
        if ((isDiningRoom == true && canCullDiningRoom == true) || (isDiningRoom == true && turnOn == true || turnAllOn == true))
        {
            cullDiningRoom = SetRoomState(masterScriptInstance.inDiningRoom, codeHelperInstance.inDiningRoom, cullDiningRoom);
            yield return waitEndFrame;
        }
        if ((isSecretRoom == true && canCullSecretRoom == true) || (isSecretRoom == true && turnOn == true || turnAllOn == true))
        {
            cullSecretRoom = SetRoomState(masterScriptInstance.inSecretRoom, codeHelperInstance.inSecretRoom, cullSecretRoom);
            yield return waitEndFrame;
        }
        if ((isMaintenance == true && canCullMaintenance == true) || (isMaintenance == true && turnOn == true || turnAllOn == true))
        {
            cullMaintenance = SetRoomState(masterScriptInstance.inMaintenance, codeHelperInstance.inMaintenance, cullMaintenance);
            yield return waitEndFrame;
        }
        if ((isEntrance == true && canCullEntrance == true) || (isEntrance == true && turnOn == true || turnAllOn == true))
        {
            cullEntrance = SetRoomState(masterScriptInstance.inEntrance, codeHelperInstance.inEntrance, cullEntrance);
            yield return waitEndFrame;
        }
        if ((isUpperViewing == true && canCullUpperViewing == true) || (isUpperViewing == true && turnOn == true || turnAllOn == true))
        {
            cullUpperViewing = SetRoomState(masterScriptInstance.inUpperViewing, codeHelperInstance.inUpperViewing, cullUpperViewing);
            yield return waitEndFrame;
        }
        if ((isViewingRoomB == true && canCullViewingRoomB == true) || (isViewingRoomB == true && turnOn == true || turnAllOn == true))
        {
            cullViewingRoomB = SetRoomState(masterScriptInstance.inViewingRoomB, codeHelperInstance.inViewingRoomB, cullViewingRoomB);
            yield return waitEndFrame;
        }
        if ((isConferenceRoom == true && canCullConferenceRoom == true) || (isConferenceRoom == true && turnOn == true || turnAllOn == true))
        {
            cullConferenceRoom = SetRoomState(masterScriptInstance.inConferenceRoom, codeHelperInstance.inConferenceRoom, cullConferenceRoom);
            yield return waitEndFrame;
        }
        if ((isScienceWing == true && canCullScienceWing == true) || (isScienceWing == true && turnOn == true || turnAllOn == true))
        {
            cullScienceWing = SetRoomState(masterScriptInstance.inScienceWing, codeHelperInstance.inScienceWing, cullScienceWing);
            yield return waitEndFrame;
        }
        if ((isMilasOffice == true && canCullMilasOffice == true) || (isMilasOffice == true && turnOn == true || turnAllOn == true))
        {
            cullMilasOffice = SetRoomState(masterScriptInstance.inMilasOffice, codeHelperInstance.inMilasOffice, cullMilasOffice);
            yield return waitEndFrame;
        }
        if ((isEngineering == true && canCullEngineering == true) || (isEngineering == true && turnOn == true || turnAllOn == true))
        {
            cullEngineering = SetRoomState(masterScriptInstance.inEngineering, codeHelperInstance.inEngineering, cullEngineering);
            yield return waitEndFrame;
        }
        if ((isEscapePod == true && canCullEscapePod == true) || (isEscapePod == true && turnOn == true || turnAllOn == true))
        {
            cullEscapePod = SetRoomState(masterScriptInstance.inEscapePod, codeHelperInstance.inEscapePod, cullEscapePod);
            yield return waitEndFrame;
        }
        if ((isPlanet == true && canCullPlanet == true) || (isPlanet == true && turnOn == true || turnAllOn == true))
        {
            cullPlanet = SetRoomState(masterScriptInstance.inPlanet, codeHelperInstance.inPlanet, cullPlanet);
            yield return waitEndFrame;
        }
        if ((isStationFront == true && canCullStationFront == true) || (isStationFront == true && turnOn == true || turnAllOn == true))
        {
            cullStationFront = SetRoomState(masterScriptInstance.inStationFront, codeHelperInstance.inStationFront, cullStationFront);
            yield return waitEndFrame;
        }
        if ((isStationBack == true && canCullStationBack == true) || (isStationBack == true && turnOn == true || turnAllOn == true))
        {
            cullStationBack = SetRoomState(masterScriptInstance.inStationBack, codeHelperInstance.inStationBack, cullStationBack);
            yield return waitEndFrame;
        }
        if ((isStationTop == true && canCullStationTop == true) || (isStationTop == true && turnOn == true || turnAllOn == true))
        {
            cullStationTop = SetRoomState(masterScriptInstance.inStationTop, codeHelperInstance.inStationTop, cullStationTop);
            yield return waitEndFrame;
        }
        if ((isStationBottom == true && canCullStationBottom == true) || (isStationBottom == true && turnOn == true || turnAllOn == true))
        {
            cullStationBottom = SetRoomState(masterScriptInstance.inStationBottom, codeHelperInstance.inStationBottom, cullStationBottom);
            yield return waitEndFrame;
        }
        if ((isStationLeft == true && canCullStationLeft == true) || (isStationLeft == true && turnOn == true || turnAllOn == true))
        {
            cullStationLeft = SetRoomState(masterScriptInstance.inStationLeft, codeHelperInstance.inStationLeft, cullStationLeft);
            yield return waitEndFrame;
        }
        if ((isStationRight == true && canCullStationRight == true) || (isStationRight == true && turnOn == true || turnAllOn == true))
        {
            cullStationRight = SetRoomState(masterScriptInstance.inStationRight, codeHelperInstance.inStationRight, cullStationRight);
            yield return waitEndFrame;
        }
        if ((isUpperLights == true && canCullUpperLights == true) || (isUpperLights == true && turnOn == true || turnAllOn == true))
        {
            cullUpperLights = SetRoomState(masterScriptInstance.inUpperLights, codeHelperInstance.inUpperLights, cullUpperLights);
            yield return waitEndFrame;
        }
        if ((isLowerLights == true && canCullLowerLights == true) || (isLowerLights == true && turnOn == true || turnAllOn == true))
        {
            cullLowerLights = SetRoomState(masterScriptInstance.inLowerLights, codeHelperInstance.inLowerLights, cullLowerLights);
            yield return waitEndFrame;
        }

        // Reset only when a pass reaches its end. A pass stopped by StopCoroutine skips these
        // lines, and the next pass to finish resets them.
        isRunning = false;
        keepValues = false;
        turnAllOn = false;
    }
}
