/*
 * Holds PlayStation-side state that other scripts share: static flags for saving, loading and the
 * signed-in user, a save icon path, a 1 MiB read buffer, and entry points for trophies, loading
 * and saving an AllSavedInfo. Callers reach it through the static instance and test it for null
 * first, as PlayerMenu does before unlocking trophy "10".
 */
using UnityEngine;

public class PS4Mananger : MonoBehaviour
{
    public static PS4Mananger instance;

    void Awake()
    {
    }
    private Texture2D savedataIcon;
    private string iconPathWithinUnity = "Media/StreamingAssets/SaveIconStation.png";
    /// <summary>
    /// 1048576 bytes is 1 MiB; readBytes gets this size when the component is created.
    /// </summary>
    const int kBufferSize = 1048576;
    private byte[] readBytes = new byte[kBufferSize];

    public bool FreshBytes = false;
    private bool containerFound = false;
    public static bool isSaving = false;
    public static bool isLoading = false;
    public bool UserSignedIn = false;
    public static int activeUserID;
    public static string userName;
    public bool receivedInput = false;
    public bool isPaused = false;
    public float timeScaleVal;
    public XboxUIHelper uiHelper;
    public bool loadButtonState = false;
    public GameObject pressX;
    public bool trophyPackRegistered = false;

    private bool audioListenerVal = true;

    public Sony.NP.InitResult initResult;

    public AllSavedInfo previousSavedGame;

    struct SaveResult
    {
        public int resultCode;
    }

    public void UnlockTrophy(string achieveNum)
    {
        
    }
    public void LoadGame()
    {
    }

    public void SetupPlayerSettings()
    {
    }
    public void ApplyPlayerSettings()
    {
    }
    void OnSavedGameLoaded(Sony.PS4.SavedGame.Messages.PluginMessage msg)
    {
    }

    public void LoadPS4()
    {
    }

    public void PS4SaveGame(AllSavedInfo savedInfo)
    {
    }
}
