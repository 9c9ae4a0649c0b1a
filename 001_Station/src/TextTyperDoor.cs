/*
 * Types a door panel's message behind a cursor and, when the panel is unlocked, types replacement
 * lines at chosen line counts before unlocking the door. OpenCard shows the card and calls
 * Activate after activateSpeed; if the player is still in, that sets typeMessage, which Update
 * turns into a Typer run. When the message is done, CloseCard runs 0.4 seconds later and unlocks
 * the door if the panel is unlocked and the full message was typed. ArTrigger's CloseCard resets
 * typeMessage, pauseIndex and rIndexer and clears the text before calling CloseCard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Station.Interaction;
using Station.Audio;

public class TextTyperDoor : MonoBehaviour
{
    [SerializeField] Text textComponent;
    [SerializeField] InteractiveDoor door;
    [SerializeField] public bool typeMessage, unlocked;
    [SerializeField] public int rIndexer;
    [SerializeField] public int pauseIndex;
    [SerializeField] Animator ARCard;
    [SerializeField] float typeSpeed;
    [SerializeField] float[] pauses;
    /// <summary>
    /// turnOn is a one-shot flag that Update consumes by calling OpenCard.
    /// </summary>
    [SerializeField] bool started, turnOn, underscore = true;
    /// <summary>
    /// replacerIndex and replacedMessages are parallel: entry rIndexer names the line count
    /// (pauseIndex) at which replacedMessages[rIndexer] is typed.
    /// </summary>
    [SerializeField] int[] replacerIndex;
    [SerializeField] string[] replacedMessages;
    /// <summary>
    /// With clearMessage set, a matching line blanks the text instead of typing a replacement.
    /// </summary>
    [SerializeField] bool scanned, clearMessage, isRunning, isIn;
    [SerializeField] GameObject lockedIcon, unlockedIcon;
    [SerializeField] float activateSpeed = 2;
    [SerializeField] AudioSource audioSource;
    [SerializeField] SoundCue soundOnPlay;
    /// <summary>
    /// Zero-based character count at which soundOnPlay fires once per typing run.
    /// </summary>
    [SerializeField] int triggerSoundOnChar;
    string message;
    string holder;
    public bool dontOpen;
    public bool hasStarted;

    void Start()
    {
        if (textComponent == null)
        {
            textComponent = GetComponent<Text>();
        }

        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        message = textComponent.text;
        // ClearText also stops any running coroutine before the panel is first used.
        ClearText();
    }

    void Update()
    {
        if (turnOn)
        {
            turnOn = false;
            OpenCard();
        }

        if (typeMessage && !started)
        {
            started = true;
            hasStarted = true;
            StartCoroutine(Typer());
        }

        // Resetting started lets the next typeMessage = true start a new run; while typeMessage
        // stays true after a run ends, no new run begins.
        if (!typeMessage && started)
        {
            StopCoroutine(Typer());
            started = false;
        }

        if (textComponent.text != string.Empty && !hasStarted)
        {
            message = textComponent.text;
            textComponent.text = string.Empty;
        }
    }

    public IEnumerator Typer()
    {
        int charactersShown = 0;
        if (underscore)
        {
            // Each letter replaces the cursor before it, so typing starts from the cursor alone.
            textComponent.text = "_";
        }
        foreach (char letter in message.ToCharArray())
        {
            if (charactersShown == triggerSoundOnChar)
            {
                soundOnPlay.PlayRandomClip(audioSource, 1f, 1f, 0);
            }
            charactersShown++;

            // Normal typing happens unless the panel is unlocked and the line count equals the
            // current target; for example, with replacerIndex {2} and unlocked set, once two
            // newlines have been typed the original characters are dropped until a '.'.
            if (replacerIndex[rIndexer] != pauseIndex || !unlocked)
            {
                if (underscore)
                {
                    textComponent.text = textComponent.text.Substring(0, textComponent.text.Length - 1) + letter + '_';
                }
                else
                {
                    textComponent.text += letter;
                }

                if (letter == '\n')
                {
                    pauseIndex += 1;
                    // A line break waits its pause and then the regular typeSpeed below as well.
                    yield return new WaitForSeconds(typeSpeed + pauses[pauseIndex - 1]);
                }

                yield return new WaitForSeconds(typeSpeed);
            }
            else
            {
                if (!clearMessage)
                {
                    // In the replacing state, any character other than '.' is skipped without
                    // being shown or waited on.
                    if (letter == '.')
                    {
                        if (underscore)
                        {
                            textComponent.text = textComponent.text.Substring(0, textComponent.text.Length - 1) + '\n' + '_';
                        }
                        else
                        {
                            textComponent.text += '\n';
                        }
                        foreach (char rLetter in replacedMessages[rIndexer].ToCharArray())
                        {

                            if (underscore)
                            {
                                textComponent.text = textComponent.text.Substring(0, textComponent.text.Length - 1) + rLetter + '_';
                            }
                            else
                            {
                                textComponent.text += rLetter;
                            }

                            yield return new WaitForSeconds(typeSpeed);
                        }

                        lockedIcon.SetActive(false);
                        unlockedIcon.SetActive(true);

                        // Advancing pauseIndex moves past the target line so normal typing
                        // resumes; rIndexer only advances while a further entry exists, so the
                        // last entry stays selected.
                        pauseIndex++;
                        if (replacerIndex.Length > (rIndexer + 1))
                        {
                            rIndexer++;
                        }
                        yield return new WaitForSeconds(typeSpeed + pauses[pauseIndex - 1]);

                    }
                }
                if (clearMessage)
                {
                    // The text becomes two newlines and a space, and pauseIndex moves past the
                    // target, so the next character is typed normally.
                    textComponent.text = '\n' + "\n" + ' ';
                    pauseIndex += 1;
                    yield return new WaitForSeconds(typeSpeed + pauses[pauseIndex - 1]);
                }
            }
        }

        scanned = true;
        // scanned marks a finished run, which CloseCard needs before it will unlock the door.
        Invoke("CloseCard", 0.4f);

    }

    public void ClearText()
    {
        // This also stops a running Typer, but leaves started set.
        StopAllCoroutines();
        textComponent.text = string.Empty;
    }

    public void CloseCard()
    {
        isIn = false;

		if (!dontOpen) {
			ARCard.SetBool ("Open", false);
		}
        // The door unlocks only after a full run on an unlocked panel; clearing scanned means a
        // later close won't unlock again without another complete run.
        if (unlocked && scanned && door != null)
        {
            door.Locked = false;
        }
        scanned = false;

    }

    public void OpenCard()
    {
        isIn = true;

		// dontOpen leaves the card's Animator untouched while typing still proceeds.
		if (!dontOpen) {
			ARCard.SetBool ("Open", true);
		}

        // isRunning stops repeated opens from stacking Activate calls during the delay.
        if (!isRunning)
        {
            Invoke("Activate", activateSpeed);
            isRunning = true; 
        }
    }

    void Activate ()
    {
        // If CloseCard ran during the delay, isIn is false and typing does not start.
        if (isIn)
        {
            typeMessage = true;
        }
        isRunning = false;
    }
}
