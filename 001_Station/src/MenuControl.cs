/*
 * Drives the options and pause menus. On desktop it loads settings from PlayerPrefs at start,
 * copies slider positions into the audio mixer, camera and player every frame while a menu is
 * open, and writes them back. On consoles it applies values already held in its fields and reports
 * changes through SaveGameMaster. Public handlers cycle integer settings within fixed ranges and
 * then call UpdateValues, which applies the non-video settings and rewrites each localized label
 * from LocalizedTextBox's settings XML. Video changes stay pending until UpdateVideoSettings
 * commits them or RevertVideoSettings restores the last committed copy.
 */
using System.IO;
using System;
using System.Xml;
using System.Globalization;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.Characters.FirstPerson;
using PostProcessing = UnityEngine.PostProcessing;
using UnityEngine.Audio;


/// <summary>
/// Start keeps this component only when isConsoleController matches whether XBoxManager or
/// PS4Mananger exists, and the surviving copy becomes the static instance. For most integer
/// settings 0 means the feature is on and 1 means off: bloom, SSAO, subtitles, head bob, mouse
/// smoothing, CTAA, and full screen. SSR and InvertMouse work the other way, with 1 turning the
/// effect on.
/// </summary>
public class MenuControl : MonoBehaviour
{
    /// <summary>
    /// Marks the copy meant for console builds. Start destroys the menu and disables this object
    /// when the flag disagrees with the detected platform, and several handlers skip PlayerPrefs
    /// and custom-preset marking when it is set.
    /// </summary>
    public bool isConsoleController;
    /// <summary>
    /// When set, the desktop loader forces GraphicsQuality to 4 whenever saved prefs are read,
    /// overriding the stored quality.
    /// </summary>
    public bool ultraByDefault;
    public GameObject MainMenu;
    public GameObject OptionsMenu;
    public GameObject controlLayoutMenu;
    public GameObject VideoMenu;
    public GameObject AdvVidMenu;
    public GameObject GameContMenu;
    public GameObject AudioMenu;
    public Camera mainCamera;
    public Camera uiCamera;
    public GameObject areYouSure;
    public FirstPersonController player;
    public Text subtitlesBox;
    public Button loadButton;
    public string fileName;
    public AudioMixer masterAudioMixer;

    /// <summary>
    /// Index 0–13 into the fixed width/height table in UpdateValues; the Up/Down handlers wrap at
    /// both ends.
    /// </summary>
    public int ScreenResolution = 0;
    /// <summary>
    /// 0 makes UpdateValues request full screen from Screen.SetResolution and 1 requests a window;
    /// the value is also stored as the ScreenMode pref.
    /// </summary>
    public int FullScreen = 0;
    public int Subtitle = 0;
    /// <summary>
    /// Static and shared across instances. A value of 0 enables the SSAOPro component in
    /// UpdateVideoSettings and 1 disables it. The static AntiA below uses 0 to turn CTAA on and 1
    /// to turn on the AntiAliasing component.
    /// </summary>
    public static int Ssaoactive = 1;
    public static int AntiA;
    public int CurrentMonitor = 0;
    /// <summary>
    /// Preset 1–4. UpdateVideoSettings passes GraphicsQuality - 1 to
    /// QualitySettings.SetQualityLevel, so 1 selects quality level 0 and 4 selects level 3. A saved
    /// 0 falls back to 2.
    /// </summary>
    public int GraphicsQuality = 2;
    /// <summary>
    /// Range 0–2, written directly to QualitySettings.vSyncCount on commit, so 2 waits for every
    /// second vertical blank.
    /// </summary>
    public int Vsync = 0;
    public int Bloom = 0;
    public int Headbob;
    public int MouseSmooth;
    /// <summary>
    /// Multiplier of +1 or -1 on vertical look sensitivity, derived from InvertMouse. For example,
    /// sensitivity 1.4 with InvertMouse 1 gives a YSensitivity of -1.4.
    /// </summary>
    public int mouseYValue = 1;
    public int InvertMouse = 0;
    public int SSR = 0;
    /// <summary>
    /// Becomes 1 once an individual video toggle has overridden the preset; the graphics label then
    /// shows element 10 instead of GraphicsQuality + 5. Applying a preset in UpdateValues resets it
    /// to 0.
    /// </summary>
    public int isCustom = 0;
    /// <summary>
    /// 0 or 1. A value of 1 swaps the control diagram and, while a controller is in use, the static
    /// input axis names.
    /// </summary>
    public static int isLeftHanded = 0;



    public Dropdown resolutionDropdown;
    public Dropdown languageDropdown;

    /// <summary>
    /// The audio amounts use a 0–100 scale while their sliders use 0–1. Update multiplies by 100
    /// and the loaders divide by 100.
    /// </summary>
    public float voiceAudioAmount;
    public float effectAudioAmount;
    public float mainAudioValue;
    /// <summary>
    /// Kept unscaled while its slider shows ten times the value, so 1.4 appears as 14.
    /// </summary>
    public float MouseSensitivity;
    /// <summary>
    /// Equals the slider value × 100. oldBrightnessAmount below remembers the last amount pushed to
    /// Beautify, so the effect is only rewritten when the amount changes.
    /// </summary>
    public float BrightnessSliderAmount;
    public float oldBrightnessAmount;
    /// <summary>
    /// Same scale as its slider. The zoom target is derived from it as fieldOfViewAmount × 0.66.
    /// </summary>
    public float fieldOfViewAmount;
    public Text FullScreenText;
    public Text SubtitleText;
    public Text GraphicsText;
    public Text BrightnessText;
    public Text CurrentMonitorText;
    public Text VsyncText;
    public Text BloomText;
    public Text MasterAudioText;
    public Text VoiceAudioText;
    public Text EffectAudioText;
    public Text HeadbobText;
    public Text FieldOfViewText;
    public Text MouseSmoothText;
    public Text MouseSensitivityText;
    public Text LookSensitivityText;
    public Text LookInversionText;
    public Text SsaoText;
    public Text ssrText;
    public Text AntiAText;
    public Text leftRightHanded;
    public Text keyboardMouse;

    public Slider BrightnessSlider;
    public Slider MasterAudioSlider;
    public Slider VoiceAudioSlider;
    public Slider EffectAudioSlider;
    public Slider MouseSensitivitySlider;
    public Slider FieldOfViewSlider;


    /// <summary>
    /// The last preset whose setting bundle was written. UpdateValues applies a preset's SSAO,
    /// bloom, AA, vsync and SSR values only when GraphicsQuality differs from it, so toggles made
    /// afterwards survive later refreshes.
    /// </summary>
    public static int currentQuality;
    public bool isTitleMenu;
    /// <summary>
    /// Set by the video handlers and cleared by commit or revert. While it is set on desktop,
    /// LoadOption shows applyScreen instead of returning to the options page.
    /// </summary>
    public bool uncommitedChanges;

    public GameObject restartText;
    public GameObject applyScreen;
    public GameObject quitButton;
    public GameObject leftHandedControl;
    public GameObject rightHandedControl;
    public GameObject controllerHolder;
    public GameObject keyboardMouseControl;

    /// <summary>
    /// Axis and button names shared as statics. UpdateValues switches them between the default set
    /// and the Left-prefixed set according to isLeftHanded.
    /// </summary>
    public static string movePlayerVertInput = "Vertical";
    public static string movePlayerHorInput = "Horizontal";
    public static string lookPlayerVertInput = "Mouse Y";
    public static string lookPlayerHorInput = "Mouse X";
    public static string interactInput = "LeftClick";
    public static string examineInput = "RightClick";
    public static string runInput = "Run";

    [HideInInspector]
    public bool disablePlayerPrefs = false;

