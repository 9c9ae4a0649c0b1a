/*
 * Records a pickup, trigger or objective once, either when the player walks into its trigger or
 * clicks it, and calls UpdateFields after delayBeforeNotification. UpdateFields pushes the result
 * to PlayerMenu as an audio log or item slot chosen by inventoryIndex. It unlocks an achievement
 * through XBoxManager, PS4Mananger or SteamAchievements. It then updates ObjectiveList, either
 * directly or by setting its static flags before NestedObjectives. hasBeenLogged stops repeat
 * logging and is shared with Logged(). canTrigger is a static switch shared by every instance.
 */
using UnityEngine;

using Station;
using Station.Audio;

public class ItemPickup : MonoBehaviour {

    public bool isAudioLog;
    public bool isItem;
    public bool isTrigger;
    public bool isObjective;
    public bool newObjective;
    public bool completedObjective;
    public string newObjectiveDescription;
    public string completedObjectiveDescription;
    public int inventoryIndex;
    public bool hasBeenLogged = false;
    public float delayBeforeNotification;

    public bool isNested;
    public bool isCrew;
    public bool isBridgeDoor;
    public bool isAiden;
    public bool isMila;
    public bool isSilas;
    public bool isLifeSupport;
    public bool isMilaBracelet;


    public MilaDeathSequence sequenceTrigger;

    public PlayerMenu menu;
    public ObjectiveList objectives;
    public UniqueARCardFunction silasCard;

    [SerializeField]
    SoundCue sc_itemPickup;

    [SerializeField]
    AudioSource as_PickupAudioSource;

    bool soundPlayed =  false;
    
    void Awake () {
        // Scene search is only a fallback when the inspector reference is empty; resetting the
        // static canTrigger here turns walk-in triggers back on for all pickups whenever any
        // instance wakes.
        if(menu == null) {
            menu = FindObjectOfType<PlayerMenu>();
            
        }
        if (objectives == null) {
            objectives = FindObjectOfType<ObjectiveList>();
            
        }
        canTrigger = true;
    }
    
    private void OnTriggerEnter(Collider collide) {
        if (collide.gameObject.CompareTag("Player") && isTrigger == true && canTrigger == true && hasBeenLogged == false) {
            // Set before the delayed call so repeated trigger entries during the delay cannot
            // queue UpdateFields twice.
            hasBeenLogged = true;
            // Invoke finds the method by its name string, so renaming UpdateFields breaks this
            // without a compile error.
            Invoke("UpdateFields", delayBeforeNotification);
        }
    }

    //used for elevator ui obj so the ones on the right of the elevator dont highlight and add
    public void Logged()
    {
        hasBeenLogged = true;
    }

    public void OnMouseDown()
    {
        if (hasBeenLogged == false)
        {
            hasBeenLogged = true;
            Invoke("UpdateFields", delayBeforeNotification);
        }
        // The pickup sound plays once per instance even if clicked again; the audio source is
        // moved to this item first so the clip sounds from here.
        if (isItem == true && soundPlayed == false)
        {
          if (as_PickupAudioSource != null)
          {
            as_PickupAudioSource.transform.position = transform.position;
          }
          sc_itemPickup.PlayRandomClip(as_PickupAudioSource, 1.0f, 1.0f, 0.0f);
          soundPlayed = true;
        }
    }

    public void UpdateFields()
    {

        if (isAudioLog == true)
        {
            menu.UpdateAudio(inventoryIndex);
        }
        if (isItem == true)
        {
            menu.UpdateItems(inventoryIndex);

            // Only one backend is used: XBoxManager if present, else PS4Mananger, else
            // SteamAchievements; only inventoryIndex 0, 1 and 2 unlock anything.
            if(XBoxManager.instance != null)
            {
                if (inventoryIndex == 0)
                {
                    XBoxManager.instance.SetAchievement("1");
                }
                if (inventoryIndex == 1)
                {
                    XBoxManager.instance.SetAchievement("2");
                }
                if (inventoryIndex == 2)
                {
                    XBoxManager.instance.SetAchievement("6");
                }
            }else if(PS4Mananger.instance != null)
            {
                if (inventoryIndex == 0)
                {
                    PS4Mananger.instance.UnlockTrophy("0");
                }
                if (inventoryIndex == 1)
                {
                    PS4Mananger.instance.UnlockTrophy("1");

                }
                if (inventoryIndex == 2)
                {
                    PS4Mananger.instance.UnlockTrophy("2");

                }
            }
            else
            {
                if (inventoryIndex == 0)
                {
                    SteamAchievements.AccessGranted1Achievemnet();
                }
                if (inventoryIndex == 1)
                {
                    SteamAchievements.AccessGranted2Achievemnet();

                }
                if (inventoryIndex == 2)
                {
                    SteamAchievements.AccessGranted3Achievemnet();

                }
            }
        }
        if (isObjective == true && isNested == false)
            {
                objectives.UpdateObjectives(newObjective, completedObjective, newObjectiveDescription, completedObjectiveDescription);
            }
        
        // Nested objectives go through static flags on ObjectiveList, which must be set before
        // NestedObjectives runs; the Silas case also needs sequenceTrigger and silasCard assigned.
        if (isNested == true)
        {
            if (isAiden == true)
            {
                ObjectiveList.isAiden = true;
            }
            if (isMila == true)
            {
                ObjectiveList.isMila = true;
            }
            if (isSilas == true)
            {
                ObjectiveList.isSilas = true;
                sequenceTrigger.DeathScene1();
                silasCard.LowerLabDoor();
            }
            if (isLifeSupport == true)
            {
                ObjectiveList.isLifeSupport = true;
            }
            if (isMilaBracelet == true)
            {
                ObjectiveList.isMilaBracelet = true;
            }
            if (isCrew == true)
            {
                ObjectiveList.isCrew = true;
            }
            if (isBridgeDoor == true)
            {
                ObjectiveList.isBridgeDoor = true;
            }
            objectives.NestedObjectives();
            
        }
    }

    /// <summary>
    /// Static, so one value gates the walk-in trigger of every ItemPickup at once.
    /// </summary>
    public static bool canTrigger = true;
}
