/*
 * Drives a handle that the player drags with the mouse along a side leg and an up leg, which meet
 * at the corner refTrans. When a middle point is set, reaching the far end of the up leg switches
 * the linked TurnOffLights off, and bringing the side leg back to zero switches it on.
 * LeftClickDown freezes the player's camera, movement, zoom, menus and crouching, then starts
 * SlideIt. Each frame SlideIt turns look-axis input into a clamped step, moves the handle, tracks
 * progress in pulled1 and pulled2, and fires the off or on transition with sounds, gradients and
 * emissive colours. CheckInput, run at the end of every SlideIt frame, notices when the interact
 * button is released and schedules PlayerMove to hand control back.
 */
using UnityEngine;
using System.Collections;
using Station.Audio;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Station.Level.Lounge;
using UnityStandardAssets.Characters.FirstPerson;

namespace Station.Interaction
{

    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class LightSwitch : Interactive
    {
        /// <summary>
        /// Only upIsX and upIsY are read for the up axis, and only sideIsX and sideIsY for the side
        /// axis; with neither set, the axis falls back to transform.forward.
        /// </summary>
        public bool setOnPosition, setMiddlePosition, setStartingPosition, startVertical, startHorizontal, upIsX, upIsY, upIsZ,
            invertUpAxis, sideIsX, sideIsY, sideIsZ, invertSideAxis;
        /// <summary>
        /// Local-space points. A middle equal to Vector3.zero means there is no middle point: both
        /// legs then span onPosition to start, and the off and on tests in SlideIt change.
        /// </summary>
        public Vector3 onPosition, middle, start;
        public AstronautShadow astronaut;
        public GameObject[] glowingObjects;
        public GameObject onGradient, offGradient;
        public Color offColor;
        public int saveID;
        public TurnOffLights automaticLight;

            public GameObject scrollingUV;
            public float scaleSpeed;
            public bool scaleUp;
            /// <summary>
            /// Scales look-axis input into world distance per step, before the ±0.5 clamp.
            /// </summary>
            [Range(0.001f, 0.05f)]
            public float openStrength = 0.007f;
            public float xMultiplier = 1f, yMultiplier = 1f;
            public Transform refTrans;
            public float mouseXThreshold, mouseYThreshold;
            [HideInInspector] public bool isOff;
            /// <summary>
            /// pulled1 and pulled2 are how far the handle has travelled along the up and side legs,
            /// held within 0..upDistance and 0..sideDistance.
            /// </summary>
            public float upDistance, sideDistance, pulled1, pulled2;
            /// <summary>
            /// Which legs may move this frame; both true means the handle is at the corner, and the
            /// dominant mouse axis decides.
            /// </summary>
            [HideInInspector]
            public bool canMoveUp, canMoveSide;
            bool isClicked;
            /// <summary>
            /// oldMouse carries this frame's scaled input, with the opposite sign, into next
            /// frame's step.
            /// </summary>
            float oldMouse, oldMouseY;
            Vector3 focalAxis, focalAxisUp, focalAxisSide;
            float swung, mouseStart, newMouse, mouseDelta;
            FirstPersonController player;
            Vector3 screenPos1, screenPos2;
            
            public bool dontOpen;
            float mouseHolder1, mouseHolder2;
            bool didIt;
            /// <summary>
            /// True while a SlideIt loop runs, so CheckInput neither starts a second one nor
            /// replays the click cues.
            /// </summary>
            bool isRunning;
            Image nobGradient;
            /// <summary>
            /// These flags gate the transitions so each fires once per pass; as declared, the first
            /// transition accepted is turning off.
            /// </summary>
            public bool canTurnOn;
            public bool canTurnOff = true;
            /// <summary>
            /// Cleared on release. PlayerMove restores control only if this is still false 0.2
            /// seconds later, so grabbing again within that window keeps control locked.
            /// </summary>
            bool isGrabbing;
            [SerializeField]
            [FormerlySerializedAs("audioSource")]
            private AudioSource audioSourceA;
            [SerializeField]
            private AudioSource audioSourceB;
            [SerializeField]
            [FormerlySerializedAs("clicked")]
            private SoundCue a_clicked;
            [SerializeField]
            private SoundCue b_clicked;
            [SerializeField]
            [FormerlySerializedAs("turnedOff")]
            private SoundCue a_turnedOff;
            [SerializeField]
            private SoundCue b_turnedOff;
            [SerializeField]
            [FormerlySerializedAs("turnedOn")]
            private SoundCue a_turnedOn;
            [SerializeField]
            private SoundCue b_turnedOn;
            [SerializeField]
            private SoundCueComponent tvOn;
            [SerializeField]
            private SoundCueComponent tvOff;
            [SerializeField]
            private SoundCueComponent fishTankOn;
            [SerializeField]
            private SoundCueComponent fishTankOff;
            [SerializeField]
            private float tvFadeTime;
            [SerializeField]
            private float FishTankFadeTime;
            [SerializeField]
            private FadeableAudioSource tvLoop;
            [SerializeField]
            private FadeableAudioSource fishTankLoop;
            /// <summary>
            /// Makes the off and on sound sets alternate. A turn-on plays sounds only after a
            /// turn-off, or when the TurnOffLights starts with its lights off.
            /// </summary>
            private bool wasOff;

            /// <summary>
            /// No-op overrides: grabbing goes through LeftClickDown, and CheckInput detects release
            /// by polling the interact button, not through LeftClickUp.
            /// </summary>
            public override void ActionKeyDown()
            {
 
            }

            public override void RightClickDown(RaycastHit hit)
            {
              
            }

            public override void StartedLookingAt(RaycastHit hit)
            {

            }

            public override void StoppedLookingAt(RaycastHit hit)
            {

            }
           
            public override void LeftClickUp()
            {
                     
            }

        /// <summary>
        /// Needs an object tagged Player with a FirstPersonController, and an Image on this object.
        /// Leg lengths come from TransformVector, which applies rotation and scale but not
        /// position, so they are world-unit lengths of local offsets. Unscaled, with start (2,1,0),
        /// middle (0,1,0) and onPosition (0,4,0), sideDistance is 2 and upDistance is 3.
        /// </summary>
        void Awake()
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<FirstPersonController>();
            if (startVertical)
            {
                canMoveUp = true;
            }
            if (startHorizontal)
            {
                canMoveSide = true;
            }
            nobGradient = GetComponent<Image>();
            nobGradient.color = Color.cyan;
            if (upIsX)
            {
                focalAxisUp = transform.right;
            }
            else
            {
                if (upIsY)
                {
                    focalAxisUp = transform.up;
                }
                else
                 focalAxisUp = transform.forward;
            }
            if (middle != Vector3.zero)
            {
                upDistance = Vector3.Distance(transform.TransformVector(onPosition), transform.TransformVector(middle));
            }
            else
                upDistance = Vector3.Distance(transform.TransformVector(onPosition), transform.TransformVector(start));

            if (sideIsX)
            {
                focalAxisSide = transform.right;
            }
            else
            {
                if (sideIsY)
                {
                    focalAxisSide = transform.up;
                }
                else
                 focalAxisSide = transform.forward;
            }

            if (middle != Vector3.zero)
            {
                sideDistance = Vector3.Distance(transform.TransformVector(start), transform.TransformVector(middle));
            }
            else
                sideDistance = Vector3.Distance(transform.TransformVector(onPosition), transform.TransformVector(start));
           
            // Inversion comes after the lengths are measured, so it flips direction only.
            if (invertSideAxis)
            {
                focalAxisSide = -focalAxisSide;
            }
            if (invertUpAxis)
            {
                focalAxisUp = -focalAxisUp;
            }


    }

