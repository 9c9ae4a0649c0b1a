/*
 * Runs a connect-the-dots lock. Clicking the keypad locks player control, moves and turns the
 * player to face it, and lets them draw lines between button nodes. Connect starts a line,
 * MakeConnection grows the current connector's z scale up to a cap set by distance, and
 * BreakConnection shrinks the last line back. ScalingLine triggers on the lines fill
 * userCombination and can insert extra clicks while eliminateExtra is set. CheckSolution runs when
 * a line finishes, and KeypadControl acts on unlocked. Both grow and shrink only start while the
 * static keepStretching is false, so only one runs at a time.
 */
using UnityEngine;
using System.Collections;
using Station.Interaction;
using UnityEngine.UI;
using Station;
using Station.Audio;
using UnityStandardAssets.Characters.FirstPerson;

public class Keypad : Interactive
{
	public GameObject[] connectors;
	public Button[] buttons;
	public int[] combination;
	public int[] userCombination;
	public int[] clicks;
	public GameObject targetStand, targetLook, unlockedGradient, lockedGradient, ring, dotPanel, door;
	public int clickNumber;
	public GameObject escapeButtons;
	/// <summary>
	/// Being static, this flag is shared by every Keypad instance in the scene, not kept per
	/// keypad.
	/// </summary>
	public static bool keepStretching;
	public bool unlocked;
	public int currentConnector;
	public bool eliminateExtra;
	/// <summary>
	/// Indexed by blockingCounter. An entry is set to true by ScalingLine when a drawn line passed
	/// over an intermediate button and added it to clicks.
	/// </summary>
	public bool[] nothingBlocking;
	public int blockingCounter;
	public float stretchSpeed;
	public int correctCounter;
	public bool goodClick;

	public float distance;

	public float moveSpeed, zoomSpeed, timer, zoomed;

	public bool startTimer;

	[SpaceAttribute(25)]
	[SerializeField] AudioSource audioSource;
	[SerializeField] SoundCue sc_EnteringKeypad;
	[SerializeField] SoundCue sc_ExitingKeypad;
	[SerializeField] SoundCue sc_ClickError;
	[SerializeField] SoundCue sc_ClickNode;
	[SerializeField] SoundCue sc_BreakNode;
	[SerializeField] SoundCue sc_CompleteKeypad;

	public int saveID;
	public float cameraTurnValue, playerTurnValue;
	public GameObject completedPuzzle;
	public Camera mainCam;

	public GameObject[] completedObjects, incompleteObjects;

	public GraphicRaycaster canvasRaycaster;

	public GameObject[] scrollIcons;

	public bool isAidenLocker, isMilaLocker;

	public float lineThickness = 1;

	float rightClickTimer;

	Coroutine breakRoutine;

	/// <summary>
	/// Never assigned, so Detach passes a default hit to LeftClickDown.
	/// </summary>
	RaycastHit empty;

	public bool keepScalingValue;

	public override void ActionKeyDown ()
	{

	}

	public override void RightClickDown (RaycastHit hit)
	{
	}

	public override void StartedLookingAt (RaycastHit hit)
	{
	}

	public override void StoppedLookingAt (RaycastHit hit)
	{
	}

	public override void LeftClickUp ()
	{
	}

	void Start ()
	{
		canvasRaycaster.enabled = false;
		// Fixed sizes: 19 click and blocking slots, and 9 combination slots. CheckSolution indexes
		// userCombination by combination.Length, so combination must not exceed 9 entries.
		nothingBlocking = new bool[19];
		userCombination = new int[9];
		clicks = new int[19];
		keepStretching = false;

		for (int i = 0; i < clicks.Length; i++)
		{
			// -1 marks an empty click slot, because 0 is a valid button index.
			clicks [i] = -1;
		}

		if (lineThickness != 1)
		{
			for (int i = 0; i < connectors.Length; i++)
			{
				// Only x and y are scaled, because z is the line length that the stretch
				// coroutines animate.
				connectors [i].transform.localScale = new Vector3 (connectors [i].transform.localScale.x * lineThickness, connectors [i].transform.localScale.y * lineThickness, connectors [i].transform.localScale.z);
			} 
		}

		// A copy of the first button's ColorBlock is used as a template, and only its normalColor
		// is changed before each assignment.
		colorize = buttons [0].colors;
	}

