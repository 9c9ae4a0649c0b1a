using UnityEngine;
using Station.Audio;
using Station.Level.Intro;

using Station.Terminal;
using Station.Interaction;

/// <summary>
/// Scene-wide hub for puzzle and story state; other scripts reach it through Instance, which is
/// only assigned in Start, so it is null before the first frame.
/// </summary>
public class SinglePuzzleEvent : MonoBehaviour
{
    public static SinglePuzzleEvent Instance;

    // Puzzle Audio Logs
    public AudioLogTransition[] audioLogs;

    // Keypads
    public Keypad[] keypadPuzzles;

    // Inventory Puzzles!
    public Station.Interaction.Pickupable[] inventoryObjects;

    // Lounge
    public AstronautAppear astronautLounge;

    // Mila Death
    public MilaDeathSequence milaDeath;

    // Ending
    public Station.Audio.Mixer.Moment endSequence;

    //Load Object of Tool Rack script
    public Station.Interaction.ToolRack toolrackPuzzle;

    // Story Event
    public Station.Level.Maintenence.Puzzles.WillCranePuzzle cranePuzzle;

    public SceneCulling sceneCullingMaster;
    public GameObject[] lightSwitches;

    public AstronautShadow shadowTrigger;

    // Load Object of Astronaut
    public PlanetPosition planetPlacer;

    // Load Player Object
    public GameObject player;

    // Load Player Camera Object
    public GameObject playerCamera;

    // Load Collision Buddy
    public CollisionBuddy colBuddy;

    // Robot Prefab
    public MaintenanceRobot robot;

    // Load Will Falling Crate Object
    public GameObject fallingCrate;

    // Load Other Crates To Deactivate
    public GameObject[] otherCrates;

    // Load falling Crate Objects
    public GameObject[] fallingCrateObjects;

    // Load Terminal Script
    public TerminalGUI[] terminals;

    // Load Rooms to Parent
    public GameObject[] parentingRooms;

    // Load Vent Script
    public EngineeringPuzzle engine;

    // Load Engine Piece Combination Script
    public EngineeringCombination combination;

    public PlayerMenu tabMenu;

    public ObjectiveList objectives;

    public MapLoad gameMap;

    // Load AR Card Script
    public UniqueARCardFunction uniqueARCards;

    // Load Entrance Scanner
    public EntranceScan entranceScanner;

    // Load Post Lounge Tutorial Script
    public LoungeTutorial tutorialTriggers;

    // Load Maintenance Wall Hologram
    public ScaleUp maintenanceHologram;

    // Load Engineering Robot
    public Animator engineeringRobot;

    // Load Engineering Robot Activation Prerequisites
    public GameObject engineeringRobotTrigger;
    public bool engineeringRobotActivated;

    // Load Animation Puzzle
    public GameObject animatedSteps;

    // Load Bridge Console Script
    public MenuControl consoleController;

    // Mila Death Variables
    public GameObject playerEndPosition;

    // Robot Arm
    public bool robotArmActivated;
    public GameObject robotArmTrigger;

    // Load Objectives
    public ItemPickup[] objectiveObjects;
    public Transform[] explosionCrates;

    // Load Intro Warp
    public bool hasAlreadyArrived;
    public TransportShipSceneScript introWarp;

    // Load Special Cut Scene boolean
    public bool upperHallTriggered;
    public bool lowerLabTriggered;
    public bool bridgeTriggered;

    // Load Special Trigger Volumes
    public GameObject upperHallVolume;
    public GameObject lowerLabVolume;
    public GameObject bridgeVolume;


    // Player Postion and Camera Variables
    public float positionX;
    public float positionY;
    public float positionZ;
    public float rotationY;
    public float rotationX;

    // Lockers Opened Puzzle
    public bool aidenLocker;
    public bool milaLocker;
    public bool silasBrace;
    public bool aidenBrace;

    public TriggerSound[] soundTriggers;
    public TriggerSounds[] multipleSoundTriggers;

    // Save Corruption on Load Saves
    public int saveCorruptionCheck = 800;

    // Free Roam
    public bool freeRoam;
    public GameObject[] enableObjects;
    public GameObject[] disableObjects;
    public InteractiveDoor[] unlockDoors;

