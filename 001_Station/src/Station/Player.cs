using UnityEngine;
using Station.Interaction;
using Station.Interaction.AR;
using Station.PlayerInterface;
using Station.Character;
using Station.Audio;
using UnityStandardAssets.Characters.FirstPerson;

namespace Station
{
	/// <summary>
	/// Player is the entity controlled by the player. This should be put on the FirstPersonController Prefab.
	/// If the world starts with a player there should only be 1 player in the scene and no game controller (Idealy)
	/// </summary>
	public class Player : MonoBehaviour
	{
		public static bool showRet = true;
		public static bool showDot = true;
		public static bool canInteract = true;

		/// <summary>
		/// Static fields are not serialized by Unity, so these reach distances are set only here
		/// and at runtime; grabRange of the last looked-at Interactive overwrites maxReachDistance.
		/// </summary>
		[SerializeField] public static float maxReachDistance = 1.5f;
		[SerializeField] public static float minReachDistance = .35f;

		public static bool useHint = true;
		public static GameObject dot;
		public static GameObject ret1;
		public static bool remoteRet;
		public static float groundValue;

		public FirstPersonController character;

		/// <summary>
		/// singleton player .. This is the easiest way for us to access the player from other scripts.
		/// The only potential problem is that if we have 2 players in the scene and try to call something static
		/// from one of the 2 players it might not work correctly 2 or more of the same objects should not be 
		/// in the world at the same time...so there should not be an issue.
		/// </summary>
		private static Player player;
		
		/// <summary>
		/// accessor property for the singleton Player
		/// </summary>
		public static Player ThePlayer
		{
			get { return player; }
			// Disables the previous player before replacing it, so at most one Player stays
			// enabled through this setter; assigning null throws when enabling.
			set {
				if(player)
					player.enabled = false;
				player = value; 
				player.enabled = true;
			}
		}

		[SerializeField] private Camera cameraFPC;

		public static Camera Camera
		{
			get
			{
				// Throws if no player has been assigned yet.
				return Player.ThePlayer.cameraFPC;
			}
		}

		/// <summary>
		/// access point to see if the player is carrying an object
		/// </summary>
		public static Pickupable CarriedObject
		{
			get { return Pickupable.CarriedObject; }
		}

		

		public static bool CanRotateCamera {
			get { return Player.ThePlayer.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canRotateCamera; }
			set { Player.ThePlayer.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canRotateCamera = value; }
		}
		public static bool CanMoveCharacterPos {
			get { return Player.ThePlayer.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canMoveCharacter; }
			set { Player.ThePlayer.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canMoveCharacter = value; }
		}

		/// <summary>
		/// Shows/hides the targeting reticle
		/// </summary>
		public static bool ShowReticle
		{
			set
			{
				Player.showDot = value;
			}
		}

		/// <summary>
		/// object being looked at
		/// </summary>
		private ARUITrigger detectedAR;
		private Interactive objectBeingLookedAt;
		private RaycastHit hit;
		private Interactive inter;
		private ReactiveObject reactiveObject;
		private LeftClick leftClickTarget;
		private RightClick rightClickTarget;
		private ActionKey actionKeyTarget;
		private Pickupable pick;

		public bool CanMoveCharacter
		{
			get { return player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canMoveCharacter; }
			set { player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canMoveCharacter = value; }
		}
		public bool CanRoateCamera {
			get { return player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canRotateCamera; }
			set { player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().canRotateCamera = value; }
		}
		/// <summary>
		/// looking for pics/interactives
		/// </summary>
		public static bool spottedPickupable;

		public static bool clickedSinceRelease;
		private bool clickFlagger;

		public static Camera UICam{
			get {
				// Takes the second camera found under the player camera; GetComponentsInChildren
				// includes the camera itself at index 0, so this needs at least one child camera.
				return Player.Camera.GetComponentsInChildren<Camera> ()[1];
			}
		}

		public Texture2D cursorTexture;
		private Vector2 cursorHotspot;
		private static bool hitBool;

		public GameObject interactionHintObject;
		public static GameObject interactionHint;

		public GameObject pf_PlayerHUD;

		/// <summary>
		/// The player's HUD, if the GameObject does not exist in the scene, an instance of pf_PlayerHUD will be instantiated and used.
		/// If pf_PlayerHUD isn't set everything will probably break during the use of the terminal
		/// </summary>
		public static PlayerHUD ThePlayerHUD
		{
			get
			{
				// Each read while no HUD exists instantiates a new pf_PlayerHUD; PlayerHUD.Awake
				// then registers it so later reads return that instance.
				return PlayerHUD.thePlayerHUD == null ? UnityEngine.Object.Instantiate<GameObject>(Player.ThePlayer.pf_PlayerHUD).GetComponent<PlayerHUD>() : PlayerHUD.thePlayerHUD;
			}
		}

