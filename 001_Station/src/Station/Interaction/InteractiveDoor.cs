/*
 * A door driven by an Animator bool. While it is unlocked, a Player-tagged collider entering or
 * staying in its trigger opens it and leaving closes it. The Locked property plays lock or unlock
 * sounds unless muted and, when both lock materials are set, updates indicator materials, sign
 * gradients and the map's door state. OpenDoor and CloseDoor act only on a real state change and
 * then raise their events. LockOpen and LockClosed lock first, so the triggers stop moving the
 * door.
 */
using Station.Audio;
using UnityEngine;
using Station.AR;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Station.Interaction {
	public class InteractiveDoor : MonoBehaviour {
		/// <summary>
		/// -1 means the door has no map entry, and SetMapDoorState then does nothing.
		/// </summary>
		public int doorMapIndex = -1;
		public bool muteDoorSounds;
		public bool dontSaveState;
	    public static bool canRemoteUnlock = false;

		[SerializeField] [FormerlySerializedAs("animContrl")]
		public Animator animator;
		[SerializeField]
		public string animParam = "Open";
		[SerializeField]
		public bool startOpen;
		[SerializeField]
		public int saveID;
		[SerializeField] public bool startLocked = true;

		public GameObject unlockedGradient1, unlockedGradient2, lockedGradient1, lockedGradient2;
		public GameObject nameText1;
		public GameObject nameText2;

		[SerializeField]
		private Material unlockedMat, lockedMat;
		[SerializeField] [FormerlySerializedAs("doorLocks")]
		private Renderer[] lockedUnlockedIndicators;
		private bool locked;
		public bool doorNameOff = false;

		private bool doorLockedUnlockedMaterials;
		[SerializeField] [FormerlySerializedAs("audioSource")]
		private AudioSourceInfluencer as_openClose, as_lockUnlock;
		[SerializeField]
		private SoundCue openSoundCue, closeSoundCue, unlockSound, lockSound;

		[SerializeField]
		private UnityEvent openEvent, closeEvent;

		// Use this for initialization
		void Start () {
			// Material, gradient and map updates all depend on both materials being assigned.
			doorLockedUnlockedMaterials = unlockedMat && lockedMat;
			if (this.animator == null) this.animator = GetComponent<Animator>();
			// Muting around the assignment applies the starting lock silently. Since locked starts
			// false, startLocked false changes nothing and sends no update.
			bool temp = this.muteDoorSounds;
			this.muteDoorSounds = true;
			this.Locked = this.startLocked;
			this.muteDoorSounds = temp;
		}

		public void SetMapDoorState(bool lockedMap) {
			if (this.doorMapIndex != -1)
				MapLoad.Instance.SetDoorState(lockedMap, this.doorMapIndex);
		}

		private void UpdateDoorMaterial()
		{
			for (int i = 0; i < lockedUnlockedIndicators.Length; i++) {
				if (!lockedUnlockedIndicators [i])
					continue;
				
				if (locked)
					lockedUnlockedIndicators [i].material = lockedMat;
				else
					lockedUnlockedIndicators [i].material = unlockedMat;
			}
			// Indicator materials always update, but gradients and map state only while the door
			// is active in the hierarchy.
			if (this.gameObject.activeInHierarchy)
			{
				if (locked)
				{
					// Only unlockedGradient1 is checked, so all four gradients must be assigned
					// together.
					if (unlockedGradient1 != null && !doorNameOff)
					{
						unlockedGradient2.SetActive(false);
						lockedGradient2.SetActive(true);
						unlockedGradient1.SetActive(false);
						lockedGradient1.SetActive(true);
					}
					
					SetMapDoorState (true);
				}
				else
				{
					if (unlockedGradient1 != null && !doorNameOff)
					{
						unlockedGradient1.SetActive(true);
						lockedGradient1.SetActive(false);
						unlockedGradient2.SetActive(true);
						lockedGradient2.SetActive(false);
					}

					SetMapDoorState (false);
				}
			}
		}

		private void OnTriggerEnter(Collider other) {
			if (!locked && other.CompareTag("Player"))
				OpenDoor();
		}
		private void OnTriggerStay(Collider other)
		{
			// Reopens the door if it was unlocked while the player stood inside; it reads the
			// parameter named Open, not animParam.
			if (!locked && other.CompareTag("Player") && !animator.GetBool("Open"))
				OpenDoor();
		}
		private void OnTriggerExit(Collider other) {
			// A locked door ignores the exit, so LockOpen keeps it open.
			if (!locked && other.CompareTag("Player"))
				CloseDoor();
		}

		public enum SoundTrigger {
			OpenSound = 1,
			CloseSound = 2
		}

		public bool Locked {
			get { 
				return this.locked;
			}
			set { 
				if (this.locked != value) {
					this.locked = value;
					if (!this.muteDoorSounds)
					{
						if (value)
							this.lockSound.PlayRandomClip(this.as_lockUnlock ? this.as_lockUnlock : this.as_openClose);
						else
							this.unlockSound.PlayRandomClip(this.as_lockUnlock ? this.as_lockUnlock : this.as_openClose);

					}
					 
					if (this.doorLockedUnlockedMaterials)
						this.UpdateDoorMaterial ();
				}
			}
		}

		public void PlaySound(SoundTrigger trigger) {
			// Each cue plays only if the animator already matches it, e.g. the close cue is
			// skipped while the door is still open.
			switch (trigger) {
				case SoundTrigger.OpenSound:
					if (this.Condition)
						this.openSoundCue.PlayRandomClip (this.as_openClose);
					break;
				case SoundTrigger.CloseSound:
					if (!this.Condition)
						this.closeSoundCue.PlayRandomClip (this.as_openClose);
					break;
			}
		}

		public bool Condition {
			get {
				return animator.GetBool (animParam);
			}
		}

		public void OpenDoor() {
			// The early return keeps events from firing twice for the same state.
			if (Condition) return;
			animator.SetBool (animParam, true);
			if (this.openEvent != null)
				this.openEvent.Invoke ();
		}

		public void CloseDoor() {
			if (!Condition) return;
			animator.SetBool (animParam, false);
			if (this.closeEvent != null)
				this.closeEvent.Invoke ();
		}

		public void LockOpen() {
			Locked = true;
			OpenDoor ();
		}

		public void LockClosed() {
			Locked = true;
			CloseDoor ();
		}

		/// <summary>
		/// Hides the unlocked gradients and name texts only; locked gradients keep their state.
		/// </summary>
		public void DoorNameOff()
		{
			if(unlockedGradient1 != null)
			{
				unlockedGradient1.SetActive(false);
				unlockedGradient2.SetActive(false);
                nameText2.SetActive(false);
                nameText1.SetActive(false);
                doorNameOff = true;
			}
		}

		/// <summary>
		/// If unlocked but unlockedGradient1 is unset, this falls through to the locked branch.
		/// </summary>
		public void DoorNameOn()
		{
			if(unlockedGradient1 != null && !locked)
			{
				unlockedGradient1.SetActive(true);
				unlockedGradient2.SetActive(true);
                nameText1.SetActive(true);
                nameText2.SetActive(true);
                doorNameOff = false;
			}
			else if(lockedGradient1 != null)
			{
				lockedGradient1.SetActive(true);
				lockedGradient2.SetActive(true);
                nameText1.SetActive(true);
                nameText2.SetActive(true);
                doorNameOff = false;
			}
		}
	}
}
