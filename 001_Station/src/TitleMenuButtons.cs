/*
 * Drives the title screen: it starts the intro animations, enables the continue and roam buttons,
 * confirms a new game, opens settings and pages through the credits. Start looks for a save file
 * under Application.persistentDataPath and, when isAutoAdvance is set, calls Sure after 30 seconds
 * to start a new game through SaveGameMaster. The credits path is a timed chain: LoadCredits opens
 * the card and after 0.5 s DisableMenu hides the menu and waits for the examine input, which calls
 * UnloadCredits. That closes the card, and after 1.2 s EnableMenu brings the menu back. safetyFlag
 * ties both delayed calls to whether the credits are currently open.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using Station.Audio.Filters;

public class TitleMenuButtons : MonoBehaviour
{

    [Tooltip("The continue from last saved button.")]
    public Button continueButton;

    [Tooltip("The text for the continue from last save.")]
    public Text continueText;

    [Tooltip("The button to start roam mode.")]
    public Button freeExploreButton;
    [Tooltip("The text to start roam mode.")]
    public Text roamText;

    [Tooltip("The filename for the save.")]
    public string fileName;

    [Tooltip("The filename for the completed game.")]
    public string completedGameFileName;

    [Tooltip("The new game check for saved files.")]
    public GameObject areYouSure;

    [Tooltip("The buttons/component that needs to be hidden.")]
    public GameObject[] disableButtons;

    [Tooltip("1st page of credits.")]
    public GameObject creditsPage1;

    [Tooltip("2nd page of credits.")]
    public GameObject creditsPage2;

    [Tooltip("3rd page of credits.")]
    public GameObject creditsPage3;

    [Tooltip("Credits card animation.")]
    public ArTrigger creditsCard;

    [Tooltip("The main menu.")]
    public GameObject mainMenu;

    [Tooltip("The moon UI.")]
    public GameObject sun;

    [Tooltip("The brightness UI.")]
    public GameObject brightnessUI;

    [Tooltip("The moon bouncing animation.")]
    public Animator titleCam;

    [Tooltip("The thing that starts the moon animtion.")]
    public Animator escMenu;

    [Tooltip("True if the box had a switch user button.")]
    public bool isSwitchActive;

    [Tooltip("If auto advance to roam mode is enabled.")]
    public bool isAutoAdvance=true;

    [Tooltip("The switch user button.")]
    public GameObject switchUserButton;

    [Tooltip("The quit game button.")]
    public GameObject quitButton;

    [Tooltip("True of an Xbox version.")]
    public bool isConsole;

    [Tooltip("The xbox settings UI.")]
    public GameObject consoleSettings;
    [Tooltip("The pc settings UI.")]
    public GameObject pcSettings;

    [Tooltip("The scroll image for the credits page.")]
    public GameObject scrollImage;

    [Tooltip("The exit image for the credits page.")]
    public GameObject exitImage;

    [Tooltip("The color for a greyed out login option.")]
    public Color disabledColor;

    [Tooltip("The save game master script.")]
    public SaveGameMaster savedGame;

    /// <summary>
    /// True while the credits are open; the delayed DisableMenu and EnableMenu each check it, so a
    /// call queued before the state flipped does nothing.
    /// </summary>
    bool safetyFlag;
    /// <summary>
    /// Credits page index, kept within 0 to 2 by ChangePageNum.
    /// </summary>
    int pageNumber;

    [Tooltip("The main credits scrollbar.")]
    public Scrollbar creditsScroll;

    [Tooltip("The scroll step for the credits scrollbar.")]
    public int stepCount;

    [SerializeField]
    FadeFilter musicFade;

    /// <summary>
    /// Both branches enable the same animators and hide the mouse; the branch without a save goes
    /// through StartCameraAnimation.
    /// </summary>
    void Start()
    {
        savedGame = FindObjectOfType<SaveGameMaster>();
        if (File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            titleCam.enabled = true;
            if (XBoxManager.instance == null)
                escMenu.enabled = true;
            ControllerUIHandler.singleton.showMouse = false;

        }
        else
        {
            StartCameraAnimation();
        }

        // auto advance
        if(isAutoAdvance)
        Invoke("Sure", 30);

    }

    /// <summary>
    /// Outside PS4 and Xbox, continue is usable only when the save file exists and is otherwise
    /// greyed with disabledColor; roam is always enabled. The cursor is then shown for mouse users,
    /// or hidden with controller interaction enabled.
    /// </summary>
    public void CheckButtons()
    {
        if (PS4Mananger.instance == null && XBoxManager.instance == null)
        {
            if (File.Exists(Application.persistentDataPath + "/" + fileName))
            {
                continueButton.interactable = true;
            }
            else
            {
                continueText.color = disabledColor;
                continueButton.interactable = false;
            }
            freeExploreButton.interactable = true;
            roamText.color = Color.white;
        }
        else
        {
            freeExploreButton.interactable = true;
            roamText.color = Color.white;
        }
        if (!ControllerUIHandler.singleton.isUsingController)
        {
            ControllerUIHandler.singleton.showMouse = true;
            ControllerUIHandler.singleton.isMouse = true;
        }
        else
        {
            ControllerUIHandler.singleton.EnableInteraction();
            ControllerUIHandler.singleton.showMouse = false;
            ControllerUIHandler.singleton.isMouse = false;
        }
    }


    public void StartCameraAnimation()
    {
        titleCam.enabled = true;
        if (XBoxManager.instance == null)
            escMenu.enabled = true;
        ControllerUIHandler.singleton.showMouse = false;
    }

    /// <summary>
    /// Marks a console build when either console manager exists, then opens consoleSettings if it
    /// is assigned and pcSettings otherwise.
    /// </summary>
    public void ActivateSettings()
    {
        if (XBoxManager.instance != null || PS4Mananger.instance !=null)
            isConsole = true;
        if(consoleSettings)
        consoleSettings.SetActive(true);
        else
        pcSettings.SetActive(true);
    }

    /// <summary>
    /// Asks for confirmation only when the continue button is usable; otherwise it fades the music
    /// to 0 and starts a new game at once.
    /// </summary>
    public void AreYouSure()
    {

        if (continueButton.interactable)
        {
            areYouSure.SetActive(true);
            for (int i = 0; i < disableButtons.Length; i++)
            {
                disableButtons[i].SetActive(false);
            }
            if (switchUserButton != null)
            {
                // Remembers whether the switch user button was showing so NotSure can restore it.
                isSwitchActive = switchUserButton.activeInHierarchy;
                switchUserButton.SetActive(false);
            }
        }
        else
        {
            musicFade.Fade(0);
            savedGame.NewGame();
        }
    }

    public void NotSure()
    {
        areYouSure.SetActive(false);
        for (int i = 0; i < disableButtons.Length; i++)
        {
            disableButtons[i].SetActive(true);
        }
        if (switchUserButton != null)
        {
            switchUserButton.SetActive(isSwitchActive);
        }
        // The quit button returns only when neither console manager exists.
        if (PS4Mananger.instance == null && XBoxManager.instance == null)
        quitButton.SetActive(true);
        else quitButton.SetActive(false);
    }

    public void Sure()
    {
        savedGame.NewGame();
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void ChangePageNum(int pageChange)
    {
        // Accepts the change only if the new index stays within 0 to 2: from 2, +1 gives 3 and is
        // ignored; from 1, -1 gives 0 and switches to the first page.
        if (pageNumber + pageChange <3 && pageNumber + pageChange>=0)
        {
            pageNumber += pageChange;
            ChangeCreditPage();
        }
    }

    /// <summary>
    /// Shows the page matching pageNumber and hides the other two; any other value changes nothing.
    /// </summary>
    public void ChangeCreditPage()
    {
        if (pageNumber == 0)
        {
            creditsPage1.SetActive(true);
            creditsPage2.SetActive(false);
            creditsPage3.SetActive(false);
        }
        if (pageNumber == 1)
        {
            creditsPage2.SetActive(true);
            creditsPage1.SetActive(false);
            creditsPage3.SetActive(false);
        }
        if (pageNumber == 2)
        {
            creditsPage3.SetActive(true);
            creditsPage2.SetActive(false);
            creditsPage1.SetActive(false);
        }
    }

    public void LoadCredits()
    {
        creditsCard.OpenCard();
        safetyFlag = true;
        // Controller users scroll the credits through ControllerUIHandler at a step of 0.05.
        if (ControllerUIHandler.singleton.isUsingController)
        {
            ControllerUIHandler.singleton.isScrolling = true;
            ControllerUIHandler.singleton.targetScroll = creditsScroll;
            ControllerUIHandler.singleton.scrollStep = 0.05f;
        }
        Invoke("DisableMenu", 0.5f);
    }

    public void DisableMenu()
    {
        if (safetyFlag)
        {
            mainMenu.SetActive(false);
            sun.SetActive(false);
            scrollImage.SetActive(true);
            exitImage.SetActive(true);
          StartCoroutine(  WaitForCreditsExit());
        }
    }

    public void EnableMenu()
    {
       
        if (!safetyFlag)
        {
            mainMenu.SetActive(true);
            sun.SetActive(true);
            scrollImage.SetActive(false);
            exitImage.SetActive(false);
            // Drops the credits scrollbar as the scroll target and hands controller interaction
            // back to the menu.
            if (ControllerUIHandler.singleton.isUsingController)
            {
                ControllerUIHandler.singleton.isScrolling = false;
                ControllerUIHandler.singleton.targetScroll = null;
                ControllerUIHandler.singleton.EnableInteraction();
            }
        }
    }    

    public void UnloadCredits()
    {
        creditsCard.CloseCard();
        safetyFlag = false;
        Invoke("EnableMenu", 1.2f);
    }

    /// <summary>
    /// Checks once per end of frame whether the examine button is held, then closes the credits.
    /// </summary>
    public IEnumerator WaitForCreditsExit()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        while (!Input.GetButton(MenuControl.examineInput))
            yield return waitEnd;
        UnloadCredits();
    }
}