		/// <summary>
		/// Disables the Player even in Editor
		/// </summary>
		public void OnDisable()
		{
			this.EnableRequiredScripts(false);
		}

		public void OnEnable()
		{
			// Re-reads Camera.main each enable, so the first camera tagged MainCamera must belong
			// to this player.
			cameraFPC = Camera.main;
			this.EnableRequiredScripts(true);
		}

		void EnableRequiredScripts(bool b)
		{
			cameraFPC.enabled = b;
			GetComponent<FirstPersonController>().enabled = b;
			GetComponent<CharacterController>().enabled = b;
		}

		
		protected void Awake()
		{
			Cursor.visible = false;
			remoteRet = true;

			Cursor.lockState = CursorLockMode.Locked;
			Cursor.visible = false;
			interactionHint = interactionHintObject;
			AudioListener[] listeners = gameObject.GetComponentsInChildren<AudioListener>();
			// Throws if the player has no AudioListener in its hierarchy.
			listeners[0].enabled = true;
			if (StartingCamera.audioCamera != null) {
				// The starting camera's listener is removed so only one AudioListener stays
				// active.
				Destroy (StartingCamera.audioCamera.GetComponent<AudioListener> ());
			}
			if (LoadingScreenSingleton.Instance != null && LoadingScreenSingleton.Instance.GetComponent<AudioListener> ())
				LoadingScreenSingleton.Instance.GetComponent<AudioListener> ().enabled = false;
			Player.showRet = true;
			Player.showDot = true;
			Player.canInteract = true;
			cameraFPC = Camera.main;
			character = gameObject.GetComponent<FirstPersonController>();
			// Reticle child order matters: child 0 is the dot, child 1 is the reticle ring.
			ret1 = GameObject.FindGameObjectWithTag("Reticle").transform.GetChild(1).gameObject;
			dot = GameObject.FindGameObjectWithTag("Reticle").transform.GetChild(0).gameObject;
			// Only an enabled component takes over the singleton, which disables the previous
			// player.
			if (this.enabled && player != this)
				Player.ThePlayer = this;
		}

		void Start(){
			// Repeated in Start because the starting camera's listener may be added or still
			// present after this Awake.
			if (StartingCamera.audioCamera != null) {
				if (StartingCamera.audioCamera.GetComponent<AudioListener> ())
					Destroy (StartingCamera.audioCamera.GetComponent<AudioListener> ());
			}
		}
	
		void Update(){
			//In the event a overlay is open, do not look for props, even though mouse is released
			if (Player.canInteract)
			{
				this.LookforProps();
			} else {
				// Cleared so other scripts do not see a stale target while interaction is blocked.
				spottedPickupable = false;
			}
	
		}

		public static bool CrosshairTarget(out RaycastHit hit, float maxDistance)
		{
			// Casts along the camera's forward axis from its position; result is also kept in
			// hitBool.
			hitBool = Physics.Raycast(Player.Camera.transform.position, Player.Camera.transform.rotation * Vector3.forward, out hit, maxDistance);
			return hitBool;
		}
	
		public static bool CrosshairReachableTarget(out RaycastHit hit)
		{
			return Player.CrosshairTarget(out hit, maxReachDistance);
		}
	
		public static bool IsThisThePlayer(GameObject gameObject)
		{
			Player player = gameObject.GetComponent<Player>();
			// Only true for the registered singleton, not for any object that carries a Player.
			return (bool) player && Player.IsThisThePlayer(player);
		}
	
		public static bool IsThisThePlayer(Collider collider)
		{
			Player player = collider.GetComponent<Player>();
			return player && Player.IsThisThePlayer(player);
		}
	
		public static bool IsThisThePlayer(Player player)
		{
			return Player.ThePlayer == player;
		}

