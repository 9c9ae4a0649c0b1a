/*
 * Lets the player carry one physics object and turn it for a closer look. Left clicks go to
 * PickupObject or DropObject, which also back the static CarriedObject property; they swap
 * gravity, constraints and collision mode and keep the carried instance in shared static state.
 * While carried, the static HoldObject coroutine steers the body's velocity toward a point in
 * front of the camera and drops it once the interact button is released or it leaves reach. A
 * right click sets holdingCloser, restarts the hold closer and runs Rotating, which turns the
 * object from look input. Listeners hear each pickup and drop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Station.Audio;
using UnityStandardAssets.Characters.FirstPerson;

namespace Station.Interaction
{
	/// <summary>
	/// A Rigidbody, Collider and AudioSource must be present, and only one Pickupable may sit on a
	/// GameObject.
	/// </summary>
	[System.Serializable]
	[RequireComponent(typeof(Rigidbody))]
	[RequireComponent(typeof(Collider))]
	[RequireComponent(typeof(AudioSource))]
    [DisallowMultipleComponent]
	public class Pickupable : Interactive
	{
        #region public vars
        /// <summary>
        /// Distance in front of the camera where HoldObject keeps the object outside inspect mode;
        /// Awake copies it to defaultHoldDistance.
        /// </summary>
        [SerializeField]
		[Range (0.25f, 1.5f)]
		public float carryDistance = 1.2f;

		[SerializeField]
		[Range (0.25f, 1.5f)]
		public float minCarryDistance = 0.5f;

		/// <summary>
		/// Hold distance while inspecting; DropObject restores it from the value Awake saved.
		/// </summary>
		[SerializeField]
		[Range (0.25f, 1.5f)]
		public float zoomDistance = 0.5f;
        /// <summary>
        /// Auto-aligned objects are turned to face the camera on pickup, go straight into inspect
        /// mode, only turn left and right, and stay within paperTurnValue degrees of the camera's
        /// yaw.
        /// </summary>
        [SerializeField]
        public bool autoAlignToCamera = false;
        /// <summary>
        /// Triggers Uncrumple on pickup and Crumple on drop on the first child's Animator.
        /// </summary>
        public bool isCrumpled = false;
        public bool isSilasBook = false;
        public RaycastHit emptyHit;
        /// <summary>
        /// When set, PickupObject drops the object at once, starts the objective timer and
        /// deactivates it.
        /// </summary>
        public bool killSelf = false;
        public bool isMagnetic;
        public bool isLarge;
        public int magValue = 0;
        [SerializeField]
        public int saveID = 0;

        /// <summary>
        /// Degrees per second of turn per unit of look axis while inspecting.
        /// </summary>
        [Range (20f, 200f)]
		public float rotateSpeed = 75f;
        /// <summary>
        /// Per-frame damping factor, used both to slow the spin in HoldObject and to decay look
        /// input in Rotating.
        /// </summary>
        public static float rotateFriction = 0.75f;
        public static float slowDownDistance = 3.5f;
		[SerializeField]
		[Range(1f, 40f)]
		public float dragStrength = 13f;
        public bool keepLayer = false;
		[Range(0.01f, 10f)]
		[SerializeField]
		public float velocityRequiredToMakeSound = 3f;
        public bool isDestroyed = false;
        public ObjectiveList objectiveList;
        /// <summary>
        /// Largest yaw difference in degrees between the camera and an auto-aligned object before
        /// Rotating undoes the turn.
        /// </summary>
        public float paperTurnValue = 60;
        #endregion

        /// <summary>
        /// Objects told about every pickup and drop of this instance.
        /// </summary>
        private List<PickupableActionListener> listeners = new List<PickupableActionListener> (2);
	
		#region public functions
		public void AddEventListener (PickupableActionListener actionListener)
		{
			listeners.Add (actionListener);
		}
		
		public void RemoveEventListener (PickupableActionListener actionListener)
		{
			listeners.Remove (actionListener);
		}

        #endregion
        public override void ActionKeyDown()
        {
        }

        public override void LeftClickUp()
        {
        }
        
        /// <summary>
        /// Setting null drops the current object; setting an instance picks it up, so both paths
        /// share the side effects of PickupObject and DropObject.
        /// </summary>
        public static Pickupable CarriedObject
        {
            get
            {
                return carriedObject;
            }
            set
            {
                if (value == null)
                {
                    DropObject(carriedObject);
                }
                else
                {
                    PickupObject(value);
                }
            }
        }

        #region private/protected vars
        private FirstPersonController player;
        [HideInInspector]
        public int crateNum;
        private float oldZoomValue;
		[HideInInspector]
		public GameObject parentTo;

		[HideInInspector]
		public Vector3 originalPosition;
		[HideInInspector]
		public Vector3 originalRotation;

		private Transform myTransform;

		private Transform cameraTransform;
		/// <summary>
		/// The one object being carried, shared by all instances; null when nothing is held.
		/// </summary>
		private static Pickupable carriedObject;
		private bool originalGravity;
		private Transform originalParent;
		private AudioSource aSource;
        [HideInInspector]
        public float defaultHoldDistance;

		/// <summary>
		/// Camera angles from the previous frame; HoldObject turns the object by the difference to
		/// the current angles.
		/// </summary>
		public static float initialXRotation;
		public static float initialYRotation;
		public static float initialZRotation;

		/// <summary>
		/// The one running hold coroutine, kept so any path can stop it before starting another.
		/// </summary>
		private static IEnumerator holdObjectRoutine;
        #endregion

        #region mouse logic

        /// <summary>
        /// Clicking the carried object again drops it; otherwise physics is readied and the object
        /// picked up.
        /// </summary>
        public override void LeftClickDown(RaycastHit hit)
        {
            Rigidbody rb = GetComponent<Rigidbody>();            

            if (Player.CarriedObject == this)
            {
                DropObject(this);
            }
            else
            {
                // Gravity is turned on here so that PickupObject records it as the original
                // setting and DropObject turns it back on.
                rb.freezeRotation = true;
                rb.isKinematic = false;
                rb.useGravity = true;
                PickupObject(this);

                if (player.isNewController)
                {
                    Player.showRet = false;
                }
            }
        }

        public override void RightClickDown(RaycastHit hit)
		{
			// Also accepts a click on a child of the carried object, so parts of a carried
			// assembly can start inspect mode.
			if(carriedObject == this || (myTransform.parent != null && carriedObject != null && myTransform.parent.gameObject == carriedObject.gameObject))
			{
				// Must be set before the hold restarts, because the distance choices below read
				// it.
				holdingCloser = true;
				Player.CanMoveCharacterPos = false;

				StartCoroutine(Rotating());

				// The hold routine may be running on this component or on the carried object, so
				// it is stopped on both.
				if(holdObjectRoutine != null)
				{
					StopCoroutine(holdObjectRoutine);
					carriedObject.StopCoroutine(holdObjectRoutine);
				}

				// if magnetic, then... zoom back closer.
				if(carriedObject.GetComponent<Magnet>())
				{
					// Magnet objects are held at a fixed 0.7 instead of their own zoomDistance.
					StartCoroutine(holdObjectRoutine = HoldObject(holdingCloser ? 0.7f : 1.5f));
				}
				else
				{
					StartCoroutine(holdObjectRoutine = HoldObject(holdingCloser ? zoomDistance : carryDistance));
				}
			}
		}

		// Only used on Zoom Distance zoom ins
		private IEnumerator Rotating()
		{
			// Yields until end of frame, so the loop runs once per rendered frame despite the
			// variable's name.
			var waitFixed = new WaitForEndOfFrame();

            float oldX = 0;
            float oldY = 0;
            float fricXScaled = rotateFriction;
            float fricYScaled = rotateFriction;
            bool settlingX = false;
            bool settlingY = false;
			
			// Camera look, both menus and, for auto-aligned objects, crouching are locked while
			// the look axes turn the object.
			Player.CanRotateCamera = false;
            MenuHold.isEngaged = true;
            PlayerMenu.isEngaged = true;
            if (autoAlignToCamera)
            {
                NewCrouch.canCrouch = false;
            }

            Rigidbody rb;

            // When this is a child of the carried object, the spin damping applies to the parent's
            // body, which is the one that moves.
            if (myTransform.parent != null && myTransform.parent.gameObject == carriedObject.gameObject)
            {
                rb = gameObject.transform.parent.gameObject.GetComponent<Rigidbody>();
            }
            else
            {
                rb = GetComponent<Rigidbody>();
            }
            while (holdingCloser)
			{
                // Cuts any leftover spin by 10% each frame so the object does not drift while
                // being turned.
                rb.angularVelocity = rb.angularVelocity * 0.9f;
                float rotX;
                float rotY;

                if (ControllerUIHandler.singleton.isMouse)
                {
                    rotX = Input.GetAxis(MenuControl.lookPlayerHorInput) * rotateSpeed;
                    rotY = Input.GetAxis(MenuControl.lookPlayerVertInput) * rotateSpeed;

                    // Clamps mouse input to plus or minus rotateSpeed, so a fast mouse flick
                    // cannot spin paper past one axis unit.
                    if (autoAlignToCamera)
                    {
                        if (rotX / rotateSpeed > 1)
                        {
                            rotX = rotateSpeed;
                        }
                        if (rotX / rotateSpeed < -1)
                        {
                            rotX = -rotateSpeed;
                        }
                        if (rotY / rotateSpeed > 1)
                        {
                            rotY = rotateSpeed;
                        }
                        if (rotY / rotateSpeed < -1)
                        {
                            rotY = -rotateSpeed;
                        }
                    }
                }
                else
                {
                    // Controller sticks turn non-aligned objects three times faster than
                    // auto-aligned ones.
                    if (autoAlignToCamera)
                    {
                        rotX = Input.GetAxis(MenuControl.lookPlayerHorInput) * rotateSpeed;
                        rotY = Input.GetAxis(MenuControl.lookPlayerVertInput) * rotateSpeed;
                    }
                    else
                    {
                        rotX = Input.GetAxis(MenuControl.lookPlayerHorInput) * rotateSpeed * 3;
                        rotY = Input.GetAxis(MenuControl.lookPlayerVertInput) * rotateSpeed * 3;
                    }
                }
                
                // When input keeps its sign but shrinks, the last value decays instead: with
                // rotateFriction 0.75 and a last value of 60, the first settling frame gives 60 ×
                // 0.5625 = 33.75 and the next 33.75 × 0.421875 ≈ 14.24, so the turn eases out.
                if (rotX * oldX >= 0 && Mathf.Abs(rotX) < Mathf.Abs(oldX))
                {
                    float temp = oldX;
                    fricXScaled *= rotateFriction;
                    oldX = temp * fricXScaled;
                    rotX = oldX;
                    settlingX = true;
                }
                else
                {
                    settlingX = false;
                }

                if (rotY * oldY >= 0 && Mathf.Abs(rotY) < Mathf.Abs(oldY))
                {
                    float temp = oldY;
                    fricYScaled *= rotateFriction;
                    oldY = temp * fricYScaled;
                    rotY = oldY;
                    settlingY = true;
                }
                else
                {
                    settlingY = false;
                }
                // Any stronger or reversed input resets the decay and becomes the new last value.
                if (!settlingX)
                {
                    fricXScaled = rotateFriction;
                    oldX = rotX;
                }
                if (!settlingY)
                {
                    fricYScaled = rotateFriction;
                    oldY = rotY;
                }

                

                // A child object turns its parent around this renderer's bounds centre, or the
                // carried object's position when there is no renderer.
                if (myTransform.parent != null && myTransform.parent.gameObject == carriedObject.gameObject)
                {
                    myTransform.parent.transform.RotateAround((this.GetComponent<Renderer>()) ? this.GetComponent<Renderer>().bounds.center : carriedObject.transform.position, cameraTransform.up * -1, rotX * Time.deltaTime);
                    if (autoAlignToCamera)
                    {
                        // If the turn took the object past paperTurnValue from the camera's yaw,
                        // the same turn is applied backwards, which cancels it.
                        if (Mathf.Abs(Mathf.DeltaAngle(Player.Camera.transform.eulerAngles.y, carriedObject.transform.eulerAngles.y)) >= paperTurnValue)
                        {
                            myTransform.parent.transform.RotateAround((this.GetComponent<Renderer>()) ? this.GetComponent<Renderer>().bounds.center : carriedObject.transform.position, cameraTransform.up * -1, -rotX * Time.deltaTime);
                        }
                    }
                    // Only non-aligned objects also pitch around the camera's right axis.
                    if (!autoAlignToCamera)
                    {
                        myTransform.parent.transform.RotateAround((this.GetComponent<Renderer>()) ? this.GetComponent<Renderer>().bounds.center : carriedObject.transform.position, cameraTransform.right, rotY * Time.deltaTime);
                    }
                }
                else
                {
                    myTransform.RotateAround((this.GetComponent<Renderer>()) ? this.GetComponent<Renderer>().bounds.center : carriedObject.transform.position, cameraTransform.up * -1, rotX * Time.deltaTime);
                    if (autoAlignToCamera)
                    {
                        if (Mathf.Abs(Mathf.DeltaAngle(Player.Camera.transform.eulerAngles.y, carriedObject.transform.eulerAngles.y)) >= paperTurnValue)
                        {
                            myTransform.RotateAround((this.GetComponent<Renderer>()) ? this.GetComponent<Renderer>().bounds.center : carriedObject.transform.position, cameraTransform.up * -1, -rotX * Time.deltaTime);
                        }
                    }
                    if (!autoAlignToCamera)
                    {
                        myTransform.RotateAround((this.GetComponent<Renderer>()) ? this.GetComponent<Renderer>().bounds.center : carriedObject.transform.position, cameraTransform.right, rotY * Time.deltaTime);
                    }
                }

                // Releasing examine ends inspect mode for normal objects; auto-aligned objects
                // stay in it until DropObject clears holdingCloser.
                if (!Input.GetButton(MenuControl.examineInput) && !autoAlignToCamera)
				{
					holdingCloser = false;
					
					Player.CanMoveCharacterPos = true;

					if(holdObjectRoutine != null)
						StopCoroutine(holdObjectRoutine);

					// holdingCloser is already false here, so the hold restarts at the carried
					// object's carryDistance.
					StartCoroutine(holdObjectRoutine = HoldObject(holdingCloser ? carriedObject.zoomDistance : carriedObject.carryDistance));
				}

				yield return waitFixed;
			}

			// Runs once inspect mode ends; crouching is re-enabled even for objects that never
			// disabled it.
			Player.CanRotateCamera = true;
            MenuHold.isEngaged = false;
            PlayerMenu.isEngaged = false;
            NewCrouch.canCrouch = true;
        }
        #endregion

        /// <summary>
        /// Static, so HoldObject and every instance see the same inspect state.
        /// </summary>
        public static bool holdingCloser = false; //inspect mode
        public static bool gravitating = false;
		/// <summary>
		/// Gravity setting of the carried body before pickup, restored on drop or when another
		/// object is picked up.
		/// </summary>
		public static bool objectsOriginalGravity = false;
		/// <summary>
		/// Last offset from the object to its hold point, computed in HoldObject.
		/// </summary>
		private static Vector3 force;
        /// <summary>
        /// When true, pickup and drop leave the rigidbody's collision detection mode unchanged.
        /// </summary>
        public bool keepCollisionDetectionMode = false;
        #region events
        /// <summary>
        /// Iterates a copy, so listeners can add or remove themselves during the callback; null
        /// entries are skipped.
        /// </summary>
        public virtual void OnPickup ()
		{
			PickupableActionListener[] actionListenerArray = listeners.ToArray ();
			for (int i = 0; i < actionListenerArray.Length; i++) {
				if (actionListenerArray [i] != null) {
					actionListenerArray [i].OnPickup ();
				}
			}
		}
		
		public virtual void OnDrop ()
		{
			PickupableActionListener[] actionListenerArray = listeners.ToArray ();
			for (int i = 0; i < actionListenerArray.Length; i++) {
				if (actionListenerArray [i] != null) {
					actionListenerArray [i].OnDrop ();
				}
			}
		}
        #endregion

        /// <summary>
        /// Caches transforms and the player controller, which PickupObject and DropObject rely on
        /// later.
        /// </summary>
        private void Awake()
        {
            Rigidbody rb = GetComponent<Rigidbody>();
            myTransform = transform;
            cameraTransform = Camera.main.transform;
            
            // Saved so DropObject can restore zoomDistance after pickup.
            oldZoomValue = zoomDistance;
            if (gameObject.GetComponent<AudioSource>() == null)
            {
                gameObject.AddComponent<AudioSource>();
            }
            aSource = GetComponent<AudioSource>();
            defaultHoldDistance = carryDistance;
            //ignore player layer so locked cabinets don't reject items
            if (!keepLayer)
            {
                gameObject.layer = 13;
            }
            // Requires the player object to exist before any Pickupable wakes.
            player = Player.ThePlayer.gameObject.GetComponent<FirstPersonController>();

            // Local pose recorded only for auto-aligned objects.
            if (autoAlignToCamera)
            {
                originalPosition = transform.localPosition;
                originalRotation = transform.localEulerAngles;
            }
        }
        /// <summary>
        /// Index into SinglePuzzleEvent's parentingRooms that DropObject parents to; -1 means no
        /// room parent.
        /// </summary>
        public int parentID = -1;
        /// <summary>
        /// When true, DropObject parents the object to parentDrawer instead of a room.
        /// </summary>
        public bool inParentVolume = false;
        public GameObject parentDrawer;
        [System.NonSerialized]
        public bool playedMagnetSoundOnce;
        public float magDistance = 0.2f;
        /// <summary>
        /// Seconds after a drop before collision detection returns to Discrete.
        /// </summary>
        public float changeCollisionTime = 3f;
        /// <summary>
        /// Makes p the carried object: restores the previous object's gravity, records p's gravity
        /// and camera angles, frees its constraints and starts the hold coroutine.
        /// </summary>
        public static void PickupObject (Pickupable p)
		{
            // Magnetic objects unmute their PhysicalObject and may play their magnet sound again.
            if(p.isMagnetic == true)
            {
                PhysicalObject po = p.GetComponent<Station.Audio.PhysicalObject> ();
                po.mute = false;
                p.playedMagnetSoundOnce = false;
            }
            // A previously carried object is released from its hold and gets its own gravity back
            // before being replaced.
            if (carriedObject != null)
            {
                if (holdObjectRoutine != null)
                    carriedObject.StopCoroutine(holdObjectRoutine);
                carriedObject.GetComponent<Rigidbody>().useGravity = objectsOriginalGravity;
            }
            carriedObject = p;
            // Picking up the same object repeatedly counts only once toward the pickup total.
            if (XBoxManager.instance != null && XBoxManager.recentPickup != p)
            {
                XBoxManager.recentPickup = p;
                XBoxManager.instance.IncreasePickup(1);
            }

            if (!p.autoAlignToCamera && Player.useHint && Player.interactionHint != null)
            {
                Player.interactionHint.SetActive(true);
            }
            
            Rigidbody rb = carriedObject.GetComponent<Rigidbody>();

            
            if (p.GetComponent<ItemPickup>())
            {
                p.GetComponent<ItemPickup>().OnMouseDown();
            }


            // Baseline for HoldObject's per-frame rotation, so the object does not jump on its
            // first frame.
            initialXRotation = p.cameraTransform.eulerAngles.x;
            initialYRotation = p.cameraTransform.eulerAngles.y;
            initialZRotation = p.cameraTransform.eulerAngles.z;

            // Gravity is off while carried, since HoldObject sets velocity directly each frame.
            objectsOriginalGravity = rb.useGravity;
            rb.useGravity = false;

            rb.constraints = RigidbodyConstraints.None;
            // Continuous dynamic detection stops a fast-moving carried object from passing through
            // thin colliders.
            if (!p.keepCollisionDetectionMode)
            {
                if (rb.collisionDetectionMode != CollisionDetectionMode.ContinuousDynamic)
                {
                    rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
                }
            }

            // Auto-aligned objects lock the player and enter inspect mode straight away; others
            // are unparented so they move freely.
            if (p.autoAlignToCamera)
            {
                if (p.isCrumpled)
                {
                    p.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Uncrumple");
                }
                Player.CanMoveCharacterPos = false;
                Player.CanRotateCamera = false;

                p.RightClickDown(p.emptyHit);
            }
            else
            {
                carriedObject.transform.parent = null;
            }

			// Because RightClickDown has just set holdingCloser for auto-aligned objects, this
			// restart uses zoomDistance for them and carryDistance for everything else.
			if(holdObjectRoutine != null)
				carriedObject.StopCoroutine(holdObjectRoutine);
			
			carriedObject.StartCoroutine(holdObjectRoutine = HoldObject(holdingCloser ? carriedObject.zoomDistance : carriedObject.carryDistance));

            if (carriedObject)
            {
                carriedObject.OnPickup();
            }

            // Self-destroying pickups are dropped in the same call, so OnPickup and OnDrop both
            // fire before deactivation.
            if (p.killSelf == true)
            {
                DropObject(p);
                p.objectiveList.StartItemTimer();
                p.DestroyThis();
                NewCrouch.canCrouch = true;
            }
		}
		
		/// <summary>
		/// Releases the carried object: unlocks menus, zeroes velocity, restores gravity and zoom,
		/// reparents and notifies listeners.
		/// </summary>
		public static void DropObject (Pickupable p)
		{
			PlayerMenu.isEngaged = false;
            MenuHold.isEngaged = false;

            if (Player.interactionHint != null)
            {
                Player.interactionHint.SetActive(false);
            }

            Rigidbody rb = carriedObject.GetComponent<Rigidbody>();

            if (p.player.isNewController)
            {
                Player.showRet = true;
            }

            // Clearing holdingCloser ends any Rotating loop on its next frame.
            holdingCloser = false;
			rb.velocity = Vector3.zero;
            rb.freezeRotation = false;
			rb.useGravity = objectsOriginalGravity;
            // Detection stays continuous for changeCollisionTime seconds while the dropped object
            // settles.
            if(!p.keepCollisionDetectionMode)
                p.Invoke("ChangeCollisionDetection", p.changeCollisionTime);
            
			// Once this is null, HoldObject's loop exits on its next frame.
			carriedObject = null;
            p.zoomDistance = p.oldZoomValue;

            if (rb.velocity.magnitude > 2f)
			{
				rb.velocity = rb.velocity.normalized * 2f;
			}

            // Auto-aligned objects crumple back, hand control back to the player and let
            // PaperReturn take over.
            if (p.autoAlignToCamera)
            {
                if (p.isCrumpled)
                {
                    p.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Crumple");
                }

                Player.CanMoveCharacterPos = true;
                Player.CanRotateCamera = true;
                rb.velocity = Vector3.zero;

                p.gameObject.GetComponent<PaperReturn>().Setup();
            }
            
            // Objects inside a parent volume go under their drawer; others with a room index go
            // under that room, unless auto-aligned.
            if (p.inParentVolume == false)
            {
                if (p.parentID != -1 && !p.autoAlignToCamera)
                {
                    p.transform.parent = SinglePuzzleEvent.Instance.parentingRooms[p.parentID].transform;
                }
            }
            else
            {
                p.transform.parent = p.parentDrawer.transform;
            }
            

            p.OnDrop();
        }
		
		/// <summary>
		/// Each frame sets the carried body's velocity toward a point distance metres along the
		/// camera's forward axis and turns the object with the camera.
		/// </summary>
		private static IEnumerator HoldObject (float distance)
		{
			var waitFixed = new WaitForEndOfFrame();
			Vector3 localHoldPosition = new Vector3(0, 0, distance);
			Transform cam = Player.Camera.transform;

			Rigidbody rb = carriedObject.GetComponent<Rigidbody>();

			// Sets it directly towards the camera.
			if(carriedObject.autoAlignToCamera)
			{
				// Auto-aligned objects start facing exactly where the camera faces.
				carriedObject.transform.rotation = Player.Camera.transform.rotation;
			}

			// Ends as soon as nothing is carried, such as after DropObject.
			while(carriedObject)
			{
				if(!holdingCloser)
				{
					// Spin is damped only outside inspect mode, where Rotating does its own
					// damping.
					rb.angularVelocity *= rotateFriction;
				}

				// Example: camera at the origin facing +z, distance 1.2, object at (0, 0, 1.0)
				// gives force (0, 0, 0.2) and, with dragStrength 13, a velocity of 2.6 m/s that
				// shrinks as the object nears the point.
				force = cam.rotation * localHoldPosition + cam.position - carriedObject.transform.position;
				Vector3 velocity = carriedObject.dragStrength * force;
                rb.velocity = velocity;

                // Turns the object by the change in camera pitch and yaw since last frame, around
                // the camera parent's axes, so it keeps its pose relative to the view.
                carriedObject.transform.RotateAround(carriedObject.transform.position, carriedObject.cameraTransform.parent.transform.right, carriedObject.cameraTransform.eulerAngles.x - initialXRotation);	
				carriedObject.transform.RotateAround(carriedObject.transform.position, carriedObject.cameraTransform.parent.transform.up, carriedObject.cameraTransform.eulerAngles.y - initialYRotation);

				initialXRotation = carriedObject.cameraTransform.eulerAngles.x;
				initialYRotation = carriedObject.cameraTransform.eulerAngles.y;
				initialZRotation = carriedObject.cameraTransform.eulerAngles.z;

                // Drops when the interact button is no longer held or the object gets more than
                // reach plus groundValue plus one metre from the camera.
                if (!Input.GetButton(MenuControl.interactInput) || Vector3.Distance(carriedObject.transform.position, cam.transform.position) > Player.maxReachDistance + Player.groundValue + 1f)
				{
					DropObject(carriedObject);
				}
				yield return waitFixed;
			}
		}

        //called by DropObject after changeCollisionTime to reset the collision detection mode to Discrete
		void ChangeCollisionDetection()
        {
            // Skips objects picked up again within the delay, and anti-gravity objects keep their
            // current mode.
            if(CarriedObject != this)
            {
                if(!GetComponent<AntiGravityObject>())
                {
                    GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;
                }
            }
        }

		public override void StartedLookingAt (RaycastHit hit)
		{
		}

		public override void StoppedLookingAt (RaycastHit hit)
		{
		}

        /// <summary>
        /// Marks the object destroyed, lets DisappearOnClick react, then deactivates it rather than
        /// destroying it.
        /// </summary>
        public void DestroyThis()
        {
            isDestroyed = true;
            if (GetComponent<DisappearOnClick>())
            {
                GetComponent<DisappearOnClick>().OnKillSelf();
            }
            gameObject.SetActive(false);
        }
        public void RemoteDestroyThis()
        {
            StartCoroutine(WaitToDestroy());
        }

        public IEnumerator WaitToDestroy()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            // Polls each frame and deactivates only once SaveGameMaster reports no running
            // routines.
            while (SaveGameMaster.finishedRoutines != 0)
            {
                yield return waitEnd;
            }
            DestroyThis();
        }
    }
}
