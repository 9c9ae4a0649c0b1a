using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Linq;
using Station.Audio.Waveform;
using Station.Level.Lounge;
using UnityStandardAssets.Characters.FirstPerson;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using System.Xml;
using System.Globalization;
using UnityEngine.Video;
using Station.Interaction;
using UnityEngine.UI.Extensions;

namespace Station.Level.Intro
{
    /// <summary>
    /// Drives the arrival sequence. Start locks player input and widens the camera, the coroutines
    /// shake the view, widen the field of view and fade the warp screen, and animation events then
    /// open the cockpit. OnDestroy restores the player state, so destroying this object is what
    /// fully hands control back.
    /// </summary>
    public class TransportShipSceneScript : MonoBehaviour
    {
        public SceneCulling culler;
        [SerializeField]
        public WarpImageSequence m_movieScreen;			//Reference to the warp image screen
        [SerializeField]
        Material m_cockpitScreen;						//Reference to the cockpit screen material
        [SerializeField]
        Animator m_TransportShipAnimator;				//Reference to the transport ship
        [SerializeField]
        Animator m_AnimatedCockpitAnimator;				//Reference to the cockpit
        [SerializeField]
        Animator m_DockingSteps;						//Reference to the cockpit steps
        [SerializeField]
        Animator m_Planet;								//Planet animator
        [SerializeField]
        Animator m_Entrance;							//Entrance
        [SerializeField]
        Animator m_Sun;									//Sun animator
        /// <summary>
        /// This counts elapsed warp time in seconds, not a start time. Warping uses it as its phase
        /// clock, and StartEverything resets it to 0.
        /// </summary>
        float m_AnimationStartTime;                     //Counter
        float m_OriginalFarClipPlane;                   //Reference to the camera's old draw distance
        float m_OriginalGravityMultiplier;              //Reference to the player's old fall speed
        bool m_CameraShaking = false;                   //Is the camera shaking
        bool m_OriginalUseHeadBob;                      //The original head bobing body
        public GameObject smoke;
        public GameObject playerCamera;                                     //The player's camera
        public GameObject playerHUD;                                        //The player's HUD
        public GameObject vsCamera;                                         //Camera used after Victory Screen
        public GameObject vsMug;                                            //Mug used after Victory Screen
        public Animator[] entranceLights;									//The lights that come on upon opening of the entrance
        public static TransportShipSceneScript theTransportShipSceneScript; //Static reference to this class
        private AsyncOperation levelStream;                                 //Background loading operation           
        public float timer;													//A timer value
        public bool startTimer;												//Does the timer run?
        public TextTyper arCard;                                            //To use when the AR terminal is animated
        public bool wickedShort = false;                                    //This seems to have no use whatsoever!
        private FirstPersonController fpc;									//Reference to the player's personal character controller
        public float shakeDistance = 0.08f;									//How far should the camera shake
        public GameObject blueLights;                                       //Blue lights to put in the scene for setting up the right amount of lighting
        public float fadeWarp = 1;                                          //How much can the warp movies fade
        public WarpImageSequence warpImages;                                //For the warp instead of regular fading
        public UILineRenderer lineRend;                                     //This should be unused
        public StationBlink blinker;                                        //This is the script responsible for blinking the screen
        public float increaseDuration = 0f;                                 //How much of the animation do we wish to keep
        public ScaleUp hologramScaler;                                      //Scale up animation on hologram, during intro sequence
        public Animator hologramDevice;                                     //Device emitting hologram

        public bool isJohnWarp = false;                                     //Used for a separate warp sequence depending on the game
        public bool startSequence = true;                                   //On Start, do we start the warp

        public GameObject[] destroyThings;									//Anything that needs to be destroyed after the intro

        public GameObject[] activateThings;									//Anytthing that needs to be activated after the intro

        public GameObject cockpitModel;											//The single player cockpit
        public SinglePuzzleEvent singlePuzzle;									//The early operator puzzle for calling asset control
        public GameObject cockpitLight;											//The interior light of the cockpit
        public GameObject loungeAudioLog;
        public GameObject cockpitCollision;
        public bool gameTrigger = false;