    /// <summary>
    /// Becomes true at the end of InitializeWinMacLinux; until then GetScreenResolution stores the
    /// dropdown index without calling UpdateValues.
    /// </summary>
    private bool hasStarted = false;
    /// <summary>
    /// Last committed video values, copied by UpdateVideoSettings and restored by
    /// RevertVideoSettings.
    /// </summary>
    private int oldQuality;
    private int oldSSR;
    private int oldSSAO;
    private int oldBloom;
    private int oldAntiA;
    private int oldVsync;
    /// <summary>
    /// Looked up on mainCamera during initialization. Each use of these two is null-checked, so a
    /// camera without either effect is left as it is.
    /// </summary>
    private BeautifyEffect.Beautify beautifyComponent;
    private SSAOPro ssaopro;

    public static bool settingsUpdated = false;


    /// <summary>
    /// Set only by the copy that passes Start's platform check, on either the desktop path or the
    /// console path.
    /// </summary>
    public static MenuControl instance;
    // Use this for initialization
    void Start()
    {      

        // If we are running on Console we don't need any of this
        if (XBoxManager.instance != null || PS4Mananger.instance != null)
        {
            // On a console only the console copy stays, so this one removes its menu object and
            // disables itself. Start keeps running, and the Quit-button block still applies, but
            // neither initialization branch below matches this case.
            if (!isConsoleController)
            {
                Destroy(GetComponent<MenuHold>().Menu.gameObject);
                gameObject.SetActive(false);
            }
       }

        // This is menu so if we don't have a console and we are a console controller we dont need it
        if ((XBoxManager.instance == null && PS4Mananger.instance == null) && isConsoleController)
        {
            // Mirror case: without either console manager the console copy removes itself. The
            // desktop branch below requires !isConsoleController, so it is skipped.
            Destroy(GetComponent<MenuHold>().Menu.gameObject);
            gameObject.SetActive(false);
        }

        // Lets get rid of Quit button on console
        if (XBoxManager.instance != null || PS4Mananger.instance != null)
        {
            if (quitButton != null)
            {
                quitButton.SetActive(false);
            }
        }

        // if we are playing on PC and not on the console
        if(!isConsoleController && XBoxManager.instance == null && PS4Mananger.instance == null)
        {
            // Desktop copy: claims the singleton, then loads prefs, applies them and commits the
            // video settings in one pass.
            instance = this;
            InitializeWinMacLinux();
        }

       if (isConsoleController)
        {
            // if we are playing on Console and we are a console controller
            if (XBoxManager.instance != null || PS4Mananger.instance != null)
            {
                instance = this;
                // Makes the first Update while the menu is open take a snapshot through
                // UpdateSettings, giving CheckSettings a baseline to compare against.
                isFirstTime = true;

                if (PS4Mananger.instance != null)
                {
                    // Runs after instance is set; if both managers exist, both ApplyPlayerSettings
                    // calls run, PS4 first.
                    PS4Mananger.instance.ApplyPlayerSettings();
                }
                if (XBoxManager.instance != null)
                {
                    XBoxManager.instance.ApplyPlayerSettings();
                }
            }
        }

    }

    public bool isFirstTime = false; 
    /// <summary>
    /// Shared scratch space for the localized lookups. Each label update overwrites both fields, so
    /// their contents only matter within the group of statements that set them.
    /// </summary>
    public XmlNode data;
    public XmlNodeList nodeList;
     //these variables are for checking up against changes
    [HideInInspector]
    public float mouseSensVal;
    [HideInInspector]
    public float yInvertVal;
    [HideInInspector]
    public float fovVal;
    [HideInInspector]
    public float bloomVal;
    [HideInInspector]
    public float brightnessVal;
    [HideInInspector]
    public float lrHandedVal;
    [HideInInspector]
    public float headbobVal;
    [HideInInspector]
    public float subtitlesVal;
    [HideInInspector]
    public float mainVolVal;
    [HideInInspector]
    public float effectVolVal;
    [HideInInspector]
    public float voiceVolVal;

    /// <summary>
    /// Copies the eleven live settings into the snapshot fields. Int settings such as Bloom and
    /// Headbob are widened to float so CheckSettings can compare every setting the same way.
    /// </summary>
    public void UpdateSettings()
    {
        mouseSensVal = MouseSensitivity;
        yInvertVal = InvertMouse;
        fovVal = fieldOfViewAmount;
        bloomVal = Bloom;
        brightnessVal = BrightnessSliderAmount;
        lrHandedVal = isLeftHanded;
        headbobVal = Headbob;
        subtitlesVal = Subtitle;
        mainVolVal = mainAudioValue;
        effectVolVal = effectAudioAmount;
        voiceVolVal = voiceAudioAmount;
    }

    /// <summary>
    /// Compares the live values with the snapshot. On any difference it refreshes the snapshot
    /// first and then calls SaveGameMaster.Instance.ConsoleSettingsCaller; otherwise it only
    /// refreshes. For example, moving FOV from 60 to 70 between two calls triggers one save, and a
    /// repeat call with no further change triggers none.
    /// </summary>
    public void CheckSettings()
    {
        if (mouseSensVal != MouseSensitivity || yInvertVal != InvertMouse || fovVal != fieldOfViewAmount || bloomVal != Bloom || brightnessVal != BrightnessSliderAmount || lrHandedVal != isLeftHanded || headbobVal != Headbob || subtitlesVal != Subtitle || mainVolVal != mainAudioValue || effectVolVal != effectAudioAmount || voiceVolVal != voiceAudioAmount)
        {
            UpdateSettings();
            SaveGameMaster.Instance.ConsoleSettingsCaller();
        }
        else
        {
            UpdateSettings();
        }
    }

