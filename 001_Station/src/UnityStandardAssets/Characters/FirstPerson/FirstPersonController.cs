/*
 * First-person character driver built on CharacterController. Update reads axis input and builds a
 * move vector, flat for walking or along the ladder for climbing. It adds ground-stick or gravity,
 * moves the controller, and advances the footstep cycle and head bob. LateUpdate turns the camera
 * through MouseLook. Start must run first: it caches the camera, controller and audio source, sets
 * layer cull distances and initialises the bob, FOV and look helpers. Static flags for ladder, end
 * state, walk tracking and the game timer are reset in Start and shared with other code. It also
 * reports walked distance to XBoxManager and pushes rigidbodies it bumps.
 */
using System;
using UnityEngine;
using Station;
using Station.Interaction;
using UnityStandardAssets.Utility;
	
namespace UnityStandardAssets.Characters.FirstPerson
{
	[RequireComponent(typeof (AudioSource))]
	public class FirstPersonController : MonoBehaviour
	{
		public bool canRun = true;
		public bool canUnlockDoors = true;
		[SerializeField] private FOVKick m_FovKick = new FOVKick();
		[SerializeField] private CurveControlledBob m_HeadBob = new CurveControlledBob();
		[SerializeField] private LerpControlledBob m_JumpBob = new LerpControlledBob();
		public static bool RotateCamState = true;
		public static bool MoveCharState = true;
		public bool isVR = false;
		public static bool climbLadder = false;
		public Transform ladderPointer;
		public float gravityMultiplier = 2.0f;
		public bool canRotateCamera = true;
		public bool canMoveCharacter = true;
		public bool useHeadBob=false;
		public MouseLook m_MouseLook;
		public static bool isMouse;
		public float maxLookAngle = 90f;
		public float minLookAngle = -90f;
		public float maxReachDistance = 1.7f;
		public static bool trackWalking = true;
		[SerializeField] private bool m_IsWalking;
		[SerializeField] private float m_WalkSpeed;
		[SerializeField] private float m_RunSpeed;
		/// <summary>
		/// Scales speed's share of the step cycle and head bob while running; walking uses 1.
		/// </summary>
		[SerializeField] [Range(0f, 1f)] private float m_RunstepLenghten;
		[SerializeField] private float m_JumpSpeed;
		[SerializeField] private float m_StickToGroundForce;
		[SerializeField] private bool m_UseFovKick;
		[SerializeField] private float m_StepInterval;
		[SerializeField] private float m_BobStepInterval;
		[SerializeField] private AudioClip m_JumpSound;
		[SerializeField] private AudioClip m_LandSound;
		/// <summary>
		/// Scales how much the camera's bobbed height tilts the move vector while moving on the
		/// ground.
		/// </summary>
		[SerializeField] private float walkingOffset;
		public Vector3 oldMove;
		public bool isNewController =false;
		public bool bothUI =false;
		public LayerMask searchedLayers;
		public bool verticalSlice;
		public bool disableFunction;
		public LayerMask masker;
		public GameObject inspectionLight;
		public bool muteVolumeOnStart;
		public static bool isEnd;
		public bool rotateCameraControl;
		private UnityEngine.Camera m_Camera;
		private Transform m_CameraTransform;
		private bool m_Jump;
		private float m_YRotation;
		private Vector2 m_Input;
		private CharacterController m_CharacterController;
		private Vector3 m_MoveDir = Vector3.zero;
		private CollisionFlags m_CollisionFlags;
		private bool m_PreviouslyGrounded;
		private Vector3 m_OriginalCameraPosition;
		private float m_StepCycle;
		private float m_NextStep;
		private bool m_Jumping;
		private AudioSource m_AudioSource;

