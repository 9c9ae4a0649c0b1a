using System.Collections; 
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Storage;
using Users;
using Station.Level;
using Station.Interaction;
/// <summary>
/// This script is used to store the basic methods on saving/loading specific strings
/// to the XBox and Xbone achievement system.
/// </summary>
public class XBoxManager : MonoBehaviour
{
    /// <summary>
    /// Never assigned in this class, so it stays null unless set from outside. Callers check it for
    /// null before use.
    /// </summary>
    public static XBoxManager instance = null;

    //The handle for the connected storage (the saving location for Xbox games)
    private ConnectedStorage mConnectedStorage;

    //the recognition of the the container and all the different parts of the storage 
    private ContainerContext mContainer;

    //the strings for saving onto the xbox
    private DataMap mDataToSave;

    //the strings for reloading what's on the Xbox (all of it)
    private DataMap mReadAsyncMap;

    //user variables
    private User CurrentUser;

    //user interface pop-ups
    public StorageManager storageManager;

    //The total amount of memory you will have for the buffer
    private const int kBufferSize = 1048576; // 1 MB

    //byte array used for storing
    private byte[] readBytes = new byte[kBufferSize];

    //false because the storage manager will initialize itself
    public bool FreshBytes = false;

    //determines if the storage is found
    private bool containerFound;

    //used for User interface pop-ups
    public static bool isSaving;
    public static bool isLoading;

    //used for user interfaces
    public bool UserSignedIn;

    //Determines what user is active currently (like user 1, vs user 0)
    public static int activeUserID;

    //used for user interface pop-ups
    public static string userName;

    //determines if input is accepted onto the screen
    public bool receivedInput = false;

    //the pause feature that's used on the Xbox
    public bool isPaused;

    //scales time within the world space
    public float timeScaleVal;

    //User interface references. mostly used for Xbox 360s
    public XboxUIHelper uiHelper;

    public GameObject areYouSure;

    public Text nameMessage;

    public GameObject switchUserButton;

    public GameObject signedOut;

    public Text nameMessageSignOut;

    public GameObject selectUser;

    public GameObject controllerDisconnect;

    public GameObject controllerButton;

    public GameObject pressA;

    public GameObject pressAResume;
    
    //StationPlus varibles
    public static Pickupable recentPickup;
    public static int pickedUpNum;
    public static float metersWalked;
    public static int secondsToComplete;


    //init our GUID
    static System.Guid GameSessionId = System.Guid.NewGuid();

    public bool loadButtonState = false; 
   
    ResourceRequest eventManifest;
    //save game
    public AllSavedInfo previousSavedGame;

    public string saveGameName = "StationSaveData";

    private bool audioListenerVal = true;




    #region Basics
    void Awake()
    {
        return;
    }
		
	/// <summary>
	/// Initialize all refernces and systems in this function. 
	/// </summary>
	public void InitializeXbox()
	{
		return;
	}

	public void IncreasePickup(int numberIncrease)
	{
		return;
	}

	public void IncreaseWalkDistance(float numberIncrease)
	{
		return;
	}

    public IEnumerator WaitForHeroStatsReady()
    {
        yield return null;
    }

	public void UpdateItemStat()
	{
		return;
	}

	public void UpdateWalkingStat()
	{
		return;
	}

	public void UpdateTimeStat()
	{
		return;
	}

    #region Update Achievments
    public void SetAchievement(string achievementNumber)
    {
		return;
	}
		
	private void UpdateAchievementCallback(UnityPlugin.AsyncStatus status, UnityAOT.ActionAsyncOp op)
    {
		return;
    }
	#endregion

    #region Set Rich Presence

    /// <summary>
    /// This is used to trigger tips onto the main menu screen
    /// </summary>
    /// <param name="presenceString"></param>
    public void SetPresence(string presenceString)
    {
		return;
	}

    private void OnPresenceDataSet(UnityPlugin.AsyncStatus status, UnityAOT.ActionAsyncOp op)
    {
		return;
    }
	#endregion

    #region Pause and Unpause	
		public void Unpause() {
			return;
		}

		public void Pause() {
			return;
		}
	#endregion
    #endregion

    #region User Selection Interface
		//extensive amounts of code for moving throughout the main menu
		//uses a mixture of button selections and the xbox titles libraries
		//in conjunction with another UI helper to control all inputs.

	/// <summary>
	/// UI call function for selecting user interface buttons in the main menu
	/// </summary>
    public void AreYouSure()
	{
		return;
    }

	/// <summary>
	/// UI call function (not used)
	/// </summary>
	public void UserSignedOut()
	{
		return;
	}

	/// <summary>
	/// UI call function for when the controller gets disconnected
	/// </summary>
    public void ControllerDisconnected()
	{
		return;
	}

	/// <summary>
	/// UI call function for selecting cancel on main menu
	/// </summary>
	public void ButtonCancel()
	{
		return;
	}

