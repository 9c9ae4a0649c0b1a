/*
 * Runs the in-world Tab menu. One button opens and closes it, and the map, inventory and audio log
 * panels switch so that exactly one is shown and its tab text is tinted. Parallel arrays indexed
 * by log or item number record what the player has: UpdateAudio and UpdateItems set entries as
 * things are picked up, FocusItem shows an owned item with localized text from LocalizedTextBox,
 * and OnLoadGame redraws from the arrays after they are restored. Start blanks every title and
 * clears haveAudioLog, so a load must restore the arrays after Start and then call OnLoadGame.
 * Closing is delayed one second through Invoke so the close animation can play.
 */
using System.Globalization;
using UnityEngine;
using Station.Audio;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerMenu : MonoBehaviour {

    public static PlayerMenu instance; // easy reference to the player menu from anywhere



    [Space(25)]
    [SerializeField]
    AudioSourceInfluencer as_TabMenu;   // AudioSource for sounds emanating from the Tab menu

    [SerializeField]
    SoundCue sc_TabMenuOpen;            // sound cue played when the Tab menu opens

    [SerializeField]
    SoundCue sc_TabMenuClose;           // sound cue played when the Tab menu closes



    /// <summary>
    /// audioLogTitles, audioLogTextBox, audioLogButtons and haveAudioLog are parallel: entry i of
    /// each is the same log, and every array must be at least as long as audioLogTitles.
    /// </summary>
    public bool[] haveAudioLog;
    public string[] audioLogTitles;
    public Text[] audioLogTextBox;
    public Station.Interaction.AR.ButtonInteractive[] audioLogButtons;
    /// <summary>
    /// haveItem, inventoryItem and InspectImages are indexed by item number; FocusItem with index 3
    /// may read haveItem[5], so the arrays need at least six entries then.
    /// </summary>
    public bool[] haveItem;
    public Image[] inventoryItem;
    public Image[] InspectImages;

    public static bool PanelActive; // if the player menu is active or not
    public static bool isEngaged;   // if the player menu is in use
    public static bool AudioPanelActive;    // if the audio log needs to blink or not

    public static bool MapLoaded = true;    // if the map panel is loaded
    public static bool AudioLoaded;          // if the Audio panel is loaded
    public static bool InventoryLoaded;          // if the Inventory panel is loaded



    public GameObject TabMenu;  // Tab menu object
    public GameObject MapPanel; // map panel from Tab menu object
    public GameObject InventoryPanel; // Inventory panel from Tab menu object
    public GameObject AudioLogPanel;    // Audio panel from Tab menu object

    public GameObject MenuPlacer;   // position holder for Tab menu when inactive
    public Transform Cam;   // main camera

    public Text DescriptionText;    // text that explains the map or item
    public Text MapButtonText;      // button for loading Map panel
    public Text AudioButtonText;    // button for loading Audio panel
    public Text InventoryButtonText;    // button for loading Inventory panel

    public UnityStandardAssets.Characters.FirstPerson.FirstPersonController player;         // player character
    public GameObject uiFrame;
    public ScrollRect audioLogScroll;

    public Animator menuAnim;
    public WorldSpaceCanvasHelper moveCanvas;
    private RaycastHit hitInfo;   // where a forwards ray hits

    private bool isHovering;    // if the mouse is hovering over an inspective object
    private Station.Interaction.AR.ButtonInteractive hoveredButton; // The button being hovered over
    private Station.Interaction.AR.ButtonInteractive previousHovered;   // The last button hovered



    void Awake()
    {
        instance = this;
    }



    // Use this for initialization
    void Start () {
        Screen.lockCursor = true;
        PanelActive = false;
        isEngaged = false;
        hitInfo = new RaycastHit();
        AudioPanelActive = false;
        MapLoaded = true;
        AudioLoaded = false;
        InventoryLoaded = false;
        // Each title is taken from whatever text its box holds in the scene, then hidden behind a
        // single space until the log is found.
        for (int i = 0; i < audioLogTitles.Length; i++)
        {
            audioLogTitles[i] = audioLogTextBox[i].text;
            audioLogTextBox[i].text = " ";
            audioLogButtons[i].DisableButton();
            audioLogButtons[i].GetComponent<BoxCollider>().enabled = false;
            haveAudioLog[i] = false;
        }
    }
    /// <summary>
    /// Captures the current text of each box as its title, so titles follow any text written into
    /// the boxes since Start; logs not yet collected are hidden again with a space.
    /// </summary>
    public void LocalizeMenu()
    {
        for (int i = 0; i < audioLogTitles.Length; i++)
        {
            audioLogTitles[i] = audioLogTextBox[i].text;
            if (haveAudioLog[i] == false)
                audioLogTextBox[i].text = " ";
        }
    }
    void Update()
    {

        // Auto-close: once the player is more than 4 units from the open menu, the close animation
        // plays and DeactivateMenu is scheduled, so at 3 units it stays open and at 5 it closes.
        // This only applies while menuAnim exists and its "Open" flag is set.
        if (PanelActive && moveCanvas != null)
        {
            if (Vector3.Distance(player.transform.position, TabMenu.transform.position) > 2f && Vector3.Distance(player.transform.position, TabMenu.transform.position) > 4f && menuAnim != null && menuAnim.GetBool("Open"))
            {
                menuAnim.SetBool("Open", false);
                // The close sound is skipped if the menu's source is already playing, so a clip in
                // progress is not restarted.
                if(!as_TabMenu.isPlaying)
                {
                    sc_TabMenuClose.SetRandomClip(as_TabMenu, 1, 1);
                    as_TabMenu.Play();
                }
                PanelActive = false;
                Invoke("DeactivateMenu", 1);
            }
        }  

        // Opening needs the menu neither engaged nor open; with a moveCanvas, the open is handed
        // to its ActivateMove instead of ActivateMenu.
        if ((isEngaged == false) && (Input.GetButtonDown("PlayerMenu")) && (PanelActive == false))
        {
            if(moveCanvas != null)
            {
                moveCanvas.ActivateMove();
            }
            else
            {
                ActivateMenu();
            }
        }
        else if(Input.GetButtonDown("PlayerMenu") && (PanelActive == true))
        {
            if (menuAnim != null)
            {
                menuAnim.SetBool("Open", false);
                sc_TabMenuClose.PlayRandomClip(as_TabMenu, 1, 1);
            }
            PanelActive = false;
            Invoke("DeactivateMenu", 1);
        }
        // While the menu is closed AudioPanelActive is forced true every frame; the Load methods
        // set it again when a panel is picked.
        if (PanelActive == false)
            AudioPanelActive = true;

        // Loaded Panel Colors
        if (MapLoaded)
        {
            MapButtonText.color = new Color(0, 0.8f, 1);
        }
        else
        {
            MapButtonText.color = new Color(1, 1, 1);
        }
        if (AudioLoaded)
        {
            AudioButtonText.color = new Color(0, 0.8f, 1);
        }
        else
        {
            AudioButtonText.color = new Color(1, 1, 1);
        }
        if (InventoryLoaded)
        {
            InventoryButtonText.color = new Color(0, 0.8f, 1);
        }
        else
        {
            InventoryButtonText.color = new Color(1, 1, 1);
        }
    }
    /// <summary>
    /// Shows one item's inspect image and localized description; all images are hidden and the text
    /// blanked first, so an unowned index leaves the view empty.
    /// </summary>
    public void FocusItem(int indexNum)
    {
        
        for (int i = 0; i < InspectImages.Length; i++)
        {
            InspectImages[i].enabled = false;
        }

        DescriptionText.text = " ";

        // Index 3 falls back to 5 when only item 5 is owned; if both are owned, asking for 3 shows
        // both images together.
        if (indexNum == 3 && haveItem[3] == false && haveItem[5] == true)
            indexNum = 5;

        if (haveItem[indexNum] == true)
        {
            if (indexNum == 3 && haveItem[5] == true && haveItem[3] == true)
            {
                InspectImages[3].enabled = true;
                InspectImages[5].enabled = true;
            }
            else
            {
                InspectImages[indexNum].enabled = true;
            }

            // Each case reads TextBox element number indexNum from the settings XML, whose
            // children hold three blocks of numberOfLanguages entries: line spacing, font size,
            // then text. With 4 languages and languageIndex 1, children 1, 5 and 9 are read.
            System.Xml.XmlNode currentTextBox;
            System.Xml.XmlNodeList currentTextLine;
            switch (indexNum)
            {
                case 0:
                    currentTextBox = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(0);
                    currentTextLine = currentTextBox.ChildNodes;
                    // Line spacing is parsed with the invariant culture so a value such as "1.2"
                    // reads the same under any system locale.
                    DescriptionText.lineSpacing = float.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                    DescriptionText.fontSize = int.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                    DescriptionText.text = currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
                    break;
                case 1:
                    currentTextBox = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(1);
                    currentTextLine = currentTextBox.ChildNodes;
                    DescriptionText.lineSpacing = float.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                    DescriptionText.fontSize = int.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                    DescriptionText.text = currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
                    break;
                case 2:
                    currentTextBox = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(2);
                    currentTextLine = currentTextBox.ChildNodes;
                    DescriptionText.lineSpacing = float.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                    DescriptionText.fontSize = int.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                    DescriptionText.text = currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
                    break;
                case 3:
                    currentTextBox = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(3);
                    currentTextLine = currentTextBox.ChildNodes;
                    DescriptionText.lineSpacing = float.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                    DescriptionText.fontSize = int.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                    DescriptionText.text = currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
                    break;
                case 4:
                    currentTextBox = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(4);
                    currentTextLine = currentTextBox.ChildNodes;
                    DescriptionText.lineSpacing = float.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                    DescriptionText.fontSize = int.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                    DescriptionText.text = currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
                    break;
                case 5:
                    currentTextBox = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(5);
                    currentTextLine = currentTextBox.ChildNodes;
                    DescriptionText.lineSpacing = float.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                    DescriptionText.fontSize = int.Parse(currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                    DescriptionText.text = currentTextLine.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages * 2).InnerText;
                    break;
                // Items 6 and 7 show their image but leave the description blank.
                case 6:
                    break;
                case 7:
                    break;
            }
        }
    }
    /// <summary>
    /// Marks one audio log as collected and makes its title and button usable, then counts
    /// collected logs; once every entry of haveAudioLog is true outside free roam, the audio
    /// achievement goes to Steam and, where their managers exist, to Xbox and PS4 as "10".
    /// </summary>
    public void UpdateAudio(int indexNum)
    {
        audioLogTextBox[indexNum].text = audioLogTitles[indexNum];
        haveAudioLog[indexNum] = true;
        audioLogButtons[indexNum].EnableButton();
        audioLogButtons[indexNum].GetComponent<BoxCollider>().enabled = true;
        int count = 0;
        for (int i = 0; i < haveAudioLog.Length; i++)
        {
            if (haveAudioLog[i] == true)
                count++;
        }
        if (count >= haveAudioLog.Length && !SinglePuzzleEvent.Instance.freeRoam)
        {
            SteamAchievements.AudioAchievement();
            if (XBoxManager.instance != null)
                XBoxManager.instance.SetAchievement("10");
            if (PS4Mananger.instance != null)
                PS4Mananger.instance.UnlockTrophy("10");
        }
    }
    /// <summary>
    /// Marks an item as owned and shows its inventory image; items 2 and 0 also set silasBrace or
    /// aidenBrace on SinglePuzzleEvent and ask it to check its achievement.
    /// </summary>
    public void UpdateItems(int indexNum)
    {
        haveItem[indexNum] = true;
        inventoryItem[indexNum].enabled = true;
        if(indexNum == 2)
        {
            SinglePuzzleEvent.Instance.silasBrace = true;

            SinglePuzzleEvent.Instance.CheckAchievement();
        }
        if(indexNum == 0)
        {
            SinglePuzzleEvent.Instance.aidenBrace = true;
            SinglePuzzleEvent.Instance.CheckAchievement();
        }


    }
    /// <summary>
    /// LoadMap, LoadInventory and LoadAudioLog each activate one panel, deactivate the other two
    /// and set the matching loaded flag, which Update turns into the tab colors.
    /// </summary>
    public void LoadMap()
    {
        MapPanel.SetActive(true);
        InventoryPanel.SetActive(false);
        AudioLogPanel.SetActive(false);
        AudioPanelActive = false;
        MapLoaded = true;
        AudioLoaded = false;
        InventoryLoaded = false;

    }
    public void LoadInventory()
    {
        MapPanel.SetActive(false);
        InventoryPanel.SetActive(true);
        AudioLogPanel.SetActive(false);
        AudioPanelActive = false;
        MapLoaded = false;
        AudioLoaded = false;
        InventoryLoaded = true;

    }
    public void LoadAudioLog()
    {
        // A normalized position of (0, 1) puts the log list at its top each time this panel opens.
        audioLogScroll.normalizedPosition = new Vector2(0, 1);
        MapPanel.SetActive(false);
        InventoryPanel.SetActive(false);
        AudioLogPanel.SetActive(true);
        AudioPanelActive = true;
        MapLoaded = false;
        AudioLoaded = true;
        InventoryLoaded = false;
    }
    /// <summary>
    /// Shows the menu and detaches MenuPlacer from its parent so the menu stays where it was opened
    /// while the player moves.
    /// </summary>
    public void ActivateMenu()
    {
        TabMenu.SetActive(true);
        PanelActive = true;
        MenuPlacer.transform.SetParent(null);
        if (menuAnim != null)
        {
            menuAnim.SetBool("Open", true);
            sc_TabMenuOpen.PlayRandomClip(as_TabMenu, 1, 1);
        }
    }
    /// <summary>
    /// Runs one second after a close through Invoke; if the menu was reopened in that time
    /// PanelActive is true again and nothing is torn down.
    /// </summary>
    public void DeactivateMenu()
    {
        if (!PanelActive)
        {
            TabMenu.SetActive(false);
            // MenuPlacer goes back under the camera at the camera's exact position and rotation,
            // ready for the next open.
            MenuPlacer.transform.SetParent(Cam);
            MenuPlacer.transform.position = Cam.transform.position;
            MenuPlacer.transform.rotation = Cam.transform.rotation;

            PanelActive = false;
            if(moveCanvas != null)
            {
                // With a moveCanvas, its tab menu object is snapped to the canvas pose before
                // being re-parented, then ReturnHome is called on the canvas.
                moveCanvas.tabMenuObject.transform.position = moveCanvas.transform.position;
                moveCanvas.tabMenuObject.transform.rotation = moveCanvas.transform.rotation;
                moveCanvas.tabMenuObject.transform.SetParent(moveCanvas.transform);
                moveCanvas.ReturnHome();
            }
        }
    }
    /// <summary>
    /// Redraws collected logs and items after haveAudioLog and haveItem are restored; it only
    /// enables entries, so anything already shown stays shown.
    /// </summary>
    public void OnLoadGame()
    {
        for (int i = 0; i < haveAudioLog.Length; i++)
        {
            if (haveAudioLog[i] == true)
            {
                audioLogTextBox[i].text = audioLogTitles[i];
                audioLogButtons[i].EnableButton();
                audioLogButtons[i].GetComponent<BoxCollider>().enabled = true;
            }
        }
        for (int i = 0; i < haveItem.Length; i++)
        {
            if (haveItem[i] == true)
            {
                inventoryItem[i].enabled = true;
            }
        }
    }
}
