/*
 * Clicking this object shows a centred "Email/Computer Terminal" label for five seconds, through
 * flags that OnGUI reads each frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EmailComputerTerminalScript : MonoBehaviour
{
	/// <summary>
	/// These statics belong to this class alone, so every instance's OnGUI draws the same labels.
	/// </summary>
	[System.NonSerialized]
	public static bool writtentextdoc;

	[System.NonSerialized]
	public static bool puzzle;

	[System.NonSerialized]
	public static bool emailcomputerterminal;

	/// <summary>
	/// As a coroutine, it clears the other flags and shows the label, then hides it five seconds
	/// later even if the object was clicked again meanwhile.
	/// </summary>
	public virtual IEnumerator OnMouseDown (){
	writtentextdoc = false;
	puzzle = false;
	emailcomputerterminal = true;
	yield return new WaitForSeconds(5);
	emailcomputerterminal = false;
}
	public virtual void OnGUI (){
	if (writtentextdoc)
		GUI.Box(new Rect((Screen.width / 2) - (120 / 2), (Screen.height / 2) - (30 / 2), 200, 30), "Written Text Document");
	if (puzzle)
		GUI.Box(new Rect((Screen.width / 2) - (120 / 2), (Screen.height / 2) - (30 / 2), 120, 30), "Puzzle");
	if (emailcomputerterminal)
		GUI.Box(new Rect((Screen.width / 2) - (200 / 2), (Screen.height / 2) - (30 / 2), 200, 30), "Email/Computer Terminal");
}
	public virtual void Main (){
}
	public EmailComputerTerminalScript() {}
}