        public Demo1 espialPulse;

        public PlayerPlacer skipWarpObject;

        public Movie movieScreen;
        public GameObject introCinematic;
        [SerializeField]
        private int stationLevelNumber = 1;

        public Slider fieldOfView;

        public Text subtitlesBox;

        [SerializeField]
        private UnityEvent cockpitOpenEvent;

        /// <summary>
        /// ClearWarpMemory only unloads while this is 0 before the call, so any later call does
        /// nothing.
        /// </summary>
        public int warpMemoryCounter;

        void Start()
        {
            #region Set up first person controller for sequence play
            //Saving current player first person controller into a local variable
            fpc = Player.ThePlayer.GetComponent<FirstPersonController>();
            //Don't let player walk while the intro is playing
            FirstPersonController.trackWalking = false;
            //We don't want the player to be able to open the pause menu
            MenuHold.isEngaged = true;
            //Do not allow player to use escapemenu while swarpping
            PlayerMenu.isEngaged = true;
            //We don't want player to be able to zoom
            SmoothZoom.canZoom = false;
            //We don't want player to be able to crouch during the sequence
            NewCrouch.canCrouch = false;
            //We don't want players moveing while in warp
            fpc.canMoveCharacter = false;
            //We don't want players to be able to rotate their camera while in warp
            fpc.canRotateCamera = false;
            //the player cannot crouch or kill(), this happens when the cockpit opens
            fpc.disableFunction = true;
            //The original gravity multiplier when the sequence started
            m_OriginalGravityMultiplier = fpc.gravityMultiplier;
            //The player's gravity when in warp mode
            fpc.gravityMultiplier = 0;
            //What was the camera's old draw distance
            m_OriginalFarClipPlane = Player.Camera.farClipPlane;
            //The new draw distance of the camera
            Player.Camera.farClipPlane = 200000;
            //Get the old headbob status
            m_OriginalUseHeadBob = fpc.useHeadBob;
            //The player doesn't seem to be moving in warp mode
            fpc.useHeadBob = false;
            //We no longer want the retile to be visible
            Player.ShowReticle = false;
            //The intro is loaded
            StreamIntroEnd.runIntro = true;
            #endregion

            #region Start warp
            // This checks the saved-game flag, while IntroActivate checks
            // SaveGameMaster.Instance.isLoading. The two are separate flags.
            if (!SaveGameMaster.loadingSavedGame)
            {
                StartCoroutine(IntroActivate());
            }
            
            // The flag is cleared so that StartEverything runs once from Start. It does not stop
            // callers that invoke StartEverything directly.
            if (startSequence)
            {
                StartEverything();
                startSequence = false;
            }
            #endregion
            
        }
        public IEnumerator IntroActivate()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            // While a load is in progress, the cinematic waits until the fade-in flag is set.
            // Otherwise it activates on the first frame.
            if (SaveGameMaster.Instance.isLoading)
            {
                while (SaveGameMaster.Instance.fadeIn == false)
                {
                    yield return waitEnd;
                }
            }
            {
                introCinematic.SetActive(true);
            }
        }
        public void MovieEnabled()
        {
            // Without a PS4Mananger instance the movie is started through Movie.PlayMovie. With
            // one, only the VideoPlayer component is enabled.
            if(PS4Mananger.instance == null)
            {
                movieScreen.PlayMovie();
            }
            else
            {
                movieScreen.gameObject.GetComponent<VideoPlayer>().enabled = true;
            }
        }

        public void SetFOV()
        {
            playerCamera.GetComponent<Camera>().fieldOfView = 60;
            // The slider shows 65 while the camera starts at 60. Warping raises the camera toward
            // 65, so the two meet at the end of the widening.
            fieldOfView.value = 65;
        }