		private float cameraYOrigin;
		private Vector3 newCameraPosition;
		private float magnitude;
		private bool cursorIsLocked = false;
		private float moveSpeed = 0.0f;
		private Vector3 desiredMove = new Vector3();
		private float horizontal;
		private float vertical;
		private bool wasWalking;
		private RaycastHit hitInfo;
		/// <summary>
		/// Static and summed from unscaled time, so it still counts at timeScale zero. It only
		/// advances while XBoxManager.instance exists.
		/// </summary>
		public static float gameTimer = 0f;
		/// <summary>
		/// Seconds since the last walk-distance report; at 2 s the straight-line distance from
		/// oldPosition is reported.
		/// </summary>
		float walkingTimer = 0;
		Vector3 oldPosition;
		private void Start() {
			rotateCameraControl = true;
			gameTimer = 0;
			trackWalking = true;
			oldPosition = transform.position;
			isEnd = false;
			climbLadder = false;
           m_CharacterController = GetComponent<CharacterController>();
            m_Camera = UnityEngine.Camera.main;
            m_CameraTransform = m_Camera.transform;
            cursorIsLocked = true;
            // Each layer but 15 gets a 93-unit cull distance; layer 15 keeps 0, which Unity treats
            // as the camera's far plane.
            float[] culDist = new float[32];
            for (int i = 0; i < culDist.Length; i++) {
                // Don't change interior render distance to infinity
                if (i != 15) {
                    culDist [i] = 93;
                }
            }

            m_Camera.layerCullDistances = culDist;
            newCameraPosition = m_CameraTransform.localPosition;
            m_OriginalCameraPosition = m_Camera.transform.localPosition;
			m_FovKick.Setup(m_Camera);
			m_HeadBob.Setup(m_Camera, m_BobStepInterval);
			m_StepCycle = 0f;
			// The first footstep plays once the step cycle passes 0.5.
			m_NextStep = 0.5f;
			m_Jumping = false;
			m_AudioSource = GetComponent<AudioSource>();
			if (isVR == true) {
				m_MouseLook.isVR = true;
			}
			// Look angles start at zero; ResetCamera re-runs Init with other angles.
			m_MouseLook.Init(transform , m_Camera.transform, 0.0f, 0.0f);
			m_MouseLook.smooth = true;
			m_MouseLook.smoothTime = 11;
			m_MouseLook.SetLookAngle(maxLookAngle, minLookAngle);
			// Resting camera height, used in Update to measure the bob offset.
			cameraYOrigin = m_Camera.transform.localPosition.y;
            RotateCamState = true;
            MoveCharState = true;
            Player.maxReachDistance = maxReachDistance;
			if (canUnlockDoors) {
				InteractiveDoor.canRemoteUnlock = true;
			}else {
				InteractiveDoor.canRemoteUnlock = false;
			}
        }
		public void RunState (bool enabled) {
			canRun = enabled;
		}

		void MuteSound () {
			AudioListener.volume = 0f;
		}

		public void LateUpdate () {
			// disableFunction blocks rotation unless the static isEnd flag is set.
			if (!disableFunction || FirstPersonController.isEnd) {
				if (canRotateCamera == true && rotateCameraControl == true) {
					RotateView();
				}
			}
		}
		private void Update () {
			if (XBoxManager.instance != null) {			
				 gameTimer += Time.unscaledDeltaTime;
				if (trackWalking == true) {
					walkingTimer += Time.deltaTime;
				}else {
					// While tracking is off, oldPosition follows the player, so that movement is
					// never reported.
					oldPosition = transform.position;
				}
				if (walkingTimer >= 2f) {
					walkingTimer=0f;
					// e.g. moving from (0,0,0) to (3,0,4) within the window reports 5, whatever
					// path was taken.
					XBoxManager.instance.IncreaseWalkDistance(Vector3.Distance (transform.position, oldPosition));
					oldPosition = transform.position;
				}
			}
			// The inspection light mirrors the pickup's close-hold state every frame, even when
			// movement is disabled.
			if (Pickupable.holdingCloser == true) {
				inspectionLight.SetActive (true);
			}else {
				inspectionLight.SetActive(false);
			}
			if (!disableFunction) {
				// magnitude comes from the previous Move's velocity and last frame's input, read
				// before this frame's input.
				if (m_Input.x != 0 || m_Input.y != 0) {
					magnitude = m_CharacterController.velocity.magnitude;
				}else{
					magnitude = 0;
				}
				GetInput ();
				desiredMove = m_CharacterController.transform.forward*m_Input.y + m_CharacterController.transform.right*m_Input.x;
				if (magnitude > 0 && m_CharacterController.isGrounded == true) { //Player is moving
					if (m_Input.x != 0 || m_Input.y != 0) {//Player is pressing horizontal or vertical button.
						// Adds the camera's bob height, scaled by walkingOffset, to each axis with
						// input. e.g. input y=1, camera 0.02 above origin and walkingOffset 5 give
						// a forward factor of 1.1.
						desiredMove = (m_CharacterController.transform.forward*(m_Input.y+(m_Camera.transform.localPosition.y-cameraYOrigin)*walkingOffset*(m_Input.y != 0 ? 1 : 0)) + m_CharacterController.transform.right*(m_Input.x+(m_Camera.transform.localPosition.y-cameraYOrigin)*walkingOffset*(m_Input.x != 0 ? 1: 0)));
					}
				}
				if (climbLadder == false) {
					m_MoveDir.x = desiredMove.x*moveSpeed;
					m_MoveDir.z = desiredMove.z*moveSpeed;
				}else{
				
					// On a ladder, forward input maps to the ladder's up direction at half speed
					// with no z movement, and gravity is skipped below.
					desiredMove = (ladderPointer.up * m_Input.y).normalized;
					m_MoveDir.y = desiredMove.y*moveSpeed / 2;
					m_MoveDir.x = desiredMove.x*moveSpeed / 2;
					m_MoveDir.z = 0;
				}
				if (climbLadder == false) {
					if (m_CharacterController.isGrounded == true) {//If player is on the ground
						// A constant downward push keeps the controller grounded; in the air,
						// gravity accumulates into m_MoveDir each frame.
						m_MoveDir.y = -m_StickToGroundForce;
					}else {//If player is in the air, apply the force of gravity to slow down their upward movement.
						m_MoveDir += Physics.gravity*gravityMultiplier * Time.deltaTime;
					}
				}

                // With verticalSlice set, input, steps and bob still run, but the controller is
                // never moved.
                if (!verticalSlice) {
				m_CollisionFlags = m_CharacterController.Move(m_MoveDir*Time.deltaTime);
                }

				ProgressStepCycle(moveSpeed);
				UpdateCameraPosition(moveSpeed);
            }
        }
		public void ClimbTheLadder() {
			climbLadder = true;
		}
		public void GetOffLadder() {
			climbLadder = false;
		}