	ColorBlock colorize;
	bool canEscape;

	/// <summary>
	/// Per-frame input loop while the keypad is engaged, ended when EnableMovement clears
	/// startTimer. It shares timer with AlignCharacter, which zeroes it at start and at finish.
	/// </summary>
	public IEnumerator KeypadControl ()
	{
		while (startTimer)
		{
			timer += Time.deltaTime;

			keepScalingValue = keepStretching;

			// && binds tighter than ||, so Cancel always tries to leave, while the examine button
			// leaves only when no node is clicked.
			if (Input.GetButtonDown ("Cancel") || Input.GetButtonDown (MenuControl.examineInput) && clickNumber <= 0)
			{
				if (canEscape)
				{
					StopCoroutine ("AlignCharacter");
					Detach ();
				}
			}

			if (Input.GetButton (MenuControl.examineInput))
			{
				rightClickTimer += Time.deltaTime;

				if (rightClickTimer > 1)
				{
					// This runs on every frame after the first second of holding, so the puzzle is
					// reset again each frame until release.
					ResetPuzzle ();
				}
			}

			if (Input.GetButtonUp (MenuControl.examineInput))
			{
				rightClickTimer = 0;
			}

			// The 0.3 s timer gap stops rapid presses from queueing breaks. Passing clickNumber
			// lets BreakConnection tell a first-node undo (1) from a line undo.
			if (Input.GetButtonDown (MenuControl.examineInput) && clickNumber > 0 && !keepStretching && timer > 0.3f)
			{
				timer = 0;
				keepStretching = true;
				breakRoutine = StartCoroutine (BreakConnection (clickNumber));
			}

			if (unlocked)
			{
				unlockedGradient.SetActive (true);
				lockedGradient.SetActive (false);

				if (isAidenLocker)
				{
					SinglePuzzleEvent.Instance.aidenLocker = true;
					SinglePuzzleEvent.Instance.CheckAchievement ();
				}

				if (isMilaLocker)
				{
					SinglePuzzleEvent.Instance.milaLocker = true;
					SinglePuzzleEvent.Instance.CheckAchievement ();
				}

				// Passing true keeps the solved state while player control is restored and the
				// door is opened. The keypad object is then deactivated.
				EnableMovement (true);
				DestroyThis ();
			}

			yield return null;
		}
	}

	public void Connect (int index)
	{
		for (int i = 0; i < clicks.Length; i++)
		{
			// goodClick ends true only if no slot holds this index, so a node can't be picked
			// twice.
			if (clicks [i] == index)
			{
				goodClick = false;
				break;
			}

			else
			{
				goodClick = true;
			}
		}

		if (!goodClick)
		{
			sc_ClickError.PlayRandomClip (audioSource, 1, 1, 0);
		}

		if (!keepStretching && goodClick)
		{
			sc_ClickNode.PlayRandomClip (audioSource, 1, 1, 0);

			// With no start node yet, the click only records the start and places the ring. Later
			// clicks stretch a line from currentConnector toward the new node.
			if (clicks [0] != -1)
			{
				keepStretching = true;
				connectors [currentConnector].transform.LookAt (connectors [index].transform);
				StartCoroutine (MakeConnection (index));
			}

			else
			{ 
				clicks [clickNumber] = index;
				clickNumber++;
				currentConnector = index;
				ring.transform.position = buttons [index].transform.position;
				ring.GetComponent<Image> ().enabled = true;
				colorize.normalColor = clickedColor;
				buttons [index].colors = colorize;
			}
		}
	}

	/// <summary>
	/// Grows the current connector along z toward the target node. When it stops, the target is
	/// recorded as the new click and as currentConnector.
	/// </summary>
	IEnumerator MakeConnection (int index)
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame ();
		bool isGood = true;

		// Measured in the keypad's local space, so the distance bands below are independent of the
		// object's scale and placement.
		distance = Vector3.Distance (transform.InverseTransformPoint (connectors [currentConnector].transform.position), transform.InverseTransformPoint (connectors [index].transform.position));

