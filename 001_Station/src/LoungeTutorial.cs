/*
 * Shows one-time tutorial prompts on a HUD. SetMessage selects at most one of seven message flags,
 * and Version1 or MenuPrompt copies those flags onto the matching prompt objects before firing an
 * animator trigger. While a prompt plays, which lasts five seconds after HUDMessage, later
 * Version1 calls queue a WaitForNextMessage coroutine carrying the flags of that moment.
 * coroutineOrderNum works as a ticket counter that NotRunning lowers to release the next queued
 * prompt. MenuPrompt instead fades the prompt in and holds it until the player menu panel opens,
 * unless HUDMessage stops it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoungeTutorial : MonoBehaviour
{
    public bool isVersion1;
    public bool isVersion2;
    //the tutorial messages for the different sections
    public GameObject crouchObject;
    public GameObject armDeviceObject;
    public GameObject pickupObject;
    public GameObject dragObject;
    public GameObject runObject;
    public GameObject audioLogObject;
    public GameObject manifestObject;

    //bools of what tutorial is going to pop up
    public bool crouchMessage;
    public bool armDeviceMessage;
    public bool pickupMessage;
    public bool dragMessage;
    public bool runMessage;
    public bool audioLogMessage;
    public bool manifestMessage;

    public bool crouchTriggered;
    public bool armDeviceTriggered;
    public bool pickupTriggered;
    public bool dragTriggered;
    public bool runTriggered;
    public bool audioLogTriggered;
    public bool manifestTriggered;

    public Animator HUDAnimations;
    private bool isPlaying;
    private bool isRunning;

    private int coroutineOrderNum;

    /// <summary>
    /// Numbers 1 to 7 select crouch, arm device, run, pickup, drag, audio log and manifest. Each
    /// case clears every flag first, so asking again for a message already shown leaves all flags
    /// false. Any other number changes nothing.
    /// </summary>
    public void SetMessage(int messageNum) 
    {
        switch (messageNum)
        {
            case 1:
                SetAllFalse();
                if (!crouchTriggered)
                {
                    crouchMessage = true;
                    crouchTriggered = true;
                }
                break;

            case 2:
                SetAllFalse();
                if (!armDeviceTriggered)
                {
                    armDeviceMessage = true;
                    armDeviceTriggered = true;
                }
                break;

            case 3:
                SetAllFalse();
                if (!runTriggered)
                {
                    runMessage = true;
                    runTriggered = true;
                }
                
                break;

            case 4:
                SetAllFalse();
                if (!pickupTriggered)
                {
                    pickupMessage = true;
                    pickupTriggered = true;
                }
                break;

            case 5:
                SetAllFalse();
                if (!dragTriggered)
                {
                    dragMessage = true;
                    dragTriggered = true;
                }
                break;

            case 6:
                SetAllFalse();
                if (!audioLogTriggered)
                {
                    audioLogMessage = true;
                    audioLogTriggered = true;
                }
                break;

            case 7:
                //used to set the manifest message
                SetAllFalse();
                if (!manifestTriggered)
                {
                    manifestMessage = true;
                    manifestTriggered = true;
                }
                break;
        }
    }

    private void SetAllFalse()
    {
        crouchMessage = false;
        armDeviceMessage = false;
        runMessage = false;
        pickupMessage = false;
        dragMessage = false;
        audioLogMessage = false;
        manifestMessage = false;
    }

    //version 1 tutorial prompts
    public void Version1()
    {
        if (isVersion1)
        {
            // isPlaying stays true for five seconds after each HUDMessage, so a prompt arriving in
            // that window is queued and does not replace the one on screen.
            if (!isPlaying)
            {
                crouchObject.SetActive(crouchMessage);
                armDeviceObject.SetActive(armDeviceMessage);
                runObject.SetActive(runMessage);
                dragObject.SetActive(dragMessage);
                pickupObject.SetActive(pickupMessage);
                audioLogObject.SetActive(audioLogMessage);
                manifestObject.SetActive(manifestMessage);
                HUDMessage();
            }
            else
            {
                StartCoroutine(WaitForNextMessage(crouchMessage, armDeviceMessage, pickupMessage, dragMessage, runMessage, audioLogMessage, manifestMessage));
            }
        }
    }

    /// <summary>
    /// Example: the counter is 0 and a prompt is playing. Call A takes ticket 0 and raises the
    /// counter to 1. Call B takes ticket 1 and raises it to 2. NotRunning drops the counter to 1,
    /// so B plays first. B's own NotRunning drops it to 0 and releases A, so the most recently
    /// queued prompt shows first.
    /// </summary>
    public IEnumerator WaitForNextMessage(bool arSyncMessager, bool armDeviceMessager, bool pickupMessager, bool dragMessager, bool interactiveMessager, bool audioMessenger, bool manifestMessenger)
    {
        WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
        //store the orderin which things came through
        coroutineOrderNum += 1;

        int personalTicket = coroutineOrderNum - 1;
        //store the values to send once isPlaying = false && personalTicket == coroutineOrderNum 
        bool arM = arSyncMessager;
        bool arD = armDeviceMessager;
        bool pickM = pickupMessager;
        bool drag = dragMessager;
        bool inter = interactiveMessager;
        bool audioL = audioMessenger;
        bool manifestL = manifestMessenger;

        // Checked at each frame end. Only the coroutine whose ticket equals the counter goes on,
        // and only once nothing is playing.
        while (isPlaying || personalTicket != coroutineOrderNum)
        {
            yield return waitEnd;
        }

        // arM carries the crouch flag and inter the run flag, following the argument order
        // Version1 passes.
        crouchObject.SetActive(arM);
        armDeviceObject.SetActive(arD);
        runObject.SetActive(inter);
        dragObject.SetActive(drag);
        pickupObject.SetActive(pickM);
        audioLogObject.SetActive(audioL);
        manifestObject.SetActive(manifestL);
        HUDMessage();
    }

    public void HUDMessage()
    {
        HUDAnimations.SetTrigger("InAndOut");
        // Stopping by name works here because MenuPrompt starts the coroutine with the string
        // overload.
        if (isRunning)
        {
            StopCoroutine("WaitForMenuOpen");
            isRunning = false;
        }
        isPlaying = true;
        Invoke("NotRunning", 5f);
    }

    public void NotRunning()
    {
        isPlaying = false;
        // This runs after every HUDMessage, including prompts shown directly that never took a
        // ticket.
        coroutineOrderNum -= 1;
    }

    /// <summary>
    /// Unlike Version1, this ignores isVersion1 and isPlaying and shows the current flags at once.
    /// </summary>
    public void MenuPrompt()
    {
        crouchObject.SetActive(crouchMessage);
        armDeviceObject.SetActive(armDeviceMessage);
        runObject.SetActive(runMessage);
        dragObject.SetActive(dragMessage);
        pickupObject.SetActive(pickupMessage);
        audioLogObject.SetActive(audioLogMessage);
        manifestObject.SetActive(manifestMessage);
        HUDAnimations.SetTrigger("FadeIn");
        isRunning = true;
        StartCoroutine("WaitForMenuOpen");
    }


    public IEnumerator WaitForMenuOpen()
    {
        //run corotuine, can get destroyed by others on the list
        while(!PlayerMenu.PanelActive)
        {
            yield return null;
        }

        // Reached only after the menu panel opens, provided HUDMessage has not stopped the
        // coroutine first.
        HUDAnimations.SetTrigger("FadeOut");
    }
}
