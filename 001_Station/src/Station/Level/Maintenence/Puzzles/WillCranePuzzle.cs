/*
 * Drives a crane that fetches crates from a pit of holes chosen on a button panel. A press locks
 * the panel and sets the row and crate id, and after a short delay a coroutine starts. It first
 * returns any crate already held, then moves the crane along X and Y over the chosen hole,
 * raycasts for a crate, pulls it up with a beam and lifts it to a fixed height. Every move goes
 * through AnimateObject, which uses one shared set of animation fields, so the steps run one after
 * another. The first falling crate to touch the crane hands control to an Animator until
 * StopAnimator gives it back.
 */
using Station.Audio;
using Station.Interaction;
using Station.Interaction.AR;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Station.Level.Maintenence.Puzzles {

	//causes a main game event to trigger 
	public class WillCranePuzzle : MonoBehaviour {

		#region Variables

		//Holes in the pit that the crane will visit
		public GameObject[] holes;

		/// <summary>
		/// Locked by SetButton during a fetch, and unlocked when the fetch ends or when
		/// StopAnimator runs.
		/// </summary>
		public ButtonInteractive[] panelButtons;

		/// <summary>
		/// SetBlocker shows at most one of these at a time. All of them are hidden when a fetch
		/// ends or when control comes back.
		/// </summary>
		public GameObject[] craneBlockers;

		//container for holes
		public GameObject MasterHole;

		//crate gameobject
		public GameObject heldCrate;

		//beam
		public GameObject beam;

        //crane collider with falling crates
        public DoorwayGuard objectPusher;

		//Correct for alignment when object is attached
		public Vector3 craneOffset;

		//Correct for alignment when object is attached
		public Vector3 crateOffset;

		//gets the object position
		public Transform craneX;

		public Transform craneY;

		//crate will drop to this height to from origin
		public float groundHeight = 19;

		//Is the crane animating?
		private bool animating = false;

		//the animation object
		private Transform animObject;

		//the animation target
		private Vector3 animTarget;

		//length of animation
		public float animationLength = 2.0f;

		//the origin of the animation
		private Vector3 holeOrigin;

		//the crate's original position
		private Vector3 crateOrigin;

		//determines if crane has crates
		private bool haveCrate = false;

		/// <summary>
		/// Busy flag. While it is set, SetRowNumber, SetCrateNum and SetButton ignore presses.
		/// </summary>
		private bool alreadyGrabbingCrate = false;

		//temporary place holder to see the first triggered crate
		private RaycastHit hit;

		//Beam control
		public float beamScaler;

		public float beamTether;

		public float tetherScaler;

		public float tractorScaler;

		public bool changeBeam = false;

		public bool stretchBeam = false;

        public GameObject beamer1;

        public int rowNumber;

        /// <summary>
        /// Set when a falling crate hits the crane. While it is true, Animating moves nothing and a
        /// fetched crate is not attached to the crane.
        /// </summary>
        private bool dropper = false;

        public Animator animatron;

        public bool firstTime = true;

        private Vector3 beamScale;

        private Vector3 desiredTetherScale;
        private Vector3 startingTetherScale;
        /// <summary>
        /// Tether x scale for each row, read at rowNumber - 1, so rows count from 1. Index 4 is the
        /// scale used while lifting to groundHeight.
        /// </summary>
        public float[] tetherScales;
        /// <summary>
        /// The current crate's row tether scale, restored when that crate is put back.
        /// </summary>
        public Vector3 oldTetherScale;

        public GameObject newbutton;
        public GameObject oldbutton;

        public Sprite normal;
        public Sprite pressed;

        /// <summary>
        /// Hole index written by SetCrateNum and read when the delayed GetCrate call fires.
        /// </summary>
        public int crateID; 
        #endregion

        [SerializeField]
        private AudioSource audioSource;

        [SerializeField]
        private AudioSource buttonAudioSource;

        [SerializeField]
        private SoundCue sound_buttonPress;

        [SerializeField]
        private SoundCue sound_startMovingHiss;

        [SerializeField]
        private SoundCue sound_changeDirectionClick;

        [SerializeField]
        private SoundCue sound_cratePullOut;

        [SerializeField]
        private SoundCue sound_cratePushIn;

        [SerializeField]
        private float sound_fadeTime;

        [SerializeField]
        private FadeableAudioSource sound_movingX;

        [SerializeField]
        private FadeableAudioSource sound_movingYa;

        [SerializeField]
        private FadeableAudioSource sound_movingYb;

        [SerializeField]
        private FadeableAudioSource sound_movingYc;

        /// <summary>
        /// The collision on the crane attached to the crate
        /// </summary>
        public GameObject crateCollision;

        [SerializeField]
        private UnityEvent crateFallingEvent;

		#region Start
		void Start() {
            desiredTetherScale = beamer1.transform.localScale;
            // Working copies of the inspector beam speeds. The sign of tractorScaler is flipped at
            // each grab, return and reset, while beamScaler keeps the original value.
            tetherScaler = beamTether;
            tractorScaler = beamScaler;
            beam = transform.Find("GammaBeam").gameObject;
            beam.SetActive(false);
            // Saved so that StopAnimator can restore the beam length after the Animator has run.
            beamScale = beam.transform.localScale;
			// Replaces any array set in the inspector. Index 0 is MasterHole itself and index n is
			// its child n-1.
			holes = new GameObject[48];
			holes [0] = MasterHole;
            for (int i = 0; i < MasterHole.transform.childCount; i++)
            {
                holes[i + 1] = MasterHole.transform.GetChild(i).gameObject;
            }
		}
		#endregion
			
		#region Animation

		/// <summary>
		/// Called four seconds after the falling-crate hit. It sets the Animator's Restart flag and
		/// hides the blockers, but leaves the panel buttons to StopAnimator.
		/// </summary>
		public void RegainControl()
		{
            animatron.SetBool("Restart", true);
            for (int i = 0; i < craneBlockers.Length; i++)
            {
                craneBlockers[i].SetActive(false);
            }
        }

        /// <summary>
        /// Gives control back from the Animator. It also clears haveCrate, so the next fetch does
        /// not try to return a crate.
        /// </summary>
        public void StopAnimator()
        {
            animatron.enabled = false;
            dropper = false;
            animating = false;
            haveCrate = false;
            alreadyGrabbingCrate = false;
            for (int i = 0; i < panelButtons.Length; i++)
            {
                panelButtons[i].disableInteraction = false;
            }
            beam.transform.localScale = beamScale;
            // Cancels the sign flip made at the grab, because a crate caught by the Animator is
            // never returned through GetCrateRoutine.
            tractorScaler *= -1;
        }

        public void GetCrate()
        {
            // The coroutine gets crateID as it is when the delayed Invoke fires.
            StartCoroutine(GetCrateRoutine(crateID));
        }

        IEnumerator GetCrateRoutine(int id)
		{
			WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

            objectPusher.Push();
        
            //put crate back in pit if necessary
            if (haveCrate == true) {
                // The SwingPull may be on the crate root or on a child. Either way, its RemoteC
                // runs before the crane moves.
                if (heldCrate.GetComponent<SwingPull>())
                {
                    heldCrate.GetComponent<SwingPull>().RemoteC();
                }
                else {
                    heldCrate.transform.GetComponentInChildren<SwingPull>().RemoteC();
                }

                
                // To return a held crate, the tether goes back to oldTetherScale during the Y
                // move. The crate then slides to crateOrigin while the beam changes in the
                // direction opposite to the grab.
                startingTetherScale = beamer1.transform.localScale;
                desiredTetherScale = oldTetherScale;
                stretchBeam = true;
                

                //Center the crane over the crate position
                if (!Mathf.Approximately(holeOrigin.x, craneX.position.x)) {
                    // The second argument goes from 0.3 to 1 with the vertical gap: 0.18 or less
                    // gives 0.3, 1.8 or more gives 1, and 0.99 gives about 0.65.
                    sound_changeDirectionClick.PlayRandomClip(audioSource, Mathf.Lerp(0.3f, 1, Mathf.InverseLerp(0.177002f, 1.8f, Mathf.Abs(craneY.position.y - holeOrigin.y))), 1, 0);
                }

				// At this point holeOrigin still holds the previous hole, so the crane returns to
				// the height it grabbed from.
				AnimateObject(craneY, new Vector3(craneY.position.x, holeOrigin.y, craneY.position.z) + craneOffset);
				
				while (animating)
					yield return waitEnd;

                // Applies only to the next move, the push-in, because Animating clears it when
                // that move ends.
                changeBeam = true;

                // Reverses the grab's beam direction, so the beam changes the other way while the
                // crate goes back.
                tractorScaler *= -1;
                
                sound_cratePushIn.PlayRandomClip(audioSource, 1, 1, 0);

				AnimateObject(heldCrate.transform, crateOrigin);

				while (animating)
					yield return waitEnd;

               
                //put the old crate back down
                heldCrate.GetComponentInChildren<SwingPull>().dontOpen = true;
                beam.SetActive(false);
				// Unparenting the crate before the reference is cleared leaves it in the pit at
				// crateOrigin.
				heldCrate.transform.parent = null;
				heldCrate = null;
				haveCrate = false;
			}


			// From here on holeOrigin names the new hole. The return block above depends on it
			// still naming the old one.
			holeOrigin = holes [id].transform.position;

            bool movedOnTheXAxis;
			// The assignment records whether an X move happens. Later, that decides whether the
			// direction click plays.
			if (movedOnTheXAxis = !Mathf.Approximately(holeOrigin.x, craneX.position.x))
            {
                // The hiss scales with horizontal distance: 0.4 or less gives 0.15, and 1.8 or
                // more gives 1.
                sound_startMovingHiss.PlayRandomClip(audioSource, Mathf.Lerp(0.15f, 1, Mathf.InverseLerp(0.4f, 1.8f, Mathf.Abs(craneY.position.x - holeOrigin.x))), 1, 0);

                if (sound_movingX)
                    sound_movingX.Fade(sound_fadeTime, 1);
            }

            AnimateObject(craneX, new Vector3(holeOrigin.x, craneX.position.y, craneX.position.z));

			while (animating)
				yield return waitEnd;

            if (sound_movingX)
                sound_movingX.Fade(sound_fadeTime, 0);

            startingTetherScale = beamer1.transform.localScale;
            // Row 1 reads tetherScales[0]. The value is also kept in oldTetherScale for when this
            // crate is returned.
            desiredTetherScale.x = tetherScales[rowNumber - 1];
            oldTetherScale = desiredTetherScale;
            stretchBeam = true;

            //Center the crane over the crate position
            if (movedOnTheXAxis) {
                sound_changeDirectionClick.PlayRandomClip(audioSource, Mathf.Lerp(0.3f, 1, Mathf.InverseLerp(0.177002f, 1.8f, Mathf.Abs(craneY.position.y - holeOrigin.y))), 1, 0);
            }

            if (sound_movingYa)
                sound_movingYa.Fade(sound_fadeTime, 1);

            if (sound_movingYb)
                sound_movingYb.Fade(sound_fadeTime, 1);

            if (sound_movingYc)
                sound_movingYc.Fade(sound_fadeTime, 1);

			AnimateObject(craneY, new Vector3(craneY.position.x, holeOrigin.y, craneY.position.z) + craneOffset);
		
            while (animating)
				yield return waitEnd;

            // Layer 2 is Unity's Ignore Raycast layer, so the crane's own crate collider cannot
            // block the ray. The layer is set back to 17 before the coroutine ends.
            crateCollision.layer = 2;

            // Casts up to 20 units along the crane's negative forward axis. A miss, or a hit
            // without a crate tag, ends the fetch with nothing held.
            if (Physics.Raycast(transform.position, -transform.forward, out hit, 20))
			{
				if (hit.collider.gameObject.CompareTag("Crate") || hit.collider.gameObject.CompareTag("FallingCrate"))
				{
					beam.SetActive(true);
					
					tractorScaler *= -1;
					
					changeBeam = true;

					haveCrate = true;

					// A crate may be hit on a child collider, in which case the parent is used as
					// the crate.
					if (hit.collider.transform.parent == null) {
                        heldCrate = hit.collider.gameObject;
					}
					else
                        heldCrate = hit.collider.gameObject.transform.parent.gameObject;
                    
                    // Recorded so that a later fetch can put this crate back exactly here.
                    crateOrigin = heldCrate.transform.position;
                    crateCollision.layer = 17;
					
					sound_cratePullOut.PlayRandomClip(audioSource, 1, 1, 0);
					AnimateObject(heldCrate.transform, craneY.position + crateOffset + craneOffset);
					
					while (animating)
						yield return waitEnd;

					// If dropper is still set at this point, the crate is not attached, and the
					// beam, the tether and haveCrate are cleared.
					if (dropper == false)
					{
						heldCrate.transform.SetParent(craneY, true);
                        stretchBeam = true;

                    }
					else
					{
						beam.SetActive(false);
						haveCrate = false;
                        beamer1.gameObject.SetActive(false);
                    }
                    startingTetherScale = beamer1.transform.localScale;
                    // stretchBeam was set only on the attach path, so the tether moves to this
                    // lift scale only when the crate was attached.
                    desiredTetherScale.x = tetherScales[4];
                    AnimateObject(craneY, new Vector3(craneY.position.x, groundHeight, craneY.position.z));
                    while (animating)
						yield return waitEnd;
                    if (heldCrate.transform.GetComponentInChildren<SwingPull>())
                    {
                        heldCrate.transform.GetComponentInChildren<SwingPull>().dontOpen = false;
                    }
                }
            }
            // Runs whether or not a crate was found: it unlocks the panel and hides the blockers
            // for the next press.
            crateCollision.layer = 17;
            alreadyGrabbingCrate = false;
            for (int i = 0; i < panelButtons.Length; i++)
            {
                panelButtons[i].disableInteraction = false;
            }
            for (int i = 0; i < craneBlockers.Length; i++)
            {
                craneBlockers[i].SetActive(false);
            }
            oldbutton = newbutton;
        }
		
		/// <summary>
		/// Only one move can run at a time. The target is held in shared fields that Animating
		/// reads every frame, so callers wait for animating to clear before the next call.
		/// </summary>
		void AnimateObject(Transform t, Vector3 target)
		{
			animObject = t;
			animTarget = target;
			animating = true;

			StartCoroutine(Animating());
		}
		
		IEnumerator Animating()
		{
			WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();

			Vector3 start = animObject.position;

			float animTime = 0;

			// While dropper is true no movement runs and animating is never cleared, so any
			// coroutine waiting on it stalls until StopAnimator clears it.
			if (dropper == false) {
                if (stretchBeam)
                {
                    // A ratio of 1 means the object is already at the target height, so the tether
                    // is left alone for this move.
                    if (Mathf.Approximately(animObject.position.y / animTarget.y, 1))
                    {
                        stretchBeam = false;
                    }
                }
                
				// animTime is clamped to animationLength, so the loop ends exactly and the last
				// Lerp lands on the target. A length of 2 at 60 fps takes about 120 frames.
				while(animTime != animationLength) {
					if(changeBeam)
					{
						// The beam's x scale shrinks by tractorScaler each second, or grows when
						// the sign is negative. A value of 0.5 over a 2-second move changes it by
						// 1.
						beam.transform.localScale = new Vector3(beam.transform.localScale.x - tractorScaler * Time.deltaTime, beam.transform.localScale.y, beam.transform.localScale.z);
					}

					animTime += Time.deltaTime;

					if (animTime > animationLength)
						animTime = animationLength;

					animObject.position = Vector3.Lerp(start, animTarget, animTime / animationLength);
                    if (stretchBeam)
                    {
                        beamer1.transform.localScale = Vector3.Lerp(startingTetherScale, desiredTetherScale, animTime / animationLength);
                    }
                    yield return waitEnd;
				}

				// Because all three flags are cleared here, each one set by a caller covers only
				// one move.
				animating = false;
				changeBeam = false;
                stretchBeam = false;
            }
        }
		
		#endregion

		void OnTriggerEnter(Collider collide)
        {
            
			if (collide.gameObject.CompareTag("FallingCrate"))
                {
                // Only the first FallingCrate counts, because firstTime prevents any repeat.
                if (firstTime == true) {
                    crateFallingEvent.Invoke();

                    Destroy(collide.GetComponent<TriggerParent>());
                    firstTime = false;
                    animatron.enabled = true;
                    // The crate's Animator is looked for on the collider's object, and on its
                    // parent if it is not there.
                    if (collide.GetComponent<Animator>())
                    {
                        collide.GetComponent<Animator>().enabled = true;
                    }
                    else
                    {
                        collide.transform.parent.GetComponent<Animator>().enabled = true;
                    }

                    // Stalls every later AnimateObject call until StopAnimator runs. RegainControl
                    // follows four seconds later.
                    dropper = true;
                    Invoke("RegainControl", 4f);
                } 
			}
		}

        public void SetRowNumber(int number)
        {
            // Ignored while a fetch runs, so the row cannot change in the middle of a move.
            if (!alreadyGrabbingCrate) {
                rowNumber = number;
            }
        }

        public void SetCrateNum(int crate) {
            if (!alreadyGrabbingCrate) {
                crateID = crate;
                // The fetch starts 0.3 seconds after the press and reads crateID at that moment.
                Invoke("GetCrate", 0.3f);
            }
           
        }

        /// <summary>
        /// This sets the busy flag and locks the panel. It must run after SetRowNumber and
        /// SetCrateNum in the same press, since both ignore a press once the flag is set.
        /// </summary>
        public void SetButton(GameObject button)
        {
            if (!alreadyGrabbingCrate) {
                sound_buttonPress.PlayRandomClip(buttonAudioSource, 1, 1, 0);
                alreadyGrabbingCrate = true;
                for (int i = 0; i < panelButtons.Length; i++)
                {
                    panelButtons[i].disableInteraction = true;
                }
            }
        }

        public void SetBlocker(int collumn) {


            for (int i = 0; i < craneBlockers.Length; i++)
            {
                craneBlockers[i].SetActive(false);
            }
            // -1 hides every blocker. Any other value shows only that one and must be a valid
            // index.
            if (collumn != -1)
            {
                craneBlockers[collumn].SetActive(true);
            }
        }
	}
}
