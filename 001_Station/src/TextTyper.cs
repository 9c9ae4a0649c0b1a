/*
 * Types a stored message into a UI Text one character at a time behind a cursor, pausing longer at
 * line breaks, and can translate the message from XML, play intro sounds, push the text upward,
 * close its AR card and erase the text in reverse. OpenCard opens the card and calls TypeMessage 2
 * seconds later, which (re)starts the Typer coroutine. Until typing first starts, any text written
 * into the component is moved into message and the visible text is cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;

public class TextTyper : MonoBehaviour
{
    public Text textComponent;
    public Animator ARCard;
    public Vector3 pushUpValue;
    public float typeSpeed;
    public string message;
    /// <summary>
    /// Holds one extra delay per line break, indexed by the number of line breaks typed so far, so
    /// it needs at least as many entries as the message has newlines.
    /// </summary>
    public float[] pauses;
    public int pauseIndex;
    /// <summary>
    /// From this line-break count onward, each newline shifts the text by pushUpValue.
    /// </summary>
    public int pushUpCounter;
    public float runningCount, frameCounter;
    public float closeSpeed = 1;
    public bool pushUp, reverseType, roomNamer, removeUnderscore;
    bool isRunning;
    string holder;
    public bool isIntroWarp;
    public AudioSource introSource;
    public bool hasStarted;
    public AudioClip[] textSounds;
    public GameObject gradient;
    int soundCounter = 0;

    void Awake ()
    {
        // A room namer keeps its message as set elsewhere; Update still captures text written in
        // later, until typing has started.
        if (!roomNamer)
        {
            message = textComponent.text;
            textComponent.text = string.Empty;
        }
    }

    public void TypeMessage()
    {
        pauseIndex = 0;
        textComponent.text = string.Empty;
        if (!isRunning)
        {
            hasStarted = true;
            // The coroutine is started by name so StopCoroutine("Typer") can stop it; a second
            // call discards the typing in progress and starts over.
            StartCoroutine("Typer");
            isRunning = true;
        }
        else
        {
            StopCoroutine("Typer");
            StartCoroutine("Typer");
            isRunning = true;
        }
    }

    void Update()
    {
        // Text written into the component before the first typing becomes the message and is
        // hidden, so only typed characters ever appear.
        if (textComponent.text != string.Empty && !hasStarted)
        {
            message = textComponent.text;
            textComponent.text = string.Empty;
            }
    }
    
    public IEnumerator Typer ()
    {
		if (gradient != null)
		{
			gradient.SetActive (true);
		}

		// runningCount is a time budget that the typing loop compares with frameCounter ×
		// typeSpeed; neither is reset between runs.
		runningCount += Time.deltaTime;

		if (isIntroWarp) {
			AudioSourcePlayOneShotImprovedExtension.instance.PlayOneShotImproved (introSource, textSounds [1]);
		}

		// Each TextBox element's children are laid out as: the index, then line spacings, then
		// font sizes, then texts, each block numberOfLanguages long. A match on any child replaces
		// the message with the entry at languageIndex + 2*numberOfLanguages.
		if (LocalizedTextBox.instance.languageIndex != 1) {
			// Every child of every TextBox is compared, and a later match overwrites an earlier
			// one; for example, with numberOfLanguages 3 and languageIndex 2, spacing comes from
			// child 2, size from child 5 and text from child 8.
			allItems = LocalizedTextBox.instance.settingsXML.GetElementsByTagName ("TextBox");

			for (int i = 0; i < allItems.Count; i++) {
				nodeList = allItems [i].ChildNodes;

				for (int x = 0; x < nodeList.Count; x++) {
                    if (message.Equals(nodeList[x].InnerText)) {
						textComponent.lineSpacing = float.Parse (nodeList [LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
						textComponent.fontSize = int.Parse (nodeList [LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
						message = nodeList [LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
					}
				}

			}
		}

        foreach (char letter in message.ToCharArray())
        {

            frameCounter++;

            if (textComponent.text.Length > 0)
            {
                // Removes the trailing cursor before the next letter is appended.
                textComponent.text = textComponent.text.Substring(0, textComponent.text.Length -1);
            }

            textComponent.text += letter;

            if (letter == '\n')
            {
                pauseIndex++;

                if (pushUp)
                {
                    if (pauseIndex >= pushUpCounter)
                    {
                        textComponent.rectTransform.position += pushUpValue;
                    }
                }

                if (isIntroWarp)
                {
                    // The intro plays a sound on every newline except the 1st, 4th and 7th;
                    // soundCounter + 1 means the first one uses textSounds[2], since [0] is the
                    // open sound and [1] the intro start.
                    if (pauseIndex != 1 && pauseIndex != 4 && pauseIndex != 7)
                    {
                        soundCounter++;
                        AudioSourcePlayOneShotImprovedExtension.instance.PlayOneShotImproved(introSource, textSounds[soundCounter + 1]);
                    }
                }

                // pauseIndex was just incremented, so the first newline uses pauses[0].
                yield return new WaitForSeconds(typeSpeed + pauses[pauseIndex - 1]);
            }
			
            if (!removeUnderscore)
            {
                textComponent.text += "_";
            }
            else
            {
                textComponent.text += " ";
            }

            // Waits only once the typed count × typeSpeed has caught up with runningCount; with
            // typeSpeed 0.005 and a starting budget of 0.016, three letters appear at once and the
            // fourth triggers the wait.
            if ((frameCounter * typeSpeed) >= runningCount)
            {
                runningCount += Time.deltaTime;
                yield return new WaitForSeconds(typeSpeed);
            }

        }

        yield return new WaitForSeconds(closeSpeed);

        if (ARCard != null)
        {
            // A zero-delay Invoke runs CloseCard on a later frame, while this coroutine carries on
            // with the reverse erase.
            Invoke("CloseCard", 0);
        }

        if (reverseType)
        {
            foreach (char letter in message.ToCharArray())
            {
                if (textComponent.text.Length > 1)
                {
                    // Each step removes the letter and cursor and puts the cursor back, erasing
                    // one character per typeSpeed, once for every character in the message.
                    textComponent.text = textComponent.text.Substring(0, textComponent.text.Length - 2);
                }

                if (textComponent.text.Length > 0)
                {
                    if (!removeUnderscore)
                    {
                        textComponent.text += "_";
                    }
                    else
                    {
                        textComponent.text += " ";
                    }
                }

                yield return new WaitForSeconds(typeSpeed);
            }
        }
        textComponent.text += " ";
        // With isRunning cleared, the next TypeMessage starts fresh instead of stopping a
        // coroutine first.
        isRunning = false;
		if (gradient) {
			gradient.SetActive (false);
		}
    }

	public void CloseCard()
    {
        ARCard.SetBool("Open", false);

        if (isIntroWarp)
        {
            // The last clip in textSounds is the close sound.
            AudioSourcePlayOneShotImprovedExtension.instance.PlayOneShotImproved(introSource, textSounds[textSounds.Length - 1]);
        }
    }

	public void OpenCard()
    {
        if (ARCard != null)
        {
            ARCard.SetBool("Open", true);
        }

        if (isIntroWarp)
        {
            AudioSourcePlayOneShotImprovedExtension.instance.PlayOneShotImproved(introSource, textSounds[0]);
        }

        // Typing starts 2 seconds after the card is opened, by name through Invoke.
        Invoke("TypeMessage", 2f);
    }

    public System.Xml.XmlNode data;
    public System.Xml.XmlNodeList allItems;
    public System.Xml.XmlNodeList nodeList;
}