    // Save Buttons
    public UnityEngine.UI.Button saveButton;
    public UnityEngine.UI.Button saveButtonConsole;
    public Animation secretDoor;

    // Objective First Text
    public UnityEngine.UI.Text firstObjectiveText;

    public int finalAudioIndex;

    public bool enableWarpAndCull;

    public void Start()
    {
        // Last one started wins if more than one instance exists in the scene.
        Instance = this;
        // Overwrites any inspector value with the culling master's static instance.
        sceneCullingMaster = SceneCulling.masterScriptInstance;
    }

    public void RobotActivated ()
    {
        engineeringRobotActivated = true;
    }

    public void RobotArm ()
    {
        robotArmActivated = true;
    }

    public void MovePlayer ()
    {
        player.transform.parent = null;
    }

    public void CallPlayerPos ()
    {
        // Delayed by 2 seconds; the call is by method name, so renaming SetPlayerPosition silently
        // breaks it.
        Invoke("SetPlayerPosition", 2f);
    }

    public void CheckAchievement()
    {
        // All four locker and brace flags must be set; call this after each one changes, since
        // nothing else triggers the check.
        if (aidenLocker && milaLocker && aidenBrace && silasBrace)
        {
            SteamAchievements.PuzzleAchievement();

            // Check if XBox Device is loaded
            if (XBoxManager.instance != null)
            {
                // Check for Xbox Achievement
                XBoxManager.instance.SetAchievement("7");
            }

            // Check if PS4 Device is loaded
            if (PS4Mananger.instance != null)
            {
                PS4Mananger.instance.UnlockTrophy("7");
            }
        }
    }

    /// <summary>
    /// Restores the saved pose unless the Mila death scene is active, in which case only position
    /// is taken from playerEndPosition and rotation is left as is.
    /// </summary>
    public void SetPlayerPosition()
    {
        if (!milaDeath.scene2Enabled)
        {
            player.transform.position = new Vector3(positionX, positionY, positionZ);
            // Pitch goes on the camera and yaw on the body; the controller's own look state must
            // be reset too or it snaps back on the next frame.
            playerCamera.transform.localEulerAngles = new Vector3(rotationX, 0, 0);
            player.transform.eulerAngles = new Vector3(0, rotationY, 0);
            player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().ResetCamera(rotationX, rotationY);
        }
        else
        {
            player.transform.position = playerEndPosition.transform.position;
        }

        // Control is re-enabled in both branches, so this also serves as the unlock after a load.
        player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().disableFunction = false;
        player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canRotateCamera = true;
        player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canMoveCharacter = true;
    }

    public void SetHallwayBool ()
    {
        upperHallTriggered = true;
    }

    public void SetBridgeBool()
    {
        bridgeTriggered = true;
    }

    public void SetLabBool()
    {
        lowerLabTriggered = true;
    }

    public void FreeRoamSetup ()
    {
        // Only one save button is greyed: the PC one when neither console manager exists,
        // otherwise the console one.
        if (PS4Mananger.instance == null && XBoxManager.instance == null)
        {
            saveButton.interactable = false;
            saveButton.GetComponentInChildren<UnityEngine.UI.Text>().color = Color.grey;
        }
        else
        {
            saveButtonConsole.interactable = false;
            saveButtonConsole.GetComponentInChildren<UnityEngine.UI.Text>().color = Color.grey;
        }

        tabMenu.UpdateAudio(finalAudioIndex);

        secretDoor.enabled = true;

        // Disabling runs before enabling, so an object listed in both arrays ends up active.
        for (int i = 0; i < disableObjects.Length; i ++)
        {
            if (disableObjects[i] != null)
            {
                disableObjects[i].SetActive(false);
            }
        }

        for (int i = 0; i < enableObjects.Length; i++)
        {
            if (enableObjects[i] != null)
            {
                enableObjects[i].SetActive(true);
            }
        }

        for (int i = 0; i < unlockDoors.Length; i ++)
        {
            if (unlockDoors[i] != null)
            {
                unlockDoors[i].Locked = false;
            }
        }

        // The free-explore request flag is cleared here so the setup runs once; freeRoam records
        // that it has happened.
        SaveGameMaster.Instance.isFreeExplore = false;
        freeRoam = true;
    }
}