		void LookforProps(){
			if (!Input.GetButton (MenuControl.interactInput) && Player.showDot) {
				if (!dot.activeInHierarchy)
				{
					dot.SetActive (true);
				}
			}
			if (ret1.activeInHierarchy) {
				ret1.SetActive (false);
			}
			#region crosshair and hit update

			// Casts 7 units so looking at objects is detected beyond reach; clicks and keys on
			// reactive objects need the hit within maxReachDistance.
			if (Player.CrosshairTarget(out this.hit, 7f))
			{
				if (this.hit.distance <= Player.maxReachDistance)
				{
					this.reactiveObject = this.hit.transform.GetComponent<ReactiveObject>();
					if (this.reactiveObject != null)
					{
						// One object may implement several of LeftClick, RightClick and ActionKey;
						// each is checked independently.
						if ((this.leftClickTarget = this.reactiveObject as LeftClick) != null)
						{
							if (Input.GetMouseButton(0))
							{
								this.leftClickTarget.PlayerLeftMouseButton(this.hit);
							}
							if (Input.GetMouseButtonDown(0))
							{
								leftClickTarget.PlayerLeftMouseButtonDown(this.hit);
							}
							if (Input.GetMouseButtonUp(0))
							{
								leftClickTarget.PlayerLeftMouseButtonUp(this.hit);
							}
						}
	
						if ((this.rightClickTarget = this.reactiveObject as RightClick) != null)
						{
							if (Input.GetMouseButton(1))
							{
								this.rightClickTarget.PlayerRightMouseButton(this.hit);
							}
							if (Input.GetMouseButtonDown(1))
							{
								this.rightClickTarget.PlayerRightMouseButtonDown(this.hit);
							}
							if (Input.GetMouseButtonUp(1))
							{
								this.rightClickTarget.PlayerRightMouseButtonUp(this.hit);
							}
						}
						if ((this.actionKeyTarget = this.reactiveObject as ActionKey) != null)
						{
							if (Input.GetKey(KeyCode.E))
							{
								this.actionKeyTarget.PlayerActionKey(this.hit);
							}
							if (Input.GetKeyDown(KeyCode.E))
							{
								this.actionKeyTarget.PlayerActionKeyDown(this.hit);
							}
							if (Input.GetKeyUp(KeyCode.E))
							{
								this.actionKeyTarget.PlayerActionKeyUp(this.hit);
							}
						}
					}
				}
			}
				// A ray that hits nothing, toward open sky for example, ends the look as a hit without an
				// interactive does.
				this.inter = hitBool ? this.hit.transform.GetComponent<Interactive>() : null;
				if (this.inter && !this.inter.gameObject.CompareTag("Ignore")){
					Player.spottedPickupable = true;
					// Camera pitch between 45 and 100 degrees means looking down, which adds 0.95
					// to reach so items on the floor can be grabbed; AR icons always get the extra
					// reach.
					if((this.cameraFPC.transform.eulerAngles.x  > 45 && (this.cameraFPC.transform.eulerAngles.x < 100 )) || this.inter.GetComponent<ARIconClick>() != null){
							groundValue = 0.95f;
						}else if(CarriedObject == null){
							// Kept while carrying so the extended reach is not lost mid-carry.
							groundValue = 0;
						}

					Player.maxReachDistance = this.inter.grabRange;

					// Example: grabRange 1.5 looking down gives a reach below 2.45.
					if (this.hit.distance < Player.maxReachDistance + groundValue){

								if(showRet && remoteRet){
									ret1.SetActive(true);
									if(!this.character.bothUI)
										dot.SetActive(false);
								}else{
									dot.SetActive(false);
								}
							// NotImplementedException is swallowed so interactives may leave
							// handlers unimplemented.
							if (Input.GetButtonDown(MenuControl.interactInput)){
								try{
								if (this.pick = this.hit.collider.gameObject.GetComponent<Pickupable>()){
									// Carry distance is clamped: above defaultHoldDistance it uses
									// that value, below minCarryDistance it uses the minimum,
									// otherwise the hit distance.
									if (hit.distance > pick.defaultHoldDistance)//Desired distance over default
									{
										pick.carryDistance = pick.defaultHoldDistance;
									}
									else {
										if (hit.distance < this.pick.minCarryDistance)
										{
											this.pick.carryDistance = this.pick.minCarryDistance;

										}
										else {
											this.pick.carryDistance = hit.distance;

										}
										// zoomDistance is only copied when the hit is within
										// defaultHoldDistance.
										if (this.hit.collider.gameObject.GetComponent<Magnet>())
										{
											this.pick.zoomDistance = this.hit.collider.gameObject.GetComponent<Magnet>().zoomDistance;
										}
									}
								}
								this.inter.LeftClickDown(this.hit);
								}catch (System.NotImplementedException exceptionObject){
								}
							}
							if (Input.GetButtonUp(MenuControl.interactInput)){
									this.inter.LeftClickUp();
							}
							// Examine only works while the interact button is held and the carried
							// object does not auto-align.
							if (Input.GetButtonDown(MenuControl.examineInput) && Input.GetButton(MenuControl.interactInput))
							{
								if (null != CarriedObject && !CarriedObject.autoAlignToCamera)
								{
									
										try
										{
											this.inter.RightClickDown(this.hit);
										}
										catch (System.NotImplementedException exceptionObject)
										{
										}
									
								}
							}					
							if(Input.GetKeyDown(KeyCode.E)){
								try{
									this.inter.ActionKeyDown();
								}catch (System.NotImplementedException exceptionObject){
									
								}
							}
								// An ARUITrigger on the parent shows the press-E prompt only while
								// its trigger is active and its UI is not open; leaving it clears
								// the prompt.
								if (this.inter.gameObject.transform.parent)
								{
									if (this.inter.gameObject.transform.parent.GetComponent<ARUITrigger>())
									{
										detectedAR = this.inter.gameObject.transform.parent.GetComponent<ARUITrigger>();
										if (this.detectedAR.TriggerActivated && !this.detectedAR.UIActivated)
										{
											this.detectedAR.PressEActivated = true;
										}
										else {
											this.detectedAR.PressEActivated = false;
										}
									}
									else if(this.detectedAR){
										this.detectedAR.PressEActivated = false;
										this.detectedAR = null;
									}
								}
								else if (this.detectedAR)
								{
									this.detectedAR.PressEActivated = false;
									this.detectedAR = null;
								}
							// Sends StoppedLookingAt to the old target before StartedLookingAt to
							// the new one, once per change of target.
							if(this.objectBeingLookedAt != this.inter){
								if(this.objectBeingLookedAt){
									try{
										this.objectBeingLookedAt.StoppedLookingAt(this.hit);
									}catch (System.NotImplementedException exceptionObject){
										
									}
								}
								this.objectBeingLookedAt = this.inter;
								try{
									this.objectBeingLookedAt.StartedLookingAt(this.hit);
								}catch (System.NotImplementedException exceptionObject){
									
								}
							}
						}
					}else{
					Player.spottedPickupable = false;
					// Restores the reticle only when nothing is carried and interact is not held.
					if (CarriedObject == null && !Input.GetButton (MenuControl.interactInput)) {
						showRet = true;
					}

					if(this.objectBeingLookedAt){
							try{
								this.objectBeingLookedAt.StoppedLookingAt(this.hit);
								// If StoppedLookingAt throws NotImplementedException,
								// objectBeingLookedAt is kept and the call repeats every frame.
								this.objectBeingLookedAt = null;
							}catch(System.NotImplementedException exceptionObject){
								
							}
					}
					if (this.detectedAR)
					{
						this.detectedAR.PressEActivated = false;
						this.detectedAR = null;
					}
				}
			#endregion
		}

