/*
 * Adapts the title and pause menus to whichever console manager singleton is present. It registers
 * itself with that manager, sets the load button from the manager's loadButtonState, and on PS4
 * swaps the controller prompts and hides profile switching. On the title screen, the title and
 * menu start hidden. AcceptInputTitle waits for Submit or LeftClick, then EnableTitle shows them
 * and asks the managers to load the game.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class XboxUIHelper : MonoBehaviour
{
    public bool isTitle;

    //for disabling the Quit button if not on the Xbone
    public GameObject quitButton;

    public GameObject title;
    public GameObject escMenuObject;

    public GameObject pressA;
    public GameObject pressX;

    public GameObject switchButton;
    public Text switchText;
    public GameObject newGameButton;
    public Button loadButton;
    public Text loadText;

    public GameObject xboxButtonMapping1;
    public GameObject xboxButtonMapping2;

    public GameObject ps4ButtonMapping1;
    public GameObject ps4ButtonMapping2;

    private void Start()
    {
        // On the Xbox title screen, quit and the title are hidden and the switch-profile button is
        // shown until input is accepted.
        if (XBoxManager.instance != null && isTitle == true)
        {
            DisableQuit();
            DisableTitle();
            EnableSwitchUser();
        }

        if (XBoxManager.instance != null)
        {
            XBoxManager.instance.uiHelper = this;

            ActivateLoadButton();

            UpdateSwitchText();

        }

        if (PS4Mananger.instance != null)
        {
            PS4Mananger.instance.uiHelper = this;
            // Uses the manager's prompt object in place of the one set in the inspector.
            pressX = PS4Mananger.instance.pressX;
            switchButton.SetActive(false);
            switchText.enabled = false;
            xboxButtonMapping1.SetActive(false);
            ps4ButtonMapping1.SetActive(true);
            xboxButtonMapping2.SetActive(false);
            ps4ButtonMapping2.SetActive(true);
            // Outside the title screen the load button is set at once. On the title screen it
            // waits for EnableTitle.
            if (isTitle == false)
            {
                ActivateLoadButton();
            }
            else
            {
                DisableTitle();
                DisableQuit();
            }
        }
    }

    public void ActivateLoadButton()
    {
        if (XBoxManager.instance != null)
        {
            loadButton.interactable = XBoxManager.instance.loadButtonState;
            // Gray text marks a disabled load button. If both managers exist, the PS4 state set
            // below wins.
            loadButton.GetComponentInChildren<Text>().color = (XBoxManager.instance.loadButtonState == true) ? Color.white : Color.gray;
        }
        if (PS4Mananger.instance != null)
        {
            loadButton.interactable = PS4Mananger.instance.loadButtonState;
            loadButton.GetComponentInChildren<Text>().color = (PS4Mananger.instance.loadButtonState == true) ? Color.white : Color.gray;

        }
    }

    public void AcceptInput()
    {
        if (XBoxManager.instance != null)
        {
            XBoxManager.instance.AcceptUserInput();
        }
    }

    public void AcceptInputTitle()
    {
        if (XBoxManager.instance != null)
        {
            XBoxManager.instance.AcceptUserInputTitle();
        }
        if (PS4Mananger.instance != null)
        {
            // On PS4, interaction is enabled and a local wait for the submit press starts.
            ControllerUIHandler.singleton.EnableInteraction();
            StartCoroutine(WaitForInput());
        }
    }

    public IEnumerator WaitForInput()
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        pressX.SetActive(true);
        // Polled once per frame until either button is held, after which the title opens through
        // EnableTitle.
        while (!Input.GetButton("Submit") && !Input.GetButton("LeftClick"))
        {
            yield return waitEnd;
        }
        pressX.SetActive(false);
        EnableTitle();
    }

	public void CallSwitchUser()
	{
		// Requires XBoxManager.instance to be non-null.
		XBoxManager.instance.AreYouSure();
	}

    public void DisableQuit()
    {
        quitButton.SetActive(false);
    }

    public void DisableTitle()
    {
        title.SetActive(false);
        escMenuObject.SetActive(false);
    }

    public void EnableSwitchUser()
    {
        switchButton.SetActive(true);
    }

    public void EnableTitle()
    {
        // Without a title object nothing happens, and no load is requested.
        if (title != null)
        {
            title.SetActive(true);
            escMenuObject.SetActive(true);
            ControllerUIHandler.singleton.isUsingController = true;
            ControllerUIHandler.singleton.EnableInteraction();
            if (XBoxManager.instance != null)
            {
                ActivateLoadButton();
                XBoxManager.instance.LoadGame();
            }
            if (PS4Mananger.instance != null)
            {
                ActivateLoadButton();
                PS4Mananger.instance.LoadGame();

            }
        }
    }

    public void UpdateSwitchText()
    {
        // userName is static on XBoxManager. While it is null, the label ends after the colon and
        // spaces.
        switchText.text = "     Switch Profile: " + XBoxManager.userName;
    }
}
