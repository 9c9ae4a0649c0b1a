/*
 * Shows an AR card when the player enters this trigger and hides it 3 seconds after they leave.
 * OpenCard drives either a text typer on animatedObject (the door variant first) or its Animator
 * "Open" bool, sets every dialogue object open and plays the open sound. CloseCard reverses this,
 * plays the close sound 1 second later and clears isRunning after 3 seconds. isOn records whether
 * the card is open, isRunning blocks a second pending close, and firstTime limits automatic
 * opening to the first entry unless alwaysActivate is set.
 */
using UnityEngine;
using Station.Interaction;
using Station.Audio;

public class ArTrigger : MonoBehaviour
{
    public GameObject animatedObject;
    public GameObject[] dialogueObjects;
    public bool textType;
    public int saveID;
    /// <summary>
    /// When set, firstTime is never cleared, so every entry opens the card again.
    /// </summary>
    public bool alwaysActivate;
    bool isOn;
    /// <summary>
    /// True from the moment a close is scheduled until NotRunning runs 3 seconds after the close,
    /// or until the player re-enters.
    /// </summary>
    bool isRunning;
    public bool firstTime = true;
    InteractiveDoor doorOpen;
    public bool isDelay;
    public float animatorTurnOffDelay;
    [SerializeField] AudioSource source;
	[SerializeField] SoundCue augmentedRealityOpenSound;
	[SerializeField] SoundCue augmentedRealityCloseSound;

	void Start()
    {
        if (isDelay)
        {
            // Invoke looks the method up by name, so the string must match ActivateAnimator
            // exactly.
            Invoke("ActivateAnimator", animatorTurnOffDelay);
        }

        // Dialogue objects start hidden and are only activated by OpenCard; CloseCard sets their
        // "Open" bool to false but leaves them active.
        for (int x = 0; x < dialogueObjects.Length; x++)
        {
            dialogueObjects[x].SetActive(false);
        }
    }

    void ActivateAnimator ()
    {
        animatedObject.GetComponent<Animator>().enabled = true;
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.CompareTag("Player"))
        {
            isRunning = false;
            // Re-entering within the 3-second delay cancels the pending close, so the card stays
            // open.
            CancelInvoke("CloseCard");

            if (firstTime)
            {
                OpenCard();
                // Once firstTime is false, entering no longer opens the card; OpenCard can still
                // be called directly, as ARIconClick does.
                if (!alwaysActivate)
                {
                    firstTime = false;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && !isRunning)
        {
            // A close is only scheduled for an open card, and isRunning keeps a second exit from
            // stacking another one.
            if (isOn)
            {
                Invoke("CloseCard", 3);
                isRunning = true;
            }
        }
    }

    public void OpenCard()
    {
        isOn = true;

        if (textType)
        {
            // A TextTyperDoor takes priority; otherwise a TextTyper must be present on the same
            // object.
            if (animatedObject.GetComponent<TextTyperDoor>())
            {
                animatedObject.GetComponent<TextTyperDoor>().OpenCard();
            }
            else
            {
                animatedObject.GetComponent<TextTyper>().OpenCard();
            }
        }
        else if (animatedObject != null)
        {
            animatedObject.GetComponent<Animator>().SetBool("Open", true);
        }

        if (dialogueObjects.Length > 0)
        {
            for (int i = 0; i < dialogueObjects.Length; i++)
            {
                dialogueObjects[i].SetActive(true);
                dialogueObjects[i].GetComponent<Animator>().SetBool("Open", true);
            }
        }

		// Without an AudioSource the cue plays as a one-shot at the trigger's position; otherwise
		// it plays through that source.
		if (source == null) {
			augmentedRealityOpenSound.PlayRandomOneShot(transform.position);
		} else {
			augmentedRealityOpenSound.PlayRandomClip(source);
		}
	}

    public void CloseCard()
    {
        isOn = false;

        if (textType)
        {
            TextTyperDoor typer; 
            // Assignment inside the condition: the Unity object converts to bool, so this branch
            // runs only when the component exists.
            if (typer = animatedObject.GetComponent<TextTyperDoor>())
            {
                // Clearing typeMessage and resetting both indices makes the next open type the
                // door message from its first line and first replacement.
                typer.typeMessage = false;
                typer.pauseIndex = 0;
                typer.ClearText();
                typer.rIndexer = 0;
                typer.CloseCard();
            }
            else
            {
                TextTyper typerJr = animatedObject.GetComponent<TextTyper>();
                typerJr.pauseIndex = 0;
                typerJr.CloseCard();
            }
        }
        else if (animatedObject != null)
        {
            animatedObject.GetComponent<Animator>().SetBool("Open", false);
        }

        if (dialogueObjects.Length > 0)
        {
            for (int i = 0; i < dialogueObjects.Length; i++)
            {
                dialogueObjects[i].GetComponent<Animator>().SetBool("Open", false);
            }
        }


        // The close sound lags the close animation by 1 second; once NotRunning runs 3 seconds
        // later, another exit can schedule a close.
        Invoke("EndSound", 1f);
        Invoke("NotRunning", 3);

    }

    public void EndSound ()
    {
		if (source == null) {
			augmentedRealityCloseSound.PlayRandomOneShot(transform.position);
		} else {
			augmentedRealityCloseSound.PlayRandomClip(source);
		}
    }

    public void NotRunning()
    {
        isRunning = false;
    }
}
