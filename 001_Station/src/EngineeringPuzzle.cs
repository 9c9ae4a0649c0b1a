/*
 * Runs a two-slot canister puzzle on a trigger volume that acts as an engine bay or as a primer
 * station, depending on the isEngine and isPrimer flags. Trigger enter and exit events for the two
 * tracked canisters start slide coroutines. These snap a canister into a slot, compare its priming
 * value with the slot's special index, and open AR cards when a slot is wrong or both slots are
 * right. A three-step switch sequence moves the switch images between colors and tags and cuts the
 * room lights on the second step. DisableGravity starts a weightless power-down and the
 * CheckCanisters coroutine, which relights the holders one by one, restores gravity and restarts
 * the engine. Short Invoke delays and the canEnter, canExit and isRunning flags debounce repeated
 * trigger events.
 */
using UnityEngine;
using System.Collections;
using Station.Interaction;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Station.Audio;
using Station.Level.Lounge;

public class EngineeringPuzzle : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares it. A primer station sets it once a canister has finished
    /// sliding in, which stops any primer instance from accepting another canister until that one
    /// leaves. Awake resets it because a static keeps its value across scene loads.
    /// </summary>
    public static bool isInPrimer = false;

    /// <summary>
    /// Each Activate step marks the previous switch good, tags it Ignore and sets remoteRelease on
    /// its SwingPull, then gives the next switch the knob color and retags it Untagged. The
    /// sequence runs switch0, switch1, switch2.
    /// </summary>
    public void ActivateSwitch1() 
    {
        switch0.color = emissiveColorGood;
        switch0.gameObject.tag = "Ignore";
        switch0.gameObject.GetComponent<SwingPull>().remoteRelease = true;
        switch1.color = emissiveNobColor;
        switch1.gameObject.tag = "Untagged";
    }

    public void ActivateSwitch2() 
    {
        switch1.color = emissiveColorGood;
        switch1.gameObject.tag = "Ignore";
        switch1.gameObject.GetComponent<SwingPull>().remoteRelease = true;
        switch2.color = emissiveNobColor;
        switch2.gameObject.tag = "Untagged";
        // The second step also cuts room power and shows the emergency lights.
        DisableLights();
    }

    /// <summary>
    /// Final step: closes out switch2 and lights no further switch.
    /// </summary>
    public void ActivateSwitch3() 
    {
        switch2.gameObject.tag = "Ignore";
        switch2.color = emissiveColorGood;
        switch2.gameObject.GetComponent<SwingPull>().remoteRelease = true;
    }

    /// <summary>
    /// Reverses ActivateSwitch1: switch0 returns to the knob color, and switch1 is greyed out and
    /// tagged Ignore.
    /// </summary>
    public void DeactivateSwitch1()
    {
        switch0.color = emissiveNobColor;
        switch1.color = inactiveColor;
        switch1.gameObject.tag = "Ignore";
    }

    /// <summary>
    /// Reverses ActivateSwitch2: switch0 shows done, switch1 becomes the live knob again and
    /// switch2 is greyed out. Room lights come back on, which also writes oldDoorState back to the
    /// door.
    /// </summary>
    public void DeactivateSwitch2()
    {
        switch0.color = emissiveColorGood;
        switch0.gameObject.tag = "Untagged";
        switch1.color = emissiveNobColor;
        switch1.gameObject.tag = "Untagged";
        switch2.color = inactiveColor;
        EnableLights();
        switch2.gameObject.tag = "Ignore";
    }

    /// <summary>
    /// The canister this primer station currently holds. OnTriggerExit resets the primer only when
    /// the leaving collider is this object.
    /// </summary>
    public GameObject primerObject;
  
    /// <summary>
    /// While true, the slot 1 branch (canister nearer canisterDouble1) neither slides a canister in
    /// nor clears slot 1 on exit.
    /// </summary>
    public bool slotControllerLeft;
    
    /// <summary>
    /// While true, the slot 2 branch (canister nearer canisterDouble2) neither slides a canister in
    /// nor clears slot 2 on exit.
    /// </summary>
    public bool slotControllerRight;

    /// <summary>
    /// Distance per second for the slide coroutines, scaled by Time.deltaTime in
    /// Vector3.MoveTowards.
    /// </summary>
    public float slideSpeed = 0;
    public bool isInSlot1 = false;
    public bool isInSlot2 = false;
    /// <summary>
    /// Set on an accepted exit and cleared on an accepted enter. PrimerText, invoked two seconds
    /// after an exit, shows the prompt only if no canister has entered since.
    /// </summary>
    public bool displayMessage = false;
    public bool isEngine = false;

    public bool isPrimer = false;
    public GameObject canister1;
    public GameObject canister2;
    public GameObject canisterDouble1;
    public GameObject canisterDouble2;
    /// <summary>
    /// Indexes into canisterHolders of the two holders that start in the bad color. They are also
    /// the priming values the engine slots expect: slot 1 wants specialCanisterIndex1 and slot 2
    /// wants specialCanisterIndex2.
    /// </summary>
    public int specialCanisterIndex1 = 0;
    public int specialCanisterIndex2 = 0;

    /// <summary>
    /// -1 means unprimed. LoadEngineState relights a canister for any other value, and Start may
    /// overwrite both values from the save.
    /// </summary>
    public int canister1Priming = -1;
    public int canister2Priming = -1;
    public bool isInserted1 = false;
    public bool isInserted2 = false;
    /// <summary>
    /// Cleared by an accepted exit and restored by CanInsert one second later, so a pulled canister
    /// cannot go straight back in. Each is also cleared when its slot is filled.
    /// </summary>
    public bool canInsert1 = true;
    public bool canInsert2 = true;
    public bool disabledGrav = false;
    /// <summary>
    /// Change per second that EngineSpeed applies to the spinner animator speed, for both spin-down
    /// and spin-up.
    /// </summary>
    public float slowDownRate = 0;
    public InteractiveDoor lockDoor;
    /// <summary>
    /// Door lock state saved by DisableGravity before it force-locks the door. EnableLights writes
    /// it back; before any DisableGravity call it is still false, so the door unlocks.
    /// </summary>
    public bool oldDoorState = false;

    [Space(30)]
    [SerializeField] private AudioSourceInfluencer as_enginePower;
    [SerializeField] private SoundCue sc_enginePowerDown;
    [SerializeField] private SoundCue sc_enginePowerUpSuccess;
    [SerializeField] private SoundCue sc_enginePowerUpStillBroken;
    [SerializeField] private AudioSourceInfluencer as_engineSoundA;
    [SerializeField] private AudioSourceInfluencer as_engineSoundB;
    /// <summary>
    /// Created on the first power change and reused afterwards through SetValues.
    /// </summary>
    private InterpolateInfluenceFloat inter_f_engineSoundA;
    private InterpolateInfluenceFloat inter_f_engineSoundB;
    [SerializeField] private AudioSourceInfluencer as_CanisterSource;
    [SerializeField] private Transform soundPoint_a;
    [SerializeField] private Transform soundPoint_b;
    [SerializeField] private SoundCue sc_CanisterFailure;
    [SerializeField] private SoundCue sc_CanisterSuccess;
    [SerializeField] private AudioSourceInfluencer as_AstronautString;
    [SerializeField] private SoundCue sc_AstronautSting;
    [SerializeField] private AudioSourceInfluencer as_CanisterPlace;
    [SerializeField] private SoundCue sc_CanisterPlace;
    [SerializeField] private SoundCue sc_CanisterRemove;
    /// <summary>
    /// Duration of the engine hum fades, used for both fade-out and fade-in.
    /// </summary>
    [SerializeField] private float time_enginePowerDownDuration = 2f;

    public AstronautShadow astronaut;
    public TurnOffLights roomLights;
    public AntiGravityPlayer floatPlayer;
    /// <summary>
    /// ActivateScreens and DeactivateScreens index this directly, so it needs at least three
    /// entries.
    /// </summary>
    public ArTrigger[] activeScreens;
    public GravityVolume antiGravObjects;
    public Animator frequencyMachine;
    public Animator engineSpinners;
    /// <summary>
    /// Awake loops over every entry, but CheckCanisters and LoadEngineState address indices 0 to 5,
    /// so at least six are required.
    /// </summary>
    public Renderer[] canisterHolders;
    public Renderer[] engineEmiss;
    public GameObject goodParticle;
    public GameObject emergencyLights;
    [ColorUsage(true, true, 0f, 20F, 0f, 20f)]
    public Color emissiveColorGood;
    [ColorUsage(true, true, 0f, 20F, 0f, 20f)]
    public Color emissiveColorBad;
    [ColorUsage(true, true, 0f, 20F, 0f, 20f)]
    public Color emissiveNobColor;
    public Color inactiveColor;
    public Image switch0;
    public Image switch1;
    public Image switch2;
    public GameObject primerText;
    public GameObject faceSuck;
    [HideInInspector]
    public bool puzzleComplete = false;
    public GameObject objectiveCompleted;

    public UniqueARCardFunction lowPowerCard;

    /// <summary>
    /// True from an accepted exit until CanInsert runs. While set, both enter and exit handling are
    /// skipped.
    /// </summary>
    private bool isRunning = false;
    public MeshCollider frequencyDevice;
    public EngineeringCombination combinationMachine;

    public bool slot1Correct = false;
    public bool slot2Correct = false;

    public GameObject goodRing;
    public GameObject badRing;

    public Transform startTrans1;
    public Transform startTrans2;
    public Transform endTrans1;
    public Transform endTrans2;

    /// <summary>
    /// Only the first CheckCanisters run completes the puzzle. Later runs hand the canisters back
    /// as interactive props.
    /// </summary>
    bool firstTime = true;

    /// <summary>
    /// Debounce flags: an accepted enter blocks exits for 0.2 s and an accepted exit blocks enters
    /// for 0.2 s. This keeps a canister hovering on the trigger edge from registering as an insert
    /// and a removal together.
    /// </summary>
    bool canEnter = true;
    bool canExit = true;

    

    /// <summary>
    /// Default-valued hit passed to Pickupable.LeftClickDown when a canister is captured by a slide
    /// coroutine.
    /// </summary>
    private RaycastHit empty;

    /// <summary>
    /// Gives every holder the good color except the two special indices, which start bad; if both
    /// indices are equal, only one holder is bad.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < canisterHolders.Length; i++)
        {
            if (i != specialCanisterIndex1 && i != specialCanisterIndex2)
            {
                canisterHolders[i].material.SetColor("_EmissionColor", emissiveColorGood);
            }

            else
            {
                canisterHolders[i].material.SetColor("_EmissionColor", emissiveColorBad);
            }
        }
        canEnter = true;
        isInPrimer = false;
    }

    /// <summary>
    /// Restores both priming values only when a save exists and its puzzle event is marked as
    /// already arrived. Otherwise the inspector values stay.
    /// </summary>
    void Start()
    {
        if (SaveGameMaster.Instance.SavedInfo != null)
        {
            if (SaveGameMaster.Instance.SavedInfo.savedSinglePuzzleEvent.hasAlreadyArrived)
            {
                canister1Priming = SaveGameMaster.Instance.SavedInfo.savedSinglePuzzleEvent.canister1Priming;
                canister2Priming = SaveGameMaster.Instance.SavedInfo.savedSinglePuzzleEvent.canister2Priming;
            }
        }
    }

    /// <summary>
    /// Only the two tracked canisters count. An accepted enter blocks exits for 0.2 s and starts
    /// InsertTimer, whose CanInsert clears isRunning one second later.
    /// </summary>
    public void OnTriggerEnter(Collider collide)
    {
        if (collide.gameObject == canister1 || collide.gameObject == canister2)
        {
            if (!isRunning && canEnter)
            {
                canExit = false;
                Invoke("AllowExit", .2f);

                StartCoroutine(InsertTimer());
            
                displayMessage = false;

                if (isEngine == true)
                {
                    // The slot is picked by which marker the canister is closer to: nearer
                    // canisterDouble1 means slot 1, otherwise slot 2, including ties.
                    if (Vector3.Distance(collide.transform.position, canisterDouble1.transform.position) <
                        Vector3.Distance(collide.transform.position, canisterDouble2.transform.position))
                    {
                        if (canInsert1 == true && isInSlot1 == false && slotControllerLeft == false)
                        {
                            StartCoroutine(SlideCanisterEngine(collide.gameObject, startTrans1, endTrans1, false));
                        }
                    }

                    else
                    {
                        if (canInsert2 == true && isInSlot2 == false && slotControllerRight == false)
                        {
                            StartCoroutine(SlideCanisterEngine(collide.gameObject, startTrans2, endTrans2, true));
                        }
                    }
                
                    // Runs before the slide has finished, so it fires only if both slots were
                    // already correct. SlideCanisterEngine repeats the check when it completes.
                    if (slot1Correct == true && slot2Correct == true)
                    {
                        ActivateScreens(2);
                        canister1.tag = "Ignore";
                        canister2.tag = "Ignore";
                    }
                }

                

                // A primer accepts a canister only while the shared isInPrimer flag is clear.
                if (isPrimer == true && isInPrimer == false)
                {
                    primerObject = collide.gameObject;
                    StartCoroutine(SlideCanisterCombination(collide.gameObject, startTrans1, endTrans1));
                }
            }
        }
    }

    /// <summary>
    /// An accepted exit marks the puzzle busy and blocks both inserts until InsertTimer fires. Any
    /// other exit, from an unrelated collider or one filtered out by the flags, re-allows entry at
    /// once.
    /// </summary>
    void OnTriggerExit(Collider collide)
    {
        if (collide.gameObject == canister1 || collide.gameObject == canister2)
        {
            if (!isRunning && canExit)
            {
                canEnter = false;
                Invoke("AllowEnter", .2f);

                StartCoroutine(InsertTimer());

                isRunning = true;
                canInsert1 = false;
                canInsert2 = false;

                displayMessage = true;

                if (isEngine == true)
                {
                    // Applies the same nearest-marker rule as OnTriggerEnter to decide which slot
                    // was emptied.
                    if (Vector3.Distance(collide.transform.position, canisterDouble1.transform.position) <
                        Vector3.Distance(collide.transform.position, canisterDouble2.transform.position))
                    {
                        if (slotControllerLeft == false)
                        {
                            isInSlot1 = false;
                            DeactivateScreens(0);
                            slot1Correct = false;
                        }
                    }

                    else
                    {
                        if (slotControllerRight == false)
                        {
                            isInSlot2 = false;
                            slot2Correct = false;
                            DeactivateScreens(1);
                        }
                    }
                    // The both-correct card is closed whichever slot was emptied.
                    DeactivateScreens(2);

                    Invoke("PrimerText", 2f);
                }

                // Resets the primer only for the canister it holds. It tilts the machine back,
                // re-enables the frequency device collider, closes every card, resets the
                // combination puzzle and hides the face effect.
                if (isPrimer == true && (primerObject == collide.gameObject))
                {
                    isInPrimer = false;
                    frequencyMachine.SetBool("Angled", true);
                    frequencyDevice.enabled = true;
                    for (int i = 0; i < activeScreens.Length; i++)
                    {
                        activeScreens[i].CloseCard();
                    }
                    combinationMachine.ResetPuzzle();
                    faceSuck.SetActive(false);

                    Invoke("PrimerText", 2f);
                }
                return;
            }
        }

        AllowEnter();
    }

    void AllowEnter()
    {
        canEnter = true;
    }

    void AllowExit()
    {
        canExit = true;
    }

    /// <summary>
    /// Runs through Invoke, so displayMessage is read when it fires, not when it was scheduled.
    /// </summary>
    void PrimerText()
    {
        if (displayMessage == true)
        {
            primerText.SetActive(true);
        }
    }

    // screenNum: 0 = left, 1 = right, 2 = both
    public void ActivateScreens(int screenNum)
    {
        activeScreens[screenNum].OpenCard();

        // A primer hides the prompt for any card, but an engine hides it only for the both-correct
        // card.
        if (isPrimer == true || screenNum == 2)
        {
            primerText.SetActive(false);
        }
    }

    // screenNum: 0 = left, 1 = right, 2 = both
    public void DeactivateScreens(int screenNum)
    {
        activeScreens[screenNum].CloseCard();
    }

    /// <summary>
    /// Clears the busy state one second after each accepted enter or exit. Several timers can
    /// overlap, and the first to finish clears it.
    /// </summary>
    public IEnumerator InsertTimer()
    {
        yield return new WaitForSeconds(1.0f);
        CanInsert();
    }

    public void CanInsert()
    {
        canInsert1 = true;
        canInsert2 = true;
        isRunning = false;
    }
    
    /// <summary>
    /// Started by DisableGravity. It spins the engine down and blacks out every emission, waits 3
    /// s, then relights holders 0 to 5 one every 1.75 s, playing a chime at each holder. Afterwards
    /// it restores gravity, hides the emergency lights, restarts the engine after 4 s and turns the
    /// room lights on after 5 s.
    /// </summary>
    public IEnumerator CheckCanisters()
    {
        WaitForSeconds waitSeconds = new WaitForSeconds(1.75f);
        int indexer = 0;

        goodParticle.SetActive(false);

        StartCoroutine(EngineSpeed(0, true));

		for (int i = 0; i < engineEmiss.Length; i++)
		{
            // Null entries in engineEmiss are allowed and skipped.
            if(engineEmiss[i] != null)
			    engineEmiss[i].material.SetColor("_EmissionColor", Color.black);
		}

        for (int i = 0; i < 6; i++)
        {
            canisterHolders[i].material.SetColor("_EmissionColor", Color.black);
        }

        yield return new WaitForSeconds(3f);
        while (indexer < 6)
        {
            canisterHolders[indexer].material.SetColor("_EmissionColor", emissiveColorGood);

            // A canister turns good on the step matching its index. For example, with
            // specialCanisterIndex1 = 2, canister1 lights on the third step, 3 s + 2 × 1.75 s =
            // 6.5 s after the wait starts. canister2 follows specialCanisterIndex2.
            if (indexer == specialCanisterIndex1)
            {
                canister1.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);
            }

            if (indexer == specialCanisterIndex2)
            {
                canister2.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);
            }

            if (as_CanisterSource != null)
            {
                as_CanisterSource.transform.position = canisterHolders[indexer].transform.position;
                sc_CanisterSuccess.PlayRandomClip((AudioSource)as_CanisterSource);
            }

            indexer++;
            yield return waitSeconds;
        }

        // The first run marks the puzzle complete, notifies the low-power card, shows the
        // objective and schedules the astronaut 1.5 s later. Any later run makes both canisters
        // interactive props again.
        if (firstTime == true)
        {
            puzzleComplete = true;
            firstTime = false;
            Invoke("ActivateAstronaut", 1.5f);
			lowPowerCard.SilasRoom();
			objectiveCompleted.SetActive(true);
        }
        else
        {
            canister1.tag = "InteractiveProp";
            canister2.tag = "InteractiveProp";
        }

        EnableGravity();
        emergencyLights.SetActive(false);
        Invoke("StartEngine", 4f);
        Invoke("EnableLights", 5f);
    }

    /// <summary>
    /// Plays the success or still-broken power-up cue depending on puzzleComplete. It then shows
    /// the good ring, spins the engine up to speed 1, fades both hum sources from 0 to 1 and
    /// relights the engine emission.
    /// </summary>
    void StartEngine()
    {
        (puzzleComplete ? sc_enginePowerUpSuccess : sc_enginePowerUpStillBroken).PlayRandomClip((AudioSource)as_enginePower, 1f, 1f, 1f);
        goodRing.SetActive(true);
        badRing.SetActive(false);
        StartCoroutine(EngineSpeed(1, false));
        if (as_engineSoundA)
        {
            if (inter_f_engineSoundA == null)
            {
                inter_f_engineSoundA = new InterpolateInfluenceFloat(as_engineSoundA.volume, this, time_enginePowerDownDuration, 0f, 1f);
            }
            else
            {
                inter_f_engineSoundA.SetValues(time_enginePowerDownDuration, 0f, 1f);
            }
            inter_f_engineSoundA.StartInterpolating();
        }
        if (as_engineSoundB)
        {
            if (inter_f_engineSoundB == null)
            {
                inter_f_engineSoundB = new InterpolateInfluenceFloat(as_engineSoundB.volume, this, time_enginePowerDownDuration, 0f, 1f);
            }
            else
            {
                inter_f_engineSoundB.SetValues(time_enginePowerDownDuration, 0f, 1f);
            }
            inter_f_engineSoundB.StartInterpolating();
        }
        for (int i = 0; i < engineEmiss.Length; i++)
        {
            if(engineEmiss[i] != null)
			    engineEmiss[i].material.SetColor("_EmissionColor", emissiveColorGood);
        }
    }

    /// <summary>
    /// Moves the spinner speed toward endSpeed by slowDownRate per second, once per frame, and
    /// clamps it at the target. For example, at rate 0.5, spinning down from 1 to 0 takes about 2
    /// s. Reaching the target while speeding up also re-enables the good particle.
    /// </summary>
    public IEnumerator EngineSpeed(float endSpeed, bool slowingDown)
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        bool finished = false;

        while (finished == false)
        {
            if (slowingDown == true)
            {
                engineSpinners.speed -= (slowDownRate * Time.deltaTime);

                if (engineSpinners.speed <= endSpeed)
                {
                    engineSpinners.speed = endSpeed;
                    finished = true;
                }
            }
            else
            {
                engineSpinners.speed += (slowDownRate * Time.deltaTime);

                if (engineSpinners.speed >= endSpeed)
                {
                    engineSpinners.speed = endSpeed;
                    finished = true;
                    goodParticle.SetActive(true);
                }
            }
            yield return waitEnd;
        }
    }

    /// <summary>
    /// Applies restored state. A completed puzzle gets all six holders, both canisters and all
    /// three switches in the good color and tagged Ignore, plus the good ring and the both-correct
    /// card. Otherwise only primed canisters are relit, and the both-correct card opens if both
    /// slot flags are set.
    /// </summary>
    public void LoadEngineState()
    {
        if (puzzleComplete == true)
        {
            for (int i = 0; i < 6; i++)
            {
                canisterHolders[i].material.SetColor("_EmissionColor", emissiveColorGood);
            }

            canister1.tag = "Ignore";
            canister1.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);
            canister2.tag = "Ignore";
            canister2.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);

            switch0.gameObject.tag = "Ignore";
            switch0.color = emissiveColorGood;
            switch1.gameObject.tag = "Ignore";
            switch1.color = emissiveColorGood;
            switch2.gameObject.tag = "Ignore";
            switch2.color = emissiveColorGood;

            goodRing.SetActive(true);
            badRing.SetActive(false);

            lowPowerCard.SilasRoom();
            firstTime = false;

            ActivateScreens(2);
        }
        else 
        {
            if (canister1Priming != -1)
            {
                canister1.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);
            }

            if (canister2Priming != -1)
            {
                canister2.GetComponent<Renderer>().material.SetColor("_EmissionColor", emissiveColorGood);
            }

            if (slot1Correct == true && slot2Correct == true)
            {
                ActivateScreens(2);
                canister1.tag = "Ignore";
                canister2.tag = "Ignore";
            }
        }
    }

    /// <summary>
    /// Runs once until EnableGravity clears disabledGrav. It fades the hum from 1 to 0, tags both
    /// canisters Ignore and locks the door after saving its lock state. It then makes the player
    /// and the gravity volume weightless and starts CheckCanisters.
    /// </summary>
    public void DisableGravity()
    {
        if (disabledGrav == false)
        {
            sc_enginePowerDown.PlayRandomClip((AudioSource)as_enginePower);
            if (as_engineSoundA)
            {
                if (inter_f_engineSoundA == null)
                {
                    inter_f_engineSoundA = new InterpolateInfluenceFloat(as_engineSoundA.volume, this, time_enginePowerDownDuration, 1f, 0f);
                }
                else
                {
                    inter_f_engineSoundA.SetValues(time_enginePowerDownDuration, 1f, 0f);
                }
                inter_f_engineSoundA.StartInterpolating();
            }

            if (as_engineSoundB)
            {
                if (inter_f_engineSoundB == null)
                {
                    inter_f_engineSoundB = new InterpolateInfluenceFloat(as_engineSoundB.volume, this, time_enginePowerDownDuration, 1f, 0f);
                }
                else
                {
                    inter_f_engineSoundB.SetValues(time_enginePowerDownDuration, 1f, 0f);
                }
                inter_f_engineSoundB.StartInterpolating();
            }

            canister1.tag = "Ignore";
            canister2.tag = "Ignore";

            AntiGravityPlayer.keepFloating = true;

            floatPlayer.DisableGravity();
            oldDoorState = lockDoor.Locked;
            lockDoor.Locked = true;

            antiGravObjects.RemoteGravityOff();
            disabledGrav = true;

            StartCoroutine(CheckCanisters());
        }
    }

    /// <summary>
    /// Called at the end of CheckCanisters. Clearing disabledGrav lets DisableGravity run again.
    /// </summary>
    public void EnableGravity()
    {
        AntiGravityPlayer.keepFloating = false;
        disabledGrav = false;
        antiGravObjects.RemoteGravityOn();
    }

    /// <summary>
    /// Cuts room power, sets canLight to false and shows the emergency lights.
    /// </summary>
    public void DisableLights()
    {
        roomLights.TurnOffPower();
        roomLights.canLight = false;
        emergencyLights.SetActive(true);
        roomLights.lightsStartOff = false;
    }

    /// <summary>
    /// Also writes oldDoorState back to the door. That value comes from the last DisableGravity
    /// call, or is still false if there has been none.
    /// </summary>
    public void EnableLights()
    {
        roomLights.TurnOnPower();
        roomLights.canLight = true;
        emergencyLights.SetActive(false);
        lockDoor.Locked = oldDoorState;
    }

    public void ActivateAstronaut()
    {
        astronaut.EngineeringAstronaut();
        sc_AstronautSting.PlayRandomClip((AudioSource)as_AstronautString);
    }

    /// <summary>
    /// Primer slide. It snaps the canister to the start pose, takes it from the player, makes it
    /// kinematic and moves it to layer 2 (Unity's Ignore Raycast) while it moves. Each frame it
    /// steps the canister toward the end point and snaps it there once its z is within 0.01 of the
    /// end z.
    /// </summary>
    public IEnumerator SlideCanisterCombination(GameObject fuelCell, Transform startReferenceTrans, Transform endReferenceTrans)
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
     
        fuelCell.transform.rotation = startReferenceTrans.rotation;
        fuelCell.transform.position = startReferenceTrans.position;

        fuelCell.GetComponent<Pickupable>().parentID = -1;
        fuelCell.layer = 2;
        fuelCell.GetComponent<Pickupable>().LeftClickDown(empty);
        fuelCell.GetComponent<Rigidbody>().isKinematic = true;

        while (true)
        {
            fuelCell.transform.position = Vector3.MoveTowards(fuelCell.transform.position, endReferenceTrans.position,
                                                             Time.deltaTime * slideSpeed);

            // The end test is on z alone, so the end point must lie at lower z than the start.
            // Otherwise the first frame snaps straight to the end.
            if (fuelCell.transform.position.z - .01f <= endReferenceTrans.position.z)
            {
                fuelCell.transform.position = endReferenceTrans.position;
                break;
            }
            yield return waitEnd;
        }
        as_CanisterPlace.transform.position = this.GetComponent<Collider>().transform.position;
        sc_CanisterPlace.PlayRandomClip((AudioSource)as_CanisterPlace);
        ExtraPickupSound eps = fuelCell.GetComponent<ExtraPickupSound>();
        if (eps != null)
        {
            eps.enabled = true;
        }


        // Parenting to the machine's first child makes the canister follow that transform when the
        // machine is animated. The canister is then handed to the combination machine with all
        // cards open.
        fuelCell.transform.parent = frequencyMachine.gameObject.transform.GetChild(0).transform;
        fuelCell.layer = 13;
        frequencyMachine.SetBool("Angled", false);
        frequencyDevice.enabled = false;
        isInPrimer = true;
        for (int i = 0; i < activeScreens.Length; i++)
        {
            activeScreens[i].OpenCard();
        }
        primerText.SetActive(false);
        faceSuck.SetActive(true);
        combinationMachine.currentCanister = fuelCell;
    }

    /// <summary>
    /// Engine slide, with the same capture and per-frame movement as the primer version. It
    /// finishes when x comes within 0.01 of the end x, so the end point must lie at larger x than
    /// the start.
    /// </summary>
    public IEnumerator SlideCanisterEngine(GameObject fuelCell, Transform startReferenceTrans, Transform endReferenceTrans, bool isLeftSlot)
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

        fuelCell.transform.rotation = startReferenceTrans.rotation;
        fuelCell.transform.position = startReferenceTrans.position;

        fuelCell.GetComponent<Pickupable>().parentID = -1;
        fuelCell.layer = 2;
        fuelCell.GetComponent<Pickupable>().LeftClickDown(empty);
        fuelCell.GetComponent<Rigidbody>().isKinematic = true;
        while (true)
        {
            fuelCell.transform.position = Vector3.MoveTowards(fuelCell.transform.position, endReferenceTrans.position,
                                                             Time.deltaTime * slideSpeed);
            

            if (fuelCell.transform.position.x + .01f >= endReferenceTrans.position.x)
            {
                fuelCell.transform.position = endReferenceTrans.position;
                break;
            }
            yield return waitEnd;
        }

        fuelCell.layer = 13;

        // isLeftSlot true fills slot 2 and tests against specialCanisterIndex2. OnTriggerEnter
        // passes true for the canisterDouble2 side.
        if (isLeftSlot == true)
        {
            if (soundPoint_b != null)
            {
                as_CanisterPlace.transform.position = soundPoint_b.position;
            }
            sc_CanisterPlace.PlayRandomClip((AudioSource)as_CanisterPlace);
            ExtraPickupSound eps = fuelCell.GetComponent<ExtraPickupSound>();
            if (eps != null)
            {
                eps.enabled = true;
            }
            canInsert2 = false;
            isInSlot2 = true;
            // Correct when the inserted canister carries the priming value this slot expects. For
            // example, canister2 with canister2Priming 4 in slot 2 with specialCanisterIndex2 4 is
            // correct; otherwise the slot 2 card opens.
            if ((fuelCell == canister1 && canister1Priming == specialCanisterIndex2) || (fuelCell == canister2 && canister2Priming == specialCanisterIndex2))
            {
                slot2Correct = true;

            }
            else
            {
                ActivateScreens(1);
            }
        }
        else
        {
            if (soundPoint_a != null)
            {
                as_CanisterPlace.transform.position = soundPoint_a.position;
            }
            sc_CanisterPlace.PlayRandomClip((AudioSource)as_CanisterPlace);
            ExtraPickupSound eps = fuelCell.GetComponent<ExtraPickupSound>();
            if (eps != null)
            {
                eps.enabled = true;
            }
            canInsert1 = false;
            isInSlot1 = true;
            if ((fuelCell == canister1 && canister1Priming == specialCanisterIndex1) || (fuelCell == canister2 && canister2Priming == specialCanisterIndex1))
            {
                slot1Correct = true;
            }
            else
            {
                ActivateScreens(0);
            }
        }
        // With both slots correct, the both-correct card opens and both canisters are tagged
        // Ignore.
        if (slot1Correct == true && slot2Correct == true)
        {

            ActivateScreens(2);
            canister1.tag = "Ignore";
            canister2.tag = "Ignore";
        }
    }
}