		while (keepStretching)
		{
			// Ten substeps per frame each add deltaTime*stretchSpeed/10. For example, stretchSpeed
			// 1000 at deltaTime 0.016 gives 1.6 per substep and 16 per frame, and the caps are
			// checked between substeps.
			for (int i = 0; i < 10; i++)
			{
				// Flags the middle of a long line, where ScalingLine button triggers count as
				// passed-over nodes.
				if (distance > 5.75f && distance < 6.5f && (connectors [currentConnector].transform.localScale.z > 100 && connectors [currentConnector].transform.localScale.z < 600)
					|| distance > 7f && (connectors [currentConnector].transform.localScale.z < 1000 && connectors [currentConnector].transform.localScale.z > 200))
				{
					eliminateExtra = true;
				}

				else
				{
					eliminateExtra = false;
				}

				// Caps by distance band: under 4 gives 400, under 5.75 gives 560, 5.75–6.5 gives
				// 800, under 7 gives 890, and anything else gives 1131. Reaching a cap ends the
				// stretch and checks the solution.
				if (distance < 4f && connectors [currentConnector].transform.localScale.z > 400)
				{
					connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors[currentConnector].transform.localScale.y, 400);
					keepStretching = false;
					CheckSolution ();
				}

				else if (distance < 5.75f && connectors [currentConnector].transform.localScale.z > 560)
				{
					connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors[currentConnector].transform.localScale.y, 560);
					keepStretching = false;
					CheckSolution ();
				}