		public void MovePlayer(Vector3 v){
			this.transform.position = v;
		}

		/*
		 * This function plays a footstep sound based on walk or run speed.
		 * If no physic material is defined using the CharacterController, the function will evaluate the surface it is on.
		 */
		PhysicMaterial currentPhysicalZoneMat; //The preset physical zone override for sound. Ex. If the player is running in water,
												//this is set to the water physical material. This way, the water sounds get played despite what
												//is under the player.

		[SerializeField] private SoundCueMaterial[] footstepsSoundClips;
		[SerializeField] private SoundCueMaterial[] footstepsRunningSoundClips;

		public void PlayFootstepSound(bool running)
		{
			SoundCueMaterial[] clips = running ? footstepsRunningSoundClips : footstepsSoundClips;
			// Empty clip arrays play nothing; otherwise clips[0] is the fallback.
			if(clips.Length == 0)
			{
				return;
			}

			//If there is a preset category, play it immediately
			if(currentPhysicalZoneMat != null)
			{
				//Search for the correct sound
				for(int i = 0; i < clips.Length; i++)
				{
					// A footstep zone material takes priority over the ground under the player.
					if(clips[i].materialForSound == currentPhysicalZoneMat)
					{
						clips[i].PlayRandomClip(GetComponent<AudioSource>());
						return;
					}
				}
			}

			//For each collider near the player, play a random sound based on the current surface you are on.
			foreach(Collider col in Physics.OverlapSphere(Vector3.up * (GetComponent<CharacterController>().height / 2f * -1 - 0.05f) + transform.position, 0.1f))
			{
				//If a footstep zone exists on the trigger we (bottom of character controller) are on, ignore.
				if(col.GetComponent<FootstepZone>() != null || col.sharedMaterial == null)
				{
					// Footstep zone triggers and colliders without a physic material cannot pick a
					// sound.
					continue;
				}
				//Search for the correct sound
				for(int i = 0; i < clips.Length; i++)
				{
					if(clips[i].materialForSound == col.sharedMaterial)
					{
						clips[i].PlayRandomClip(GetComponent<AudioSource>());
						return;
					}
				}
			}

			//No match found, play the first variation.
			clips[0].PlayRandomClip(GetComponent<AudioSource>());
		}

		public PhysicMaterial FootStepZonePMat{
			get { return this.currentPhysicalZoneMat; }
			set { this.currentPhysicalZoneMat = value; }

		}
	}
}
