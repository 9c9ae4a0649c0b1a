/*
 * Shows a room's name on the player's HUD the first time the player walks into that room's trigger
 * volume. Each instance marks its room with one of the twenty-two is* flags. A matching static
 * named* flag, shared by all instances, records that the name has been shown, so other triggers
 * for the same room stay silent. Awake clears every static flag, and OnTriggerEnter passes
 * roomName to the TextTyper and opens its card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.SceneManagement;

public class RoomNames : MonoBehaviour
{
	/// <summary>
	/// Text handed to the HUD typer as its message. It is shown as is, whichever is* flag is set.
	/// </summary>
	public string roomName;
	public TextTyper playerHudTyper;
	public GameObject playerHudChild;
	/// <summary>
	/// Set only inside OnTriggerEnter and never cleared. It stays false when this room was already
	/// named by another trigger, and that keeps the HUD from being written.
	/// </summary>
	private bool writeName;

	/// <summary>
	/// Room selectors set per instance, and normally one is true. If several are true, each
	/// matching static flag is marked, but roomName is still shown only once.
	/// </summary>
	public bool isLounge;
    public bool isDiningRoom;
    public bool isMedical;
    public bool isLockerRoom;
    public bool isBridge;
    public bool isMaintenance;
    public bool isUpperHallway;
    public bool isMilasRoom;
    public bool isAidensRoom;
    public bool isSilasRoom;
    public bool isUpperViewing;
    public bool isUpperLab;
    public bool isEntrance;
    public bool isSecretRoom;
    public bool isLowerLab;
    public bool isConferenceRoom;
    public bool isScienceWing;
    public bool isHangar;
    public bool isMilasOffice;
    public bool isLowerHallway;
    public bool isEngineering;
    public bool isViewingRoomB;

	/// <summary>
	/// Lets each instance react to the player only once. It is cleared on the first player entry
	/// even when nothing is shown, so that instance never shows its name later.
	/// </summary>
	private bool firstTime = true;

	
	/// <summary>
	/// Static, so one value is shared by every RoomNames instance: once any trigger for a room sets
	/// it, every other trigger for that room skips the HUD.
	/// </summary>
	public static bool namedLounge;
    public static bool namedDiningRoom;
    public static bool namedMedical;
    public static bool namedLockerRoom;
    public static bool namedBridge;
    public static bool namedMaintenance;
    public static bool namedUpperHallway;
    public static bool namedMilasRoom;
    public static bool namedAidensRoom;
    public static bool namedSilasRoom;
    public static bool namedUpperViewing;
    public static bool namedUpperLab;
    public static bool namedEntrance;
    public static bool namedSecretRoom;
    public static bool namedLowerLab;
    public static bool namedConferenceRoom;
    public static bool namedScienceWing;
    public static bool namedHangar;
    public static bool namedMilasOffice;
    public static bool namedLowerHallway;
    public static bool namedEngineering;
    public static bool namedViewingRoomB;

	/// <summary>
	/// Every instance runs this and clears all static flags. Because they are static, they would
	/// otherwise keep the values left from an earlier load of the scene.
	/// </summary>
	void Awake(){

		namedViewingRoomB = false;
		namedEngineering = false;
		namedLowerHallway = false;
		namedMilasOffice = false;
		namedHangar = false;
		namedScienceWing = false;
		namedConferenceRoom = false;
		namedLowerLab = false;
		namedSecretRoom = false;
		namedEntrance = false;
		namedUpperLab = false;
		namedUpperViewing = false;
		namedSilasRoom = false;
		namedAidensRoom = false;
		namedMilasRoom = false;
		namedUpperHallway = false;
		namedMaintenance = false;
		namedBridge = false;
		namedLockerRoom = false;
		namedMedical = false;
		namedDiningRoom = false;
		namedLounge = false;

	}

    /// <summary>
    /// Example: two volumes both have isLounge set. Entering the first sets namedLounge and
    /// writeName, so the name appears. Entering the second still uses up its firstTime, but
    /// namedLounge is already true, so writeName stays false and nothing is shown. Colliders not
    /// tagged Player are ignored and do not use up firstTime.
    /// </summary>
    void OnTriggerEnter(Collider collide)
    {
        if (collide.CompareTag("Player") && firstTime)
        {
            firstTime = false;
            if (isLounge && !namedLounge)
            {
                namedLounge = true;
                writeName = true;
            }
            if (isDiningRoom && !namedDiningRoom)
            {
                namedDiningRoom = true;
                writeName = true;
            }
            if (isMedical && !namedMedical)
            {
                namedMedical = true;
                writeName = true;
            }
            if (isLockerRoom && !namedLockerRoom)
            {
                namedLockerRoom = true;
                writeName = true;
            }
            if (isBridge && !namedBridge)
            {
                namedBridge = true;
                writeName = true;
            }
            if (isMaintenance && !namedMaintenance)
            {
                namedMaintenance = true;
                writeName = true;
            }
            if (isUpperHallway && !namedUpperHallway)
            {
                namedUpperHallway = true;
                writeName = true;
            }
            if (isMilasRoom && !namedMilasRoom)
            {
                namedMilasRoom = true;
                writeName = true;
            }
            if (isAidensRoom && !namedAidensRoom)
            {
                namedAidensRoom = true;
                writeName = true;
            }
            if (isSilasRoom && !namedSilasRoom)
            {
                namedSilasRoom = true;
                writeName = true;
            }
            if (isUpperViewing && !namedUpperViewing)
            {
                namedUpperViewing = true;
                writeName = true;
            }
            if (isUpperLab && !namedUpperLab)
            {
                namedUpperLab = true;
                writeName = true;
            }
            if (isEntrance && !namedEntrance)
            {
                namedEntrance = true;
                writeName = true;
            }
            if (isSecretRoom && !namedSecretRoom)
            {
                namedSecretRoom = true;
                writeName = true;
            }
            if (isLowerLab && !namedLowerLab)
            {
                namedLowerLab = true;
                writeName = true;
            }
            if (isConferenceRoom && !namedConferenceRoom)
            {
                namedConferenceRoom = true;
                writeName = true;
            }
            if (isScienceWing && !namedScienceWing)
            {
                namedScienceWing = true;
                writeName = true;
            }
            if (isHangar && !namedHangar)
            {
                namedHangar = true;
                writeName = true;
            }
            if (isMilasOffice && !namedMilasOffice)
            {
                namedMilasOffice = true;
                writeName = true;
            }
            if (isLowerHallway && !namedLowerHallway)
            {
                namedLowerHallway = true;
                writeName = true;
            }
            if (isEngineering && !namedEngineering)
            {
                namedEngineering = true;
                writeName = true;
            }
            if (isViewingRoomB && !namedViewingRoomB)
            {
                namedViewingRoomB = true;
                writeName = true;
            }
            // Only a trigger that claimed a room on this entry writes to the HUD: the HUD child is
            // activated, the typer receives roomName, and OpenCard starts the display.
            if (writeName)
            {
                playerHudChild.SetActive(true);
                playerHudTyper.message = roomName;
                playerHudTyper.OpenCard();
            }
        }
    }
}