    /// <summary>
    /// Pushes the values held in the fields into the sliders, mixer, player and camera, then
    /// refreshes the labels through UpdateValues. Each block treats 0 as "no value", so a field
    /// left at 0 keeps the slider's scene value instead of being applied.
    /// </summary>
    public void InitializeConsole()
    {
           
            if (mainAudioValue != 0)
            {
                MasterAudioSlider.value = mainAudioValue / 100;
                // Maps the 0–100 volume onto -80..0 for the exposed mixer parameter: 100 gives 0,
                // 50 gives -40, and 1 gives -79.2.
                masterAudioMixer.SetFloat("Master_Main", (mainAudioValue * .8f) - (80));
            }
            if (MouseSensitivity != 0)
            {
                // The slider shows ten times the stored sensitivity, so 1.4 becomes 14, displayed
                // with no decimals.
                MouseSensitivitySlider.value = MouseSensitivity * 10;
                MouseSensitivityText.text = MouseSensitivitySlider.value.ToString("F0");
                if (!isTitleMenu)
                {
                    // The player and camera are only touched outside the title menu. The vertical
                    // axis is multiplied by mouseYValue so look inversion carries over.
                    player.m_MouseLook.XSensitivity = MouseSensitivity;
                    player.m_MouseLook.YSensitivity = MouseSensitivity * mouseYValue;
                }
            }

            if (fieldOfViewAmount != 0)
            {
                FieldOfViewSlider.value = fieldOfViewAmount;
                FieldOfViewText.text = FieldOfViewSlider.value.ToString("F0");
                if (!isTitleMenu)
                {
                    mainCamera.fieldOfView = fieldOfViewAmount;
                    player.gameObject.GetComponent<Station.Interaction.SmoothZoom>().normalFieldOfView = fieldOfViewAmount;
                    // The zoom target is two thirds of the normal FOV, so 60 gives 39.6.
                    player.gameObject.GetComponent<Station.Interaction.SmoothZoom>().zoomed = (fieldOfViewAmount * .66f);
                }
            }

            if (effectAudioAmount != 0)
            {
                EffectAudioSlider.value = effectAudioAmount / 100;
                masterAudioMixer.SetFloat("Master_SFX", (effectAudioAmount * .8f) - 80);
            }
            if (voiceAudioAmount != 0)
            {
                VoiceAudioSlider.value = voiceAudioAmount / 100;
                masterAudioMixer.SetFloat("Master_VO", (voiceAudioAmount * .8f) - 80);
            }

            beautifyComponent = mainCamera.GetComponent<BeautifyEffect.Beautify>();
            ssaopro = mainCamera.GetComponent<SSAOPro>();

            // ground rules for preferences are that anything usese/has camera is off in PS4 all the post processing is on
            if (PS4Mananger.instance != null)
            {
                // Both component lookups are null-checked, so a camera without CTAA_PC or
                // PostProcessingBehaviour is left unchanged.
                if (mainCamera.GetComponent<CTAA_PC>() != null)
                {
                    mainCamera.GetComponent<CTAA_PC>().enabled = false;
                }
                if (mainCamera.GetComponent<PostProcessing.PostProcessingBehaviour>() != null)
                {
                    mainCamera.GetComponent<PostProcessing.PostProcessingBehaviour>().enabled = true;
                }
            }

            if (ssaopro != null)
            {
                // On every console initialization SSAOPro is set to its lowest sample count with
                // Gaussian blur, regardless of any stored value.
                ssaopro.Samples = SSAOPro.SampleCount.VeryLow;
                ssaopro.Blur = SSAOPro.BlurMode.Gaussian;
            }

            if (BrightnessSliderAmount != 0)
            {
                BrightnessSlider.value = BrightnessSliderAmount / 100;
                if (beautifyComponent != null)
                {
                    beautifyComponent.brightness = BrightnessSlider.value;
                    // Above 1, bloom intensity is divided by the brightness so that brightness ×
                    // bloom stays .09. A slider value of 1.5 gives .09 / 1.5 = .06, while any
                    // value up to 1 keeps .09.
                    beautifyComponent.bloomIntensity = (BrightnessSlider.value > 1) ? .09f / BrightnessSlider.value : .09f;
                }
            }

        // Applies the brightness again from the amount and records it in oldBrightnessAmount, so
        // the identical check in Update does nothing until the slider moves.
        if (BrightnessSliderAmount != oldBrightnessAmount)
        {
            if (beautifyComponent != null)
            {
                beautifyComponent.brightness = BrightnessSliderAmount / 100;
                beautifyComponent.bloomIntensity = (BrightnessSlider.value > 1) ? .09f / (BrightnessSliderAmount / 100) : .09f;
            }
            oldBrightnessAmount = BrightnessSliderAmount;
        }

        UpdateValues();

    }

    /// <summary>
    /// Desktop start-up. When FirstTimeFlagger shows prefs were written before, it reads every
    /// saved setting and applies it to the sliders, mixer, player and labels. It then sets the
    /// flag, refreshes through UpdateValues and commits through UpdateVideoSettings. On the very
    /// first launch the inspector defaults are used, and those two calls write the toggle prefs at
    /// once.
    /// </summary>
    void InitializeWinMacLinux()
    {
        beautifyComponent = mainCamera.GetComponent<BeautifyEffect.Beautify>();
        ssaopro = mainCamera.GetComponent<SSAOPro>();

        // Initialize settings from Saved Preferences
        if (PlayerPrefs.GetInt("FirstTimeFlagger") != 0)
        {
            // One-time reset: the first run that finds MouseReseter at 0 (PlayerPrefs returns 0
            // for a missing key) overwrites the saved sensitivity with 1.4 and sets the flag so
            // this never repeats.
            if (PlayerPrefs.GetInt("MouseReseter") == 0)
            {
                PlayerPrefs.SetFloat("MouseSensitivity", 1.4f);
                PlayerPrefs.SetInt("MouseReseter", 1);
            }
            // Game Quality
            Ssaoactive = PlayerPrefs.GetInt("Ssaoactive");
            // Missing keys read as 0. For example, a missing Bloom key leaves bloom on, and a
            // missing ScreenSpaceRe key leaves SSR off.
            Bloom = PlayerPrefs.GetInt("Bloom");
            AntiA = PlayerPrefs.GetInt("AntiAlias");
            FullScreen = PlayerPrefs.GetInt("ScreenMode");
            Subtitle = PlayerPrefs.GetInt("Subtitle");
            Headbob = PlayerPrefs.GetInt("Headbob");
            MouseSmooth = PlayerPrefs.GetInt("MouseSmooth");
            InvertMouse = PlayerPrefs.GetInt("InvertMouse");
            Vsync = PlayerPrefs.GetInt("Vsync");
            ScreenResolution = PlayerPrefs.GetInt("ScreenResolution");
            SSR = PlayerPrefs.GetInt("ScreenSpaceRe");
            isCustom = PlayerPrefs.GetInt("IsCustom");
            isLeftHanded = PlayerPrefs.GetInt("LeftHanded");

            // Game Input
            if (InvertMouse == 1)
            {
                // Inversion is applied to mouseYValue before sensitivity is pushed to the player
                // below. The label set here is recomputed from InvertMouse later by UpdateValues.
                mouseYValue = -1;
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(11);
                nodeList = data.ChildNodes;
                LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
                LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
                LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
            }

            if (resolutionDropdown != null)
            {
                // If GetScreenResolution is bound to this dropdown's change event, setting the
                // value here calls it, and hasStarted keeps that call from running UpdateValues
                // halfway through initialization.
                resolutionDropdown.value = PlayerPrefs.GetInt("ScreenResolution");
            }
            // UpdateValues later resets this to 0 if that many displays are not connected.
            CurrentMonitor = PlayerPrefs.GetInt("UnitySelectMonitor");

            // A saved 0 means no quality was stored, so preset 2 is used.
            if (PlayerPrefs.GetInt("GraphicsQuality") != 0)
            {
                GraphicsQuality = PlayerPrefs.GetInt("GraphicsQuality");
            }
            else
            {
                GraphicsQuality = 2;
                currentQuality = 2;
            }

            if (ultraByDefault)
            {
                GraphicsQuality = 4;
            }

            // Makes currentQuality match the loaded preset, so the first UpdateValues does not lay
            // that preset's bundle over the individually saved SSAO, bloom, AA, vsync and SSR
            // values. A quality outside 1–4 leaves currentQuality unchanged.
            if (GraphicsQuality == 1)
            {
                currentQuality = 1;
            }
            if (GraphicsQuality == 2)
            {
                currentQuality = 2;
            }
            if (GraphicsQuality == 3)
            {
                currentQuality = 3;
            }
            if (GraphicsQuality == 4)
            {
                currentQuality = 4;
            }

            // Each TextBox element in settingsXML holds three runs of per-language children: line
            // spacing, then font size, then text, each run numberOfLanguages long. With 3
            // languages and languageIndex 1, children 1, 4 and 7 are read. Line spacing is parsed
            // with InvariantCulture. Here the element index is GraphicsQuality + 5, so presets 1–4
            // use elements 6–9.
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(GraphicsQuality + 5);
            nodeList = data.ChildNodes;
            GraphicsText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            GraphicsText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            GraphicsText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            // A saved volume of exactly 0 reads the same as a missing key, so that channel keeps
            // the slider's scene value and mixer level.
            if (PlayerPrefs.GetFloat("mainAudioValue") != 0)
            {
                mainAudioValue = PlayerPrefs.GetFloat("mainAudioValue");
                MasterAudioSlider.value = PlayerPrefs.GetFloat("mainAudioValue") / 100;
                masterAudioMixer.SetFloat("Master_Main", (mainAudioValue * .8f) - (80));
            }
            if (PlayerPrefs.GetFloat("MouseSensitivity") != 0)
            {
                MouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity");
                // Same ×10 slider scaling as the console path: a saved 1.4 shows as 14.
                MouseSensitivitySlider.value = PlayerPrefs.GetFloat("MouseSensitivity") * 10;
                MouseSensitivityText.text = MouseSensitivitySlider.value.ToString("F0");
                if (!isTitleMenu)
                {
                    player.m_MouseLook.XSensitivity = MouseSensitivity;
                    player.m_MouseLook.YSensitivity = MouseSensitivity * mouseYValue;
                }

            }
            if (PlayerPrefs.GetFloat("FieldOfView") != 0)
            {
                fieldOfViewAmount = PlayerPrefs.GetFloat("FieldOfView");
                FieldOfViewSlider.value = PlayerPrefs.GetFloat("FieldOfView");
                FieldOfViewText.text = FieldOfViewSlider.value.ToString("F0");
                if (!isTitleMenu)
                {
                    mainCamera.fieldOfView = fieldOfViewAmount;
                    player.gameObject.GetComponent<Station.Interaction.SmoothZoom>().normalFieldOfView = fieldOfViewAmount;
                    player.gameObject.GetComponent<Station.Interaction.SmoothZoom>().zoomed = (fieldOfViewAmount * .66f);
                }
            }

            if (PlayerPrefs.GetFloat("effectAudioAmount") != 0)
            {
                effectAudioAmount = PlayerPrefs.GetFloat("effectAudioAmount");
                EffectAudioSlider.value = PlayerPrefs.GetFloat("effectAudioAmount") / 100;
                masterAudioMixer.SetFloat("Master_SFX", (effectAudioAmount * .8f) - 80);
            }
            if (PlayerPrefs.GetFloat("voiceAudioAmount") != 0)
            {
                voiceAudioAmount = PlayerPrefs.GetFloat("voiceAudioAmount");
                VoiceAudioSlider.value = PlayerPrefs.GetFloat("voiceAudioAmount") / 100;
                masterAudioMixer.SetFloat("Master_VO", (voiceAudioAmount * .8f) - 80);
            }

                // Same brightness and bloom rule as the console path: a saved 150 gives a slider
                // value of 1.5 and a bloom intensity of .06.
                if (PlayerPrefs.GetFloat("BrightnessSliderAmount") != 0)
                {
                    BrightnessSliderAmount = PlayerPrefs.GetFloat("BrightnessSliderAmount");
                    BrightnessSlider.value = PlayerPrefs.GetFloat("BrightnessSliderAmount") / 100;
                    if (beautifyComponent != null)
                    {
                        beautifyComponent.brightness = BrightnessSlider.value;
                        beautifyComponent.bloomIntensity = (BrightnessSlider.value > 1) ? .09f / BrightnessSlider.value : .09f;
                    }
                }

            if (BrightnessSliderAmount != oldBrightnessAmount)
            {
                if (beautifyComponent != null)
                {
                    beautifyComponent.brightness = BrightnessSliderAmount / 100;
                    beautifyComponent.bloomIntensity = (BrightnessSlider.value > 1) ? .09f / (BrightnessSliderAmount / 100) : .09f;
                }
                oldBrightnessAmount = BrightnessSliderAmount;
            }

            // Pushed once more after all loading, so a mouseYValue of -1 set above reaches the
            // player even when no sensitivity was saved.
            if (!isTitleMenu)
            {
                player.m_MouseLook.XSensitivity = MouseSensitivity;
                player.m_MouseLook.YSensitivity = MouseSensitivity * mouseYValue;
            }


            if ((loadButton != null))
            {
                // The Load button is enabled and shown in white only if the file named by fileName
                // exists in Application.persistentDataPath; otherwise it is disabled and grey.
                if (File.Exists(Application.persistentDataPath + "/" + fileName))
                {
                    loadButton.interactable = true;
                    loadButton.GetComponentInChildren<Text>().color = Color.white;
                }
                else
                {
                    loadButton.interactable = false;
                    loadButton.GetComponentInChildren<Text>().color = Color.gray;
                }
            }

            // A saved custom mix replaces the preset label with element 10.
            if (isCustom == 1)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
                nodeList = data.ChildNodes;
                GraphicsText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
                GraphicsText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
                GraphicsText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
            }
        }

