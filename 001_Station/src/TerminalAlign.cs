/*
 * Locks the player into a terminal or another fixed view and later releases them. Align sets
 * shared static flags on Player, MenuHold, PlayerMenu, NewCrouch and SmoothZoom to block normal
 * control, pushes a mixer configuration and starts AlignCharacter, which walks the player toward
 * targetStand while turning the view toward this object and zooming in. Detach clears the same
 * flags, restores the camera and removes the mixer configuration. notWithTerminal picks the mode:
 * when true, a left click aligns directly and CheckForEscape later detaches on Cancel or the
 * examine input; when false, a click only passes scroll settings to ControllerUIHandler. endAlign
 * marks the final sequence, which moves the player fully in 3D and triggers finalExplosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Station;
using Station.Audio.Mixer;
using System.Timers;
using Station.Interaction;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.UI;

public class TerminalAlign : Interactive
{
    #region Sequence variables

    [Tooltip("Buttons dependent on alignment.")]
    public EngineeringCombination buttons;

    [Tooltip("Manifest scroll.")]
    public Scrollbar manifestScroll;

    [Tooltip("Standard scroll step.")]
    public int stepCount;

    /// <summary>
    /// AlignCharacter loops until timer passes this value, so with the default 4 the approach runs
    /// for just over 4 seconds whether or not the player has already reached targetStand.
    /// </summary>
    [Tooltip("Roughly the time it takes to align.")]
    public float standardEndTime = 4;

    [Tooltip("The time it takes for the player to escape.")]
    public float escapeTime = 3;

    /// <summary>
    /// Reset to 0 when AlignCharacter starts and again when its loop ends.
    /// </summary>
    [Tooltip("Timer for alignment.")]
    public float timer;

    [Tooltip("Zoom speed toward the terminal.")]
    public float zoomSpeed;

    [Tooltip("Target field of view while aligned with the terminal.")]
    public float zoomed;

    [Tooltip("The player will first move toward this empty transform.")]
    public GameObject targetStand;

    [Tooltip("The speed of movement.")]
    public float moveSpeed;

    [Tooltip("The speed of angle movement.")]
    public float angleMoveSpeed;

    [Tooltip("Saved y rotation associated with the player.")]
    public float cameraTurnValue;

    /// <summary>
    /// Filled in Start from this object's local Y rotation when notWithTerminal is false;
    /// AlignCharacter snaps the player's yaw to it and Detach passes it to ResetCamera.
    /// </summary>
    [Tooltip("The player's target rotation.")]
    public float playerTurnValue;

    [Tooltip("Is this attached to the end rendezvous.")]
    public bool endAlign;

    [Tooltip("The final bomb explosion.")]
    public StationExplosion finalExplosion;
    #endregion

    [Tooltip("The player controller component.")]
    public FirstPersonController playerGuy;


    [Tooltip("Mixer when active station - associated with event."), Space(25)]
    [SerializeField]
    MixerConfiguration mixerWhenSuckedIn;

    [Tooltip("Priority of the mixer associated with the station."), SerializeField]
    private ulong mixerPriority = 256;

    /// <summary>
    /// Selects the click behavior: when true LeftClickDown aligns and sets up the escape check,
    /// when false it only hands scroll settings to ControllerUIHandler.
    /// </summary>
    [Tooltip("True if you hit the X on the welcome page.")]
    public bool notWithTerminal;

    [Tooltip("Components that show up when things can be scrolled.")]
    public GameObject[] scrollIcons;

    [Tooltip("The terminal's scroll box/soundbite window.")]
    public RectTransform scrollingContent;

    [Tooltip("The main scroll rect of the app.")]
    public ScrollRect scrollView;

    [Tooltip("The scroll rate.")]
    public float scrollSpeed = 4;

    /// <summary>
    /// Set true as AlignCharacter starts and false in Detach; OnDisable detaches only while it is
    /// true.
    /// </summary>
    bool aligned;
    #region Interaction

    public override void RightClickDown(RaycastHit hit)
    {

    }

    public override void ActionKeyDown()
    {

    }

    public override void StoppedLookingAt(RaycastHit hit)
    {

    }

    public override void StartedLookingAt(RaycastHit hit)
    {

    }

    public override void LeftClickUp()
    {

    }

    public override void LeftClickDown(RaycastHit hit)
    {
        if (notWithTerminal)
        {
            StartCoroutine(CheckForEscape());
            Align();
            // The collider stays off until Detach re-enables it.
            GetComponent<BoxCollider>().enabled = false;
            if (buttons != null)
                buttons.ActivateButtons();
            if (manifestScroll != null)
            {
                manifestScroll.enabled = true;
                ControllerUIHandler.singleton.isScrolling = true;
                ControllerUIHandler.singleton.targetScroll = manifestScroll;
                if (ControllerUIHandler.singleton.isUsingController)
                    manifestScroll.numberOfSteps = stepCount;
            }
            else
                ControllerUIHandler.singleton.EnableInteraction();
            // Either enables a ScrollRect on this object or, if there is none, hides its Image;
            // Detach undoes whichever applied.
            if (GetComponent<ScrollRect>())
                GetComponent<ScrollRect>().enabled = true;
            else if (GetComponent<Image>())
                GetComponent<Image>().enabled = false;
        }
        else
        {
            // Without alignment the click only gives the terminal's scroll view and scrollSpeed to
            // ControllerUIHandler.
            if (scrollView != null)
            {
                ControllerUIHandler.singleton.scrollStep = scrollSpeed;
                ControllerUIHandler.singleton.terminalContent = scrollView;
            }
        }
    }
    #endregion

    void Start()
    {
        if (!notWithTerminal)
            playerTurnValue = this.gameObject.transform.localEulerAngles.y;
    }

    /// <summary>
    /// Waits escapeTime seconds (default 3) before showing the scroll icons, then polls once per
    /// frame until Cancel is held or the examine button is pressed, and detaches.
    /// </summary>
    public IEnumerator CheckForEscape()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        yield return new WaitForSeconds(escapeTime);
        EnablePrompt();
        while (!Input.GetButton("Cancel") && !Input.GetButtonDown(MenuControl.examineInput))
        {
            yield return null;
        }
        Detach();
    }

    /// <summary>
    /// Locks input and starts the approach; in terminal mode (neither notWithTerminal nor endAlign)
    /// it also switches ControllerUIHandler into terminal interaction with this scroll view.
    /// </summary>
    public void Align()
    {
        if (!notWithTerminal && !endAlign)
        {
            ControllerUIHandler.singleton.EnableInteraction();
            ControllerUIHandler.singleton.isTerminal = true;
            ControllerUIHandler.singleton.scrollStep = scrollSpeed;
            ControllerUIHandler.singleton.terminalContent = scrollView;
        }
        if (manifestScroll != null)
        {
            manifestScroll.enabled = true;
            ControllerUIHandler.singleton.isScrolling = true;
            if (notWithTerminal)
                ControllerUIHandler.singleton.targetScroll = manifestScroll;
            if (ControllerUIHandler.singleton.isUsingController)
                manifestScroll.numberOfSteps = stepCount;
        }
        // These static flags are shared with the rest of the player code, and Detach sets each one
        // back, so Align and Detach must stay paired.
        MenuHold.isEngaged = true;
        PlayerMenu.isEngaged = true;
        Station.Player.clickedSinceRelease = false;
        Player.canInteract = false;
        NewCrouch.canCrouch = false;
        playerGuy.disableFunction = true;
        Player.showDot = false;
        Player.remoteRet = false;
        Player.ret1.SetActive(false);
        SmoothZoom.canZoom = false;
        if (!endAlign)
        {
            if (!ControllerUIHandler.singleton.isUsingController)
                ControllerUIHandler.singleton.showMouse = true;
        }
        else
        {
            // The final sequence starts finalExplosion here instead of showing a mouse cursor.
            finalExplosion.BeginSequence();
        }

        // Started by name because Detach stops it with StopCoroutine("AlignCharacter"), which only
        // matches coroutines started from a string.
        StartCoroutine("AlignCharacter");
        MasterMixer.AddMixerConfig(this, mixerWhenSuckedIn, mixerPriority);
    }

    /// <summary>
    /// The end sequence is never undone here; other alignments are detached if the object is
    /// disabled while in use.
    /// </summary>
    void OnDisable()
    {
        if (aligned && !endAlign)
        {
            Detach();
        }

    }

    public void Detach()
    {
        aligned = false;
        StopCoroutine("AlignCharacter");
        PlayerMenu.isEngaged = false;
        MenuHold.isEngaged = false;
        NewCrouch.canCrouch = true;
        playerGuy.disableFunction = false;
        Player.canInteract = true;
        Player.showDot = true;
        Player.remoteRet = true;
        Station.Player.clickedSinceRelease = false;
        SmoothZoom.canZoom = true;
        ControllerUIHandler.singleton.showMouse = false;
        Player.ThePlayer.gameObject.GetComponent<FirstPersonController>().ResetCamera(cameraTurnValue, playerTurnValue);
        Player.ThePlayer.gameObject.layer = 2;
        Player.ThePlayer.gameObject.GetComponent<FirstPersonController>().verticalSlice = false;
        for (int i = 0; i < scrollIcons.Length; i++)
        {
            scrollIcons[i].SetActive(false);
        }
        if (notWithTerminal)
        {
            GetComponent<BoxCollider>().enabled = true;
            if (buttons != null)
                buttons.DeactivateButtons();
            if (GetComponent<ScrollRect>())
                GetComponent<ScrollRect>().enabled = false;
            else if (GetComponent<Image>())
                GetComponent<Image>().enabled = true;
        }
        else
            ControllerUIHandler.singleton.isTerminal = false;
        if (manifestScroll != null)
        {
            manifestScroll.enabled = false;
            ControllerUIHandler.singleton.isScrolling = false;
            if (ControllerUIHandler.singleton.isUsingController)
                manifestScroll.numberOfSteps = stepCount;
        }

        ControllerUIHandler.singleton.ResetScrollStep();
        MasterMixer.RemoveMixerConfig(this);
    }

    /// <summary>
    /// Runs once per end of frame: moves the player toward targetStand at moveSpeed, aims the first
    /// child at this object and eases the field of view toward zoomed for standardEndTime seconds,
    /// then snaps to the final pose.
    /// </summary>
    private IEnumerator AlignCharacter()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        aligned = true;
        bool keepMoving = true;
        timer = 0;
        Transform guy = Player.ThePlayer.transform;
        Transform child = Player.ThePlayer.transform.GetChild(0).transform;

        // Layer 16 and verticalSlice apply only while moving; both are restored after the loop and
        // in Detach.
        Player.ThePlayer.gameObject.layer = 16;
        Player.ThePlayer.gameObject.GetComponent<FirstPersonController>().verticalSlice = true;
        yield return waitEnd;
        if (!notWithTerminal && !endAlign)
        {
            if (!UnityEngine.EventSystems.EventSystem.current.currentInputModule.enabled)
            {
                UnityEngine.EventSystems.EventSystem.current.currentInputModule.enabled = true;
                print("wasn't enabled!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            }
            ControllerUIHandler.singleton.EnableInteraction();
        }
        while (keepMoving)
        {
            timer += Time.deltaTime;
            // Outside the end sequence the target keeps the player's own height, so movement is
            // horizontal only; with moveSpeed 2 and a 0.02 s frame the player moves at most 0.04
            // units.
            if (!endAlign)
                guy.position = Vector3.MoveTowards(guy.position, new Vector3(targetStand.transform.position.x, guy.position.y, targetStand.transform.position.z), Time.deltaTime * moveSpeed);
            else
                guy.position = Vector3.MoveTowards(guy.position, new Vector3(targetStand.transform.position.x, targetStand.transform.position.y, targetStand.transform.position.z), Time.deltaTime * moveSpeed);
            if (timer > standardEndTime)
            {
                keepMoving = false;
                timer = 0;
            }
            child.LookAt(transform.position);

            Camera cam = Player.Camera;
                Camera cam2 = cam;
                // Each frame covers a fraction deltaTime*zoomSpeed of the remaining gap: going
                // from 60 toward 40 with zoomSpeed 5 and a 0.016 s frame, t is 0.08 and the view
                // becomes 58.4. The UI camera gets the same value.
                float num = Mathf.Lerp(Player.Camera.fieldOfView, zoomed, Time.deltaTime * zoomSpeed);
                Player.UICam.fieldOfView = num;
                cam2.fieldOfView = num;

            // LookAt only rotates, and this keeps the child centred over the player root at its
            // current height.
            child.localPosition = new Vector3(0, child.localPosition.y, 0);
            yield return waitEnd;

        }
        

        // In terminal mode the yaw moves to the body and the child keeps only its pitch; the end
        // sequence instead snaps exactly onto targetStand.
        if (!endAlign)
        {
            if (!notWithTerminal)
            {
                guy.eulerAngles = new Vector3(0, playerTurnValue, 0);
                child.localEulerAngles = new Vector3(child.localEulerAngles.x, 0, 0);
            }
        }
        else
        {
            guy.position = targetStand.transform.position;
        }
        Player.ThePlayer.gameObject.layer = 2;
        Player.ThePlayer.gameObject.GetComponent<FirstPersonController>().verticalSlice = false;
        // When an explosion is assigned, the camera is reset to the current pitch and the
        // controller is flagged as being in its end state.
        if (finalExplosion != null)
        {
            playerGuy.ResetCamera(child.localEulerAngles.x, playerTurnValue);
            FirstPersonController.isEnd = true;
        }
        if (!notWithTerminal && !endAlign)
            ControllerUIHandler.singleton.EnableInteraction();
    }


    /// <summary>
    /// Shows the scroll prompt icons; Detach hides them again.
    /// </summary>
    public void EnablePrompt()
    {
        for (int i = 0; i < scrollIcons.Length; i++)
        {
            scrollIcons[i].SetActive(true);
        }
    }
}