        public void StartEverything()
        {
            //We don't want post AA while in warp
            playerCamera.GetComponent<CTAA_PC>().CTAA_Enabled = false;


            // Post processing is turned off only when a PS4Mananger instance exists.
            // RestoreCameraEffects follows the same split when it turns effects back on.
            if(PS4Mananger.instance != null && playerCamera.GetComponent<PostProcessingBehaviour>() != null)
            {
                playerCamera.GetComponent<PostProcessingBehaviour>().enabled = false;
            }
            
            //Nor do we want SSAO!

            playerCamera.GetComponent<SSAOPro>().enabled = false;

            playerCamera.GetComponent<UnityStandardAssets.CinematicEffects.AntiAliasing>().enabled = true;
            //Do not allow the player to see the Audio Log onscreen.

            loungeAudioLog.SetActive(false);
            
            //The station is supposed to be off until they arrive, but several thins that are always on turn it on
            //in start so turn it off again.
            GetComponent<TurnOffLights>().enabled = true;
            //Reduce cullmask during intro, as the station light is off and the darkness is over powering
            float[] layerCullValues = new float[32];
            // In Unity, a layer cull distance of 0 means that layer uses the far clip plane.
            // Layers 1 and 15 stay at 0, so they draw out to the 200000 set in Start. Every other
            // layer is cut at 1000.
            for (int i = 0; i < 32; i++)
            {
                if (i != 15 && i != 1)
                {
                    layerCullValues[i] = 1000;
                }
            }

            // The array must be assigned as a whole. Changing elements of the property's copy
            // would have no effect.
            playerCamera.GetComponent<Camera>().layerCullDistances = layerCullValues;


            playerCamera.GetComponent<Camera>().fieldOfView = 60;
            fieldOfView.value = 65;

            //Turn the movie plane to full opacity or the player will be able to see through the warp animation
            m_movieScreen.opacity = 1;

            // The static reference is only set when StartEverything runs, so it stays null if the
            // sequence is never started.
            theTransportShipSceneScript = this;	                            //Save a static reference to this class
            m_AnimationStartTime = 0;                                       //Start the counter for warping the player
            warpImages.BeginWarping();                                      //Start warping through photos

            blueLights.SetActive(true);                                     //Turn on the light in the cockpit

            m_AnimatedCockpitAnimator.enabled = true;                       //Start animation of the cockpit (it's a seperate animator from 3D warp since there's no motio blur on the LCD

            // Warping and CameraShake run side by side. Both are ended later by StopAllCoroutines
            // in OpenCockpitAndFreePlayer.
            StartCoroutine(Warping());                                      //Start the basic warping (the plane warping in 2D front of the player)
            StartCoroutine(CameraShake(Player.Camera.transform));           //Start shaking the camera

        }

        public void ActivateEntranceLights()
        {
            for (int i = 0; i < entranceLights.Length; i++)
                entranceLights[i].enabled = true;                           //Animation speed is related to the state in the state animator, not the animator
        }

