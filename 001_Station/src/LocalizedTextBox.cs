/*
 * Applies per-language line spacing, font size and text from XML assets to UI Text components, and
 * switches language across the menus, objective list and terminals. Awake parses the level, notes,
 * subtitles, objectives and settings assets once in play mode. LoadLanguage stores the chosen
 * column in the static currentLanguage and in languageIndex, rereads the title or main-level
 * layout through ReadFromXML, then asks the other systems to relocalize. LoadNote and
 * LoadSubtitles read one entry from the preloaded documents using whatever languageIndex holds, so
 * they follow a language change only after LoadLanguage has run. PlainNoteText polls the examine
 * button to show or hide the note while the inspect prompt is up.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine.UI;
using Station.Terminal;

    [ExecuteInEditMode]
    public class LocalizedTextBox : MonoBehaviour 
    {
        /// <summary>
        /// Set by Awake in play mode only; the last instance to wake overwrites it.
        /// </summary>
        public static LocalizedTextBox instance = null;
        public bool isTitleScreen, isMainGame;
        /// <summary>
        /// Stride between the column blocks of a TextBox node: spacing sits at languageIndex, font
        /// size one stride later, text two strides later.
        /// </summary>
        public int numberOfLanguages = 7;
        /// <summary>
        /// Static, so the chosen language is shared by every instance and outlives scene changes;
        /// LoadLanguage keeps it equal to languageIndex.
        /// </summary>
        static public int currentLanguage;
        public TextAsset mainLevelAsset, titleLevelAsset, notesAsset, subtitlesAsset, objectivesAsset, settingsAsset, 
        terminalEnglishAsset, terminalSpanishAsset, terminalFrenchAsset, terminalGermanAsset, terminalItalianAsset,
        terminalRussianAsset, terminalPortugueseAsset;
        public XmlDocument mainLevelXML, titleLevelXML, notesXML, subtitlesXML, objectivesXML, settingsXML, 
        terminalEnglishXML, terminalSpanishXML, terminalFrenchXML, terminalGermanXML, terminalItalianXML,
        terminalRussianXML, terminalPortugueseXML;
        public bool emptyTextboxes, addHashtags, removeHashtags, removeQuotations, writeMainToXml, writeTitleToXml, writeAllNotes, 
          writeAllSubtitles, writeAllSettings, writeAllObjectives;
        public bool readXml, readAllNotes, readAllObjectives, readAllSubtitles;
        public bool fillNextNote;
        public bool saveSubtitleLoadNext, saveNoteLoadNext, saveSettingsLoadNext, saveObjectiveLoadNext;
        public int languageIndex;  
        public bool keepFontSizes, keepLineSpacing;
        public Text noteTextBox, realNoteTextBox, subtitlesTextBox, realSubtitlesTextBox, settingsTextBox, objectivesTextBox;
        public Text[] settingsLoaders, objectivesLoaders;
        public GameObject noteObject;
        public GameObject inspectPrompt;
        public Text[] textBoxes;
        public Text[] textBoxes1, textBoxes2;
        public Notes[] noteText;
        public TerminalCircle[] terminals;
        public int noteTextIndex, subtitleIndex, noteIndex, settingsIndex, objectiveIndex;
        /// <summary>
        /// Scratch state shared by ReadFromXML, LoadNote and LoadSubtitles; each call overwrites
        /// it.
        /// </summary>
        XmlNodeList holderList;
        int indexValue;


   void Awake()
    {
        // ExecuteInEditMode makes Awake run in the editor too; this check keeps parsing and the
        // static instance to play mode.
        if (Application.isPlaying)
        {
            instance = this;
            // A null XmlResolver stops LoadXml from resolving external DTDs or entities referenced
            // by the assets.
            mainLevelXML = new XmlDocument { XmlResolver = null };
            titleLevelXML = new XmlDocument { XmlResolver = null };
            notesXML = new XmlDocument { XmlResolver = null };
            subtitlesXML = new XmlDocument { XmlResolver = null };
            objectivesXML = new XmlDocument { XmlResolver = null };
            settingsXML = new XmlDocument { XmlResolver = null };
            // An unassigned asset or malformed XML throws here, and the documents after it stay
            // empty.
            mainLevelXML.LoadXml(mainLevelAsset.text);
            titleLevelXML.LoadXml(titleLevelAsset.text);
            notesXML.LoadXml(notesAsset.text);
            subtitlesXML.LoadXml(subtitlesAsset.text);
            objectivesXML.LoadXml(objectivesAsset.text);
            settingsXML.LoadXml(settingsAsset.text);
        }
    }

    void Start ()
    {
    }

        /// <summary>
        /// Cycles 1, 2, 6 and back to 1; a match on either the static or the instance value is
        /// enough, and any other value leaves the language unchanged.
        /// </summary>
        void ToggleLanguage()
        {
            if (currentLanguage == 1 || languageIndex == 1)
            {
                LoadLanguage(2);
            }
            else if (currentLanguage == 2 || languageIndex == 2)
            {
                LoadLanguage(6);
            }
            else if (currentLanguage == 6 || languageIndex == 6)
            {
                LoadLanguage(1);
            }
        }

        void Update()
        {
        }

        /// <summary>
        /// Parses the asset again on each call rather than using the documents from Awake. Child 0
        /// of each TextBox is a slot index spanning textBoxes1 then textBoxes2; with
        /// numberOfLanguages 7 and languageIndex 2, spacing comes from child 2, size from child 9
        /// and text from child 16.
        /// </summary>
        public void ReadFromXML(TextAsset specifiedTextAsset)
        {
            XmlDocument specifiedXML = new XmlDocument { XmlResolver = null };
            specifiedXML.LoadXml(specifiedTextAsset.text);
            XmlNodeList nodeType = specifiedXML.GetElementsByTagName("TextBox");
            for (int i = 0; i < nodeType.Count; i++)
            {
                holderList = nodeType.Item(i).ChildNodes;
                // Spacing values are parsed with the invariant culture, so the XML holds
                // point-separated decimals under any locale.
                indexValue = int.Parse(holderList.Item(0).InnerText);
                // Indices past the first array continue into the second: with 10 entries in
                // textBoxes1, index 12 lands on textBoxes2[2]. Indices beyond both arrays and null
                // slots are skipped.
                if (indexValue < textBoxes1.Length)
                {
                    if (textBoxes1[indexValue] != null)
                    {
                        textBoxes1[indexValue].lineSpacing = float.Parse(holderList.Item(languageIndex).InnerText, CultureInfo.InvariantCulture);
                        textBoxes1[indexValue].fontSize = int.Parse(holderList.Item(languageIndex + numberOfLanguages).InnerText);
                        textBoxes1[indexValue].text = holderList.Item(languageIndex + numberOfLanguages * 2).InnerText;
                    }
                }
                else if((indexValue - textBoxes1.Length) < textBoxes2.Length)
                {
                    if (textBoxes2[(indexValue - textBoxes1.Length)] != null)
                    {
                        textBoxes2[(indexValue - textBoxes1.Length)].lineSpacing = float.Parse(holderList.Item(languageIndex).InnerText, CultureInfo.InvariantCulture);
                        textBoxes2[(indexValue - textBoxes1.Length)].fontSize = int.Parse(holderList.Item(languageIndex + numberOfLanguages).InnerText);
                        textBoxes2[(indexValue - textBoxes1.Length)].text = holderList.Item(languageIndex + numberOfLanguages * 2).InnerText;
                    }
                }
            }
        }

        public void LoadLanguage(int languageValue)
        {
            // Both values change together because the load methods read languageIndex while
            // ToggleLanguage checks either one.
            currentLanguage = languageIndex = languageValue;
            if (isTitleScreen == true)
            {
                ReadFromXML(titleLevelAsset);
            }
            if (isMainGame == true)
            {
                ReadFromXML(mainLevelAsset);
            }
            // PlayerMenu and ObjectiveList may be absent from a scene and are checked, but
            // MenuControl.instance is used directly and must be set.
            if (PlayerMenu.instance != null && PlayerMenu.instance.gameObject != null)
            {
                PlayerMenu.instance.LocalizeMenu();
            }
            MenuControl.instance.LocalizeMenu();
            if(ObjectiveList.instance != null && ObjectiveList.instance.gameObject != null)
            {
                ObjectiveList.instance.LocalizeObjectiveList();
            }
            // Every terminals slot must hold a component; an empty slot throws and ends the
            // method.
            for (int i = 0; i < terminals.Length; i++)
            {
                terminals[i].LocalizeTerminal();
            }
        }

        /// <summary>
        /// The parameter hides the noteIndex field, so the field is neither read nor updated. An
        /// index past the last TextBox gives a null node, and ChildNodes then throws.
        /// </summary>
        public void LoadNote(int noteIndex)
        {
            XmlNode text = notesXML.GetElementsByTagName("TextBox").Item(noteIndex);
            holderList = text.ChildNodes;

                realNoteTextBox.lineSpacing = float.Parse(holderList.Item(languageIndex).InnerText, CultureInfo.InvariantCulture);
                realNoteTextBox.fontSize = int.Parse(holderList.Item(languageIndex + numberOfLanguages).InnerText);
                realNoteTextBox.text = holderList.Item(languageIndex + numberOfLanguages * 2).InnerText;
        }

    /// <summary>
    /// Uses the same column layout as notes, read from the preloaded subtitles document with the
    /// current languageIndex.
    /// </summary>
    public void LoadSubtitles(int subIndex)
    {
        XmlNode text = subtitlesXML.GetElementsByTagName("TextBox").Item(subIndex);
        holderList = text.ChildNodes;

        realSubtitlesTextBox.lineSpacing = float.Parse(holderList.Item(languageIndex).InnerText, CultureInfo.InvariantCulture);
        realSubtitlesTextBox.fontSize = int.Parse(holderList.Item(languageIndex + numberOfLanguages).InnerText);
        realSubtitlesTextBox.text = holderList.Item(languageIndex + numberOfLanguages * 2).InnerText;
    }

    public void ClearSubtitles()
    {
        realSubtitlesTextBox.text = string.Empty;
    }

        /// <summary>
        /// Each call starts its own polling loop.
        /// </summary>
        public void CheckNoteInput()
        {
            StartCoroutine(PlainNoteText());
        }

        /// <summary>
        /// Polls once per frame while the inspect prompt is visible: holding the examine button
        /// shows the note and letting go hides it. When the prompt goes away the loop ends, and
        /// noteObject keeps its last state.
        /// </summary>
        public IEnumerator PlainNoteText()
        {
            while (inspectPrompt.activeSelf == true)
            {
                if(Input.GetButton(MenuControl.examineInput))
            {
                    if (noteObject.activeSelf == false)
            {
                        noteObject.SetActive(true);
                    }
                }
                else if(noteObject.activeSelf == true)
                {
                    noteObject.SetActive(false);
                }

                yield return null;
            }
        }
    }