	/// <summary>
	/// UI function for switching user
	/// </summary>
	public void ButtonSwitchUser()
	{
		return;
	}

	/// <summary>
	/// UI function for selecting user
	/// </summary>
	public void ButtonSelectUser()
	{
		return;
	}

	/// <summary>
	/// UI function for highlight 
	/// </summary>
	/// <param name="buttonH">Button h.</param>
	public void Highlight(GameObject buttonH)
	{
		return;

	}	
	public IEnumerator HighlightButton(GameObject button)
    {
        yield return null;
    }

	#region Simple Events
	/// <summary>
	/// Event used when the console is suspended
	/// </summary>
    private void OnSuspendingEvent()
	{
		return;
	}

	/// <summary>
	/// Event used when the console is resumed from suspension
	/// </summary>
	/// <param name="secondsSuspended">Seconds suspended.</param>
    private void OnResumingEvent(double secondsSuspended)
	{
		return;
	}

	/// <summary>
	/// OnGamePadStateChanged is called when players change their game pad.
	/// </summary>
	/// <param name="newGamepadIndex">New gamepad index.</param>
	private void OnGamePadStateChanged(uint newGamepadIndex, bool isConnected)
    {
		return;
    }

    /// <summary>
    /// OnDisplayInfoChanged is called when the display information changes.
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void OnDisplayInfoChanged(int id)
    {
		return;
    }

    /// <summary>
    /// This function is called when a user signs out
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void OnUserSignOut(int id)
    {
		return;
    }

    /// <summary>
    /// OnSignInComplete is called when sign-in process is complete
    /// </summary>
    /// <param name="resultType">Result type.</param>
    /// <param name="userID">User identifier.</param>
    private void OnSignInComplete(int resultType, int userID)
    {
		return;
    }
	#endregion

	#region Actual Switch User
	/// <summary>
	/// Switches to a new user by activating the User Selection Interface
	/// </summary>
    public void SwitchUser()
	{
		return;
	}

	/// <summary>
	/// Switch coroutine. Yield return null.
	/// </summary>
    public IEnumerator SwitchCoroutine()
	{
		yield return null;
	}
    #endregion
    #endregion

    #region Actual Loading	

	/// <summary>
	/// Allows for input when in the game
	/// </summary>
    public void AcceptUserInput()
	{
		return;
	}

	/// <summary>
	/// Allows for input when in the main menu
	/// </summary>
    public void AcceptUserInputTitle()
	{
		return;
	}

	/// <summary>
	/// Waits for input before progressing further.
	/// </summary>
	/// <returns>The for input.</returns>
	/// <param name="pressAButton">If set to <c>true</c> press A button.</param>
	/// <param name="getUserFromController">If set to <c>true</c> get user from controller.</param>
    public IEnumerator WaitForInput(bool pressAButton, bool getUserFromController)
	{
		yield return null;

	}
		
	public void SaveXbox(AllSavedInfo savedInfo)
	{
		return;
	}

	/// <summary>
	/// OnWriteDone is called when write operation is done (after Create Async is done)
	/// </summary>
	/// <param name="storage">Storage.</param>
	/// <param name="op">Op.</param>
	/// <param name="saveName">Save name.</param>
	void WriteConnectedStorageCallback(ConnectedStorage storage, CreateConnectedStorageOp op, String saveName, byte[] bytes)
    {
		return;
    }		

	/// <summary>
	/// OnSubmitDone is called when submit async operation completes.
	/// </summary>
	private void OnSubmitDone(Storage.ContainerContext storage, SubmitDataMapUpdatesAsyncOp op, string saveName)
    {
		return;
    }

	/// <summary>
	/// Sets the up player settings.
	/// </summary>
	public void SetupPlayerSettings()
	{
		return;
	}



    /// <summary>
    /// This allows players to load their game after being presented with the title screen in a game.
    /// </summary>
    public void LoadGame()
    {
		return;
    }

    /// <summary>
    /// OnConnection is called when create async is done
    /// </summary>
    /// <param name="storage">Storage.</param>
    /// <param name="op">Op.</param>
    private void LoadConnectedStorageCallback(Storage.ConnectedStorage storage, Storage.CreateConnectedStorageOp op, String saveName)
    {
		return;
    }

    /// <summary>
    /// Reads the asynchronous returns from a previously saved game
    /// </summary>
    /// <param name="storage">Storage.</param>
    /// <param name="op">Op.</param>
    /// <param name="saveName">Save name.</param>
    private void ReadAsyncReturns(Storage.ContainerContext storage, Storage.ReadDataMapAsyncOp op, String saveName)
    {
		return;
    }

    /// <summary>
    /// This function is used to load previously saved information from the Xbox systems
    /// </summary>
    public void LoadXbox()
	{
		return;
	}

	/// <summary>
	/// Applies the player settings.
	/// </summary>
	public void ApplyPlayerSettings()
	{
		return;
	}


    #endregion

    // Update is called once per frame
    void Update()
    {
    }
}
