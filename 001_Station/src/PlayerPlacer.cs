/*
 * Holds a transform for each room of the station, the objects of the intro and ending sequences,
 * and a startingRoom picked in the Inspector that Start copies into oldRoom. SkipWarp ends the
 * intro by putting the player at the entrance.
 */
using UnityEngine;
using Station.Level.Intro;

/// <summary>
/// ExecuteInEditMode makes Start run in the editor too, so oldRoom follows startingRoom while
/// editing.
/// </summary>
[ExecuteInEditMode]
public class PlayerPlacer : MonoBehaviour {
    public PlayerPlacer.RoomNames startingRoom;

    private PlayerPlacer.RoomNames oldRoom = PlayerPlacer.RoomNames.entrance;

    // Public references to each room transform (used to seperate the roomnumber transform from the room logic).
    public Transform isLounge;
    public Transform isDiningRoom;
    public Transform isMedical;
    public Transform isLockerRoom;
    public Transform isBridge;
    public Transform isMaintenance;
    public Transform isUpperHallway;
    public Transform isMilasRoom;
    public Transform isAidensRoom;
    public Transform isSilasRoom;
    public Transform isUpperViewing;
    public Transform isUpperLab;
    public Transform isEntrance;
    public Transform isSecretRoom;
    public Transform isLowerLab;
    public Transform isConferenceRoom;
    public Transform isScienceWing;
    public Transform isHangar;
    public Transform isMilasOffice;
    public Transform isLowerHallway;
    public Transform isEngineering;
    public Transform isViewingRoomB;
    public Transform isEscapePod;
    public Transform isStairwell;
    public Transform isIntroWarp;
    public Transform isEndingExplosion;

    public SceneCulling masterCuller;

    public GameObject introCanvas;
    public GameObject transportShip;
    public GameObject flightSequence;

    public GameObject[] explosionObjects;
    public GeneralEventTrigger milaOffTrigger;
    public Animation secretDoor;
    public BoxCollider explosionCollider;

    public GameObject shutter1;
    public GameObject shutter2;

    public Transform playerGuy;

    public WarpImageSequence introWarpComponents;
    public TransportShipSceneScript transScript;

    public Camera mainCam;


    private void Start()
    {
        oldRoom = startingRoom;
    }

    /// <summary>
    /// Unity stores enum fields by their integer value, so inserting or reordering members shifts
    /// what startingRoom holds in saved scenes; introWarp and endingExplosion sit after the
    /// alphabetical list.
    /// </summary>
    public enum RoomNames
    {
        aidensRoom,
        bridge,
        conferenceRoom,
        diningRoom,
        engineering,
        entrance,
        escapePod,
        hallwayLower,
        hallwayUpper,
        hangar,
        labLower,
        labUpper,
        lockerRoom,
        lounge,
        maintenanceRoom,
        medical,
        milasOffice,
        milasRoom,
        scienceWing,
        secretRoom,
        silasRoom,
        stairwell,
        viewingRoomA,
        viewingRoomB,
		introWarp,
        endingExplosion
    }

    /// <summary>
    /// Detaches the player from any parent, clears its rotation and moves it to the entrance, then
    /// turns on the transport ship lights and destroys the TransportShipSceneScript component, not
    /// its GameObject, after one second.
    /// </summary>
    public void SkipWarp()
	{
		playerGuy.parent = null;
		playerGuy.rotation = Quaternion.identity;
		playerGuy.position = isEntrance.position;
        transScript.ActivateLights();
        Destroy (transScript, 1);
	}



}