        /// <summary>
        /// The numbers 1 to 10 read TextBox entries 102 to 111, so the entry index is subNumber +
        /// 101. The number 11 blanks the box. Any other number, or subtitles being off, leaves the
        /// box unchanged.
        /// </summary>
        public void UpdateSubtitles(int subNumber)
        {

            if (WaveformOptimized.voiceSubtitles == true)
            {
                switch (subNumber)
                {
                    case 1:

                        XmlNode node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(102);
                        XmlNodeList childNodes = node.ChildNodes;


                        // Each TextBox stores three blocks of numberOfLanguages children: line
                        // spacing first, then font size, then text. With 3 languages and
                        // languageIndex 1, this reads items 1, 4 and 7. float.Parse and int.Parse
                        // throw on text that does not parse.
                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 2:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(103);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 3:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(104);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 4:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(105);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 5:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(106);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 6:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(107);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 7:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(108);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 8:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(109);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 9:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(110);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;

                    case 10:
                        node = LocalizedTextBox.instance.subtitlesXML.GetElementsByTagName("TextBox").Item(111);
                        childNodes = node.ChildNodes;


                        subtitlesBox.lineSpacing = float.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex).InnerText, CultureInfo.InvariantCulture);
                        subtitlesBox.fontSize = int.Parse(childNodes.Item(LocalizedTextBox.instance.languageIndex + LocalizedTextBox.instance.numberOfLanguages).InnerText);
                        subtitlesBox.text = childNodes.Item(LocalizedTextBox.instance.languageIndex + (LocalizedTextBox.instance.numberOfLanguages * 2)).InnerText;
                        break;


                    case 11:

                        // A single space is written instead of clearing the text, and the font
                        // size is set directly rather than read from the XML.
                        subtitlesBox.fontSize = 67;
                        subtitlesBox.text = " ";

                        break;




                }
            }
            
        }

        //Clear warp texture memory on scene load
        public void ClearWarpMemory()
        {
            // The counter goes up on every call before the check, so only the first call unloads
            // and destroys.
            warpMemoryCounter++;
            if(warpMemoryCounter == 1)
            {
                // Textures are unloaded first and the holders destroyed afterward. Both arrays
                // must still be reachable when this runs.
                for (int i = 0; i < m_movieScreen.warpImages.Length; i++)
                    Resources.UnloadAsset(m_movieScreen.warpImages[i]);

                for (int i = 0; i < StreamIntroEnd.warpCaller.cinematicImages.Length; i++)
                    Resources.UnloadAsset(StreamIntroEnd.warpCaller.cinematicImages[i]);

                Destroy(m_movieScreen.gameObject);
                Destroy(introCinematic);
                // A full managed collection can stall the frame. It runs once, together with the
                // unload.
                System.GC.Collect();
            }
            
            else
            {
                return;
            }
            
        }


        #region EnumeratorFunctions


        /// <summary>
        /// The offset is redrawn every 0.015 s. Both components fall in [0, shakeDistance], so the
        /// camera jitters up and to the right of its start position rather than around it.
        /// </summary>
        IEnumerator CameraShake(Transform camera)
        {


            WaitForSeconds waitEnd = new WaitForSeconds(0.015f);

            m_CameraShaking = true;                 //Turn shaking bool to true
            // The start position is captured once. The reset below only runs if m_CameraShaking is
            // cleared. Stopping the coroutine from outside skips it.
            Vector3 origin = camera.localPosition;  //Get the original position of the camera
            while (m_CameraShaking)                 //If shaking is true
            {
                // The pause lock is set again on every tick, so while shaking it overrides
                // anything that clears it.
                PlayerMenu.isEngaged = true;    //Do not allow player to pause while in warping
                Vector3 current = origin + new Vector3(shakeDistance * Random.value, Random.value * shakeDistance, 0);  //Update the position of the camera
                camera.localPosition = current;   

                yield return waitEnd;               //Wait a short moment
            }

            camera.localPosition = origin;          //Return the camera to its original position
        }

        IEnumerator Warping()                           // The actual warp effect (the flashing stars on the players screen)
        {

            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

            // The field of view grows by 1/1.4 degrees per second, about 0.714. Starting from 60,
            // the first 2.85 s add about 2.04 degrees, reaching about 62.04. Hitting the 65 clamp
            // takes 7 s in total, which only happens if increaseDuration is at least 1.15.
            while (m_AnimationStartTime < (2.85f + increaseDuration))           //The animation is about 2.85 seconds long in total
            {
                m_AnimationStartTime += Time.deltaTime;                         //Advance the timer
                playerCamera.GetComponent<Camera>().fieldOfView += Time.deltaTime / 1.4f;

                if(playerCamera.GetComponent<Camera>().fieldOfView > 65)
                {
                    playerCamera.GetComponent<Camera>().fieldOfView = 65;
                }

                yield return waitEnd;                                   //Wait till end of frame
            }

            // These animator parameters are set once, when the first phase ends. Both branches set
            // ShortZoom on the planet, and the branches differ only in the sun and ship
            // parameters.
            m_AnimatedCockpitAnimator.SetBool("Faster", true);      //Start moving the cockpit faster
            if (!isJohnWarp)
            {
                m_Planet.SetBool("ShortZoom", true);                    //Update planet.

                m_Sun.SetBool("Go", true);                                //Start moving the sun

                m_TransportShipAnimator.SetTrigger("AngledApproach");   //The ship starts going down

            }
            else
            {
                m_Planet.SetBool("ShortZoom", true);

                m_Sun.SetBool("SunAngled", true);

                m_TransportShipAnimator.SetBool("AngledApproachJohn", true);
            }

            // The second phase runs from 2.85 to 5.85 s, plus increaseDuration, on the same clock.
            while (m_AnimationStartTime < (5.85 + increaseDuration))                //Continue for the duration of the animation
            {

                #region Decrease Warp Color Alpha

                // fadeWarp drops by 1/1.85 per second. Starting from 1, the screen is clear after
                // 1.85 s, at about 4.7 s on the clock, before this loop ends. The field is never
                // reset, so a rerun starts from whatever value is left.
                fadeWarp -= (Time.deltaTime / 1.85f);                           //How much does warp fade depend on delta time, relative to start of animation.
                if (fadeWarp >= 0)                                               // if Warp color remains more than 0 alpha
                {
                    m_movieScreen.opacity = fadeWarp;                //set image material color to updated fadewarp
                }
                if (fadeWarp < 0)                                                // if less than 0
                {
                    m_movieScreen.opacity = 0;                       //set to 0
                }

                #endregion

                m_AnimationStartTime += Time.deltaTime;                         //Advance the timer
                playerCamera.GetComponent<Camera>().fieldOfView += Time.deltaTime / 1.4f;

                if (playerCamera.GetComponent<Camera>().fieldOfView > 65)
                {
                    playerCamera.GetComponent<Camera>().fieldOfView = 65;
                }
                yield return waitEnd;
            }

            // Forces full transparency even if the loop ended before fadeWarp reached 0.
            m_movieScreen.opacity = 0;
        }
        #endregion

        #region Animation Event Functions

        /// <summary>
        /// The animation events below are looked up by method name, so renaming any of them
        /// silently breaks the clip that calls it.
        /// </summary>
        public void ApproachAnimEnded()                                         //Triggered by animation as starfield ends.
        {
            m_TransportShipAnimator.enabled = false;                            //No need for the 3d warp model anymore
            // The cockpit's parent is set to an absolute 90 degrees on x, replacing any rotation
            // it had.
            m_AnimatedCockpitAnimator.gameObject.transform.parent.transform.eulerAngles = new Vector3(90, 0, 0);
            // This value of 70 is what OpenCockpitAndFreePlayer saves as the "original" far plane
            // before it sets 20000.
            Player.Camera.farClipPlane = 70;                                    //Reset draw distance 

            fpc.useHeadBob = m_OriginalUseHeadBob;                              //Restore head bob

            // Passing true keeps the player's world position and rotation when unparenting. The
            // rotation is then zeroed on all axes.
            Player.ThePlayer.transform.SetParent(null, true);                   //Unparent player
            Quaternion rotation = Player.ThePlayer.transform.rotation;
            rotation.eulerAngles = new Vector3(0, 0, 0);
            Player.ThePlayer.transform.rotation = rotation;
            StartCoroutine(OpenCockpitAndFreePlayer());                                                //Begin cutscene with player in cockpit

            if (vsCamera != null)                                               //if the cutscene for restarting after finishing the game before needs to be played
                Invoke("ChangeCamera", 5f);                                     //Wait a brief moment, then change camera
                                                                                   
        }

        public void RestoreCameraEffects()                                      //Sent from menu class when returning from Victory Screen to main menu
        {
            // A menu value of 0 means the effect is on. On a PS4Mananger build, post processing is
            // re-enabled. Otherwise CTAA is. In both cases the cinematic anti-aliasing enabled in
            // StartEverything is turned off.
            if (MenuControl.AntiA == 0)                                         // if camera should have anti-aliasing effects
            {
                if(PS4Mananger.instance != null)
                {
                    if(playerCamera.GetComponent<PostProcessingBehaviour>() != null)
                    {
                        playerCamera.GetComponent<PostProcessingBehaviour>().enabled = true;           // ... set them to enabled
                    }
                }
                else
                {
                    playerCamera.GetComponent<CTAA_PC>().CTAA_Enabled = true; 
                }

                playerCamera.GetComponent<UnityStandardAssets.CinematicEffects.AntiAliasing>().enabled = false;
               
            }
            
            if (MenuControl.Ssaoactive == 0)                                    // if camera should have SSAO
            {
                playerCamera.GetComponent<SSAOPro>().enabled = true;            // ... set to enabled
            }
        }
        
        public IEnumerator OpenCockpitAndFreePlayer()                                  //After animation of approach finishes, pick up player.
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();                //We want to know its the end of the frame before doing anythings
            // The level stream is waited on only when no SceneCulling master instance exists. Load
            // priority returns to Normal only on that path.
            if (SceneCulling.masterScriptInstance == null)                      //If the master script instance is null
            {
                yield return new WaitUntil(() => levelStream == null || levelStream.isDone);           //Wait until the assetbundle load is done
                Application.backgroundLoadingPriority = ThreadPriority.Normal;  //And set the loading priority to normal
            }
            yield return waitEnd;

            //Enbale, so player can collide with ship walls and bridge
            loungeAudioLog.SetActive(true);
            cockpitCollision.SetActive(true);
            gameTrigger = true;
            culler.DisableRoom();
            singlePuzzle.hasAlreadyArrived = true;
            cockpitLight.SetActive(false);
            m_Sun.gameObject.SetActive(false);                                              //We dont need the sun in the cockpit


            //Allow the player to rotate their camera again
            fpc.canRotateCamera = true;
            fpc.disableFunction = false;

            // Enable the HUD so player can see it
            Player.ShowReticle = true;

            // Camera rotation and the reticle come back before the doors open. Movement, crouch
            // and the escape menu wait until after the steps rise.
            m_AnimatedCockpitAnimator.SetBool("Open", true);                                //Open the cockpit doors
            float startTime = 0;

            // Both this 6 s loop and the 3 s wait below use scaled time, so pausing or changing
            // Time.timeScale stretches them.
            while (startTime < 6)
            {
                startTime += Time.deltaTime;
                yield return waitEnd;
            }

            #region Open Cockpit Doors
            m_DockingSteps.SetTrigger("Rise");                                              //Raise the docking steps

            #endregion



            yield return new WaitForSeconds(3);                                             //Wait for the cockpit to open

            // This stops every coroutine on this behaviour, including the shake and this one. The
            // lines after it contain no yield, so they still run in this frame.
            StopAllCoroutines();                                                            //One stop with the coroutine for shaking the camera
                                                                                        //Player can now move independ 
            FirstPersonController.trackWalking = true;                                      //Player can track movement
            PlayerMenu.isEngaged = false;                                                    //Player can access the escape menu
            NewCrouch.canCrouch = true;                                                     //Player can crouch

            // This records the current value, 70 from ApproachAnimEnded, and replaces it with
            // 20000.
            m_OriginalFarClipPlane = Player.Camera.farClipPlane;                            //Increase his draw distance (as otherwise he can't see the current room. Good God)
            Player.Camera.farClipPlane = 20000;                                             //Set the new draw distance
            Player.ShowReticle = true;                                                      //make sure player sees HUD (when using animation, they're in a different camera)
            fpc.gravityMultiplier = m_OriginalGravityMultiplier;                            //Restore gravity
            fpc.canMoveCharacter = true;                                                    //Let player move in the new environment

        }
        #endregion

       

        /// <summary>
        /// Destroying the object runs OnDestroy, which hands the player's controls back.
        /// </summary>
        public void DestroyEverything()                                                     //Called if player starts new game. Because this class is in DDOL (and needs to be), it needs to be destroyed.
        {
            Destroy(gameObject);
        }

        public void ChangeCamera()                                                          //Play ending cutscene (without audio with mug loading)
        {
            playerCamera.SetActive(false);
            vsCamera.SetActive(true);
            vsMug.SetActive(true);
        }

        /// <summary>
        /// This relies on fpc and the saved gravity set in Start. It assigns fixed values instead
        /// of the saved ones for the far clip plane (50000) and layer culling.
        /// </summary>
        public void OnDestroy()                                                             //When destoying, get back the entire world
        {
            //Player in base game, can now access the world like a fully functioning

            fpc.canRotateCamera = true;                                                     //Restore rotation
            fpc.disableFunction = false;
            MenuHold.isEngaged = false;                                                     //Restore ability to go to escape menu
            PlayerMenu.isEngaged = false;   //Restore ability to open escape menu
            SmoothZoom.canZoom = true;                                                      //Let the player zoom
            NewCrouch.canCrouch = true;                                                     //Restore crouch
            m_OriginalFarClipPlane = Player.Camera.farClipPlane;                            //Reset maximum camera cull distance
            Player.Camera.farClipPlane = 50000;                                             //Set it to large number
            Player.ShowReticle = true;                                                      //Restore ability to see HUD
            fpc.gravityMultiplier = m_OriginalGravityMultiplier;                            //The gravity from before
            fpc.canMoveCharacter = true;                                                    //Restore ability to move

            // As in StartEverything, layers 1 and 15 stay at 0 and follow the far clip plane. All
            // other layers are cut at 93.
            float[] layerCullValuesRestored = new float[32];                                                        //Restore layer draw distance for game world
            for (int i = 0; i < 32; i++)
            {
                if (i != 15 && i != 1)
                {
                    layerCullValuesRestored[i] = 93;
                }
            }

            playerCamera.GetComponent<Camera>().layerCullDistances = layerCullValuesRestored;

            // Each listed object is destroyed together with this one, so it must not be needed
            // after the intro.
            for (int i = 0; i < destroyThings.Length; i++)                                                      //For every element in a list of things to destroy
                Destroy(destroyThings[i]);                                                                      //Destroy

            // The cockpit model must carry an Animator with a "Pose" parameter.
            cockpitModel.SetActive(true);                                                                       //Enable single player cockpit
            cockpitModel.GetComponent<Animator>().SetBool("Pose", true);                                        //Allow it to pose (driving, listening)
        }

        public void StaionBlink()                                                                               //For station blink effect
        {
            espialPulse.Scan();
        }

        public void RotatePlayer()                                                                              //While arriving AR cards appear. Also slow down camera movement, so it doesn't move too far before and reorient
        {
            m_AnimatedCockpitAnimator.SetBool("Faster", false);                                                 //Stop camera movement too fast
            // "Faster" is cleared before "Rotate" is set, so the rotation plays at normal cockpit
            // speed.
            m_AnimatedCockpitAnimator.SetBool("Rotate", true);
        }

        #region UnusedMethodsForTimeBeing

        public void LineRender()                                                                                //AR Terminal animation start

        {
            arCard.OpenCard();
        }
        public void DeactivateLineRender()                                                                      //This doesn't have a purpose anymore
        {
        }
        
        public void OpenEntrance()                                                                              //Opening the hatch for sequence crew. However, the animation speed is set in the state animator, not the animator.
        {
            m_Entrance.SetBool("Open", true);
        }

        public void ActivateLights()                                                                            //Turns the station power back on and enables the smoke. It is attached to the animation.
        {
            // Power comes back through the same TurnOffLights component that StartEverything
            // enabled to keep the station dark.
            GetComponent<TurnOffLights>().TurnOnPower();
            smoke.SetActive(true);
        }

        public void ScaleHologramUp()                                                                           //Animate hologram scale
        {
            hologramScaler.ScaleObject();
        }

        public void ScaleHologramDown()
        {
            // The scale is reset to 0 before scaling down, and the hologram is turned off once the
            // scale-down is done.
            hologramScaler.scaleValue = 0;
            hologramScaler.scaleDown = true;
            hologramScaler.turnOffAfter = true;
            hologramScaler.ScaleObject();
        }

        public void AnimateHologramDeviceOn()
        {
            hologramDevice.SetBool("Open", true);
        }

        public void AnimateHologramDeviceOff()
        {
            hologramDevice.SetBool("Open", false);
        }

        public void StopShaking()                                                                               //During animation. I don't think this is used, as the camera keeps shaking.
        {
            // Clearing this flag lets CameraShake leave its loop on its next tick and put the
            // camera back at its start position.
            m_CameraShaking = false;
        }

        #endregion
    }
}
