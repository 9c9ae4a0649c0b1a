using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ignore this class for now, this will be used if hardware mice are introduced in the game
/// Current Mouse input is not using this class
/// </summary>
public class PlayerInteractiveCursor : MonoBehaviour {

	public Image cursorImage;
	public bool canMoveCursor;
	public bool showCursor;
	public Vector3 centerTransform;
	public static Vector3 currentPosition;
	public float mouseSpeed;

	public Ray rayThing;
	public RaycastHit hitThing;

	void Start () {
		canMoveCursor = true;
	}
	
	void Update () {

		if (canMoveCursor)
		{
				// Moves the cursor image by mouse delta scaled by time and mouseSpeed; example: 2
				// units of input at 0.02 s and speed 500 moves 20.
				if (Input.GetAxis("Mouse Y") != 0 || Input.GetAxis("Mouse X") != 0)
				{
					cursorImage.transform.position += new Vector3(Input.GetAxis("Mouse X") * Time.deltaTime * mouseSpeed, Input.GetAxis("Mouse Y") * Time.deltaTime * mouseSpeed, 0);
					currentPosition = cursorImage.transform.position;
				}
		}
			
	}

	private void LockCursor()
	{
		// Recentres and hides the cursor and stops Update from moving it.
		cursorImage.transform.position = centerTransform;
		cursorImage.enabled = false;
		canMoveCursor = false;
	}

	private void EnableCursor()
	{
		cursorImage.enabled = true;
		canMoveCursor = true;
	}
}
