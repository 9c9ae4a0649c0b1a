/*
 * Locks and hides the cursor on start, and in OnGUI closes the HUD terminal when Cancel is pressed
 * while it runs, locking the cursor again.
 */
using UnityEngine;

public class GameCanvas : MonoBehaviour 
{
    void Start () 
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

	}

    void OnGUI () 
    {

		GUILayout.BeginVertical ();
		

        // Each link in the HUD chain is checked first, because the HUD or its terminal may not
        // exist.
        if(Input.GetButtonDown("Cancel") && Station.Character.PlayerHUD.thePlayerHUD && Station.Character.PlayerHUD.thePlayerHUD.TheTerminalGUI && Station.Character.PlayerHUD.thePlayerHUD.TheTerminalGUI.TerminalRunning)
        {
            Station.Character.PlayerHUD.thePlayerHUD.TheTerminalGUI.CloseTerminal();
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            return;
        }
	}

}
