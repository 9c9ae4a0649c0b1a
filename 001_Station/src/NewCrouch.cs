/*
 * Lowers the player's first child toward crouchValue while the Crouch button or axis is held and
 * canCrouch is true, then eases it back to its starting height. Running is turned off during a
 * crouch and restored to its earlier value on release. The static isCrouching stays true until the
 * height is back within 0.01 of the start.
 */
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.SceneManagement;
using Station;
using UnityEngine.PostProcessing;

public class NewCrouch : MonoBehaviour {

    public float crouchValue;
    private CharacterController charController;
    private FirstPersonController playerScript;
    private Transform theTransform;
    private float charHeight;
    public static bool canCrouch = true;
    public static bool isCrouching;
    private float h;
    private float lastHeight;
    private bool firstTime;
    private Vector3 assignedCenter;
    private bool runState;

    // Use this for initialization
    void Start () {
        theTransform = this.transform.GetChild(0).transform;
        charController = this.GetComponent<CharacterController>();
        playerScript = this.GetComponent<FirstPersonController>();

        // All three start at the child's local height, so isCrouching starts false and the lerp
        // stays idle.
        charHeight = lastHeight = h = theTransform.localPosition.y;
        isCrouching = false;
    }
	
	// Update is called once per frame
	void Update () {

        if ((Input.GetButton("Crouch") || Input.GetAxis("Crouch") > 0.1f) && canCrouch)
        {
            h = crouchValue;
            // firstTime makes canRun be saved only on the first frame of a hold, not overwritten
            // by the false set below.
            if (!firstTime)
                runState = playerScript.canRun;
            playerScript.canRun = false;
            firstTime = true;
            isCrouching = true;
	}
        else
        {
            h = charHeight;
        }

        if (Input.GetButtonUp("Crouch") || (Input.GetAxis("Crouch") <= 0.1f && !Input.GetButton("Crouch") && firstTime))
        {
            playerScript.canRun = runState;
            firstTime = false;
        }

        if (isCrouching)
        {
            assignedCenter.x = theTransform.localPosition.x;
            // Each frame closes 5 * deltaTime of the remaining gap, which is about 8% per frame at
            // 60 fps.
            assignedCenter.y = Mathf.Lerp(theTransform.localPosition.y, h, 5f * Time.deltaTime);
            assignedCenter.z = theTransform.localPosition.z;
            theTransform.localPosition = assignedCenter;
            lastHeight = theTransform.localPosition.y;


        }
        
        // Within 0.01 of standing counts as standing, because the lerp never fully arrives. For
        // example, with charHeight 0.8, y = 0.795 ends the crouch.
        if (lastHeight + 0.01f >= charHeight && isCrouching)
        {
            lastHeight = charHeight;
        }

        if (lastHeight != charHeight)
        {
            isCrouching = true;

        }
        else
        {
            isCrouching = false;
        }

    }
}
