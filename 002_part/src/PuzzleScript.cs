/*
 * Clicking this object shows a centred "Puzzle" label for five seconds, using flags that OnGUI
 * checks each frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PuzzleScript : MonoBehaviour
{
	/// <summary>
	/// These statics are separate from the same-named fields in other classes and are shared by all
	/// PuzzleScript instances.
	/// </summary>
	[System.NonSerialized]
	public static bool writtentextdoc;

	[System.NonSerialized]
	public static bool puzzle;

	[System.NonSerialized]
	public static bool emailcomputerterminal;

	/// <summary>
	/// Unlike the other label scripts' click handlers, this leaves emailcomputerterminal unchanged
	/// until the five-second wait ends.
	/// </summary>
	public virtual IEnumerator OnMouseDown (){
	writtentextdoc = false;
	puzzle = true;
	yield return new WaitForSeconds(5);
	puzzle = false;
	emailcomputerterminal = false;
}
	public virtual void OnGUI (){
	if (writtentextdoc)
		GUI.Box(new Rect((Screen.width / 2) - (120 / 2), (Screen.height / 2) - (30 / 2), 200, 30), "Written Text Document");
	if (puzzle)
		GUI.Box(new Rect((Screen.width / 2) - (120 / 2), (Screen.height / 2) - (30 / 2), 120, 30), "Puzzle");
	if (emailcomputerterminal)
		GUI.Box(new Rect((Screen.width / 2) - (120 / 2), (Screen.height / 2) - (30 / 2), 120, 30), "Email/Computer Terminal");
}
	public virtual void Main (){
}
	public PuzzleScript() {}
}