        /// <summary>
        /// Ignored while dontOpen is set. oldMouse is reset so the first step uses only the current
        /// frame's input.
        /// </summary>
        public override void LeftClickDown(RaycastHit hit)
        {           
                if (!dontOpen)
                {
                    if (player.isNewController)
                    {
                        // Cleared only for the new controller; CheckInput sets it back on release.
                        Player.showRet = false;
                    }
                    isGrabbing = true;
                    isClicked = true;
                    oldMouse = 0;
                    player.canRotateCamera = false;
                    player.rotateCameraControl = false;
                    player.canMoveCharacter = false;
                    SmoothZoom.canZoom = false;
                    MenuHold.isEngaged = true;
                    PlayerMenu.isEngaged = true;
                    NewCrouch.canCrouch = false;              
                    // Starts SlideIt and the click cues if no loop is running.
                    CheckInput();
                }
        }

        /// <summary>
        /// Moves the bar's y scale by scaleSpeed per second until it reaches 1 or 0. At 2 per
        /// second and 60 fps that is about 0.033 per frame, so a full sweep takes 30 frames.
        /// Direction is read from the shared scaleUp field every frame, so flipping it also
        /// redirects a loop that is already running.
        /// </summary>
        public IEnumerator ScaleUV()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            Transform scrollUV = scrollingUV.transform;
            while (true)
            {
                if (scaleUp)
                {
                    scrollUV.localScale = new Vector3(scrollUV.localScale.x, scrollUV.localScale.y + scaleSpeed * Time.deltaTime, scrollUV.localScale.z);
                    if (scrollUV.localScale.y >= 1)
                    {
                        scrollUV.localScale = new Vector3(scrollUV.localScale.x, 1, scrollUV.localScale.z);
                        yield break;
                    }
                }
                else
                {
                    scrollUV.localScale = new Vector3(scrollUV.localScale.x, scrollUV.localScale.y - scaleSpeed * Time.deltaTime, scrollUV.localScale.z);
                    if (scrollUV.localScale.y <= 0)
                    {
                        scrollUV.localScale = new Vector3(scrollUV.localScale.x, 0, scrollUV.localScale.z);
                        yield break;
                    }
                }
                yield return waitEnd;
            }           
        }

        /// <summary>
        /// Each iteration runs at the end of a frame in this order: snap tests, step, leg movement,
        /// transitions, pinning, oldMouse for the next frame, then CheckInput, which can end the
        /// loop by clearing isClicked.
        /// </summary>
        public IEnumerator SlideIt()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            isRunning = true;

            while (isClicked)
            {

                if (isClicked)
                {
                    player.canRotateCamera = false;
                    // Difference of last frame's values, clamped to ±0.5 and used only by the two
                    // snap tests below.
                    mouseDelta = oldMouse - newMouse;
                    if (mouseDelta > 0.5f)
                    {
                        mouseDelta = 0.5f;
                    }
                    if (mouseDelta < -0.5f)
                    {
                        mouseDelta = -0.5f;
                    }

                    // Near the start of the up leg (within a tenth of upDistance, 0.3 when it is
                    // 3), sideways input below mouseXThreshold snaps the handle to the corner and
                    // frees side movement.
                    if (Input.GetAxis(MenuControl.lookPlayerHorInput) < mouseXThreshold && canMoveUp == true 
                        && pulled1 + mouseDelta < upDistance / 10f)
                    {
                        transform.position = refTrans.position;
                        pulled1 = 0;
                        canMoveSide = true;
                    } 

                    // Near the end of the side leg (within a fifteenth of sideDistance), vertical
                    // input above mouseYThreshold snaps the handle to the corner, marks the side
                    // leg complete and frees up movement.
                    if (Input.GetAxis(MenuControl.lookPlayerVertInput) > mouseYThreshold && canMoveSide == true 
                        && pulled2 + mouseDelta + (sideDistance / 15) > sideDistance)
                    {
                        transform.position = refTrans.position;
                        pulled2 = sideDistance;
                        canMoveUp = true;
                    }




                    // At the corner the larger look axis picks the leg. Horizontal input is
                    // negated here, and oldMouse below uses the opposite sign for each axis. If
                    // neither flag is set, newMouse keeps last frame's value.
                    if (canMoveUp == true && canMoveSide == true)
                    {
                        if (Mathf.Abs(Input.GetAxis(MenuControl.lookPlayerHorInput)) > Mathf.Abs(Input.GetAxis(MenuControl.lookPlayerVertInput)))
                        {
                            newMouse = -Input.GetAxis(MenuControl.lookPlayerHorInput) * openStrength * xMultiplier;

                        }
                        else
                        {
                            newMouse = Input.GetAxis(MenuControl.lookPlayerVertInput) * openStrength * yMultiplier;

                        }
                    }
                    else
                    {
                        if (canMoveUp == true)
                        {
                            newMouse = Input.GetAxis(MenuControl.lookPlayerVertInput) * openStrength * yMultiplier;
                        }
                        if (canMoveSide == true)
                        {
                            newMouse = -Input.GetAxis(MenuControl.lookPlayerHorInput) * openStrength * xMultiplier;
                        }
                    }

                    // oldMouse holds the previous frame's input with the opposite sign. While the
                    // leg choice stays the same, this step is the sum of the current and previous
                    // frame's scaled input: 0.004 then 0.006 moves 0.01. The clamp caps a step at
                    // 0.5.
                    mouseDelta = newMouse - oldMouse;
                    if (mouseDelta > 0.5f)
                    {
                        mouseDelta = 0.5f;
                    }
                    if (mouseDelta < -0.5f)
                    {
                        mouseDelta = -0.5f;
                    }

                    if (canMoveUp == true)
                    {
                        // Inside the leg the handle moves freely and the side leg locks. An
                        // overshoot moves only the remaining distance: with pulled1 at 2.9, a step
                        // of 0.3 and upDistance 3, the handle moves 0.1 and pulled1 is set to
                        // exactly 3, which the exact comparison in the off test relies on.
                        // Dropping to 0 or below returns the handle to the corner and frees side
                        // movement.
                        if (pulled1 + mouseDelta < upDistance && pulled1 + mouseDelta >= 0)
                        {
                            transform.position = transform.position + focalAxisUp * mouseDelta;
                            pulled1 = pulled1 + mouseDelta;
                            canMoveSide = false;
                        }
                        else
                        {
                            if (pulled1 + mouseDelta > upDistance)
                            {
                                transform.position = transform.position + focalAxisUp * (mouseDelta + (upDistance - (pulled1 + mouseDelta)));
                                pulled1 = upDistance;
                            }
                            if (pulled1 + mouseDelta <= 0)
                            {
                                transform.position = transform.position + focalAxisUp * (mouseDelta - (pulled1 + mouseDelta));
                                pulled1 = 0;
                                canMoveSide = true;
                            }
                        }
                        // The handle tint runs from white at the corner to offColor at the end of
                        // the up leg.
                        nobGradient.color = Color.Lerp(Color.white, offColor, pulled1 / upDistance);

                    }

                    if (canMoveSide == true)
                    {

                        // Uses the same clamping as the up leg. Moving inside the leg locks up
                        // movement, and reaching its end frees it.
                        if (pulled2 + mouseDelta < sideDistance && pulled2 + mouseDelta >= 0)
                        {
                            transform.position = transform.position + focalAxisSide * (mouseDelta);
                            pulled2 = pulled2 + mouseDelta;
                            canMoveUp = false;
                        }                   
                        else
                        {
                            if (pulled2 + mouseDelta > sideDistance)
                            {
                                transform.position = transform.position + focalAxisSide * (mouseDelta + (sideDistance - (pulled2 + mouseDelta)));
                                pulled2 = sideDistance;
                                canMoveUp = true;
                            }
                            if (pulled2 + mouseDelta < 0)
                            {
                                transform.position = transform.position + focalAxisSide * (mouseDelta - (pulled2 + mouseDelta));
                                pulled2 = 0;
                            }
                        }
                        // The tint runs from cyan at zero to white at the corner end of the side
                        // leg.
                        nobGradient.color = Color.Lerp(Color.cyan, Color.white, pulled2 / sideDistance);
                    }




                    // Without a middle point both leg lengths are equal, so either counter
                    // reaching upDistance counts as off. The exact float match holds because the
                    // clamp above assigns upDistance directly.
                    if ((pulled1 == upDistance) || (middle == Vector3.zero && pulled2 == upDistance))
                    {
                            // The canTurnOff gate makes the transition fire once, although this
                            // test stays true every frame the handle rests at the end. Without a
                            // TurnOffLights link none of it runs.
                            if (automaticLight != null && canTurnOff == true)
                            {

                            canTurnOff = false;
                            canTurnOn = true;
                                automaticLight.canLight = false;
                                automaticLight.TurnOffPower();

                            // wasOff keeps the off sounds and fades from repeating.
                            if (!wasOff)
                            {
                                wasOff = true;
                                a_turnedOff.PlayRandomClip(audioSourceA);
                                b_turnedOff.PlayRandomClip(audioSourceB);
                                var additionalSoundsae = GetComponents<AdditionalSwingPullSounds>();
                                foreach (var additionalSound in additionalSoundsae)
                                {
                                    additionalSound.PlayFinishClosing();
                                }

                                if (tvOff)
                                {
                                    tvOff.PlayRandomClip();
                                }
                                if (tvLoop)
                                {
                                    tvLoop.Fade(tvFadeTime, 0f);
                                }
                                if (fishTankOff)
                                {
                                    fishTankOff.PlayRandomClip();
                                }
                                if (fishTankLoop)
                                {
                                    fishTankLoop.Fade(FishTankFadeTime, 0f);
                                }
                            }

                        scaleUp = false;
                        StartCoroutine(ScaleUV());
                        
                        onGradient.SetActive(false);
                        offGradient.SetActive(true);
                        isOff = true;
                        if (astronaut != null)
                        {
                            astronaut.isReady = true;
                            for (int idx = 0; idx < glowingObjects.Length; idx++)
                            {
                                if (glowingObjects[idx] != null)
                                {
                                    // Glowing objects get a white emission while the lights are
                                    // off and black once they are back on.
                                    glowingObjects[idx].GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
                                }
                            }
                        }
                        }
                    }

                    // On position: the side counter back at zero when a middle point exists,
                    // otherwise the up counter at zero.
                    if ((pulled2 == 0 && middle != Vector3.zero) || (middle == Vector3.zero && pulled1 == 0))
                    {
                            
                            if (automaticLight != null && canTurnOn == true)
                            {
                            // When the lights start off, wasOff is forced so the first turn-on
                            // still plays its sounds and fades the loops up.
                            if (automaticLight.lightsStartOff)
                            {
                                wasOff = true;
                            }

                                canTurnOn = false;
                            canTurnOff = true;
                                automaticLight.canLight = true;
                                automaticLight.outOfRoom = false;
                                automaticLight.TurnOnPower();

                            if (wasOff)
                            {
                                wasOff = false;
                                a_turnedOn.PlayRandomClip(audioSourceA);
                                b_turnedOn.PlayRandomClip(audioSourceB);
                                var additionalSounds = GetComponents<AdditionalSwingPullSounds>();
                                foreach (var additionalSound in additionalSounds)
                                {
                                    additionalSound.PlayFinishOpening();
                                }

                                if (tvOn)
                                {
                                    tvOn.PlayRandomClip();
                                }

                                if (tvLoop)
                                {
                                    tvLoop.Fade(tvFadeTime, 1f);
                                }
                                if (fishTankOn)
                                {
                                    fishTankOn.PlayRandomClip();
                                }
                                if (fishTankLoop)
                                {
                                    fishTankLoop.Fade(FishTankFadeTime, 1f);
                                }
                            }

                        scaleUp = true;
                        StartCoroutine(ScaleUV());
                        onGradient.SetActive(true);
                        offGradient.SetActive(false);
                        isOff = false;
                        if (astronaut != null)
                        {
                            astronaut.isReady = false;
                            for (int idx = 0; idx < glowingObjects.Length; idx++)
                            {
                                if (glowingObjects[idx] != null)
                                {
                                    glowingObjects[idx].GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.black);
                                }
                            }
                        }
                        }
                    }

                    // && binds tighter than ||. The handle snaps to the corner if it has passed
                    // the corner's local x while side movement is allowed, or dropped below the
                    // corner's local y while up movement is allowed.
                    if (transform.localPosition.x > refTrans.localPosition.x && canMoveSide == true || transform.localPosition.y < refTrans.localPosition.y && canMoveUp == true)
                    {
                        transform.position = refTrans.position;
                    }

                    else if (canMoveSide == true && canMoveUp == false)
                    {
                        // Otherwise the handle is pinned to the corner's world y on the side leg,
                        // or to its world x on the up leg, which removes drift off the leg.
                        transform.position = new Vector3(transform.position.x, refTrans.position.y, transform.position.z);
                    }
                    else if (canMoveSide == false && canMoveUp == true)
                    {
                        transform.position = new Vector3(refTrans.position.x, transform.position.y, transform.position.z);
                    }


                }

                // Stored with the opposite sign to newMouse, so next frame's newMouse minus
                // oldMouse adds both frames' input.
                if (canMoveUp == true && canMoveSide == true)
                {
                    if (Mathf.Abs(Input.GetAxis(MenuControl.lookPlayerHorInput)) > Mathf.Abs(Input.GetAxis(MenuControl.lookPlayerVertInput)))
                    {
                        oldMouse = Input.GetAxis(MenuControl.lookPlayerHorInput) * openStrength * xMultiplier;

                    }
                    else
                    {
                        oldMouse = -Input.GetAxis(MenuControl.lookPlayerVertInput) * openStrength * yMultiplier;

                    }
                }
                else
                {

                    if (canMoveUp == true)
                    {
                        oldMouse = -Input.GetAxis(MenuControl.lookPlayerVertInput) * openStrength * yMultiplier;
                    }
                    if (canMoveSide == true)
                    {
                        oldMouse = Input.GetAxis(MenuControl.lookPlayerHorInput) * openStrength * xMultiplier;
                    }
                }
                // Runs every frame so a release is noticed; once it clears isClicked, the while
                // test ends the loop after the yield.
                CheckInput();
                yield return waitEnd;
            }
            isRunning = false;
        }

        /// <summary>
        /// Invoked by name from CheckInput 0.2 seconds after release; does nothing if the handle
        /// has been grabbed again.
        /// </summary>
        void PlayerMove()
        {
            if(isGrabbing == false)
            {
                player.canRotateCamera = true;
                player.rotateCameraControl = true;
                SmoothZoom.canZoom = true;
                player.canMoveCharacter = true;
                MenuHold.isEngaged = false;
                PlayerMenu.isEngaged = false;
                NewCrouch.canCrouch = true;
            }
        }

        /// <summary>
        /// Called from LeftClickDown and at the end of each SlideIt frame.
        /// </summary>
        void CheckInput()
        {
            if (Input.GetButton(MenuControl.interactInput) == false && isClicked == true)
            {
                isClicked = false;
                isGrabbing = false;
                if (player.isNewController)
                {
                    Player.showRet = true;
                }
                // Invoke finds the method by its string name, so renaming PlayerMove means
                // changing this string too.
                Invoke("PlayerMove", 0.2f);
            }

            if (isRunning == false)
            {
                a_clicked.PlayRandomClip(audioSourceA);
                b_clicked.PlayRandomClip(audioSourceB);
                StartCoroutine(SlideIt());
            }
        }

            /// <summary>
            /// Reapplies visuals from the stored state. When off, it sets the gradients, the handle
            /// tint and a white emission. When on, it sets only the handle tint from pulled2,
            /// leaving the gradients and emission as they are.
            /// </summary>
            public void ChangeGradient()
            {
                if (isOff)
                {
                    onGradient.SetActive(false);
                    offGradient.SetActive(true);
                    nobGradient.color = Color.Lerp(Color.white, offColor, pulled1 / upDistance);
                for (int idx = 0; idx < glowingObjects.Length; idx++)
                {
                    if (glowingObjects[idx] != null)
                    {
                        glowingObjects[idx].GetComponent<MeshRenderer>().material.SetColor("_EmissionColor", Color.white);
                    }
                }
            }
            else
                nobGradient.color = Color.Lerp(Color.cyan, Color.white, pulled2 / sideDistance);

            }

            /// <summary>
            /// Runs ScaleUV in whatever direction scaleUp already holds.
            /// </summary>
            public void ChangeBreakerBars()
            {
            StartCoroutine(ScaleUV());
        }
    }
}
