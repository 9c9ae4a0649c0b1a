/*
 * Prints to the console, each frame, the name of every listed input button pressed that frame and
 * of every listed axis whose value lies outside -0.1 to 0.1, plus a general message when any key
 * goes down. It reads input only and changes nothing else in the game.
 */
using UnityEngine;

public class AxisInputTester : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Each button and axis name must exist in the project's input settings, since Unity raises
		// an error when an undefined name is queried.
		if(Input.GetButtonDown("Null Control"))
		{
			print("Null Control");
		}
		if(Input.GetButtonDown("Action"))
		{
			print("Action");
		}
		if(Input.GetButtonDown("LeftClick"))
		{
			print("LeftClick");
		}
		if(Input.GetButtonDown("LeftClickJoy"))
		{
			print("LeftClickJoy");
		}
		if(Input.GetButtonDown("RightClick"))
		{
			print("RightClick");
		}
		if(Input.GetButtonDown("RightClickJoy"))
		{
			print("RightClickJoy");
		}
		if(Input.GetButtonDown("Cancel"))
		{
			print("Cancel");
		}
		if(Input.GetButtonDown("Submit"))
		{
			print("Submit");
		}
		if(Input.GetButtonDown("Run"))
		{
			print("Run");
		}
		if(Input.GetButtonDown("Fire1"))
		{
			print("Fire1");
		}
		if(Input.GetButtonDown("Fire2"))
		{
			print("Fire2");
		}
		if(Input.GetButtonDown("Fire3"))
		{
			print("Fire3");
		}
		if(Input.GetButtonDown("PlayerMenu"))
		{
			print("PlayerMenu");
		}
		if(Input.GetButtonDown("EscapeMenu"))
		{
			print("EscapeMenu");
		}
		if(Input.GetButtonDown("ControllerClick"))
		{
			print("ControllerClick");
		}
		if(Input.GetButtonDown("Unlock"))
		{
			print("Unlock");
		}
		// The 0.1 band on either side of zero ignores small readings, so a stick resting near
		// centre does not print every frame.
		if(Input.GetAxis("Horizontal") > .1f || Input.GetAxis("Horizontal") < -.1f)
		{
			print("Horizontal");
		}
		if(Input.GetAxis("HorizontalJoy") > .1f || Input.GetAxis("HorizontalJoy") < -.1f)
		{
			print("HorizontalJoy");
		}
		if(Input.GetAxis("Vertical") > .1f || Input.GetAxis("Vertical") < -.1f)
		{
			print("Vertical");
		}
		if(Input.GetAxis("Crouch") > .1f || Input.GetAxis("Crouch") < -.1f)
		{
			print("Crouch");
		}
		if(Input.GetAxis("Mouse X") > .1f || Input.GetAxis("Mouse X") < -.1f)
		{
			print("Mouse X");
		}
		if(Input.GetAxis("Mouse X Joy") > .1f || Input.GetAxis("Mouse X Joy") < -.1f)
		{
			print("Mouse X Joy");
		}
		if(Input.GetAxis("Mouse Y") > .1f || Input.GetAxis("Mouse Y") < -.1f)
		{
			print("Mouse Y");
		}
		if(Input.GetAxis("Mouse Y Joy") > .1f || Input.GetAxis("Mouse Y Joy") < -.1f)
		{
			print("Mouse Y Joy");
		}
		if(Input.GetAxis("ControllerMovement") > .1f || Input.GetAxis("ControllerMovement") < -.1f)
		{
			print("ControllerMovement");
		}
		if(Input.GetAxis("MouseMovement") > .1f || Input.GetAxis("MouseMovement") < -.1f)
		{
			print("MouseMovement");
		}
		if(Input.GetAxis("Mouse ScrollWheel") > .1f || Input.GetAxis("Mouse ScrollWheel") < -.1f)
		{
			print("Mouse ScrollWheel");
		}

		// anyKeyDown also fires for keys and buttons not named above, so it shows input that the
		// named checks miss.
		if(Input.anyKeyDown)
		{
			print("Something...somewhere...is being pressed.");
		}
	}
}