				else if (distance > 5.75f && distance < 6.5f && connectors [currentConnector].transform.localScale.z > 800)
				{
					connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors[currentConnector].transform.localScale.y, 800);
					keepStretching = false;
					CheckSolution ();
				}

				else if (distance < 7f && connectors [currentConnector].transform.localScale.z > 890)
				{
					connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors[currentConnector].transform.localScale.y, 890);
					keepStretching = false;
					CheckSolution ();
				}

				else if (connectors [currentConnector].transform.localScale.z > 1131)
				{
					connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors[currentConnector].transform.localScale.y, 1131);
					keepStretching = false;
					CheckSolution ();
				}

				if (keepStretching)
				{
					connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors [currentConnector].transform.localScale.y, 
						connectors [currentConnector].transform.localScale.z + (Time.deltaTime * stretchSpeed / 10));
				}
			}

			yield return waitFrame;
		}

		// One entry per completed line. It indexes nothingBlocking for ScalingLine and
		// BreakConnection.
		blockingCounter++;

		if (isGood)
		{
			clicks [clickNumber] = index;
			currentConnector = index;
			clickNumber++;
		}

		// Only sets clicked buttons to clickedColor. Unclicked buttons keep whatever color they
		// already have.
		for (int i = 0; i < buttons.Length; i++)
		{
			for (int j = 0; j < clicks.Length; j++)
			{
				if (i == clicks [j])
				{
					colorize.normalColor = clickedColor;
					buttons [i].colors = colorize;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Shrinks the most recent line back to its rest length and removes the last click.
	/// </summary>
	IEnumerator BreakConnection (int index)
	{
		WaitForFixedUpdate waitFixed = new WaitForFixedUpdate ();

		// If the last line picked up an intermediate node, clicks holds one extra entry, so the
		// line's origin is three slots back instead of two.
		if (index > 1 && blockingCounter > 0 &&!nothingBlocking [blockingCounter - 1])
		{
			currentConnector = clicks [clickNumber - 2];
		}

		else if (index > 1 && blockingCounter > 0 && nothingBlocking [blockingCounter - 1])
		{
			currentConnector = clicks [clickNumber - 3];
		}

		else
		{
			currentConnector = clicks [clickNumber - 1];
		}

		if (index > 1)
		{
			distance = Vector3.Distance (transform.InverseTransformPoint (connectors [currentConnector].transform.position), transform.InverseTransformPoint (connectors [clicks [clickNumber - 1]].transform.position));
		}

		else
		{
			// With only the start node clicked there is no line, so distance 0 keeps
			// eliminateExtra false.
			distance = 0;
		}

		sc_BreakNode.PlayRandomClip (audioSource, 1, 1, 0);

		while (keepStretching)
		{
			for (int i = 0; i < 10; i++)
			{
				if (distance > 7f && (connectors [currentConnector].transform.localScale.z > 200f && connectors [currentConnector].transform.localScale.z < 780f)
					|| distance > 5.75f && distance < 6.5f && (connectors [currentConnector].transform.localScale.z > 200 && connectors [currentConnector].transform.localScale.z < 650))
				{
					eliminateExtra = true;
				}

				else
				{
					eliminateExtra = false;
				}
					

				// 7.29 is just under the 7.3 rest length, so shrinking ends once the line is back
				// to rest.
				if (connectors [currentConnector].transform.localScale.z < 7.29f)
				{
					keepStretching = false;
				}

				if (keepStretching)
				{
					connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors [currentConnector].transform.localScale.y, 
						connectors [currentConnector].transform.localScale.z - (Time.deltaTime * stretchSpeed / 10));
				}
			}

			yield return waitFixed;
		}

		if (blockingCounter > 0)
		{
			blockingCounter--;
		}

		// Snaps to exactly 7.3 so that substep overshoot doesn't leave an uneven rest length.
		connectors [currentConnector].transform.localScale = new Vector3 (connectors [currentConnector].transform.localScale.x, connectors [currentConnector].transform.localScale.y, 7.3f);

		// Removes the latest click. ScalingLine's exit trigger may also remove entries while the
		// line passes back over a node.
		clickNumber--;
		clicks [clickNumber] = -1;

		// Rebuilds every button color from clicks, since a removed node must turn white again.
		for (int i = 0; i < buttons.Length; i++)
		{
			colorize.normalColor = Color.white;

			for (int j = 0; j < clicks.Length; j++)
			{
				if (i == clicks [j])
				{
					colorize.normalColor = clickedColor;
					break;
				}
			}

			buttons [i].colors = colorize;
		}

		if (clickNumber == 0)
		{
			ring.GetComponent<Image> ().enabled = false;
		}
	}

	/// <summary>
	/// Leaves the keypad. Passing false wipes all lines, clicks and combination data first, while
	/// true keeps them so a solved state remains.
	/// </summary>
	public void EnableMovement (bool open)
	{
		if (!open)
		{
			for (int i = 0; i < connectors.Length; i++)
			{
				connectors [i].transform.localScale = new Vector3 (connectors [i].transform.localScale.x, connectors[i].transform.localScale.y, 7.3f);
			}

			for (int i = 0; i < clicks.Length; i++)
			{
				clicks [i] = -1;
			}

			for (int i = 0; i < nothingBlocking.Length; i++)
			{
				nothingBlocking [i] = false;
			}

			for (int i = 0; i < buttons.Length; i++)
			{
				colorize.normalColor = Color.white;
				buttons [i].colors = colorize;
			}

			for (int i = 0; i < userCombination.Length; i++)
			{
				userCombination [i] = 0;
			}

			ring.GetComponent<Image> ().enabled = false;

			clickNumber = 0;
			blockingCounter = 0;
		}

		// This also stops KeypadControl and any grow or shrink in progress.
		StopAllCoroutines ();

		StopCoroutine ("AlignCharacter");

		canvasRaycaster.enabled = false;

		Player.ThePlayer.gameObject.GetComponent<FirstPersonController> ().ResetCamera (cameraTurnValue, playerTurnValue);
		Player.ThePlayer.gameObject.GetComponent<FirstPersonController> ().disableFunction = false;
		Player.showDot = true;
		Player.remoteRet = true;
		SmoothZoom.canZoom = true;

		MenuHold.isEngaged = false;
		PlayerMenu.isEngaged = false;
		Player.clickedSinceRelease = false;
		NewCrouch.canCrouch = true;

		startTimer = false;

		ControllerUIHandler.singleton.showMouse = false;

		// Re-enabling the collider lets the player click the keypad again.
		GetComponent<BoxCollider> ().enabled = true;

		escapeButtons.SetActive (false);
		canEscape = false;

		keepStretching = false;

		for (int i = 0; i < buttons.Length; i++)
		{
			buttons [i].GetComponent<Button> ().enabled = false;
		}

		for (int i = 0; i < scrollIcons.Length; i++)
		{
			scrollIcons [i].SetActive (false);
		}

		// For a SwingPull door, removing the tag and calling RemoteO opens it. For an
		// InteractiveDoor, the lock is cleared instead.
		if (unlocked && door.GetComponent<SwingPull>() != null)
		{
			door.tag = "Untagged";
			door.GetComponent<SwingPull> ().RemoteO ();
			completedPuzzle.SetActive (true);
			for (int i = 0; i < completedObjects.Length; i++)
			{
				completedObjects [i].SetActive (true);
			}

			for (int i = 0; i < incompleteObjects.Length; i++)
			{
				incompleteObjects [i].SetActive (false);
			}
		}

		if (unlocked && door.GetComponent<InteractiveDoor>() != null)
		{
			door.GetComponent<InteractiveDoor> ().Locked = false;
			completedPuzzle.SetActive (true);
		}

		sc_ExitingKeypad.PlayRandomClip (audioSource, 1, 1, 0);
	}

	/// <summary>
	/// Toggles the keypad. If player functions are already disabled (engaged), the click exits
	/// instead of entering.
	/// </summary>
	public override void LeftClickDown (RaycastHit hit)
	{
		if (!Player.ThePlayer.gameObject.GetComponent<FirstPersonController> ().disableFunction)
		{
			sc_EnteringKeypad.PlayRandomClip (audioSource, 1, 1, 0);
			canvasRaycaster.enabled = true;
			Player.ThePlayer.gameObject.GetComponent<FirstPersonController> ().disableFunction = true;
			Player.showDot = false;
			Player.remoteRet = false;
			SmoothZoom.canZoom = false;
			startTimer = true;

			if (!ControllerUIHandler.singleton.isUsingController)
			{
				ControllerUIHandler.singleton.showMouse = true;
			}

			escapeButtons.SetActive (true);

			clickNumber = 0;

			// Started by name so that StopCoroutine("AlignCharacter") in Detach and EnableMovement
			// can stop it.
			StartCoroutine ("AlignCharacter");

			// Disabling the collider stops the keypad from taking world clicks while it is in use.
			GetComponent<BoxCollider> ().enabled = false;

			StartCoroutine ("KeypadControl");

			for (int i = 0; i < buttons.Length; i++)
			{
				buttons [i].GetComponent<Button> ().enabled = true;
			}

			for (int i = 0; i < scrollIcons.Length; i++)
			{
				scrollIcons [i].SetActive (true);
			}

			ControllerUIHandler.singleton.EnableInteraction ();
			MenuHold.isEngaged = true;
			PlayerMenu.isEngaged = true;
			NewCrouch.canCrouch = false;
		}

		else
		{
			EnableMovement (false);
		}
	}

	/// <summary>
	/// For 3 seconds, moves the player horizontally toward targetStand, turns the first child
	/// toward the keypad, and eases the field of view toward zoomed. Escape is allowed only after
	/// that.
	/// </summary>
	IEnumerator AlignCharacter ()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame ();

		bool keepMoving = true;

		timer = 0;

		while (keepMoving)
		{
			timer += Time.deltaTime;

			Player.ThePlayer.gameObject.transform.position = Vector3.MoveTowards (Player.ThePlayer.gameObject.transform.position, new Vector3 (targetStand.transform.position.x, Player.ThePlayer.gameObject.transform.position.y, targetStand.transform.position.z), Time.deltaTime * moveSpeed);


			if (timer > 3)
			{
				keepMoving = false;
				timer = 0;
				canEscape = true;
			}

			Player.ThePlayer.gameObject.transform.GetChild (0).transform.LookAt (transform.position);

			mainCam.fieldOfView = Mathf.Lerp (mainCam.fieldOfView, zoomed, Time.deltaTime * zoomSpeed);

			yield return waitFrame;
		}
	}

	/// <summary>
	/// Works only while engaged: disableFunction is then true, so LeftClickDown takes the exit
	/// branch.
	/// </summary>
	public void Detach ()
	{
		LeftClickDown (empty);
	}

	/// <summary>
	/// Fills the first empty (0) slot. A flagger of 0 can't be stored, and the value is dropped
	/// when all 9 slots are full.
	/// </summary>
	public void AddToCombination (int index)
	{
		for (int i = 0; i < userCombination.Length; i++)
		{
			if (userCombination [i] == 0)
			{
				userCombination [i] = index;
				break;
			}
		}
	}

	/// <summary>
	/// Clears only the first matching slot, so duplicate values are removed one per exit.
	/// </summary>
	public void SubtractFromCombination (int index)
	{
		for (int i = 0; i < userCombination.Length; i++)
		{
			if (userCombination [i] == index)
			{
				userCombination [i] = 0;
				break;
			}
		}
	}

	/// <summary>
	/// Unlocks when the first combination.Length entries of userCombination hold every distinct
	/// combination value.
	/// </summary>
	public void CheckSolution ()
	{
		bool alreadyGot = false;

		int[] nodeIteration = new int[combination.Length];

		// The path must start or end on combination[0]. Example: combination {3,5,8} and user
		// {3,8,5} pass, because order past the anchor is free.
		if (userCombination [0] == combination [0] || userCombination [combination.Length - 1] == combination [0])
		{
			for (int i = 0; i < combination.Length; i++)
			{
				for (int j = 0; j < combination.Length; j++)
				{
					if (userCombination [i] == combination [j])
					{
						alreadyGot = true;

						for (int k = 0; k < combination.Length; k++)
						{
							// nodeIteration holds values already counted, so repeats aren't
							// counted twice. Its initial zeros also stop empty 0 slots from
							// counting.
							if (userCombination [i] == nodeIteration [k])
							{
								alreadyGot = false;
								break;
							}
						}
					}

					if (alreadyGot)
					{
						for (int k = 0; k < nodeIteration.Length; k++)
						{
							if (nodeIteration [k] == 0)
							{
								nodeIteration [k] = userCombination [i];
								break;
							}
						}

						alreadyGot = false;
						correctCounter++;
						break;
					}
				}
			}
		}

		// On failure the counter goes back to 0 so the next check starts fresh. For example, user
		// {3,3,5} counts only 2 and fails.
		if (correctCounter == combination.Length)
		{
			sc_CompleteKeypad.PlayRandomClip (audioSource, 1, 1, 0);
			unlocked = true;
		}

		else
		{
			correctCounter = 0;
		}
	}

	/// <summary>
	/// Clears the puzzle while the player stays engaged. It only stops a running break, but
	/// clearing keepStretching also ends any stretch loop.
	/// </summary>
	public void ResetPuzzle ()
	{
		for (int i = 0; i < connectors.Length; i++)
		{
			connectors [i].transform.localScale = new Vector3 (connectors [i].transform.localScale.x, connectors [i].transform.localScale.y, 7.3f);
		}

		for (int i = 0; i < clicks.Length; i++)
		{
			clicks [i] = -1;
		}

		for (int i = 0; i < buttons.Length; i++)
		{
			colorize.normalColor = Color.white;
			buttons [i].colors = colorize;
		}

		for (int i = 0; i < userCombination.Length; i++)
		{
			userCombination [i] = 0;
		}

		for (int i = 0; i < nothingBlocking.Length; i++)
		{
			nothingBlocking [i] = false;
		}

		if (breakRoutine != null)
		{
			StopCoroutine (breakRoutine);
			breakRoutine = null;
		}

		clickNumber = 0;
		blockingCounter = 0;
		keepStretching = false;
		ring.GetComponent<Image> ().enabled = false;
	}

	public Color clickedColor;

	public void DestroyThis ()
	{
		gameObject.SetActive (false);
	}

	public void RemoteDestroyThis ()
	{
		StartCoroutine (WaitToDestroy ());
	}

	/// <summary>
	/// Waits until SaveGameMaster.finishedRoutines reaches 0 before deactivating.
	/// </summary>
	public IEnumerator WaitToDestroy ()
	{
		WaitForEndOfFrame waitFrame = new WaitForEndOfFrame ();

		while (SaveGameMaster.finishedRoutines != 0)
		{
			yield return waitFrame;
		}

		DestroyThis ();
	}

	/// <summary>
	/// Puts the keypad and door straight into the solved state, without the puzzle. The door's
	/// Animation plays if there is one.
	/// </summary>
	public void ShowCompleted ()
	{
		completedPuzzle.SetActive (true);
		lockedGradient.SetActive (false);
		door.tag = "Untagged";

		if (door.GetComponent<Animation> () != null)
		{
			door.GetComponent<Animation> ().Play ();
		}

		for (int i = 0; i < completedObjects.Length; i++)
		{
			completedObjects [i].SetActive (true);
		}

		for (int i = 0; i < incompleteObjects.Length; i++)
		{
			incompleteObjects [i].SetActive (false);
		}

		RemoteDestroyThis ();
	}
}
