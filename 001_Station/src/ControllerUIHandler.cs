/*
 * Switches UI handling between mouse and gamepad and keeps a usable button selected for gamepad
 * navigation. At start it picks the on-screen prompt set according to whether an Xbox or PS4
 * manager instance exists. Each frame Update first runs MouseCheck, which flips controller mode
 * and the MenuControl input-axis names when the mouse or the gamepad stick moves. It then shows or
 * hides the cursor and, in controller mode, looks for the first enabled, active and interactable
 * entry in firstSelection to highlight. The scroll methods move either targetScroll or the
 * terminal ScrollRect, chosen by isTerminal.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using Station.AR;
using Station.Interaction;


public class ControllerUIHandler : MonoBehaviour 
{
	//this is the button that this will default too when starting
	public Button[] firstSelection;

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one other code reaches.
	/// </summary>
	public static ControllerUIHandler singleton;

	/// <summary>
	/// A value of -1 means nothing is highlighted yet, and the next Update searches firstSelection
	/// from the start.
	/// </summary>
	public int highlightIndex = 0;
	public bool enableInteraction = false;
	public bool isScrolling = false;
	public bool isUsingController = false;
	public bool isPS4 = false;
	public bool isXbox = false;
	/// <summary>
	/// Counts the seconds in which no usable button was found; after 2 s, interaction is disabled.
	/// </summary>
	float timer = 0f;
	public float scrollStep = 0.2f;
	GameObject emptyGameObject;

	public bool isMouse = false;
	public bool isTerminal = false;
	public bool isSceneController = false;

	public GameObject[] pcPrompts;
	public GameObject[] xboxLPrompts;
	public GameObject[] xboxRPrompts;
	public GameObject[] ps4LPrompts;
	public GameObject[] ps4RPrompts;
	public GameObject[] generalXboxPrompts;
	public GameObject[] generalPS4Prompts;
	public Scrollbar targetScroll;
	public bool showMouse = false;

	//for terminal scrolling
	public RectTransform terminalScrollContent;
	public ScrollRect terminalContent;

	public StandaloneInputModule activeModule;


	//this sets up the singleton for controller Manager
	void Awake() 
	{ 
		singleton = this;
	} 

	// Use this for initialization
	void Start () 
	{
		// If both managers exist, the PS4 branch runs second, so its prompts and flags are the
		// ones that stay.
		if(XBoxManager.instance != null)
		{
			isUsingController = true;
			isXbox = true;
			SetPrompts(false,false, true, false, false, true, false);
		}

		if(PS4Mananger.instance != null)
		{
			isUsingController = true;
			isPS4 = true;
			SetPrompts(false,false, false, false, true, false, true);
		}

		if(PS4Mananger.instance == null & XBoxManager.instance == null)
		{
			SetPrompts(true,false,false,false,false,false,false);
		}
	}
	
	public void IncrementScroll()
	{
		if(!isTerminal)
		{
			// The step is per second. At a scrollStep of 0.2 and a 60 fps frame, the value moves
			// by about 0.0033 and stays clamped to 0–1.
			targetScroll.value = Mathf.Clamp(targetScroll.value + scrollStep * Time.deltaTime,0.0f,1.0f);
		}
		else
		{
			// Only the upper bound is enforced when moving up; DecrementScroll enforces the lower
			// bound.
			terminalContent.verticalNormalizedPosition = terminalContent.verticalNormalizedPosition + (Time.deltaTime * scrollStep);
			if(terminalContent.verticalNormalizedPosition > 1.0f)
			{
				terminalContent.verticalNormalizedPosition = 1.0f;
			}
		
		}
	}

	public void DecrementScroll()
	{

		if(!isTerminal)
		{
			targetScroll.value = Mathf.Clamp(targetScroll.value - scrollStep * Time.deltaTime,0.0f,1.0f);
		}
		else
		{
			terminalContent.verticalNormalizedPosition = terminalContent.verticalNormalizedPosition - (Time.deltaTime * scrollStep);
			if(terminalContent.verticalNormalizedPosition < 0.0f)
			{
				terminalContent.verticalNormalizedPosition = 0.0f;
			}
		
		}
	}

	public void ResetScrollStep()
	{
		scrollStep = 1.75f;
	}

	public void IncrementScrollButton()
	{	
			// A button press moves the value by a tenth of scrollStep: 0.02 at the default, or
			// 0.175 after ResetScrollStep.
			targetScroll.value = Mathf.Clamp(targetScroll.value + scrollStep/10.0f,0.0f,1.0f);
	}

	public void DecrementScrollButton()
	{
			targetScroll.value = Mathf.Clamp(targetScroll.value - scrollStep/10.0f,0.0f,1.0f);
	}

	public void SetTargetScroll(Scrollbar scroller)
	{
		targetScroll = scroller;
	}

	public void ScrollRectUp(ScrollRect scrollRect)
	{
		// A y of 1 is the top of the content and a y of 0 is the bottom.
		scrollRect.normalizedPosition = new Vector2(0.0f,1.0f);
	}

	public void ScrollRectDown(ScrollRect scrollRect)
	{
		scrollRect.normalizedPosition = new Vector2(0.0f,0.0f);
	}

	
	public void EnableInteraction()
	{
		enableInteraction = true;
		// Resetting to -1 makes Update pick the first usable button on the next frame.
		highlightIndex = -1;
	}

	

	public void SetControllerState(bool isController)
	{
		if(isController == true)
		{
			isUsingController = true;
			enableInteraction = true;
			highlightIndex = -1;

			if(enableInteraction || isScrolling)
			{
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible =  false;
			}

		}
		else 
		{
			isUsingController = false;

			if(enableInteraction || isScrolling)
			{
				//this will UNLOCK and UNHIDE the mouse cursor when using a mouse
				Cursor.lockState = CursorLockMode.None;
				Cursor.lockState = CursorLockMode.Confined;
				Cursor.visible = true;
				// emptyGameObject is never assigned, so this clears the EventSystem selection when
				// switching to the mouse.
				Highlight(emptyGameObject);
			}
		}
	}

	public void HideMouse()
	{
		Cursor.lockState = CursorLockMode.None;
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
	}




	public void Highlight(GameObject buttonH)
	{
		StartCoroutine(HighlightButton(buttonH));
	}

	public IEnumerator HighlightButton(GameObject button)
	{

		// The selection is cleared and then reapplied after 0.01 s of unscaled time, so the button
		// is selected afresh even if it was already selected. Pausing with timeScale 0 does not
		// delay this.
		EventSystem.current.SetSelectedGameObject(null);
		yield return new WaitForSecondsRealtime(0.01f);
		EventSystem.current.SetSelectedGameObject(button);

	}
	

	// Update is called once per frame
	void Update () 
	{
		// The input mode is settled before the cursor and highlight logic below read
		// isUsingController.
		MouseCheck();

		if(isUsingController == true)
		{
			ScrollCheck();
			HideMouse();
		}
		else
		{
			if(showMouse == true)
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.lockState = CursorLockMode.Confined;
				Cursor.visible = true;
			}
			else
			{
				HideMouse();
			}
		}

		if(enableInteraction == true && isUsingController)
		{
			// Scans firstSelection for the first non-null button that is enabled, active in the
			// hierarchy and interactable. That button is highlighted and its index kept, and the
			// input module is re-enabled. If the last entry is reached without a match, this
			// frame's time is added to timer.
			if(highlightIndex == -1)
			{
				for(int i = 0;i < firstSelection.Length; i++)
				{
					if(firstSelection[i] != null && firstSelection[i].enabled == true && firstSelection[i].gameObject.activeInHierarchy == true && firstSelection[i].interactable == true)
					{
						Highlight(firstSelection[i].gameObject);					
						highlightIndex = i;
						timer = 0;
						
						if(activeModule != null)
						{                                                                                                
							activeModule.enabled = true;
						}
						else
						{
							EventSystem.current.currentInputModule.enabled = true;
						}

						break;
					}
					if(i + 1 == firstSelection.Length)
					{
						timer += Time.deltaTime;
						if(timer >= 2f)
						{
							enableInteraction = false;
						}
					}
				}
			}

			else if(firstSelection[highlightIndex].enabled == false || firstSelection[highlightIndex].gameObject.activeInHierarchy == false || firstSelection[highlightIndex].interactable == false)
			{
				for(int i = 0;i < firstSelection.Length; i++)
				{
					if(firstSelection[i] != null)				
					{						
						if(firstSelection[i].enabled == true && firstSelection[i].gameObject.activeInHierarchy == true && firstSelection[i].interactable == true)
						{
							Highlight(firstSelection[i].gameObject);					
							highlightIndex = i;
							timer = 0;
							
							if(activeModule != null)
							{                                                                                                
								activeModule.enabled = true;
							}
							else
							{
								EventSystem.current.currentInputModule.enabled = true;
							}

							break;
						}
						if(i + 1 == firstSelection.Length)
						{
							timer += Time.deltaTime;
							if(timer >= 2f)
							{
								enableInteraction = false;
							}
						}
					}
				}
			}
	

			// A diagnostic message when the scene controller's current input module is disabled.
			if(isSceneController == true && !EventSystem.current.currentInputModule.enabled)
			{
				print("The Event System is not being enabled!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!"); 
			}

		}
	}

	/// <summary>
	/// Each flag sets the active state of every object in one prompt group. The order is PC, left
	/// Xbox, right Xbox, left PS4, right PS4, general Xbox and general PS4.
	/// </summary>
	void SetPrompts(bool isPC, bool isLeftXbox, bool isRightXbox, bool isLeftPS4, bool isRightPS4,bool generalXbox, bool generalPS4)
	{
		for(int i = 0;i < pcPrompts.Length;i++)
		{
			pcPrompts[i].SetActive(isPC);
		}

		for(int i = 0;i < generalPS4Prompts.Length;i++)
		{
			generalPS4Prompts[i].SetActive(generalPS4);
		}

		for(int i = 0;i < generalXboxPrompts.Length;i++)
		{
			generalXboxPrompts[i].SetActive(generalXbox);
		}

		for(int i = 0;i < xboxLPrompts.Length;i++)
		{
			xboxLPrompts[i].SetActive(isLeftXbox);
		}

		for(int i = 0;i < xboxRPrompts.Length;i++)
		{
			xboxRPrompts[i].SetActive(isRightXbox);
		}
		
		for(int i = 0;i < ps4LPrompts.Length;i++)
		{
			ps4LPrompts[i].SetActive(isLeftPS4);
		}

		for(int i = 0;i < ps4RPrompts.Length;i++)
		{
			ps4RPrompts[i].SetActive(isRightPS4);
		}

	}

	/// <summary>
	/// PS4 is checked first. Any other controller use falls back to the Xbox prompts, and PC
	/// prompts show only when no controller flag is set. When isLeftHanded is 0 the right-side
	/// prompts are chosen, and otherwise the left-side ones.
	/// </summary>
	void SetTutorialPrompts()
	{
		if(isPS4)
		{
			if(MenuControl.isLeftHanded == 0)
			{
				SetPrompts(false,false, false, false, true,false,true);
			}
			else
			{
				SetPrompts(false,false, false, true, false,false,true);
			}	
		}
		else if(isXbox || isUsingController || isPS4)
		{
			if(MenuControl.isLeftHanded == 0)
			{
				SetPrompts(false,false, true, false, false,true,false);
			}
			else
			{
				SetPrompts(false,true, false, false, false,true,false);
			}
		}
		else
		{
			SetPrompts(true,false,false,false,false,false,false);
		}

	}

	/// <summary>
	/// Without a PS4 manager, moving the mouse above 0.1 switches to mouse mode, and moving the
	/// controller stick beyond 0.1 either way switches back. The isMouse flag makes each switch
	/// happen once rather than every frame. The mouse branch rewrites the MenuControl axis names
	/// only when isLeftHanded is 0, and the controller branch only when it is 1.
	/// </summary>
	void MouseCheck()
	{
		if(PS4Mananger.instance == null)
		{
			if(isMouse == false && Input.GetAxis("MouseMovement") > 0.1f)
			{
				isMouse = true;
				SetControllerState(false);
				SetTutorialPrompts();

				if(MenuControl.isLeftHanded == 0)
				{
					MenuControl.movePlayerVertInput = "Vertical";
					MenuControl.movePlayerHorInput = "Horizontal";
					
					MenuControl.lookPlayerVertInput = "Mouse Y";
					MenuControl.lookPlayerHorInput = "Mouse X";
					
					MenuControl.interactInput = "LeftClick";
					MenuControl.examineInput = "RightClick";
					MenuControl.runInput = "Run";
				}
			}
			
			if(isMouse == true && Mathf.Abs(Input.GetAxis("ControllerMovement")) > 0.1f)
			{

				isMouse = false;
				SetControllerState(true);
				SetTutorialPrompts();

				if(MenuControl.isLeftHanded == 1)
				{

					MenuControl.movePlayerVertInput = "LeftVertical";
					MenuControl.movePlayerHorInput = "LeftHorizontal";
					
					MenuControl.lookPlayerVertInput = "LeftMouse Y";
					MenuControl.lookPlayerHorInput = "LeftMouse X";
					
					MenuControl.interactInput = "RightClick";
					MenuControl.examineInput = "LeftClick";
					MenuControl.runInput = "Run";
				}
			}
		}
		else
		{
			// With a PS4 manager present, controller mode is forced once there is no player or the
			// player cannot interact, and nothing is selected.
			if(Station.Player.ThePlayer == null || Station.Player.canInteract == false)
			{
				if(EventSystem.current.currentSelectedGameObject == null)
				{
					isMouse = false;
					SetControllerState(true);
				}
			}
		}

	}

	/// <summary>
	/// Vertical mouse-axis input beyond a 0.1 dead zone scrolls while isScrolling is set. This is
	/// called only in controller mode.
	/// </summary>
	void ScrollCheck()
	{
		if(isScrolling == true)
		{
			if(Input.GetAxis("Mouse Y") > 0.1)
			{
				IncrementScroll();
			}
			if(Input.GetAxis("Mouse Y") < -0.1)
			{
				DecrementScroll();
			}
		}

	}
}
