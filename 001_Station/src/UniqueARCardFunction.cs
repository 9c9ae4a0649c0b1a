/*
 * Tracks which station areas the player has unlocked and drives the matching AR-card icons, lock
 * images and doors. Each public method handles one progression step, such as a bracelet, key,
 * power or dial. It sets door Locked flags, hides lock Images, toggles icon objects and marks the
 * related ArTrigger's firstTime flag. The hangar and bridge dial methods take dial numbers 1–4,
 * update two open flags and fire enable/disable events once per transition, with timed follow-ups
 * scheduled through Invoke by method name. LoadInformation rebuilds the visual state from the
 * stored flags by replaying the same methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Station.Interaction;
using Station.Level.Lounge;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class UniqueARCardFunction : MonoBehaviour
{
    public InteractiveDoor loungeDoor;
    public Image lockedLounge;
    public GameObject loungeIcon1;
    public GameObject loungeIcon2;
    /// <summary>
    /// HideInInspector hides these public flags in the Inspector while Unity still serializes them.
    /// </summary>
    [HideInInspector]
    public bool loungeIsPowered = false;
    public ArTrigger loungeTrigger;
    public float waitTime;
    [HideInInspector]
    public bool haveBraceletMila = false;
    [HideInInspector]
    public bool lifeSupport = false;
    public InteractiveDoor bridgeDoor;
    public Image lockedBridge;
    public GameObject[] bridgeIcons;
    public GameObject robotObjective;
    public ArTrigger bridgeTrigger;
    [HideInInspector]
    public bool hasMagnetic = false;
    [HideInInspector]
    public bool hasGlow = false;
    public InteractiveDoor MaintenanceOffice;
    public Image lockedMaintenanceOffice;
    public Image lockedMaintenanceOffice2;
    [HideInInspector]
    public bool haveBraceletAiden = false;
    public GameObject[] cardIcons;
    public ArTrigger maintenanceTrigger;
    public GameObject[] robotIcons;
    public ArTrigger robotTrigger;
    public GameObject goodEspialPiece;
    public GameObject badEspialPiece;
    public GameObject[] HangarIcons;
    public GameObject[] hangarCrates;
    public GameObject hangarShield;
    public Image lockedHangar;
    public Image lockedHangar2;
    public GravityVolume gravityChanger;
    public InteractiveDoor hangarDoor;
    public InteractiveDoor engineeringDoor;
    public Image dialOneHangar;
    public Image dialTwoHangar;
    /// <summary>
    /// Set by HangarDoor dials 1 and 2 and cleared by 3 and 4; the hangar opens when both are true.
    /// </summary>
    public bool open1Hangar = false;
    public bool open2Hangar = false;
    /// <summary>
    /// Guards HangarDoor's open and close branches so each runs only on a transition;
    /// LoadInformation also reads it.
    /// </summary>
    public bool isOpen = false;
    /// <summary>
    /// Set by GravitySwitch; LoadInformation replays gravity and crate physics from it when the
    /// hangar is open.
    /// </summary>
    public bool isGravityChanged = false;
    public GameObject astroBody;
    public GameObject hangarMoment;
    public GameObject pressureSpinner;
    public GameObject nobsAndSliders;
    public GameObject[] emoAir;
    public GameObject airPuff;
    public AudioSource airAudio;
    /// <summary>
    /// FormerlySerializedAs lets data saved under the earlier field names keep its event wiring.
    /// </summary>
    [SerializeField]
    [FormerlySerializedAs("powerUpEvent")]
    private UnityEvent lockdownEnabledEvent;
    [SerializeField]
    [FormerlySerializedAs("powerDownEvent")]
    private UnityEvent lockdownDisabledEvent;
    /// <summary>
    /// Records whether lockdownEnabledEvent fired last, so the enable and disable events alternate
    /// and neither fires twice in a row.
    /// </summary>
    private bool lockedWasEnabled = false;
    [SerializeField] private UnityEvent airlockEnabledEvent;
    [SerializeField] private UnityEvent airlockDisabledEvent;
    /// <summary>
    /// Same alternation guard for the airlock events in HangarDoor.
    /// </summary>
    private bool airlockWasEnabled = false;
    public GameObject[] labIcons;
    public bool hasSilasBracelet = false;
    public InteractiveDoor[] labDoors;
    public Image lockedLabDoors;
    public ArTrigger labTrigger;
    public GameObject labDecomtaminationTrigger;
    public GameObject[] silasRoomIcons;
    public bool isPowerRestored = false;
    public InteractiveDoor silasDoor;
    public Image lockedSilasDoor;
    public ArTrigger silasTrigger;
    public GameObject doorFlicker;
    public bool hasScienceWingKey = false;
    public Image lockedScienceWingDoor;
    public Image lockedScienceWingDoor2;
    public InteractiveDoor scienceWingDoor1;
    public InteractiveDoor scienceWingDoor2;
    public GameObject[] scienceARIcons;
    public ArTrigger scienceTrigger;
    /// <summary>
    /// Records that the lower science door was requested; ScienceWing and ScienceWingDoor each
    /// unlock it only when the other condition also holds.
    /// </summary>
    public bool openLowerScienceDoor = false;
    public Animator bridgeShutters1;
    public Animator bridgeShutters2;
    public TurnOffLights bridgeLights;
    public ShakeTriggerNew bridgeShake;
    public InteractiveDoor lowerBridgeDoor;
    public Color enabledColor;
    public Color disabledColor;
    public Image dialOne;
    public Image dialTwo;
    public GameObject enabledGradient;
    public GameObject disabledGradient;
    /// <summary>
    /// Bridge shutter dial states, set by BridgeShutters dials 1 and 2 and cleared by 3 and 4.
    /// </summary>
    public bool open1 = false;
    public bool open2 = false;
    public Color lockedDoorColor;
    public FirstPersonController playerGuy;
    [HideInInspector]
    public bool milaRoomUnlocked = false;
    public Image lockedMilaRoom;
    [HideInInspector]
    public bool lowerLabUnlocked;
    public Image lockedLowerLab;
    [HideInInspector]
    public bool stairwellUnlocked;
    public Image lockedStairwell1;
    public Image lockedStairwell2;

    public void Bridge()
    {
        // Icon index pairs: 0/3 show whether both conditions are met, 1/4 whether the bracelet is
        // held, 2/5 whether life support is on. For example, bracelet without life support turns
        // on 1, 3 and 5. bridgeIcons needs at least six entries, and only this first case unlocks
        // the door.
        if(haveBraceletMila && lifeSupport)
        {
            bridgeIcons[0].SetActive(true);
            bridgeIcons[1].SetActive(true);
            bridgeIcons[2].SetActive(true);
            bridgeIcons[3].SetActive(false);
            bridgeIcons[4].SetActive(false);
            bridgeIcons[5].SetActive(false);
            bridgeDoor.Locked = false;
            lockedBridge.enabled = false;
        }
        else if (haveBraceletMila && !lifeSupport)
        {
            bridgeIcons[0].SetActive(false);
            bridgeIcons[1].SetActive(true);
            bridgeIcons[2].SetActive(false);
            bridgeIcons[3].SetActive(true);
            bridgeIcons[4].SetActive(false);
            bridgeIcons[5].SetActive(true);
        }
        else if (!haveBraceletMila && lifeSupport)
        {
            bridgeIcons[0].SetActive(false);
            bridgeIcons[1].SetActive(false);
            bridgeIcons[2].SetActive(true);
            bridgeIcons[3].SetActive(true);
            bridgeIcons[4].SetActive(true);
            bridgeIcons[5].SetActive(false);
        }
        else
        {
            bridgeIcons[0].SetActive(false);
            bridgeIcons[1].SetActive(false);
            bridgeIcons[2].SetActive(false);
            bridgeIcons[3].SetActive(true);
            bridgeIcons[4].SetActive(true);
            bridgeIcons[5].SetActive(true);
        }
        // Runs after every branch, even when the bridge stays locked.
        bridgeTrigger.firstTime = true;
    }

    public void Lounge()
    {
        // Does nothing in free-roam mode; otherwise icon 1 and the lock image mark an unpowered
        // lounge, and icon 2 marks a powered one.
        if (!SinglePuzzleEvent.Instance.freeRoam)
        {
            if (loungeIsPowered)
            {
                loungeIcon1.SetActive(false);
                loungeIcon2.SetActive(true);
                loungeTrigger.firstTime = true;
                lockedLounge.enabled = false;
            }
            else
            {
                loungeIcon1.SetActive(true);
                loungeIcon2.SetActive(false);
                lockedLounge.enabled = true;
            }
        }
    }

    public void Robot()
    {
        // Uses the same index pairing as Bridge for hasMagnetic and hasGlow on icons 0–5. Only the
        // combined case also sets icons 6–11, shows the objective and swaps the good and bad
        // espial pieces, so robotIcons needs at least twelve entries.
        if(hasMagnetic && hasGlow)
        {
            robotIcons[0].SetActive(true);
            robotIcons[1].SetActive(true);
            robotIcons[2].SetActive(true);
            robotIcons[3].SetActive(false);
            robotIcons[4].SetActive(false);
            robotIcons[5].SetActive(false);
            robotIcons[6].SetActive(false);
            robotIcons[7].SetActive(true);
            robotIcons[8].SetActive(true);
            robotIcons[9].SetActive(false);
            robotIcons[10].SetActive(true);
            robotIcons[11].SetActive(false);
            robotObjective.SetActive(true);
            goodEspialPiece.SetActive(true);
            badEspialPiece.SetActive(false);
        }
        else if (hasMagnetic && !hasGlow)
        {
            robotIcons[0].SetActive(false);
            robotIcons[1].SetActive(true);
            robotIcons[2].SetActive(false);
            robotIcons[3].SetActive(true);
            robotIcons[4].SetActive(false);
            robotIcons[5].SetActive(true);
        }
        else if (!hasMagnetic && hasGlow)
        {
            robotIcons[0].SetActive(false);
            robotIcons[1].SetActive(false);
            robotIcons[2].SetActive(true);
            robotIcons[3].SetActive(true);
            robotIcons[4].SetActive(true);
            robotIcons[5].SetActive(false);
        }
        else
        {
            robotIcons[0].SetActive(false);
            robotIcons[1].SetActive(false);
            robotIcons[2].SetActive(false);
            robotIcons[3].SetActive(true);
            robotIcons[4].SetActive(true);
            robotIcons[5].SetActive(true);
        }
        robotTrigger.firstTime = true;
    }

    public void Maintenance()
    {
        // Acts only once haveBraceletAiden is set; without it nothing changes, including the
        // trigger flag.
        if(haveBraceletAiden)
        {
            MaintenanceOffice.Locked = false;
            cardIcons[0].SetActive(true);
            cardIcons[1].SetActive(true);
            cardIcons[2].SetActive(false);
            cardIcons[3].SetActive(false);
            maintenanceTrigger.firstTime = true;
            lockedMaintenanceOffice.enabled = false;
            lockedMaintenanceOffice2.enabled = false;
        }
    }

    //Hangar Methods Start

    public void HangarDoor(int dialNum)
    {
        // Dial numbers 1 and 2 open the first and second hangar dial, and 3 and 4 close them. Any
        // other number changes no flag but still re-evaluates the two transitions below.
        if(dialNum == 1)
        {
            open1Hangar = true;
            dialOneHangar.color = enabledColor;
            // Layer 2 is Unity's Ignore Raycast layer, so an opened dial stops receiving raycasts.
            dialOneHangar.gameObject.layer = 2;
            dialOneHangar.gameObject.GetComponent<SwingPull>().remoteRelease = true;
        }
        if (dialNum == 2)
        {
            open2Hangar = true;
            dialTwoHangar.color = enabledColor;
            dialTwoHangar.gameObject.layer = 2;
            dialTwoHangar.gameObject.GetComponent<SwingPull>().remoteRelease = true;
        }

        // Closing a dial only clears its flag and recolours it; its layer is left as it was.
        if (dialNum == 3)
        {
            open1Hangar = false;
            dialOneHangar.color = disabledColor;
        }
        if (dialNum == 4)
        {
            open2Hangar = false;
            dialTwoHangar.color = disabledColor;
        }

        // Opens only on the transition. Example: dial 1 and then dial 2 opens the hangar on the
        // second call; calling dial 2 again does nothing, because isOpen is already true.
        if (open1Hangar && open2Hangar && isOpen == false)
        {
            hangarShield.SetActive(true);
            lockedHangar.enabled = false;
            lockedHangar2.enabled = false;
            isOpen = true;
            HangarIcons[1].SetActive(false);
            nobsAndSliders.SetActive(false);
            pressureSpinner.SetActive(true);
            // Invoke schedules by method name. PlayerMove restores control after 0.2 s, and
            // SetHangarIcons runs after 3 s, scheduling OpenHangarDoors 1 s later; renaming any of
            // these methods requires updating the strings.
            Invoke("PlayerMove", 0.2f);
            Invoke("SetHangarIcons", 3f);
            dialOneHangar.gameObject.layer = 2;
            dialTwoHangar.gameObject.layer = 2;
            if (!airlockWasEnabled)
            {
                airlockEnabledEvent.Invoke();
                airlockWasEnabled = true;
            }
        }
        // Closes only when both dials are closed while isOpen is true. With exactly one dial open,
        // neither branch runs and the hangar keeps its state.
        if(!open1Hangar && !open2Hangar && isOpen == true)
        {
            HangarIcons[0].SetActive(true);
            HangarIcons[1].SetActive(true);
            HangarIcons[2].SetActive(false);
            HangarIcons[3].SetActive(false);
            // The doors lock at once, while HangarShield hides the shield and turns gravity off 2
            // s later.
            Invoke("HangarShield", 2f);
            isOpen = false;
            CloseHangarDoor();
            lockedHangar.enabled = true;
            lockedHangar2.enabled = true;
            if (airlockWasEnabled)
            {
                airlockDisabledEvent.Invoke();
                airlockWasEnabled = false;
            }
        }
    }

    /// <summary>
    /// Invoked after the hangar closes; hides the shield and turns the remote gravity off.
    /// </summary>
    void HangarShield()
    {
        hangarShield.SetActive(false);
        gravityChanger.RemoteGravityOff();
    }

    void PlayerMove()
    {
        // Gives control back to the player by re-enabling camera rotation, movement and zoom and
        // clearing the menu-engaged flags.
        playerGuy.canRotateCamera = true;
        playerGuy.canMoveCharacter = true;
        // SmoothZoom, MenuHold and PlayerMenu are reached through static members, so these
        // settings are shared rather than per instance.
        SmoothZoom.canZoom = true;
        MenuHold.isEngaged = false;
        PlayerMenu.isEngaged = false;
    }

    void CloseHangarDoor()
    {
        // Locks and closes both the hangar and engineering doors; used by HangarDoor's close
        // branch and by LoadInformation.
        hangarDoor.Locked = true;
        hangarDoor.CloseDoor();
        engineeringDoor.Locked = true;
        engineeringDoor.CloseDoor();
    }

    void SetHangarIcons()
    {
        // Runs 3 s after opening: shows icons 2–3, restores the knobs and sliders, hides the
        // pressure spinner and schedules OpenHangarDoors 1 s later.
        HangarIcons[0].SetActive(false);
        HangarIcons[1].SetActive(false);
        HangarIcons[2].SetActive(true);
        HangarIcons[3].SetActive(true);
        nobsAndSliders.SetActive(true);
        pressureSpinner.SetActive(false);
        Invoke("OpenHangarDoors", 1f);
    }

    void OpenHangarDoors()
    {
        // Leaves the hangar door locked while the milaDeath scene1Enabled flag on
        // SinglePuzzleEvent is set.
        if (!SinglePuzzleEvent.Instance.milaDeath.scene1Enabled)
        {
            hangarDoor.Locked = false;
            hangarDoor.GetComponent<SphereCollider>().enabled = true;
        }
    }

    public void GravitySwitch()
    {
        // Turns remote gravity on, releases the crates, unlocks engineering, shows the body after
        // 0.5 s and freezes the crates again after 4 s through DisableMove.
        isGravityChanged = true;
        gravityChanger.RemoteGravityOn();
        for (int i = 0; i < hangarCrates.Length; i++)
        {
            // A non-kinematic Rigidbody is moved by physics, so each crate reacts to the new
            // gravity.
            hangarCrates[i].GetComponent<Rigidbody>().isKinematic = false;
        }
        engineeringDoor.Locked = false;
        Invoke("AstroBody", 0.5f);
        Invoke("DisableMove", 4f);
    }

    void DisableMove()
    {
        for (int i = 0; i < hangarCrates.Length; i++)
        {
            // Makes each crate kinematic again, so it stops reacting to physics where it ended up.
            hangarCrates[i].GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    void AstroBody()
    {
        astroBody.SetActive(true);
    }

    //Hangar Methods End

    public void SilasRoom()
    {
        // Unlocks Silas's door, enables the lab decontamination trigger and sets isPowerRestored
        // so LoadInformation replays this. It also stops the door light flicker on every
        // LightFlickerPulse attached to doorFlicker, plus the one on the static silasDoorLight
        // object.
        silasRoomIcons[0].SetActive(false);
        silasRoomIcons[1].SetActive(false);
        silasRoomIcons[2].SetActive(true);
        silasRoomIcons[3].SetActive(true);
        silasDoor.Locked = false;
        lockedSilasDoor.enabled = false;
        labDecomtaminationTrigger.SetActive(true);
        isPowerRestored = true;
        silasTrigger.firstTime = true;
        LightFlickerPulse[] flickerComponents = doorFlicker.GetComponents<LightFlickerPulse>();
        foreach(LightFlickerPulse flicker in flickerComponents)
        {
            flicker.enabled = false;
        }
        LightFlickerPulse.silasDoorLight.GetComponent<LightFlickerPulse>().enabled = false;
    }

    public void LabOpen()
    {
        // Skips everything when the first lab icon is null or destroyed, through Unity's ==
        // overload. Otherwise it unlocks every lab door and sets hasSilasBracelet for
        // LoadInformation.
        if (labIcons[0] != null)
        {
            labIcons[0].SetActive(true);
            labIcons[1].SetActive(true);
            labIcons[2].SetActive(false);
            labIcons[3].SetActive(false);
            for (int i = 0; i < labDoors.Length; i++)
            {
                labDoors[i].Locked = false;
            }
            lockedLabDoors.enabled = false;
            hasSilasBracelet = true;
            labTrigger.firstTime = true;
        }
    }

    public void BridgeShutters(int dialNum)
    {
        // Uses the same dial numbering as HangarDoor (1/2 open, 3/4 close) and also drives the
        // Open1 and Open2 bools on both shutter animators.
        if (dialNum == 1)
        {
            bridgeShutters1.SetBool("Open1", true);
            bridgeShutters2.SetBool("Open1", true);
            open1 = true;
            dialOne.color = enabledColor;
            dialOne.gameObject.layer = 2;
            dialOne.gameObject.GetComponent<SwingPull>().remoteRelease = true;
        }
        if (dialNum == 2)
        {
            bridgeShutters1.SetBool("Open2", true);
            bridgeShutters2.SetBool("Open2", true);
            open2 = true;
            dialTwo.color = enabledColor;
            dialTwo.gameObject.layer = 2;
            dialTwo.gameObject.GetComponent<SwingPull>().remoteRelease = true;
        }
        if (dialNum == 3)
        {
            bridgeShutters1.SetBool("Open1", false);
            bridgeShutters2.SetBool("Open1", false);
            open1 = false;
            dialOne.color = disabledColor;
        }
        if (dialNum == 4)
        {
            bridgeShutters1.SetBool("Open2", false);
            bridgeShutters2.SetBool("Open2", false);
            open2 = false;
            dialTwo.color = disabledColor;
        }
        // This branch has no isOpen-style guard, so it re-runs on every call while both dials are
        // open; only the lockdown event is limited to one firing by lockedWasEnabled.
        if (open1 && open2)
        {
            enabledGradient.SetActive(true);
            disabledGradient.SetActive(false);
            bridgeLights.TurnOnPower();
            bridgeShake.flicker = true;
            lowerBridgeDoor.Locked = false;
            if (!lockedWasEnabled)
            {
                lockdownEnabledEvent.Invoke();
                lockedWasEnabled = true;
            }
        }
        if (!open1 && !open2)
        {
            disabledGradient.SetActive(true);
            enabledGradient.SetActive(false);
            bridgeLights.TurnOffPower();
            // The event and the shake flicker are cleared only when a lockdown had been enabled.
            if (lockedWasEnabled)
            {
                lockdownDisabledEvent.Invoke();
                bridgeShake.flicker = false;
                lockedWasEnabled = false;
            }
        }
    }

    public void LoadInformation()
    {
        // Shutter animations play 30 times faster for 1 s so the restored Open1/Open2 states are
        // reached almost at once; then ResetSpeed sets the speed back to 1.
        bridgeShutters1.speed = 30f;
        bridgeShutters2.speed = 30f;
        Invoke("ResetSpeed", 1f);

        // These four check their own flags internally, so they always run; the calls below run
        // only when their flag is set.
        Bridge();
        Robot();
        Lounge();
        Maintenance();
        if(hasSilasBracelet)
        {
            LabOpen();
        }
        if(hasScienceWingKey)
        {
            ScienceWing();
        }
        if(isPowerRestored)
        {
            SilasRoom();
        }
        // Restores an opened hangar directly instead of through HangarDoor's open branch, so
        // neither the airlock event nor PlayerMove fires here.
        if(isOpen)
        {
            HangarIcons[0].SetActive(false);
            HangarIcons[1].SetActive(false);
            HangarIcons[2].SetActive(true);
            HangarIcons[3].SetActive(true);
            hangarShield.SetActive(true);
            lockedHangar.enabled = false;
            lockedHangar2.enabled = false;
            isOpen = true;
            dialOneHangar.gameObject.layer = 2;
            dialTwoHangar.gameObject.layer = 2;
            OpenHangarDoors();
            // Replays GravitySwitch's effects without its 0.5 s delay and marks the hangar Moment
            // as already triggered.
            if (isGravityChanged)
            {
                for (int i = 0; i < hangarCrates.Length; i++)
                {
                    hangarCrates[i].GetComponent<Rigidbody>().isKinematic = false;
                }
                gravityChanger.RemoteGravityOn();
                hangarMoment.SetActive(false);
                hangarMoment.GetComponent<Station.Audio.Mixer.Moment>().BeenTriggered = true;
                AstroBody();
                Invoke("DisableMove", 4f);
            }
        }
        if(!isOpen)
        {
            // Closed hangar: shows the locked icons, hides the shield after 0.2 s and locks both
            // doors.
            HangarIcons[0].SetActive(true);
            HangarIcons[1].SetActive(true);
            HangarIcons[2].SetActive(false);
            HangarIcons[3].SetActive(false);
            Invoke("HangarShield", 0.2f);
            isOpen = false;
            CloseHangarDoor();
        }
        // Replays each dial: 1 and 2 restore an open dial's flag, colour, layer and release flag,
        // while 3 and 4 restore a closed dial's flag and colour. Because isOpen is already set,
        // the open transition does not repeat.
        if (open1Hangar)
        {
            HangarDoor(1);
        }
        else
        {
            HangarDoor(3);
        }
        if (open2Hangar)
        {
            HangarDoor(2);
        }
        else
        {
            HangarDoor(4);
        }
        if(lowerLabUnlocked == true)
        {
            LowerLabDoor();
        }
        if(stairwellUnlocked == true)
        {
            UpperHallwayStairwell();
        }
    }

    public void EmoAir()
    {
        // Starting the coroutine by its string name is what lets StopEmoAir cancel it with
        // StopCoroutine by name.
        StartCoroutine("EmoAirRoutine");
    }

    public void StopEmoAir()
    {
        // Cancels the sequence and hides all three air objects and the puff, whatever step it had
        // reached.
        StopCoroutine("EmoAirRoutine");
        emoAir[0].SetActive(false);
        emoAir[1].SetActive(false);
        emoAir[2].SetActive(false);
        airPuff.SetActive(false);
    }

    public IEnumerator EmoAirRoutine()
    {
        // Shows emoAir 0, 1 and 2 and then airPuff one second apart (at 1, 2, 3 and 4 s), reusing
        // one WaitForSeconds instance.
        WaitForSeconds waitSeconds = new WaitForSeconds(1f);
        yield return waitSeconds;
        emoAir[0].SetActive(true);
        yield return waitSeconds;
        emoAir[1].SetActive(true);
        yield return waitSeconds;
        emoAir[2].SetActive(true);
        yield return waitSeconds;
        airPuff.SetActive(true);
    }

    public void ScienceWing()
    {
        // Unlocks the first science wing door and records the key. The second door opens here only
        // if ScienceWingDoor was called earlier; otherwise ScienceWingDoor opens it later, so
        // either call order unlocks both doors.
        scienceARIcons[0].SetActive(false);
        scienceARIcons[1].SetActive(true);
        scienceWingDoor1.Locked = false;
        hasScienceWingKey = true;
        scienceTrigger.firstTime = true;
        lockedScienceWingDoor.enabled = false;
        if(openLowerScienceDoor == true)
        {
            scienceWingDoor2.Locked = false;
            lockedScienceWingDoor2.enabled = false;
        }
    }

    public void ScienceWingDoor()
    {
        openLowerScienceDoor = true;
        if(hasScienceWingKey == true)
        {
            scienceWingDoor2.Locked = false;
            lockedScienceWingDoor2.enabled = false;
        }
    }

    void ResetSpeed()
    {
        // Restores normal shutter animation speed after LoadInformation's 1 s fast-forward.
        bridgeShutters1.speed = 1f;
        bridgeShutters2.speed = 1f;
    }

    //Mila unlocks
    public void LowerLabDoor()
    {
        // Hides both lock images and sets both flags; LoadInformation calls this again when
        // lowerLabUnlocked is set.
        lockedLowerLab.enabled = false;
        lockedMilaRoom.enabled = false;
        milaRoomUnlocked = true;
        lowerLabUnlocked = true;
    }

    public void UpperHallwayStairwell()
    {
        // Same pattern for the stairwell: hides both locks and keeps stairwellUnlocked for
        // LoadInformation to replay.
        lockedStairwell1.enabled = false;
        lockedStairwell2.enabled = false;
        stairwellUnlocked = true;
    }
}
