/*
 * Wires a UI Button to the scene's SaveGameMaster: Start finds the master and adds one click
 * listener per set flag. IsTitle and IsLoad set the master's main-menu flag before a load.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveButtonHelper : MonoBehaviour {
	public bool saveButton;
	public bool loadButton;
	public bool newButton;
	public bool freeExploreButton;
	public bool titleButton;

	public SaveGameMaster savedGame;

	// Use this for initialization
	void Start () {
        
		savedGame = GameObject.FindObjectOfType<SaveGameMaster>();
		// Flags are checked independently, so setting several adds several listeners that all run
		// on one click; each lambda reads savedGame when clicked.
		if (saveButton) {
			GetComponent<Button> ().onClick.AddListener (() => savedGame.SaveData ("StationSaveData"));
		}

		if (loadButton) {
            GetComponent<Button> ().onClick.AddListener (() => savedGame.LoadLevel());
		}

		if (newButton) {
			GetComponent<Button> ().onClick.AddListener (() => savedGame.NewGame ());
		}

		if (freeExploreButton) {
			GetComponent<Button> ().onClick.AddListener (() => savedGame.FreeExplore ());
		}

		if (titleButton) {
			// Main-menu mode is set as soon as Start runs, before any click.
			savedGame.isMainMenu = true;
			GetComponent<Button> ().onClick.AddListener (() => savedGame.LoadLevel());
		}
	}

	public void IsTitle() {
        savedGame = GameObject.FindObjectOfType<SaveGameMaster>();
        savedGame.isMainMenu = true;
		savedGame.isMainMenu = true;
	}

	public void IsLoad() {
		// Unlike IsTitle, the lookup is only repeated when no master is held yet.
		if (savedGame == null) {
			savedGame = GameObject.FindObjectOfType<SaveGameMaster> ();
		}
		savedGame.isMainMenu = false;
        
	}

	public void isQuit() {
		GetComponent<Button>().onClick.AddListener(() => savedGame.QuitGame());
	}
}
