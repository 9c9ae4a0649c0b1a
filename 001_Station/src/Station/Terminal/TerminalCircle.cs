/*
 * Makes a world object open an on-screen terminal when left-clicked. StartTerminal aligns the
 * player, shows the TerminalGUI, plays the open animation and sound, and starts the CheckForEscape
 * coroutine. That coroutine watches input until the player leaves, then calls TerminalEnded, which
 * undoes each of those steps. At Start, and again on LocalizeTerminal, the translation asset that
 * matches LocalizedTextBox's language index is parsed into the GUI. LocalizeTerminal first removes
 * the entries built from the previous parse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Station.Audio;
using Station.Interaction;
using System.Collections.Generic;

namespace Station.Terminal
{
    public class TerminalCircle : Interactive
    {
        public GraphicRaycaster caster;

        [SerializeField]
        private Animator circleAnimator;

        [SerializeField]
        private TextAsset xml;

        [SerializeField]
        private TextAsset englishTranslation;
        [SerializeField]
        private TextAsset spanishTranslation;
        [SerializeField]
        private TextAsset frenchTranslation;
        [SerializeField]
        private TextAsset italianTranslation;
        [SerializeField]
        private TextAsset germanTranslation;
        [SerializeField]
        private TextAsset russianTranslation;
        [SerializeField]
        private TextAsset portugueseTranslation;

        public TerminalGUI terminalGUI;

        public TerminalAlign alignPlayer;

        public GameObject clickEscapeField;

        public GameObject[] scrollIcons;

        [SerializeField]
        AudioSource source;
        [SerializeField]
        SoundCue openSound;
        [SerializeField]
        SoundCue closeSound;

        /// <summary>
        /// Handle of the running close-check coroutine, null when none runs; StartTerminal uses it
        /// to avoid a second watcher and TerminalEnded clears it to mark the session over.
        /// </summary>
        Coroutine terminalCloseCheck;

        public override void LeftClickDown(RaycastHit hit)
        {
            StartTerminal();
        }

        public override void RightClickDown(RaycastHit hit)
        {
        }

        public override void ActionKeyDown() { }

        public override void StartedLookingAt(RaycastHit hit) { }

        public override void StoppedLookingAt(RaycastHit hit) { }

        public override void LeftClickUp() { }

        /// <summary>
        /// Parents whose child entries LocalizeTerminal destroys before re-parsing.
        /// </summary>
        public Transform[] killChildren;

        public void Start()
        {
            // Index 1 to 7 picks a translation; 4 is German and 5 Italian, which is not the field
            // order. Any other index parses nothing here.
            switch (LocalizedTextBox.instance.languageIndex)
            {
                case 1:
                    terminalGUI.ParseLocalized(englishTranslation);
                    break;
                case 2:
                    terminalGUI.ParseLocalized(spanishTranslation);
                    break;
                case 3:
                    terminalGUI.ParseLocalized(frenchTranslation);
                    break;
                case 4:
                    terminalGUI.ParseLocalized(germanTranslation);
                    break;
                case 5:
                    terminalGUI.ParseLocalized(italianTranslation);
                    break;
                case 6:
                    terminalGUI.ParseLocalized(russianTranslation);
                    break;
                case 7:
                    terminalGUI.ParseLocalized(portugueseTranslation);
                    break;
            }
        }

        /// <summary>
        /// Starts the terminal. Enables TerminalAlign so the player can navigate. Animates the terminal, and turns off Audio sources for a nicer audio environment.
        /// Also handles the Close Check to see if the terminal should be closed.
        /// </summary>
        public void StartTerminal()
        {
            // The raycaster lets UI clicks reach the terminal canvas only while it is open;
            // TerminalEnded turns it back off.
            caster.enabled = true;
            alignPlayer.Align();
            terminalGUI.gameObject.SetActive(true);
            circleAnimator.SetBool("Break", true);
            if (source != null)
                openSound.PlayRandomClip(source);
            // Disabling the sphere collider stops further clicks on the circle from calling
            // StartTerminal again while the terminal is open; TerminalEnded re-enables it.
            GetComponent<SphereCollider>().enabled = false;
            if (clickEscapeField)
                clickEscapeField.SetActive(true);
            float st = Time.time;
            terminalGUI.StartTerminal();
            // Prevents stacking a second escape watcher if StartTerminal is called while one is
            // already running.
            if(this.terminalCloseCheck == null)
                terminalCloseCheck = StartCoroutine(CheckForEscape());
        }

        public IEnumerator CheckForEscape()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            TerminalPage page = TerminalPage.home;
            // Three-second wait before the exit prompt appears and before any input is read, so
            // the terminal cannot be closed straight after opening.
            yield return new WaitForSeconds(3.0f);
            alignPlayer.EnablePrompt();
            // The loop runs until Cancel is held on any page, or until the examine button is
            // pressed on the home page. For example, on a mail page an examine press returns to
            // home, thread 0. A second examine press, now on home, exits.
            while (!Input.GetButton("Cancel") && (!Input.GetButtonDown(MenuControl.examineInput) || terminalGUI.currentPage != TerminalPage.home))
            {
                if (Input.GetButtonDown(MenuControl.examineInput) && terminalGUI.currentPage != TerminalPage.home)
                {
                    terminalGUI.SwitchToPageAndThread(page, 0);
                }
                yield return null;
            }

            alignPlayer.Detach();
            TerminalEnded();
        }

        internal void TerminalEnded()
        {
            closeSound.PlayRandomClip(source);
            GetComponent<SphereCollider>().enabled = true;
            if (clickEscapeField)
                clickEscapeField.SetActive(false);
            circleAnimator.SetBool("Break", false);
            terminalGUI.CloseTerminal();
            terminalGUI.gameObject.SetActive(false);

            // When reached from CheckForEscape, this stops the very coroutine running this code.
            // Clearing the handle lets the next StartTerminal start a fresh watcher.
            StopCoroutine(terminalCloseCheck);
            this.terminalCloseCheck = null;
            caster.enabled = false;
        }

        /// <summary>
        /// Exit path that bypasses the escape loop and ends the session directly, with the same
        /// detach-then-end steps.
        /// </summary>
        public void ClickEscape()
        {
            alignPlayer.Detach();
            TerminalEnded();
        }

        public void LocalizeTerminal()
        {
            // Children named "GameObject" are kept and every other child is destroyed. Unity
            // defers Destroy to the end of the frame, so the old objects still exist while the
            // parse below runs.
            for (int i = 0; i < killChildren.Length; i++)
            {
                foreach (Transform child in killChildren[i])
                {
                    if (child.gameObject.name != "GameObject")
                    {
                        Destroy(child.gameObject);
                    }
                }
            }

            // Each list is emptied and its thread counter set to zero so the re-parse starts from
            // an empty state; a list that is null is left alone.
            if (terminalGUI.emails.conversations != null)
            {
                terminalGUI.emails.conversations.Clear();
                terminalGUI.emails.threadCount = 0;
            }
            if (terminalGUI.notes.conversations != null)
            {
                terminalGUI.notes.conversations.Clear();
                terminalGUI.notes.threadCount = 0;
            }
            if (terminalGUI.ims.conversations != null)
            {
                terminalGUI.ims.conversations.Clear();
                terminalGUI.ims.threadCount = 0;
            }

            switch (LocalizedTextBox.instance.languageIndex)
            {
                case 1:
                    terminalGUI.ParseLocalized(englishTranslation);
                    break;
                case 2:
                    terminalGUI.ParseLocalized(spanishTranslation);
                    break;
                case 3:
                    terminalGUI.ParseLocalized(frenchTranslation);
                    break;
                case 4:
                    terminalGUI.ParseLocalized(germanTranslation);
                    break;
                case 5:
                    terminalGUI.ParseLocalized(italianTranslation);
                    break;
                case 6:
                    terminalGUI.ParseLocalized(russianTranslation);
                    break;
                case 7:
                    terminalGUI.ParseLocalized(portugueseTranslation);
                    break;
            }
        }
    }
}