		private void GetInput() {
			// Zeroing speed leaves m_Input from the last read, so desiredMove keeps a direction
			// but produces no motion.
			if (!canMoveCharacter) {
				moveSpeed = 0;
				return;
			}
			horizontal = Input.GetAxis(MenuControl.movePlayerHorInput);
			vertical = Input.GetAxis(MenuControl.movePlayerVertInput); 
			wasWalking = m_IsWalking;
			if (canRun == true) {
				// Running starts from a held button or an axis above 0.1, such as an analog
				// trigger.
				if (Input.GetButton(MenuControl.runInput) == true || Input.GetAxis(MenuControl.runInput) > 0.1f) {
					m_IsWalking = false;	
				}else {
					m_IsWalking = true;
				}
			}else {
				m_IsWalking = true;
			}
			moveSpeed = m_IsWalking ? m_WalkSpeed : m_RunSpeed;
			// Inspector speeds are in hundredths: a walk speed of 300 gives 3 units per second.
			moveSpeed = moveSpeed * 0.01f;
			m_Input.x = horizontal;
			m_Input.y = vertical;

            // normalize input if it exceeds 1 in combined length:
            if (m_Input.sqrMagnitude > 1) {
				m_Input.Normalize();
			}
		}

        private void ProgressStepCycle(float speed)
        {
            if (((magnitude * magnitude) > 0f) && ((m_Input.x != 0) || (m_Input.y != 0)))
			{
                // e.g. magnitude 3 and speed 5, running with lengthen 0.7, adds 6.5 per second to
                // the cycle.
                m_StepCycle += (magnitude + speed*(m_IsWalking ? 1f : m_RunstepLenghten)) *
                             Time.deltaTime;
            }

            if (!(m_StepCycle > m_NextStep))
            {
                return;
            }

            // Each footstep sets the next threshold m_StepInterval further along the cycle.
            m_NextStep = m_StepCycle + m_StepInterval;

            PlayFootStepAudio();
        }

		private void RotateView()
		{
			m_MouseLook.LookRotation (transform, m_Camera.transform);
		}

		private void UpdateCameraPosition(float speed)
		{
			// Returns without touching the camera when head bob is off or the player is crouching.
			if (useHeadBob == false || NewCrouch.isCrouching == true) {
				return;
			}
				if (magnitude > 0 && m_CharacterController.isGrounded == true) {    //Player is moving and on the ground.
					m_CameraTransform.localPosition = m_HeadBob.DoHeadBob (magnitude + speed*(m_IsWalking ? 1f : m_RunstepLenghten));
					newCameraPosition = m_CameraTransform.localPosition;
					newCameraPosition.y = m_CameraTransform.localPosition.y - m_JumpBob.Offset ();
				}
			// When not moving, the camera holds the last bobbed position rather than returning to
			// origin.
			m_CameraTransform.localPosition = newCameraPosition;
		}

		private void PlayJumpSound()
		{
			m_AudioSource.clip = m_JumpSound;
			m_AudioSource.Play();
		}

		/// <param name="camValue">Reset CAM_ vlaue.</param>
		/// <param name="characterValue">Reset character_ value.</param>
		public void ResetCamera(float camValue, float characterValue) {
			m_MouseLook.Init(this.transform , m_Camera.transform, camValue, characterValue);
		}

		private void PlayLandingSound()
		{
			m_AudioSource.clip = m_LandSound;
			m_AudioSource.Play();
			// Landing pushes the next footstep half a cycle unit ahead.
			m_NextStep = m_StepCycle + .5f;
		}

		private void PlayFootStepAudio()
		{
			if (!m_CharacterController.isGrounded)
			{
				return;
			}
			// Footstep sound is sent as a message to other components on this object; the flag is
			// true while running.
			gameObject.SendMessage ("PlayFootstepSound", !m_IsWalking);
		}

		private void OnControllerColliderHit(ControllerColliderHit hit)
		{
			Rigidbody body = hit.collider.attachedRigidbody;
			//dont move the rigidbody if the character is on top of it
			if (m_CollisionFlags == CollisionFlags.Below)
			{
				return;
			}

			if (body == null || body.isKinematic)
			{
				return;
			}
			// The push is quadrupled when the physics step is exactly 0.005 s. e.g. velocity
			// (2,0,0) gives impulse (1,0,0) normally and (4,0,0) at that step.
			if (Time.fixedDeltaTime != 0.005f) {
				body.AddForceAtPosition(m_CharacterController.velocity * 0.5f, hit.point, ForceMode.Impulse);
			}else {
				body.AddForceAtPosition(m_CharacterController.velocity * 2f, hit.point, ForceMode.Impulse);
			}
		}
	}
}