        // Runs on every desktop start, whether or not prefs exist, and replaces the caption of the
        // first resolution option with a fixed string.
        string testing = string.Empty;
        testing = "1920 x 1080";
        resolutionDropdown.options[0].text = testing;

        // From now on later launches take the saved-prefs branch above.
        PlayerPrefs.SetInt("FirstTimeFlagger", 1);
        // UpdateValues runs first so that any preset bundle and the labels are in place;
        // UpdateVideoSettings then pushes those values to the camera and records them as the
        // committed state.
        UpdateValues();
        UpdateVideoSettings();
        hasStarted = true;

    }

    // Update is called once per frame
    void Update()
    {
        // Runs only while a menu is open (MenuHold.MenuState) or on the title menu. During that
        // time the sliders are read back into the fields every frame, so the sliders hold the
        // current values.
        if (MenuHold.MenuState || isTitleMenu)
        {


            // The 0–1 slider becomes 0–100 for display and prefs, then -80..0 for the mixer: 0.25
            // gives 25, which gives -60.
            mainAudioValue = MasterAudioSlider.value * 100;
            MasterAudioText.text = mainAudioValue.ToString("F0");
            masterAudioMixer.SetFloat("Master_Main", (mainAudioValue * .8f) - (80));

            voiceAudioAmount = VoiceAudioSlider.value * 100;
            VoiceAudioText.text = voiceAudioAmount.ToString("F0");
            masterAudioMixer.SetFloat("Master_VO", (voiceAudioAmount * .8f) - (80));

            effectAudioAmount = EffectAudioSlider.value * 100;
            EffectAudioText.text = effectAudioAmount.ToString("F0");
            masterAudioMixer.SetFloat("Master_SFX", (effectAudioAmount * .8f) - (80));

            // Inverse of the loaders' ×10: a slider value of 14 gives a sensitivity of 1.4.
            MouseSensitivity = MouseSensitivitySlider.value / 10;
            MouseSensitivityText.text = MouseSensitivitySlider.value.ToString("F0");

            fieldOfViewAmount = FieldOfViewSlider.value;
            FieldOfViewText.text = fieldOfViewAmount.ToString("F0");

            BrightnessSliderAmount = BrightnessSlider.value * 100;
            BrightnessText.text = BrightnessSliderAmount.ToString("F0");

            // Beautify is only rewritten when the amount changes. The recorded amount is only
            // updated when Beautify exists, so without it the comparison stays true every frame.
            if (BrightnessSliderAmount != oldBrightnessAmount)
            {
                if (beautifyComponent != null)
                {
                    beautifyComponent.brightness = BrightnessSliderAmount / 100;
                    beautifyComponent.bloomIntensity = (BrightnessSlider.value > 1) ? .09f / (BrightnessSliderAmount / 100) : .09f;
                    oldBrightnessAmount = BrightnessSliderAmount;
                }
            }

            // In-game, sensitivity, inversion and FOV follow the sliders live, including the
            // SmoothZoom targets.
            if (!isTitleMenu)
            {
                player.m_MouseLook.XSensitivity = MouseSensitivity;
                player.m_MouseLook.YSensitivity = MouseSensitivity * mouseYValue;
                mainCamera.fieldOfView = fieldOfViewAmount;
                player.gameObject.GetComponent<Station.Interaction.SmoothZoom>().normalFieldOfView = fieldOfViewAmount;
                player.gameObject.GetComponent<Station.Interaction.SmoothZoom>().zoomed = (fieldOfViewAmount * .66f);
            }

            // On the console copy, the first frame with the menu open takes the CheckSettings
            // baseline after the sliders have been read.
            if (isFirstTime)
            {
                UpdateSettings();
                isFirstTime = false;
            }
            // On desktop the slider-driven values are saved to PlayerPrefs every frame while the
            // menu is open.
            if (!isConsoleController)
            {
                UpdateWinMacLinux();
            }
        }
    }

    /// <summary>
    /// Saves the six continuous settings; the integer toggles are saved by UpdateValues and
    /// UpdateVideoSettings instead.
    /// </summary>
    void UpdateWinMacLinux()
    {
        PlayerPrefs.SetFloat("mainAudioValue", mainAudioValue);
        PlayerPrefs.SetFloat("MouseSensitivity", MouseSensitivity);
        PlayerPrefs.SetFloat("effectAudioAmount", effectAudioAmount);
        PlayerPrefs.SetFloat("voiceAudioAmount", voiceAudioAmount);
        PlayerPrefs.SetFloat("BrightnessSliderAmount", BrightnessSliderAmount);
        PlayerPrefs.SetFloat("FieldOfView", fieldOfViewAmount);
    }

    /// <summary>
    /// Desktop-only version of the save-file check from initialization. It does nothing when
    /// loadButton is unset.
    /// </summary>
    public void UpdateLoadButton()
    {
        if ((XBoxManager.instance == null && PS4Mananger.instance == null) && (loadButton != null))
        {
            if (File.Exists(Application.persistentDataPath + "/" + fileName))
            {
                loadButton.interactable = true;
                loadButton.GetComponentInChildren<Text>().color = Color.white;
            }
            else
            {
                loadButton.interactable = false;
                loadButton.GetComponentInChildren<Text>().color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Central refresh called by most handlers. On desktop it maps the resolution index, validates
    /// the monitor, applies a newly chosen preset's bundle, calls Screen.SetResolution and saves
    /// the display prefs; on console it only switches bloom. On both it applies subtitles, head
    /// bob, handedness and inversion and rewrites each related label. It leaves the camera's SSR,
    /// AA and SSAO components to UpdateVideoSettings.
    /// </summary>
    public void UpdateValues()
    {
        int setResolutionx = 0;
        int setResolutiony = 0;
        string testing = string.Empty;

        // Falls back to Camera.main when no camera was assigned.
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }

        if (!isConsoleController)
        {
            // We found resolution here so set it 
            switch (ScreenResolution)
            {
                case 0:
                    setResolutionx = 1920;
                    setResolutiony = 1080;
                    testing = "1920x1080";
                    break;
                case 1:
                    setResolutionx = 1920;
                    setResolutiony = 1200;
                    testing = "1920x1200";
                    break;
                case 2:
                    setResolutionx = 2560;
                    setResolutiony = 1600;
                    testing = "2560x1600";
                    break;
                case 3:
                    setResolutionx = 2560;
                    setResolutiony = 1440;
                    testing = "2560x1440";
                    break;
                case 4:
                    setResolutionx = 3440;
                    setResolutiony = 1440;
                    testing = "3440x1440";
                    break;
                case 5:
                    setResolutionx = 2560;
                    setResolutiony = 1080;
                    testing = "2560x1080";
                    break;
                case 6:
                    setResolutionx = 1680;
                    setResolutiony = 1050;
                    testing = "1680x1050";
                    break;
                case 7:
                    setResolutionx = 1600;
                    setResolutiony = 1200;
                    testing = "1600x1200";
                    break;
                case 8:
                    setResolutionx = 1600;
                    setResolutiony = 900;
                    testing = "1600x900";
                    break;
                case 9:
                    setResolutionx = 1440;
                    setResolutiony = 900;
                    testing = "1440x900";
                    break;
                case 10:
                    setResolutionx = 1280;
                    setResolutiony = 1024;
                    testing = "1280x1024";
                    break;
                case 11:
                    setResolutionx = 1280;
                    setResolutiony = 720;
                    testing = "1280x720";
                    break;
                case 12:
                    setResolutionx = 1200;
                    setResolutiony = 900;
                    testing = "1200x900";
                    break;
                case 13:
                    setResolutionx = 1024;
                    setResolutiony = 768;
                    testing = "1024x768";
                    break;
            }

            // Monitor index n is kept only if more than n displays exist, so index 2 needs at
            // least three. Otherwise it falls back to 0 and the label shows element 18.
            if (CurrentMonitor == 1 && Display.displays.Length > 1)
            {
                PlayerPrefs.SetInt("UnitySelectMonitor", 1);
            }
            else if (CurrentMonitor == 2 && Display.displays.Length > 2)
            {
                PlayerPrefs.SetInt("UnitySelectMonitor", 2);
            }
            else if (CurrentMonitor == 3 && Display.displays.Length > 3)
            {
                PlayerPrefs.SetInt("UnitySelectMonitor", 3);
            }
            else
            {
                CurrentMonitor = 0;
                PlayerPrefs.SetInt("UnitySelectMonitor", 0);
            }

            // Elements 18–21 label monitors 0–3.
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(18 + CurrentMonitor);
            nodeList = data.ChildNodes;
            CurrentMonitorText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            CurrentMonitorText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            CurrentMonitorText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            PlayerPrefs.SetInt("ScreenResolution", ScreenResolution);
            // Take care of setting graphics quality
            if (GraphicsQuality == 1 && currentQuality != 1)
            {
                Ssaoactive = 1;
                Bloom = 1;
                AntiA = 1;
                Vsync = 1;
                SSR = 0;
                isCustom = 0;
                currentQuality = 1;
            }
            if (GraphicsQuality == 2 && currentQuality != 2)
            {
                Ssaoactive = 1;
                Bloom = 0;
                AntiA = 0;
                Vsync = 0;
                SSR = 0;
                isCustom = 0;
                currentQuality = 2;
            }
            if (GraphicsQuality == 3 && currentQuality != 3)
            {
                Ssaoactive = 0;
                Bloom = 0;
                AntiA = 0;
                Vsync = 0;
                SSR = 0;
                isCustom = 0;
                currentQuality = 3;
            }
            if (GraphicsQuality == 4 && currentQuality != 4)
            {
                Ssaoactive = 0;
                Bloom = 0;
                AntiA = 0;
                Vsync = 0;
                SSR = 1;
                isCustom = 0;
                currentQuality = 4;
            }
            // A custom mix shows element 10; otherwise presets 1–4 show elements 6–9.
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(isCustom == 1 ? 10 : GraphicsQuality + 5);
            nodeList = data.ChildNodes;
            GraphicsText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            GraphicsText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            GraphicsText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            // Vsync 0, 1 and 2 pick elements 17, 15 and 16. Any other value leaves data on the
            // graphics element from above.
            if (Vsync == 0)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(17);
            }
            if (Vsync == 1)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(15);
            }
            if (Vsync == 2)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(16);
            }

            nodeList = data.ChildNodes;
            VsyncText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            VsyncText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            VsyncText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;


            // FullScreen 1 labels with element 13 and FullScreen 0 with element 14, saving
            // ScreenMode at the same time.
            if (FullScreen == 1)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(13);
                PlayerPrefs.SetInt("ScreenMode", 1);
            }
            if (FullScreen == 0)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(14);
                PlayerPrefs.SetInt("ScreenMode", 0);
            }

            nodeList = data.ChildNodes;
            FullScreenText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            FullScreenText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            FullScreenText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            // FullScreen 0 passes true to Screen.SetResolution and 1 passes false, using the
            // dimensions from the switch above.
            if (FullScreen == 0)
            {
                Screen.SetResolution(setResolutionx, setResolutiony, true);
            }
            else
            {
                Screen.SetResolution(setResolutionx, setResolutiony, false);
            }

            // MouseSmooth 0 turns smoothing on and shows element 11; 1 turns it off and shows
            // element 12. The pref is written before the player check, so it is saved even without
            // a player.
            if (MouseSmooth == 0)
            {
                PlayerPrefs.SetInt("MouseSmooth", 0);
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(11);
                if (player != null)
                {
                    player.m_MouseLook.smooth = true;
                }
            }
            if (MouseSmooth == 1)
            {
                PlayerPrefs.SetInt("MouseSmooth", 1);
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(12);
                if (player != null)
                {
                    player.m_MouseLook.smooth = false;
                }
            }

            nodeList = data.ChildNodes;
            MouseSmoothText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            MouseSmoothText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            MouseSmoothText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            // Element 11 + value: SSAO 0 reads element 11 and SSAO 1 reads element 12. AA below
            // uses the same pairing.
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(11 + Ssaoactive);
            nodeList = data.ChildNodes;
            SsaoText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            SsaoText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            SsaoText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            // Mirrored index: SSR 1 reads element 11 and SSR 0 reads element 12, the opposite
            // pairing to SSAO and AA.
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(12 - SSR);
            nodeList = data.ChildNodes;
            ssrText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            ssrText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            ssrText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(11 + AntiA);
            nodeList = data.ChildNodes;
            AntiAText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            AntiAText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            AntiAText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
        }
        else
        {
            // Console bloom: on PS4 it switches the PostProcessing profile's bloom, elsewhere
            // Beautify's bloom; in both cases 0 enables it. The PS4 path requires the camera to
            // carry a PostProcessingBehaviour with a profile.
            if (Bloom == 0)
            {
                if (PS4Mananger.instance != null)
                {
                    mainCamera.GetComponent<PostProcessing.PostProcessingBehaviour>().profile.bloom.enabled = true;
                }
                else if (beautifyComponent != null)
                {
                    beautifyComponent.bloom = true;
                }
            }
            else
            {
                if (PS4Mananger.instance != null)
                {
                    mainCamera.GetComponent<PostProcessing.PostProcessingBehaviour>().profile.bloom.enabled = false;
                }
                else if (beautifyComponent != null)
                {
                    beautifyComponent.bloom = false;
                }
            }
        }

        // The flag is static on WaveformOptimized, so it applies everywhere that class reads it.
        if (Subtitle == 0)
        {
            Station.Audio.Waveform.WaveformOptimized.voiceSubtitles = true;
        }
        else
        {
            Station.Audio.Waveform.WaveformOptimized.voiceSubtitles = false;
        }

        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(11+Subtitle);
        nodeList = data.ChildNodes;
        SubtitleText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        SubtitleText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        SubtitleText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(11 + Bloom);
        nodeList = data.ChildNodes;
        BloomText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        BloomText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        BloomText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;


        // Head bob is only applied when a player is assigned; the label and pref below are updated
        // either way.
        if (Headbob == 0 && player != null)
        {
            player.useHeadBob = true;
        }
        if (Headbob == 1 && player != null)
        {
            player.useHeadBob = false;
        }

        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(11 + Headbob);
        nodeList = data.ChildNodes;
        HeadbobText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        HeadbobText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        HeadbobText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

        // Left-handed with a controller swaps in the Left-prefixed axes and the Joy buttons.
        // Left-handed without a controller keeps whatever names were last set, while right-handed
        // restores the defaults in every case.
        if (isLeftHanded == 1)
        {
            rightHandedControl.SetActive(false);
            leftHandedControl.SetActive(true);
            if (ControllerUIHandler.singleton.isUsingController)
            {
                movePlayerVertInput = "LeftVertical";
                movePlayerHorInput = "LeftHorizontal";
                lookPlayerVertInput = "LeftMouse Y";
                lookPlayerHorInput = "LeftMouse X";
                interactInput = "LeftClickJoy";
                examineInput = "RightClickJoy";
                runInput = "Run";
            }
        }
        else
        {
            rightHandedControl.SetActive(true);
            leftHandedControl.SetActive(false);
            movePlayerVertInput = "Vertical";
            movePlayerHorInput = "Horizontal";
            lookPlayerVertInput = "Mouse Y";
            lookPlayerHorInput = "Mouse X";
            interactInput = "LeftClick";
            examineInput = "RightClick";
            runInput = "Run";
        }

        // Element 24 labels right-handed and element 25 labels left-handed.
        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(24 + isLeftHanded);
        nodeList = data.ChildNodes;
        leftRightHanded.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        leftRightHanded.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        leftRightHanded.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

        // Only derives mouseYValue; the player receives it on the next Update while the menu is
        // open.
        if (InvertMouse == 1)
        {
            mouseYValue = -1;
        }
        if (InvertMouse == 0)
        {
            mouseYValue = 1;
        }

        // Inverted reads element 11 and normal reads element 12.
        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(12 - InvertMouse);
        nodeList = data.ChildNodes;
        LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;


        // The console copy keeps these four in fields only and does not write PlayerPrefs for
        // them.
        if (!isConsoleController)
        {
            PlayerPrefs.SetInt("InvertMouse", InvertMouse);
            PlayerPrefs.SetInt("Headbob", Headbob);
            PlayerPrefs.SetInt("Subtitle", Subtitle);
            PlayerPrefs.SetInt("LeftHanded", isLeftHanded);
        }



    }

    /// <summary>
    /// Commits the video settings: pushes SSR, AA, SSAO and bloom to the camera's components, saves
    /// every video pref, sets the quality level and vSyncCount, then records the committed values
    /// and clears uncommitedChanges. The SSR and AA lookups are used without null checks outside
    /// the title menu, so the in-game camera needs ScreenSpaceReflection2, CTAA_PC and
    /// AntiAliasing.
    /// </summary>
    public void UpdateVideoSettings()
    {
            if (SSR == 1)
            {
                if (mainCamera != null && !isTitleMenu)
                {
                    mainCamera.GetComponent<ScreenSpaceReflection2>().enabled = true;
                }
            }
            else
            {
                if (mainCamera != null && !isTitleMenu)
                {
                    mainCamera.GetComponent<ScreenSpaceReflection2>().enabled = false;
                }
            }

            // AntiA 0 enables CTAA and disables the AntiAliasing component; 1 swaps them, so
            // exactly one of the two is active.
            if (AntiA == 0)
            {
                if (mainCamera != null && !isTitleMenu)
                {
                    mainCamera.GetComponent<CTAA_PC>().CTAA_Enabled = true;
                    mainCamera.GetComponent<AntiAliasing>().enabled = false;
                }
            }
            else
            {
                if (mainCamera != null && !isTitleMenu)
                {
                    mainCamera.GetComponent<CTAA_PC>().CTAA_Enabled = false;
                    mainCamera.GetComponent<AntiAliasing>().enabled = true;
                }
            }

            if (Ssaoactive == 0)
            {
                if (mainCamera != null && ssaopro != null)
                {
                    ssaopro.enabled = true;
                }
            }
            else
            {
                if (mainCamera != null && ssaopro != null)
                {
                    ssaopro.enabled = false;
                }
            }

            if (Bloom == 0)
            {
                if (beautifyComponent != null)
                {
                    beautifyComponent.bloom = true;
                }
            }
            else
            {
                if (beautifyComponent != null)
                {
                    beautifyComponent.bloom = false;
                }
            }
        PlayerPrefs.SetInt("ScreenSpaceRe", SSR);
        PlayerPrefs.SetInt("AntiAlias", AntiA);
        PlayerPrefs.SetInt("Ssaoactive", Ssaoactive);
        PlayerPrefs.SetInt("Bloom", Bloom);
        PlayerPrefs.SetInt("Vsync", Vsync);
        PlayerPrefs.SetInt("GraphicsQuality", GraphicsQuality);
        // Update Graphics Quality
        QualitySettings.SetQualityLevel(GraphicsQuality - 1, true);
        // vSyncCount takes the 0–2 Vsync value directly. The quality level set just before is
        // GraphicsQuality - 1, so preset 4 becomes level 3, with expensive changes applied.
        QualitySettings.vSyncCount = Vsync;

        // since we are commiting changes assign the old value so there is no problem
        oldSSR = SSR;
        oldQuality = GraphicsQuality;
        oldSSAO = Ssaoactive;
        oldBloom = Bloom;
        oldVsync = Vsync;
        oldAntiA = AntiA;

        uncommitedChanges = false;

    }

    /// <summary>
    /// Restores the last committed video values and sets currentQuality to match, so UpdateValues
    /// refreshes the labels without laying a preset over them. The camera components are not
    /// touched and keep the state of that same commit.
    /// </summary>
    public void RevertVideoSettings()
    {
        SSR = oldSSR;
        GraphicsQuality = oldQuality;
        currentQuality = oldQuality;
        Ssaoactive = oldSSAO;
        Bloom = oldBloom;
        Vsync = oldVsync;
        AntiA = oldAntiA;
        UpdateValues();

        uncommitedChanges = false;
    }

    public void ApplyingScreen()
    {
        // NO REVERT TURN ON APPLY SCREEN
        applyScreen.SetActive(true);
    }

    /// <summary>
    /// Cycles 0–13 upward, wrapping 13 to 0, and applies the resolution at once through
    /// UpdateValues rather than waiting for a commit.
    /// </summary>
    public void ScreenResolutionUp()
    {
        ScreenResolution += 1;
        if (ScreenResolution > 13) ScreenResolution = 0;
        UpdateValues();
    }

    /// <summary>
    /// Before initialization finishes, the index is only stored; later it also applies the
    /// resolution and saves it.
    /// </summary>
    public void GetScreenResolution()
    {
      ScreenResolution = resolutionDropdown.value;
        if (hasStarted)
        {
            UpdateValues();
        }
    }

    /// <summary>
    /// Dropdown positions start at 0 while LoadLanguage receives position + 1, so the first entry
    /// loads language 1.
    /// </summary>
    public void GetLanguageSelected()
    {

      LocalizedTextBox.instance.LoadLanguage(languageDropdown.value + 1);
      
    }

    public void ScreenResolutionDown()
    {
        ScreenResolution -= 1;
        if (ScreenResolution < 0) ScreenResolution = 13;
        UpdateValues();
    }

    /// <summary>
    /// Wraps 4 to 1. UpdateValues applies the new preset's bundle because it now differs from
    /// currentQuality, but the camera and QualitySettings only change on commit.
    /// </summary>
    public void GraphicsUp()
    {
        GraphicsQuality += 1;
        if (GraphicsQuality > 4) GraphicsQuality = 1;

            UpdateValues();
       
        uncommitedChanges = true;
    }

    public void GraphicsDown()
    {
        GraphicsQuality -= 1;
        if (GraphicsQuality < 1) GraphicsQuality = 4;

            UpdateValues();

        uncommitedChanges = true;
    }

    /// <summary>
    /// Not a video change: the diagram, input names and LeftHanded pref update at once with no
    /// commit step.
    /// </summary>
    public void LeftRightHand()
    {
        if (isLeftHanded == 0)
        {
            isLeftHanded = 1;
        }
        else
        {
            isLeftHanded = 0;
        }

        UpdateValues();
    }

    /// <summary>
    /// Flips between the keyboard/mouse and controller diagrams based on which one is active in the
    /// hierarchy. The caption becomes element 23 after switching to the controller and 22 after
    /// switching back.
    /// </summary>
    public void ControlPics()
    {
        if (keyboardMouseControl.activeInHierarchy)
        {
            keyboardMouseControl.SetActive(false);
            controllerHolder.SetActive(true);
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(23);
        }
        else
        {
            controllerHolder.SetActive(false);
            keyboardMouseControl.SetActive(true);
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(22);
        }

        nodeList = data.ChildNodes;
        keyboardMouse.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        keyboardMouse.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        keyboardMouse.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
    }

    /// <summary>
    /// Two-state cycle; the new mode takes effect immediately through Screen.SetResolution in
    /// UpdateValues.
    /// </summary>
    public void ScreenFullUp()
    {
        FullScreen += 1;
        if (FullScreen > 1) FullScreen = 0;
        UpdateValues();
    }

    public void ScreenFullDown()
    {
        FullScreen -= 1;
        if (FullScreen < 0) FullScreen = 1;
        UpdateValues();
    }

    public void SubTitleUp()
    {
        Subtitle += 1;
        if (Subtitle > 1) Subtitle = 0;
        UpdateValues();
    }

    public void SubTitleDown()
    {
        Subtitle -= 1;
        if (Subtitle < 0) Subtitle = 1;
        UpdateValues();
    }

    /// <summary>
    /// Flips SSR and marks the mix as custom in both the field and the IsCustom pref, so
    /// UpdateValues shows element 10 on the graphics label and keeps SSR. The camera only changes
    /// when UpdateVideoSettings commits.
    /// </summary>
    public void ToggleSSR()
    {
        if (SSR != 0)
        {
            SSR = 0;
        }
        else
        {
            SSR = 1;
        }
        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
        nodeList = data.ChildNodes;
        LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
        PlayerPrefs.SetInt("IsCustom", 1);
        isCustom = 1;
        UpdateValues();
        uncommitedChanges = true;
    }

    /// <summary>
    /// Wraps 0–3; UpdateValues may then reset the choice to 0 if too few displays exist. The choice
    /// is only written to the UnitySelectMonitor pref, and restartText is shown.
    /// </summary>
    public void MonitorUp()
    {
        CurrentMonitor += 1;
        if (CurrentMonitor > 3) CurrentMonitor = 0;
        UpdateValues();
        restartText.SetActive(true);
    }

    public void MonitorDown()
    {
        CurrentMonitor -= 1;
        if (CurrentMonitor < 0) CurrentMonitor = 3;
        UpdateValues();
        restartText.SetActive(true);
    }

    /// <summary>
    /// Same cycle as AntiAUp, but it does not mark the mix as custom.
    /// </summary>
    public void AAUp()
    {
        AntiA += 1;
        if (AntiA > 1) AntiA = 0;
        UpdateValues();
        uncommitedChanges = true;
    }

    public void AADown()
    {
        AntiA -= 1;
        if (AntiA < 0) AntiA = 1;
        UpdateValues();
        uncommitedChanges = true;
    }

    /// <summary>
    /// Three-state cycle 0, 1, 2 with wrap at both ends; it does not mark the mix as custom.
    /// </summary>
    public void VsyncUp()
    {
        Vsync += 1;
        if (Vsync > 2) Vsync = 0;
        UpdateValues();
        uncommitedChanges = true;
    }

    public void VsyncDown()
    {
        Vsync -= 1;
        if (Vsync < 0) Vsync = 2;
        UpdateValues();
        uncommitedChanges = true;
    }

    /// <summary>
    /// On desktop a bloom change marks the mix as custom. On console it only flips Bloom, and
    /// UpdateValues switches the bloom effect at once.
    /// </summary>
    public void BloomUp()
    {
        Bloom += 1;
        if (Bloom > 1) Bloom = 0;

        if (!isConsoleController)
        {
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
            nodeList = data.ChildNodes;
            LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
            PlayerPrefs.SetInt("IsCustom", 1);
            isCustom = 1;
        }

        UpdateValues();
        uncommitedChanges = true;
    }

    public void BloomDown()
    {
        Bloom -= 1;
        if (Bloom < 0) Bloom = 1;

        if (!isConsoleController)
        {
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
            nodeList = data.ChildNodes;
            LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
            PlayerPrefs.SetInt("IsCustom", 1);
            isCustom = 1;
        }

        UpdateValues();
        uncommitedChanges = true;
    }

    /// <summary>
    /// Desktop marks the mix as custom, which keeps the preset from being reapplied over this
    /// choice.
    /// </summary>
    public void AntiAUp()
    {
        AntiA += 1;
        if (AntiA > 1) AntiA = 0;

        if (!isConsoleController)
        {
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
            nodeList = data.ChildNodes;
            LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
            PlayerPrefs.SetInt("IsCustom", 1);
            isCustom = 1;
        }

        UpdateValues();
        uncommitedChanges = true;
    }

    public void AntiADown()
    {
        AntiA -= 1;
        if (AntiA < 0) AntiA = 1;

        if (!isConsoleController)
        {
            data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
            nodeList = data.ChildNodes;
            LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
            PlayerPrefs.SetInt("IsCustom", 1);
            isCustom = 1;
        }

        UpdateValues();
        uncommitedChanges = true;
    }

    /// <summary>
    /// Applied and saved at once through UpdateValues when a player exists.
    /// </summary>
    public void HeadbobUp()
    {
        Headbob += 1;
        if (Headbob > 1) Headbob = 0;
        UpdateValues();
    }

    public void HeadbobDown()
    {
        Headbob -= 1;
        if (Headbob < 0) Headbob = 1;
        UpdateValues();
    }

    /// <summary>
    /// The smoothing flag reaches the player and the MouseSmooth pref immediately through
    /// UpdateValues.
    /// </summary>
    public void MouseSmoothUp()
    {
        MouseSmooth += 1;
        if (MouseSmooth > 1) MouseSmooth = 0;
        UpdateValues();
    }

    public void MouseSmoothDown()
    {
        MouseSmooth -= 1;
        if (MouseSmooth < 0) MouseSmooth = 1;
        UpdateValues();
    }

    /// <summary>
    /// Changes mouseYValue through UpdateValues; the player's YSensitivity picks it up on the next
    /// Update while the menu is open.
    /// </summary>
    public void InvertMouseYUp()
    {
        InvertMouse += 1;
        if (InvertMouse > 1) InvertMouse = 0;
        UpdateValues();
    }

    public void InvertMouseYDown()
    {
        InvertMouse -= 1;
        if (InvertMouse < 0) InvertMouse = 1;
        UpdateValues();
    }

    /// <summary>
    /// Unlike the bloom and anti-aliasing handlers, this marks the mix as custom on console as
    /// well.
    /// </summary>
    public void SSAOUp()
    {
        Ssaoactive += 1;
        if (Ssaoactive > 1) Ssaoactive = 0;

        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
        nodeList = data.ChildNodes;
        LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
        PlayerPrefs.SetInt("IsCustom", 1);
        isCustom = 1;
        UpdateValues();
        uncommitedChanges = true;
    }

    public void SSAODown()
    {
        Ssaoactive -= 1;
        if (Ssaoactive < 0) Ssaoactive = 1;

        data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
        nodeList = data.ChildNodes;
        LookInversionText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
        LookInversionText.fontSize = Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
        LookInversionText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;
        PlayerPrefs.SetInt("IsCustom", 1);
        isCustom = 1;
        UpdateValues();
        uncommitedChanges = true;
    }

    /// <summary>
    /// Returns from the quit confirmation or options page to the main menu.
    /// </summary>
    public void LoadMain()
    {
        OptionsMenu.SetActive(false);
        MainMenu.SetActive(true);
        areYouSure.SetActive(false);
    }

    /// <summary>
    /// Unconditional counterpart to UpdateLoadButton: enables the Load button and turns its text
    /// white without checking for a save file.
    /// </summary>
    public void EnableLoadButton()
    {
        loadButton.interactable = true;
        
        loadButton.GetComponentInChildren<Text>().color = Color.white;
    }

    /// <summary>
    /// Shows the options page and hides every submenu, unless desktop video changes are
    /// uncommitted, in which case applyScreen is shown instead.
    /// </summary>
    public void LoadOption()
    {
        if (!uncommitedChanges || isConsoleController)
        {
            MainMenu.SetActive(false);

            if (VideoMenu != null)
            {
                VideoMenu.SetActive(false);
            }

            AdvVidMenu.SetActive(false);
            AudioMenu.SetActive(false);
            OptionsMenu.SetActive(true);
            areYouSure.SetActive(false);
            GameContMenu.SetActive(false);
            controlLayoutMenu.SetActive(false);
        }
        else
        {
            applyScreen.SetActive(true);
        }

    }

    /// <summary>
    /// Unlike LoadOption, this leaves AdvVidMenu, GameContMenu and controlLayoutMenu in their
    /// current state.
    /// </summary>
    public void LoadAreYouSure()
    {
        MainMenu.SetActive(false);
        if (VideoMenu != null)
        {
            VideoMenu.SetActive(false);
        }
        AudioMenu.SetActive(false);
        OptionsMenu.SetActive(false);
        areYouSure.SetActive(true);
    }

    public void LoadVideo()
    {
        OptionsMenu.SetActive(false);
        AdvVidMenu.SetActive(false);

        if (VideoMenu != null)
        {
            VideoMenu.SetActive(true);
        }
    }

    public void LoadAdvVideo()
    {
        OptionsMenu.SetActive(false);
        AdvVidMenu.SetActive(true);
    }

    public void LoadAudio()
    {
        OptionsMenu.SetActive(false);
        AudioMenu.SetActive(true);
    }

    /// <summary>
    /// Hides both the options page and GameContMenu without activating another page.
    /// </summary>
    public void LoadControl()
    {
        OptionsMenu.SetActive(false);
        GameContMenu.SetActive(false);
    }

    public void LoadControlLayout()
    {
        OptionsMenu.SetActive(false);
        controlLayoutMenu.SetActive(true);
    }

    public void LoadGameCont()
    {
        GameContMenu.SetActive(true);
        OptionsMenu.SetActive(false);
    }

    /// <summary>
    /// Refreshes the labels after a language change. On desktop it rewrites the graphics label and
    /// the control diagram caption, which UpdateValues does not set, then calls UpdateValues for
    /// the remaining labels.
    /// </summary>
    public void LocalizeMenu()
    {
        if (PS4Mananger.instance == null && XBoxManager.instance == null) 
        {
            if (isCustom != 1)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(GraphicsQuality + 5);
            }
            else
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(10);
            }
            nodeList = data.ChildNodes;
            GraphicsText.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            GraphicsText.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            GraphicsText.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

            // The caption follows whichever diagram is active: element 22 for keyboard/mouse,
            // element 23 for the controller.
            if (keyboardMouseControl.activeSelf)
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(22);
            }
            else
            {
                data = LocalizedTextBox.instance.settingsXML.GetElementsByTagName("TextBox").Item(23);
            }
            nodeList = data.ChildNodes;
            keyboardMouse.lineSpacing = float.Parse(nodeList[LocalizedTextBox.instance.languageIndex].InnerText, CultureInfo.InvariantCulture);
            keyboardMouse.fontSize = System.Int32.Parse(nodeList[LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages].InnerText);
            keyboardMouse.text = nodeList[LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)].InnerText;

        }
        UpdateValues();
    }
}
