using UnityEngine;

public class ConsoleUINavigation : MonoBehaviour 
{
	public static bool useConsoleNav = false;
	
	//this allows for navigation of index files on consoles no mouse needed	
	public static void SetFocalObject(GameObject focalButton)
	{
		// Sets only the selection the EventSystem starts with, not the current selection.
		UnityEngine.EventSystems.EventSystem.current.firstSelectedGameObject = focalButton;
	}
}
