/*
 * Opens and closes the in-game escape menu with the "EscapeMenu" button, and uses the examine
 * button to step back through its panels. Opening the menu freezes time, fades the audio listener
 * to silence, and turns off player look, movement, interaction, crouch and zoom through static
 * flags on other classes. Closing the menu reverses all of this, but only when the escape menu has
 * no uncommitted changes or uses a console controller; otherwise it shows the apply screen
 * instead. Only one audio fade runs at a time, and it runs on real time, so it keeps going while
 * Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Characters.FirstPerson;
using Station;
using UnityEngine.Events;

public class MenuHold : MonoBehaviour {
    /// <summary>
    /// This flag is static, so every instance shares it. It is true while the menu is open, and
    /// Update uses it to decide whether the escape button opens or closes the menu.
    /// </summary>
    public static bool MenuState;
    /// <summary>
    /// While this is true, or on a title menu, Update ignores all menu input.
    /// </summary>
    public static bool isEngaged;
    public MenuControl escapeMenu;
    public GameObject Menu, Main, Options, Video, Adv, GameControl, Gameplay, Audio, areYouSure;
    public AudioSource menuAudio;
    public FirstPersonController player;
    public Player reticleControl;
    public bool isTitleMenu;
    [SerializeField] private UnityEvent escMenuOpenned;
    [SerializeField] private UnityEvent escMenuClosed;
    [SerializeField, Tooltip("The amount of time the AudioListener fades in or out when the ESC menu is openned.")] 
    private float audioListenerFadeTime = 3f;
    /// <summary>
    /// Holds the running fade, so a new fade can stop it instead of two coroutines writing
    /// AudioListener.volume at once.
    /// </summary>
    private Coroutine fadingAudioListenerRoutine;
    //Did the volume change from having the menu activated? This is so normal volume changes don't get "undone" by opening the menu.
    private bool volumePaused;

    /// <summary>
    /// Stops any fade in progress before starting the new one, so the latest target wins.
    /// </summary>
    public void FadeAudioListener(float time, float volume) {
        if (fadingAudioListenerRoutine != null)
            StopCoroutine(fadingAudioListenerRoutine);
        fadingAudioListenerRoutine = StartCoroutine(FadeAudioListenerRoutine(time, volume));
    }

    private IEnumerator FadeAudioListenerRoutine(float time, float volume) {
        //Normal volume changes are accounted for.

        if (volumePaused && volume == 1f) {
            AudioListener.volume = 0f;
            volumePaused = false;
        }
        
        // Real time is used because ActivateMenu sets Time.timeScale to 0 before fading, which
        // would freeze a scaled-time fade.
        float startTime = Time.realtimeSinceStartup; //The time the fade started.
        float endTime = startTime + time; //The time the fade should end.
        float startVolume = AudioListener.volume; //The volume the fade should start.
        // Unpausing first lets a fade-out be heard on its way down and lets a fade-in play at all.
        AudioListener.pause = false;
        
        // When time is 0 or less the loop is skipped and the volume jumps straight to the target.
        while (Time.realtimeSinceStartup < endTime) {

            // InverseLerp gives progress from 0 to 1. For example, with a 3 s fade and 1.5 s gone,
            // the volume sits halfway between the start and the target.
            AudioListener.volume = Mathf.Lerp(startVolume, volume, Mathf.InverseLerp(startTime, endTime, Time.realtimeSinceStartup));

            yield return new WaitForEndOfFrame();
        }

        AudioListener.volume = volume;
        if (volume == 0f) {
            // Sources marked ignoreListenerPause, such as menuAudio, keep playing while the
            // listener is paused.
            AudioListener.pause = true;
            //Indicate volume change as the cause of pause.
            if (!volumePaused) {//If pausing and didn't pause by changing volume...
                volumePaused = true;
                // The pause keeps the game silent, so the volume can go back to 1 without being
                // heard.
                AudioListener.volume = 1f;
            }
        }

        fadingAudioListenerRoutine = null;
    }
    void Awake()
    {
        // Static flags outlive scene loads, so they are reset here whenever the menu is loaded.
        MenuState = false;
        isEngaged = false;
        // So that the player can still interact with the terminal while the game is poused.
        AudioListener.pause = false;

        if (menuAudio != null) {
            // Lets menu sounds play while the fade has the listener paused.
            menuAudio.ignoreListenerPause = true;
        }
    }

    // Update is called once per frame
    void Update () {

        //if not playing cinematic, or a tutorial
        if (!isEngaged && !isTitleMenu) {
            // Escape Menu
            if (Input.GetButtonDown("EscapeMenu") && !MenuState) {
                ActivateMenu();
            }
            else {

                //DEACTIVATE THE WHOLE MENU
                if (MenuState && Input.GetButtonDown("EscapeMenu")) {
                    DeactivateMenu();
                }
                // While the menu is open, the examine button works as "back". On Main it closes
                // the menu, on Options it returns to Main, and on any deeper panel it returns to
                // Options.
                if (MenuState && Input.GetButtonDown(MenuControl.examineInput) ) {
                    if (Main.activeInHierarchy) {
                        DeactivateMenu();
                    }
                    else if (Options.activeInHierarchy) {
                        Main.SetActive(true);
                        Options.SetActive(false);
                        if (Video != null)
                            Video.SetActive(false);
                        Adv.SetActive(false);
                        Gameplay.SetActive(false);
                        Audio.SetActive(false);
                        GameControl.SetActive(false);
                        areYouSure.SetActive(false);
                    }

                    else if (!escapeMenu.uncommitedChanges || escapeMenu.isConsoleController)
                    {
                        Main.SetActive(false);
                        Options.SetActive(true);
                        if (Video != null)
                            Video.SetActive(false);
                        Adv.SetActive(false);
                        Gameplay.SetActive(false);
                        Audio.SetActive(false);
                        areYouSure.SetActive(false);
                        GameControl.SetActive(false);
                    }
                    //ESCAPE MENU HAS UNDO CHANGES
                    else
                    {
                        escapeMenu.applyScreen.SetActive(true);
                    }
                //STAY OPEN
                }
            }
        }

    }

    /// <summary>
    /// Freezes time, fades audio out, locks player controls and zoom, shows Main with every
    /// sub-panel hidden, then sets MenuState and raises escMenuOpenned.
    /// </summary>
    public void ActivateMenu()
    {
                Time.timeScale = 0;
        FadeAudioListener(audioListenerFadeTime, 0f);
                Player.CanRotateCamera = false;
                Player.canInteract = false;
                Player.CanMoveCharacterPos = false;
                Player.dot.SetActive(false);
                Player.ret1.SetActive(false);
        Player.showDot = false;
        Player.remoteRet = false;
                Station.Interaction.SmoothZoom.canZoom = false;

                // The mouse cursor is shown only when no controller is in use.
                if (!ControllerUIHandler.singleton.isUsingController)
                {
                    ControllerUIHandler.singleton.showMouse = true;
                }

                PlayerMenu.isEngaged = true;
                NewCrouch.canCrouch = false;
                Menu.SetActive(true);
                Main.SetActive(true);
                Options.SetActive(false);
                if (Video != null)
                    Video.SetActive(false);
                Adv.SetActive(false);
                GameControl.SetActive(false);
                Gameplay.SetActive(false);
                Audio.SetActive(false);
                areYouSure.SetActive(false);
                MenuState = true;
        ControllerUIHandler.singleton.EnableInteraction();
        escMenuOpenned.Invoke();
    }

    //Called by MenuHold with Invoke with a delay to ensure no zoom occurs while escape menu is opening.
    public void ZoomEnable()
    {
        // Zoom comes back only if the menu was not reopened during the delay.
        if (!Menu.activeInHierarchy)
        {
            Station.Interaction.SmoothZoom.canZoom = true;
        }
    }

    /// <summary>
    /// Uses the same uncommitted-changes gate as the back button. When the gate passes, it restores
    /// time, audio and player controls, and hides the menu.
    /// </summary>
    public void DeactivateMenu()
    {

        if (!escapeMenu.uncommitedChanges || escapeMenu.isConsoleController)
        {
            Time.timeScale = 1;
            FadeAudioListener(audioListenerFadeTime, 1f);
            Player.CanRotateCamera = true;
            Player.CanMoveCharacterPos = true;
            Player.dot.SetActive(true);
            Player.showDot = true;
            Player.remoteRet = true;
            ControllerUIHandler.singleton.showMouse = false;

            PlayerMenu.isEngaged = false;
            NewCrouch.canCrouch = true;
            Menu.SetActive(false);
            MenuState = false;
            Player.canInteract = true;
            Player.clickedSinceRelease = false;
            // Time.timeScale was just set back to 1, so this scaled-time delay runs normally.
            Invoke("ZoomEnable", 0.2f);
            MenuControl.instance.CheckSettings();

            escMenuClosed.Invoke();
        }

        //CHANGES HAVE BEEN UNDONE
        else
        {
            escapeMenu.applyScreen.SetActive(true);
        }
    }

    /// <summary>
    /// Clears isEngaged so Update handles menu input again. It also resets the zoom's normal field
    /// of view to 65 and turns zoom back on.
    /// </summary>
    public void Disengage()
    {

		isEngaged = false;

        player.GetComponent<Station.Interaction.SmoothZoom>().normalFieldOfView = 65;
        Station.Interaction.SmoothZoom.canZoom = true;
		MenuControl.instance.UpdateSettings();
    }

    public void DeactivateMenuWithAnim()
    {
        // Because it calls DeactivateMenu, this can also end on the apply screen.
        DeactivateMenu();
    }
}
