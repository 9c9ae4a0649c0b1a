/*
 * Zooms the camera while the examine button is held and the player carries nothing, and locks
 * movement and camera rotation for that time. Each frame lerps fieldOfView toward the zoomed or
 * the normal value and marks the menus engaged while zoomed. The static canZoom flag, reset in
 * Awake, pauses all of this.
 */
using UnityEngine;


namespace Station.Interaction
{
    public class SmoothZoom : MonoBehaviour
    {
        // Public Values
        public Camera mainCam;
        public float zoomed;
        public float normalFieldOfView = 65;
        public float smoothSpeed;
        public float zoomOutSpeed;
        public bool isZoomed = false;

        public static bool canZoom = true;
        public bool flagger = true;
   
        void Awake()
        {
            canZoom = true;
        }

        void Update()
        {
            if (canZoom)
            {
                if (Input.GetButtonDown(MenuControl.examineInput) && Player.CarriedObject == null)
                {
                    isZoomed = true;
                    Player.CanMoveCharacterPos = false;
                    Player.CanRotateCamera = false;
                }

                if (Input.GetButtonUp(MenuControl.examineInput))
                { 
                    // Releasing the button returns control even after a press that was ignored
                    // because something was carried.
                    isZoomed = false;
                
                    //player must not be in first person FourSlotSorter mode
                    if (Player.CarriedObject == null || !Player.CarriedObject.autoAlignToCamera)
                    {
                        Player.CanMoveCharacterPos = true;
                        Player.CanRotateCamera = true;
                    }
                }

                if (isZoomed == true)
                {
                    MenuHold.isEngaged = true;
                    PlayerMenu.isEngaged = true;
                    flagger = true;
                    // Zoom In
                    mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, zoomed, Time.deltaTime * smoothSpeed);
                }
                else
                {
                    // Menus are released once, when the view is back within 1 degree of normal,
                    // for example at 64.2 against 65; flagger stops this from repeating every
                    // frame until the next zoom.
                    if ((mainCam.fieldOfView + 1) >= normalFieldOfView && flagger)
                    {
                        MenuHold.isEngaged = false;
                        PlayerMenu.isEngaged = false;
                        flagger = false;
                    }
                    // Zoom Out
                    mainCam.fieldOfView = Mathf.Lerp(mainCam.fieldOfView, normalFieldOfView, Time.deltaTime * zoomOutSpeed);
                }
            }
            else
            {
                // While zooming is off, flagger is set again so the menus are released once
                // zooming resumes near the normal view.
                flagger = true;
            }
        }
    }
}
