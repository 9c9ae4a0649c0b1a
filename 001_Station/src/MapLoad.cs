/*
 * Reveals pieces of a two-floor station map as the player explores. LoadMapPiece lowercases a room
 * key and switches on the matching room image, its Blank counterpart and any hallway or door tied
 * to it, and for several pairs of pieces it hides the other piece of the pair. LoadMapF1 and
 * LoadMapF2 swap the visible floor map, deck label and player icon, using onFloor2, which
 * MapPieceTrigger sets just before calling them. Awake publishes the component through Instance
 * and gathers 74 inspector references into allImages in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapLoad : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so it stays null until this component has woken; with more than one
    /// MapLoad in a scene, the last one to run Awake wins.
    /// </summary>
    public static MapLoad Instance;

    #region GameObjects
    //variables to represent each floor of the map
    public GameObject floor1Map, floor2Map;

    public GameObject floor1PlayerIcon, floor2PlayerIcon;
    /// <summary>
    /// Set to true by MapPieceTrigger whenever a floor-change trigger fires, whichever floor that
    /// trigger leads to.
    /// </summary>
    public bool isFloor2Active;
    /// <summary>
    /// Records which floor the player stands on; MapPieceTrigger sets it before calling LoadMapF1
    /// or LoadMapF2, and they read it to decide whether to show the player icon.
    /// </summary>
    public bool onFloor2;

    
    public GameObject upperDeckText;
    public GameObject lowerDeckText;

    //this tile method for removing things from the map
    public GameObject ViewingRoom, UpperLab, Stairway, MilaRoom, MedicalRoom, LockerRoom, EscapePod, DiningRoom, Bridge, AidenRoom, ScienceLab;
    /// <summary>
    /// Room images that LoadMapPiece switches on when entered; several come in pairs where loading
    /// one hides the other, such as lowerLab and UpperLab or hangar and engineering.
    /// </summary>
    public GameObject Lounge, Entrance, Maintenance, lowerLab, hangar, viewingRoomB, conferenceRoom, engineering, milasOffice, silasRoom, lowerScience, lowerBridge, lowerStairway;
    public GameObject Hallway1, Hallway2, Hallway3, Hallway4, Hallway5, Hallway6, Hallway7, hallway21, hallway22;
    public GameObject Door1, Door2, Door3, Door4, Door5, Door6, Door7, Door8, Door9, Door10, Door11, innerMedicalDoor;

    /// <summary>
    /// Blank counterparts are turned on alongside their rooms and never turned off anywhere in this
    /// class, so once revealed they stay visible even after TurnAllRoomsOff.
    /// </summary>
    public GameObject BlankViewingRoom, BlankUpperLab, BlankStairway, BlankMilaRoom, BlankMedicalRoom, BlankLockerRoom, BlankEscapePod, BlankDiningRoom, BlankBridge, BlankAidenRoom, BlankScienceLab;
    public GameObject BlankLounge, BlankEntrance, BlankMaintenance, blankLowerLab, blankHangar, blankViewingRoomB, blankConferenceRoom, blankEngineering, blankMilasOffice, blankSilasRoom, blankLowerScience, blankLowerBridge, blankLowerStairway;
    /// <summary>
    /// Doors switched on by the window keys and by hallway6, hallway7 and hallway22 in
    /// LoadMapPiece, so they can appear before their room is entered.
    /// </summary>
    public GameObject upperLabDoor, medicalDoor, hangarDoor;
    /// <summary>
    /// Markers shown by the undiscovered keys only while the room's blank is still inactive, and
    /// hidden again when the room itself is loaded.
    /// </summary>
    public GameObject silasRoomUndiscovered, milasOfficeUndiscovered, scienceWingUndiscovered;

    
    
    #endregion

    /// <summary>
    /// Indexed directly by SetDoorState, so the order set in the inspector decides which index
    /// means which door.
    /// </summary>
    public GameObject[] lockedDoors;

    

    [HideInInspector] public GameObject[] allImages;
    
    private static Dictionary<string, int> li;

    void Awake()
    {

        Instance = this;



        //setup array, hard code values here
        allImages = new GameObject[74];

        // Fixed layout of 74 slots; 0-13 hold the room images ViewingRoom through Maintenance.
        // Adding a field means growing the array size and choosing an unused index, and an
        // unassigned inspector field simply leaves a null slot.
        allImages[0] = ViewingRoom;
        allImages[1] = UpperLab;
        allImages[2] = Stairway;
        allImages[3] = MilaRoom;
        allImages[4] = MedicalRoom;
        allImages[5] = LockerRoom;
        allImages[6] = EscapePod;
        allImages[7] = DiningRoom;
        allImages[8] = Bridge;
        allImages[9] = AidenRoom;
        allImages[10] = ScienceLab;

        allImages[11] = Lounge;
        allImages[12] = Entrance;
        allImages[13] = Maintenance;

        // Slots 14-20 hold Hallway1 to Hallway7, and 21-31 hold Door1 to Door11.
        allImages[14] = Hallway1;
        allImages[15] = Hallway2;
        allImages[16] = Hallway3;
        allImages[17] = Hallway4;
        allImages[18] = Hallway5;
        allImages[19] = Hallway6;
        allImages[20] = Hallway7;

        allImages[21] = Door1;
        allImages[22] = Door2;
        allImages[23] = Door3;
        allImages[24] = Door4;
        allImages[25] = Door5;
        allImages[26] = Door6;
        allImages[27] = Door7;
        allImages[28] = Door8;
        allImages[29] = Door9;
        allImages[30] = Door10;
        allImages[31] = Door11;

        // Slots 32-33 hold hallway21 and hallway22, 34-36 the lowerStairway, lowerScience and
        // lowerBridge images, and 37-38 the blanks for lowerScience and lowerBridge.
        allImages[32] = hallway21;
        allImages[33] = hallway22;

        allImages[34] = lowerStairway;
        allImages[35] = lowerScience;
        allImages[36] = lowerBridge;

        allImages[37] = blankLowerScience;
        allImages[38] = blankLowerBridge;

        // Slots 39-52 hold the Blank counterparts in the same order as images 0-13.
        allImages[39] = BlankViewingRoom;
        allImages[40] = BlankUpperLab;
        allImages[41] = BlankStairway;
        allImages[42] = BlankMilaRoom;
        allImages[43] = BlankMedicalRoom;
        allImages[44] = BlankLockerRoom;
        allImages[45] = BlankEscapePod;
        allImages[46] = BlankDiningRoom;
        allImages[47] = BlankBridge;
        allImages[48] = BlankAidenRoom;
        allImages[49] = BlankScienceLab;

        allImages[50] = BlankLounge;
        allImages[51] = BlankEntrance;
        allImages[52] = BlankMaintenance;
        // Slots 53-59 return to room images, lowerLab through silasRoom; 60 is blankLowerStairway
        // and 61-67 hold the blanks of 53-59 in the same order.
        allImages[53] = lowerLab;
        allImages[54] = hangar;
        allImages[55] = viewingRoomB;
        allImages[56] = conferenceRoom;
        allImages[57] = engineering;
        allImages[58] = milasOffice;
        allImages[59] = silasRoom;

        allImages[60] = blankLowerStairway;
        allImages[61] = blankLowerLab;
        allImages[62] = blankHangar;
        allImages[63] = blankViewingRoomB;
        allImages[64] = blankConferenceRoom;
        allImages[65] = blankEngineering;
        allImages[66] = blankMilasOffice;
        allImages[67] = blankSilasRoom;

        allImages[68] = upperLabDoor;
        allImages[69] = medicalDoor;
        allImages[70] = hangarDoor;

        // Slots 68-70 hold the three doors above, and 71-73 the undiscovered markers, which fill
        // the last slot.
        allImages[71] = scienceWingUndiscovered;
        allImages[72] = silasRoomUndiscovered;
        allImages[73] = milasOfficeUndiscovered;
    }

    /// <summary>
    /// Passes locked straight to SetActive, so true shows the lockedDoors object at index and false
    /// hides it; an index outside the array throws IndexOutOfRangeException.
    /// </summary>
    public void SetDoorState(bool locked, int index)
    {
        lockedDoors[index].SetActive(locked);
    }

    /// <summary>
    /// Keys are matched after ToLower, so any casing works; a key with no case does nothing, and a
    /// null key throws on ToLower. Each case sets fixed states, so repeating a key changes nothing.
    /// </summary>
    public void LoadMapPiece(string roomName)
    {
        roomName = roomName.ToLower();
        switch (roomName)
        {
            // Hides every room image through TurnAllRoomsOff, while blanks, hallways, doors and
            // markers stay as they were.
            case "exitroom":
                TurnAllRoomsOff();
                break;
            case "lockerroom":
                LockerRoom.SetActive(true);
                BlankLockerRoom.SetActive(true);
                break;

            case "maintenance":
                Maintenance.SetActive(true);
                BlankMaintenance.SetActive(true);
                break;

            case "milasroom":
                MilaRoom.SetActive(true);
                BlankMilaRoom.SetActive(true);
                break;

            case "aidensroom":
                AidenRoom.SetActive(true);
                BlankAidenRoom.SetActive(true);
                break;

            // Entering the room clears its undiscovered marker, and the marker case below checks
            // blankSilasRoom so it cannot bring the marker back.
            case "silasroom":
                silasRoom.SetActive(true);
                silasRoomUndiscovered.SetActive(false);
                blankSilasRoom.SetActive(true);
                break;

            // Works in one direction only: lounge hides Entrance, but the entrance case leaves
            // Lounge on. Both cases show Door1.
            case "lounge":
                Lounge.SetActive(true);
                Entrance.SetActive(false);
                BlankLounge.SetActive(true);
                Door1.SetActive(true);
                break;

            case "entrance":
                Entrance.SetActive(true);
                Door1.SetActive(true);
                BlankEntrance.SetActive(true);
                break;

            case "upperlab":
                UpperLab.SetActive(true);
                lowerLab.SetActive(false);
                BlankUpperLab.SetActive(true);
                break;

            // Window keys reveal the blank and door without the room image itself.
            case "upperlabwindow":
                BlankUpperLab.SetActive(true);
                upperLabDoor.SetActive(true);
                break;

            case "viewingrooma":
                ViewingRoom.SetActive(true);
                BlankViewingRoom.SetActive(true);
                break;

            case "diningroom":
                DiningRoom.SetActive(true);
                BlankDiningRoom.SetActive(true);
                break;

            // bridge and lowerbridge hide each other's image; lowerbridge also hides milasOffice,
            // and milasoffice hides lowerBridge in turn. For example, bridge then lowerbridge
            // leaves Bridge off, lowerBridge on and both blanks on.
            case "bridge":
                Bridge.SetActive(true);
                lowerBridge.SetActive(false);
                BlankBridge.SetActive(true);
                break;

            case "lowerbridge":
                lowerBridge.SetActive(true);
                Bridge.SetActive(false);
                milasOffice.SetActive(false);
                blankLowerBridge.SetActive(true);
                Door9.SetActive(true);
                break;

            case "lowerstairway":
                lowerStairway.SetActive(true);
                Stairway.SetActive(false);
                blankLowerStairway.SetActive(true);
                break;

            // medical and stairwell hide each other's image, and stairwell turns both stairway
            // images on, whereas lowerstairway hides the upper Stairway.
            case "medical":
                MedicalRoom.SetActive(true);
                Stairway.SetActive(false);
                BlankMedicalRoom.SetActive(true);
                innerMedicalDoor.SetActive(true);
                break;

            case "medicalwindow":
                BlankMedicalRoom.SetActive(true);
                medicalDoor.SetActive(true);
                innerMedicalDoor.SetActive(true);
                break;

            case "escapepodbay":
                EscapePod.SetActive(true);
                BlankEscapePod.SetActive(true);
                break;

            case "stairwell":
                Stairway.SetActive(true);
                lowerStairway.SetActive(true);
                MedicalRoom.SetActive(false);
                BlankStairway.SetActive(true);
                break;

            // engineering and hangar swap in the same way: each hides the other's image and shows
            // its own door, Door10 or Door11.
            case "engineering":
                engineering.SetActive(true);
                hangar.SetActive(false);
                blankEngineering.SetActive(true);
                Door10.SetActive(true);
                break;

            // lowerlab and upperlab swap images as well; lowerlabwindow only reveals the blank,
            // with no door.
            case "lowerlab":
                lowerLab.SetActive(true);
                UpperLab.SetActive(false);
                blankLowerLab.SetActive(true);
                break;

            case "lowerlabwindow":
                blankLowerLab.SetActive(true);
                break;

            case "hangar":
                hangar.SetActive(true);
                engineering.SetActive(false);
                blankHangar.SetActive(true);
                Door11.SetActive(true);
                break;

            case "conferenceroom":
                conferenceRoom.SetActive(true);
                blankConferenceRoom.SetActive(true);
                break;

            case "conferenceroomwindow":
                blankConferenceRoom.SetActive(true);
                break;

            case "viewingroomb":
                viewingRoomB.SetActive(true);
                blankViewingRoomB.SetActive(true);
                break;

            // sciencewing and lowsciencewing swap images, and sciencewing also clears its
            // undiscovered marker.
            case "sciencewing":
                ScienceLab.SetActive(true);
                lowerScience.SetActive(false);
                BlankScienceLab.SetActive(true);
                scienceWingUndiscovered.SetActive(false);
                break;

            case "milasoffice":
                milasOffice.SetActive(true);
                lowerBridge.SetActive(false);
                milasOfficeUndiscovered.SetActive(false);
                blankMilasOffice.SetActive(true);
                break;

            case "lowsciencewing":
                lowerScience.SetActive(true);
                ScienceLab.SetActive(false);
                blankLowerScience.SetActive(true);
                break;

            // Hallway keys show the hallway and, from hallway3 on, the door that goes with it.
            case "hallway1":
                Hallway1.SetActive(true);
                break;

            case "hallway2":
                Hallway2.SetActive(true);
                break;

            case "hallway3":
                Hallway3.SetActive(true);
                Door2.SetActive(true);
                break;

            case "hallway4":
                Hallway4.SetActive(true);
                Door3.SetActive(true);
                break;

            case "hallway5":
                Hallway5.SetActive(true);
                Door4.SetActive(true);
                break;

            case "hallway6":
                Hallway6.SetActive(true);
                Door5.SetActive(true);
                medicalDoor.SetActive(true);
                break;

            case "hallway7":
                Hallway7.SetActive(true);
                Door6.SetActive(true);
                upperLabDoor.SetActive(true);
                break;

            case "hallway21":
                hallway21.SetActive(true);
                Door7.SetActive(true);
                break;

            case "hallway22":
                hallway22.SetActive(true);
                Door8.SetActive(true);
                hangarDoor.SetActive(true);
                break;

            // Checks activeSelf, so the test reads the blank's own flag even while its floor map
            // is hidden; once the blank is on, the marker is never shown again.
            case "silasroomundiscovered":
                if (!blankSilasRoom.activeSelf)
                {
                    silasRoomUndiscovered.SetActive(true);
                }
                break;

            case "milasofficeundiscovered":
                if (!blankMilasOffice.activeSelf)
                {
                    milasOfficeUndiscovered.SetActive(true);
                }
                break;

            case "sciencewingundiscovered":
                if (!BlankScienceLab.activeSelf)
                {
                    scienceWingUndiscovered.SetActive(true);
                }
                break;

            case "ect...add as many more as necessary":
                break;



        }
    }

    /// <summary>
    /// Shows floor 1 and its deck label, and hides floor 2 with its icon. The floor 1 icon is
    /// turned on only when onFloor2 is false; for example, a first-floor trigger sets onFloor2 to
    /// false before calling this, so both the map and the icon appear.
    /// </summary>
    public void LoadMapF1()
    {
        floor1Map.SetActive(true);
        floor2Map.SetActive(false);
        floor2PlayerIcon.SetActive(false);
        upperDeckText.SetActive(true);
        lowerDeckText.SetActive(false);
        if (!onFloor2)
        {
            floor1PlayerIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Mirrors LoadMapF1 for floor 2, turning floor2PlayerIcon on only when onFloor2 is true.
    /// </summary>
    public void LoadMapF2()
    {
        floor1Map.SetActive(false);
        floor2Map.SetActive(true);
        floor1PlayerIcon.SetActive(false);
        upperDeckText.SetActive(false);
        lowerDeckText.SetActive(true);
        if (onFloor2)
        {
            floor2PlayerIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the 24 room images only; blanks, hallways, doors, window doors and undiscovered
    /// markers are left untouched.
    /// </summary>
    public void TurnAllRoomsOff()
    {
        ViewingRoom.SetActive(false);
        UpperLab.SetActive(false);
        Stairway.SetActive(false);
        MilaRoom.SetActive(false);
        MedicalRoom.SetActive(false);
        LockerRoom.SetActive(false);
        EscapePod.SetActive(false);
        DiningRoom.SetActive(false);
        Bridge.SetActive(false);
        AidenRoom.SetActive(false);
        ScienceLab.SetActive(false);
        Lounge.SetActive(false);
        Entrance.SetActive(false);
        Maintenance.SetActive(false);
        lowerLab.SetActive(false);
        hangar.SetActive(false);
        viewingRoomB.SetActive(false);
        conferenceRoom.SetActive(false);
        engineering.SetActive(false);
        milasOffice.SetActive(false);
        silasRoom.SetActive(false);
        lowerScience.SetActive(false);
        lowerBridge.SetActive(false);
        lowerStairway.SetActive(false);
    }
}
