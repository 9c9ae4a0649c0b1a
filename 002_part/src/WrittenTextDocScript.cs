/*
 * Clicking this object shows a centred "Written Text Document" label for five seconds, through
 * flags read by OnGUI.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WrittenTextDocScript : MonoBehaviour
{
	/// <summary>
	/// Static per class, so all instances of this script share these flags, apart from the other
	/// classes' same-named ones.
	/// </summary>
	[System.NonSerialized]
	public static bool writtentextdoc;

	[System.NonSerialized]
	public static bool puzzle;

	[System.NonSerialized]
	public static bool emailcomputerterminal;

	/// <summary>
	/// Only writtentextdoc is set true; after the wait, all three flags are cleared.
	/// </summary>
	public virtual IEnumerator OnMouseDown (){
	writtentextdoc = true;
	yield return new WaitForSeconds(5);
	writtentextdoc = false;
	puzzle = false;
	emailcomputerterminal = false;
}
	public virtual void OnGUI (){
	if (writtentextdoc)
		GUI.Box(new Rect((Screen.width / 2) - (200 / 2), (Screen.height / 2) - (30 / 2), 200, 30), "Written Text Document");
	if (puzzle)
		GUI.Box(new Rect((Screen.width / 2) - (120 / 2), (Screen.height / 2) - (30 / 2), 120, 30), "Puzzle");
	if (emailcomputerterminal)
		GUI.Box(new Rect((Screen.width / 2) - (120 / 2), (Screen.height / 2) - (30 / 2), 120, 30), "Email/Computer Terminal");
}
	public virtual void Main (){
}
	public WrittenTextDocScript() {}
}
