/*
 * Turns a held interact click and the look axes into motion of a drawer, lid or door along one
 * axis: it slides in PullIt, or rotates in SwingIt when swingUp or swingSide is set. LeftClickDown
 * locks the player's camera and movement and calls CheckInput. CheckInput starts the per-frame
 * coroutine, notices the release and hands control back. Each loop step moves focalObject, keeps
 * the scalar offset `pulled` between pushDistance and pullDistance, fires on, off and start-pull
 * events near the ends, and calls CheckSound. CheckSound turns the movement into sounds and
 * events. The Remote* coroutines and ReturnSwitch move the part without player input, using
 * `remoteShut` as their loop flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Station.Interaction;
using Station.Audio;

using UnityStandardAssets.Characters.FirstPerson;

namespace Station.Interaction
{
    /// <summary>
    /// With ExecuteInEditMode, Start also runs in the editor. The set*Position flags are then
    /// cleared and the distances are recomputed there as well.
    /// </summary>
    [ExecuteInEditMode]
    [DisallowMultipleComponent]
    public class SwingPull : Interactive
    {
        // How fast the items will move when they're manipulated by the player
        private const float INPUT_MULTIPLIER = 1.0f;

        /// <summary>
        /// Start clears all three of these flags, so they never stay set in play.
        /// </summary>
        public bool setClosedPosition;

        public bool setOpenPosition;

        public bool setStartingPosition;

        /// <summary>
        /// Setting either swing flag makes CheckInput run SwingIt, which rotates the part. With
        /// neither set, PullIt slides it along focalAxis.
        /// </summary>
        public bool swingUp;

        public bool swingSide;

        /// <summary>
        /// Start reads xAxis before yAxis. If both are set the right vector wins, and if neither is
        /// set the forward vector is used.
        /// </summary>
        public bool xAxis;

        public bool yAxis;

        public bool zAxis;

        /// <summary>
        /// Start turns each of these flags into a coefficient of -1, or +1 when the flag is clear.
        /// The coefficients flip the sign of input or of the travel range.
        /// </summary>
        public bool switchXDirection;

        public bool switchYDirection;

        public bool switchSwingDirection;

        /// <summary>
        /// Start takes this world-space direction once from focalObject. Later rotations of the
        /// object do not change it, so a swing keeps turning about the axis captured at start.
        /// </summary>
        [HideInInspector]
        public Vector3 focalAxis;

        /// <summary>
        /// Start, open and close are passed through focalObject.TransformVector before their
        /// distances are measured, so the object's scale and rotation apply. RemoteClose also
        /// writes `close` directly as local Euler angles.
        /// </summary>
        [SerializeField]
        public Vector3 start;

        [SerializeField]
        public Vector3 open;

        [SerializeField]
        public Vector3 close;

        /// <summary>
        /// On release, CheckInput divides the last input step by this value to get the coasting
        /// speed. A larger value means a slower coast.
        /// </summary>
        [Range(0.1f, 10f)]
        public float friction = 3f;

        /// <summary>
        /// Multiplies the projected look input before it becomes movement. With the default 0.007
        /// and a projected input of 10, the raw step is 0.07.
        /// </summary>
        [Range(0.001f, 3f)]
        public float openStrength = 0.007f;

        /// <summary>
        /// The current offset from the start pose, counted in the same units as pullDistance and
        /// pushDistance. These are world distance for sliding and Rotate's Euler degrees for
        /// swinging. Every movement path adds to it or snaps it to a limit.
        /// </summary>
        [HideInInspector]
        public float pulled;

        /// <summary>
        /// pullDistance is the open limit and pushDistance the closed limit. When
        /// switchSwingDirection is set, both signs flip, so pullDistance becomes negative and the
        /// valid range is reversed.
        /// </summary>
        [HideInInspector]
        public float pullDistance;

        /// <summary>
        /// The loop flag for ReturnSwitch, RemoteClose and RemoteOpen. Each of them runs while it
        /// is true, and RemoteC and RemoteO set it before starting their coroutine.
        /// </summary>
        public bool remoteShut;

        /// <summary>
        /// True while the part should keep moving. After release it keeps PullIt or SwingIt
        /// coasting until friction runs out or a limit is reached.
        /// </summary>
        public bool isMoving;

        /// <summary>
        /// Set by LeftClickDown and cleared by CheckInput once the interact button is no longer
        /// held. While it is true, input drives motion directly instead of coasting.
        /// </summary>
        public bool isClicked;

        /// <summary>
        /// When set, LeftClickDown ignores the click entirely.
        /// </summary>
        public bool dontOpen;

        public GameObject focalObject;

        public float changeGrabRange = 1f;

        /// <summary>
        /// CheckInput stores `pulled` here at the end of every call. The next frame compares the
        /// planned position with it to learn the direction of travel when a bump blocks one
        /// direction.
        /// </summary>
        [HideInInspector]
        public float previousPull;

        public int saveID;

        public bool isCrateLid;

        public bool automaticClose;

        /// <summary>
        /// switchOn fires onAction at the pull limit and switchOff fires offAction at the push
        /// limit. switchPull fires startPullAction once after the part leaves a limit and enters
        /// the middle band.
        /// </summary>
        public bool switchOn;

        public bool switchOff;

        public bool switchPull;

        /// <summary>
        /// Re-armed every time a limit is reached, and cleared when startPullAction fires. As a
        /// result the start-pull event fires at most once per trip away from an end.
        /// </summary>
        private bool isStartingPull = true;

        /// <summary>
        /// These latches keep onAction and offAction from firing again while the part rests at a
        /// limit. They are re-armed only when `pulled` passes through the middle band.
        /// </summary>
        private bool canSwitchOff = true;

        private bool canSwitchOn = true;

        /// <summary>
        /// The event for the pull limit. offAction belongs to the push limit, and startPullAction
        /// to entering the middle band.
        /// </summary>
        public UnityEvent onAction;

        public UnityEvent offAction;

        public UnityEvent startPullAction;

        /// <summary>
        /// When set from elsewhere, the next CheckInput call treats it as a release even if the
        /// button is still held. The return of player controls is then delayed to 0.6 s instead of
        /// 0.2 s.
        /// </summary>
        public bool remoteRelease;

        /// <summary>
        /// RemoteOpen adds remoteOpenSpeed to `pulled` each tick until it reaches remoteOpenLength.
        /// That target is separate from pullDistance.
        /// </summary>
        public float remoteOpenSpeed = 0.1f;

        public float remoteOpenLength = 10f;

        /// <summary>
        /// The step added to `pulled` on each tick of ReturnSwitch and RemoteClose. Its sign sets
        /// the direction, and a step larger than the remaining gap snaps straight to the limit.
        /// </summary>
        public float shuttingValue = -3f;

        /// <summary>
        /// Enabled when a grab starts and disabled once the PullIt or SwingIt loop ends, so it is
        /// only active during an interaction.
        /// </summary>
        public BoxCollider drawerStop;

        /// <summary>
        /// When set, LoadAction does nothing.
        /// </summary>
        public bool oneTimeAction;

        private bool canUpdate = true;

        /// <summary>
        /// PullIt stores this frame's projected input here and SwingIt stores the negated newMouse.
        /// The next frame's step is taken as newMouse minus this value.
        /// </summary>
        [HideInInspector]
        public float oldMouse;

        /// <summary>
        /// This frame's input mapped onto the movement axis. PullIt also copies it in part into
        /// frictionMultiplier on release.
        /// </summary>
        [HideInInspector]
        public float newMouse;

        /// <summary>
        /// Sign factors of +1 or -1, set in Start from the switch flags and used only by SwingIt.
        /// </summary>
        private int yCoefficient;

        private int xCoefficient;

        /// <summary>
        /// +1 normally and -1 when switchSwingDirection is set. It multiplies both distances in
        /// Start and selects which range test SwingIt uses.
        /// </summary>
        private int swingDirection;

        /// <summary>
        /// The per-frame coasting step before decay, set on release to (newMouse - oldMouse) /
        /// friction and clamped to ±1.5. For example, a last step of 0.6 with friction 3 gives 0.2.
        /// </summary>
        private float frictionMultiplier = 0.001f;

        /// <summary>
        /// The decay factor for coasting. LeftClickDown resets it to 2, and each coasting frame
        /// subtracts deltaTime from it. The step frictionChange * frictionMultiplier therefore
        /// shrinks linearly to zero over about two seconds of coasting.
        /// </summary>
        private float frictionChange;

        private float oldMouseY;

        private float swung;

        /// <summary>
        /// Reset to 0 on each click and otherwise only read. It acts as the base that PullIt
        /// subtracts the projected input from.
        /// </summary>
        private float mouseStart;

        private int vectorScale = 100;

        private float frictionDirection;

        /// <summary>
        /// Set from elsewhere. In SwingIt its sign chooses which direction of travel `bumping` and
        /// `itemBump` block.
        /// </summary>
        [HideInInspector]
        public float collideValue;

        [HideInInspector]
        public float pushDistance;

        /// <summary>
        /// Set from elsewhere. While it is true, PullIt refuses steps that increase `pulled`.
        /// SwingIt refuses the direction chosen by collideValue's sign, and swings do not snap to a
        /// limit.
        /// </summary>
        [HideInInspector]
        public bool bumping;

        public FirstPersonController player;

        private float xMultiplier;

        private float yMultiplier;

        private Camera mainCamera;

        private float startFloat;

        /// <summary>
        /// Skips adding a Rigidbody when a swinging part is grabbed.
        /// </summary>
        public bool noRigid;

        /// <summary>
        /// Puts the temporary Rigidbody on this GameObject instead of on focalObject.
        /// </summary>
        public bool trashBin;

        /// <summary>
        /// Set by PullIt or SwingIt on their first step and cleared when their loop ends.
        /// CheckInput uses it so only one loop is started.
        /// </summary>
        [HideInInspector]
        public bool isRunning;

        /// <summary>
        /// Set from elsewhere. It blocks the direction opposite to the one `bumping` blocks.
        /// </summary>
        [HideInInspector]
        public bool itemBump;

        /// <summary>
        /// True from click until release. PlayerMove checks it after its delay, so a quick re-grab
        /// keeps the controls locked.
        /// </summary>
        private bool isGrabbing;

        /// <summary>
        /// Screen positions of focalObject and of a point 0.001 units along focalAxis. Their
        /// difference tells how the axis appears on screen.
        /// </summary>
        private Vector3 screenPos1;

        private Vector3 screenPos2;

        /// <summary>
        /// Plays the hit, start and fast-open cues chosen in CheckSound.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("audioSource")]
        private AudioSource audioSource;

        /// <summary>
        /// CheckSound combines these with a speed factor, and skips a range whose max is about
        /// zero, which leaves 1.
        /// </summary>
        [SerializeField]
        private MinMax sound_volumeMinMax;

        [SerializeField]
        private MinMax sound_pitchMinMax;

        /// <summary>
        /// An optional looping source whose volume and pitch CheckSound drives from movement speed.
        /// </summary>
        [SerializeField]
        private AudioSource rollAudioSource;

        /// <summary>
        /// The fraction of the normalised travel at each end that counts as reaching that end. With
        /// 0.1, open is above 0.9 and closed is below 0.1.
        /// </summary>
        [SerializeField]
        [Range(0, 0.01f)]
        private float sound_deadZonePercent = 0.1f;

        /// <summary>
        /// The speed, in normalised travel per second, at which the volume factor reaches 1. Slower
        /// movement scales down linearly.
        /// </summary>
        [SerializeField]
        [Range(0, 0.7f)]
        private float sound_volumeByVelocity = 0.7f;

        [SerializeField]
        [Range(0, 0.7f)]
        private float sound_pitchByVelocity = 0.7f;

        /// <summary>
        /// The speeds at which the roll source's volume and pitch factors reach 1.
        /// </summary>
        [SerializeField]
        [Range(0, 0.7f)]
        private float sound_rollVelocityVol = 0.7f;

        [SerializeField]
        [Range(0, 0.7f)]
        private float sound_rollVelocityPitch = 0.7f;

        [SerializeField]
        private MinMax sound_rollMinMaxVol;

        [SerializeField]
        private MinMax sound_rollMinMaxPitch;

        /// <summary>
        /// Hysteresis state that records whether the open or closed end has already been announced.
        /// If sound_hitClose starts false while the part rests closed, the first CheckSound plays
        /// the finish-closing cue.
        /// </summary>
        [SerializeField]
        private bool sound_hitOpen;

        [SerializeField]
        private bool sound_hitClose;

        /// <summary>
        /// The normalised position at the previous CheckSound call, used to get speed and
        /// direction.
        /// </summary>
        private float sound_lastPulledPos;

        [SerializeField]
        private Station.Audio.SoundCue sound_startToOpen;

        [SerializeField]
        private Station.Audio.SoundCue sound_startToClose;

        [SerializeField]
        private Station.Audio.SoundCue sound_finishClosing;

        [SerializeField]
        private Station.Audio.SoundCue sound_finishOpening;

        /// <summary>
        /// The Time.time of the last fast-open cue, used to keep those cues at least 0.5 s apart.
        /// </summary>
        private float lastPlayedFastOpen;

        /// <summary>
        /// The minimum opening rate, in normalised travel per second, needed to play
        /// sound_fastOpen.
        /// </summary>
        [SerializeField]
        private float speedToTriggerFastOpen = 0.1f;

        [SerializeField]
        private Station.Audio.SoundCue sound_fastOpen;

        /// <summary>
        /// Plays the click and release cues from LeftClickDown and CheckInput.
        /// </summary>
        [SerializeField]
        [Space(25)]
        private AudioSource buttonAudioSource;

        [SerializeField]
        private Station.Audio.SoundCue sound_playerClicked;

        [SerializeField]
        private Station.Audio.SoundCue sound_playerReleased;

        /// <summary>
        /// These events fire alongside the matching end and start cues in CheckSound.
        /// </summary>
        [SerializeField]
        private UnityEvent ue_startToOpen;

        [SerializeField]
        private UnityEvent ue_startToClose;

        [SerializeField]
        private UnityEvent ue_finishClosing;

        [SerializeField]
        private UnityEvent ue_finishOpening;

        /// <summary>
        /// These overrides do nothing. Grabbing starts in LeftClickDown, and the release is found
        /// by CheckInput polling the interact button each frame, not through LeftClickUp.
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
        /// Called each frame by the movement loops. It normalises `pulled`, derives speed, drives
        /// the roll loop, and fires end and start cues once per crossing of the dead-zone
        /// thresholds. It also plays a rate-limited fast-open cue.
        /// </summary>
        private void CheckSound()
        {
            // InverseLerp maps pushDistance to 0 and pullDistance to 1 and clamps the result. It
            // works when the limits are reversed too, so a swing with swingDirection -1 still
            // reads 1 when fully open.
            float openAmount = Mathf.InverseLerp(this.pushDistance, this.pullDistance, this.pulled);
            // Speed is the change in normalised travel per second. For example, 0.10 to 0.12 over
            // a 0.016 s frame gives 1.25.
            float speed = Mathf.Abs(this.sound_lastPulledPos - openAmount) / Time.deltaTime;
            float volumeFactor = Mathf.Clamp01(speed / this.sound_volumeByVelocity);
            float pitchFactor = Mathf.Clamp01(speed / this.sound_pitchByVelocity);
            float volume = 1f;
            float pitch = 1f;
            // When a range has a max of about zero, the cue keeps its full volume or pitch of 1
            // instead of being scaled by speed.
            if (!Mathf.Approximately(this.sound_volumeMinMax.max, 0f))
            {
                volume *= this.sound_volumeMinMax * volumeFactor;
            }
            if (!Mathf.Approximately(this.sound_pitchMinMax.max, 0f))
            {
                pitch *= this.sound_pitchMinMax * pitchFactor;
            }
            // The roll volume and pitch follow speed directly. The source restarts once volume
            // rises above zero and stops when volume is exactly zero.
            if (this.rollAudioSource)
            {
                this.rollAudioSource.volume = this.sound_rollMinMaxVol * Mathf.Clamp01(speed / this.sound_rollVelocityVol);
                this.rollAudioSource.pitch = this.sound_rollMinMaxPitch * Mathf.Clamp01(speed / this.sound_rollVelocityPitch);
                if (!this.rollAudioSource.isPlaying && this.rollAudioSource.volume > 0f)
                {
                    this.rollAudioSource.Play();
                }
                else if (this.rollAudioSource.volume == 0f)
                {
                    this.rollAudioSource.Stop();
                }
            }
            // Every AdditionalSwingPullSounds on this GameObject gets the same four notifications
            // as the events below.
            AdditionalSwingPullSounds[] components = base.GetComponents<AdditionalSwingPullSounds>();
            // Crossing above the open threshold fires finish-opening once, and dropping back below
            // it fires start-to-close once. The flag prevents a repeat while the part stays on one
            // side.
            if (!this.sound_hitOpen && openAmount > 1f - this.sound_deadZonePercent)
            {
                this.sound_hitOpen = true;
                this.sound_finishOpening.PlayRandomClip(this.audioSource, volume, pitch, 0f);
                this.ue_finishOpening.Invoke();
                for (int i = 0; i < components.Length; i++)
                {
                    components[i].PlayFinishOpening();
                }
            }
            else if (this.sound_hitOpen && openAmount < 1f - this.sound_deadZonePercent)
            {
                this.sound_hitOpen = false;
                this.sound_startToClose.PlayRandomClip(this.audioSource, volume, pitch, 0f);
                this.ue_startToClose.Invoke();
                for (int j = 0; j < components.Length; j++)
                {
                    components[j].PlayStartToClose();
                }
            }
            // The same hysteresis for the closed end: closing fires finish-closing, and leaving
            // fires start-to-open.
            if (!this.sound_hitClose && openAmount < this.sound_deadZonePercent)
            {
                this.sound_hitClose = true;
                this.sound_finishClosing.PlayRandomClip(this.audioSource, volume, pitch, 0f);
                this.ue_finishClosing.Invoke();
                for (int k = 0; k < components.Length; k++)
                {
                    components[k].PlayFinishClosing();
                }
            }
            else if (this.sound_hitClose && openAmount > this.sound_deadZonePercent)
            {
                this.sound_hitClose = false;
                this.sound_startToOpen.PlayRandomClip(this.audioSource, volume, pitch, 0f);
                this.ue_startToOpen.Invoke();
                for (int l = 0; l < components.Length; l++)
                {
                    components[l].PlayStartToOpen();
                }
            }
            // This only plays while the part is in the closed half and opening faster than
            // speedToTriggerFastOpen, and no sooner than 0.5 s after the last one. Closing
            // movement gives a negative rate and never triggers it.
            if (this.lastPlayedFastOpen < Time.time - 0.5f && openAmount < 0.5f && (openAmount - this.sound_lastPulledPos) * (1f / Time.deltaTime) > this.speedToTriggerFastOpen)
            {
                this.sound_fastOpen.PlayRandomClip(this.audioSource, volume, pitch, 0f);
                this.lastPlayedFastOpen = Time.time;
            }
            // Stored last, so the next call measures movement from this frame's position.
            this.sound_lastPulledPos = openAmount;
        }

        /// <summary>
        /// This prepares axis, signs, camera, player and travel limits. These must be set before
        /// any grab, because CheckInput and the loops read them without checks.
        /// </summary>
        private void Start()
        {
            this.setOpenPosition = false;
            this.setClosedPosition = false;
            this.setStartingPosition = false;
            if (this.rollAudioSource)
            {
                this.rollAudioSource.volume = 0f;
                this.rollAudioSource.spatialBlend = 1f;
                this.rollAudioSource.loop = true;
                this.rollAudioSource.Play();
            }
            // Without an assigned focalObject, the component moves its own GameObject.
            if (this.focalObject == null)
            {
                this.focalObject = base.gameObject;
            }
            if (this.xAxis)
            {
                this.focalAxis = this.focalObject.transform.right;
            }
            else if (this.yAxis)
            {
                this.focalAxis = this.focalObject.transform.up;
            }
            else
            {
                this.focalAxis = this.focalObject.transform.forward;
            }
            // swingDirection, xCoefficient and yCoefficient become -1 when their switch flag is
            // set and +1 otherwise.
            if (!this.switchSwingDirection)
            {
                this.swingDirection = 1;
            }
            else
            {
                this.swingDirection = -1;
            }
            if (!this.switchXDirection)
            {
                this.xCoefficient = 1;
            }
            else
            {
                this.xCoefficient = -1;
            }
            if (!this.switchYDirection)
            {
                this.yCoefficient = 1;
            }
            else
            {
                this.yCoefficient = -1;
            }
            // The camera is cached once and used by PullIt to project focalAxis onto the screen. A
            // player found here is the one whose controls are locked during a grab.
            this.mainCamera = Camera.main;
            if (this.player == null)
            {
                this.player = UnityEngine.Object.FindObjectOfType<FirstPersonController>();
            }
            // Example: open (0,0,0.5), start (0,0,0) and close (0,0,0) at unit scale give
            // pullDistance 0.5 and pushDistance 0. With switchSwingDirection set they become -0.5
            // and 0.
            this.pullDistance = Vector3.Distance(this.focalObject.transform.TransformVector(this.open), this.focalObject.transform.TransformVector(this.start)) * this.swingDirection;
            this.pushDistance = -Vector3.Distance(this.focalObject.transform.TransformVector(this.close), this.focalObject.transform.TransformVector(this.start)) * this.swingDirection;
        }

        /// <summary>
        /// Called once from LeftClickDown and then each frame from inside PullIt or SwingIt. It
        /// handles release, starts a loop if none is running, and records previousPull.
        /// </summary>
        private void CheckInput()
        {
            // A release happens when the interact button is no longer held after a click, or when
            // remoteRelease has been set from outside.
            if ((!Input.GetButton(MenuControl.interactInput) && this.isClicked) || this.remoteRelease)
            {
                if (this.player.isNewController)
                {
                    Player.showRet = true;
                }
                // Only a real click release sets the coasting speed. The last input step divided
                // by friction is clamped to ±1.5, so a release step of 6 with friction 3 still
                // coasts at 1.5.
                if (this.isClicked)
                {
                    this.frictionMultiplier = (this.newMouse - this.oldMouse) / this.friction;
                    if (this.frictionMultiplier > 1.5f)
                    {
                        this.frictionMultiplier = 1.5f;
                    }
                    if (this.frictionMultiplier < -1.5f)
                    {
                        this.frictionMultiplier = -1.5f;
                    }
                }
                this.isGrabbing = false;
                // Controls come back after a delay, through PlayerMove. If the part is grabbed
                // again within that time, PlayerMove sees isGrabbing and leaves them locked.
                if (!this.remoteRelease)
                {
                    base.Invoke("PlayerMove", 0.2f);
                }
                else
                {
                    base.Invoke("PlayerMove", 0.6f);
                }
                this.isClicked = false;
                this.remoteRelease = false;
                // For swinging parts the temporary Rigidbody is removed 3 s later, unless
                // AddRigidbody stops this coroutine on a new grab.
                if ((this.swingUp || this.swingSide))
                {
                    base.StartCoroutine("WaitToRemove");
                }
                this.sound_playerReleased.PlayRandomClip(this.buttonAudioSource, 1f, 1f, 0f);
                // With automaticClose, the slide loop is stopped by name and ReturnSwitch drives
                // the part toward the push limit. previousPull is stored first so ReturnSwitch's
                // bump check has a reference.
                if (this.automaticClose)
                {
                    this.previousPull = this.pulled;
                    this.remoteShut = true;
                    base.StopCoroutine("PullIt");
                    base.StartCoroutine(this.ReturnSwitch());
                }
            }
            // StartCoroutine runs the loop up to its first yield at once, so isRunning is already
            // true when this returns. Later calls from inside the loop therefore do not start a
            // second loop.
            if (!this.isRunning)
            {
                if ((this.swingUp || this.swingSide))
                {
                    base.StartCoroutine(this.SwingIt());
                }
                else
                {
                    base.StartCoroutine("PullIt");
                }
            }
            this.previousPull = this.pulled;
        }

        /// <summary>
        /// Begins a grab: it locks camera, movement, zoom and menus, resets the coasting state and
        /// mouse history, plays the click cue, and starts the loop through CheckInput.
        /// </summary>
        public override void LeftClickDown(RaycastHit hit)
        {
            if (!this.dontOpen)
            {
                this.isGrabbing = true;
                if (this.player.isNewController)
                {
                    Player.showRet = false;
                }
                this.isClicked = true;
                // Resetting frictionChange to 2 gives each release a fresh two-second coast.
                // Zeroing oldMouse makes the first frame's step depend only on the current input.
                this.frictionChange = 2f;
                this.mouseStart = 0f;
                this.oldMouse = 0f;
                this.player.canRotateCamera = false;
                this.player.rotateCameraControl = false;
                this.player.canMoveCharacter = false;
                SmoothZoom.canZoom = false;
                MenuHold.isEngaged = true;
                PlayerMenu.isEngaged = true;
                // A kinematic Rigidbody with gravity off follows the transform changes without
                // being moved by physics.
                if ((this.swingUp || this.swingSide) && !this.noRigid)
                {
                    this.AddRigidbody();
                }
                this.sound_playerClicked.PlayRandomClip(this.buttonAudioSource, 1f, 1f, 0f);
                // The loop is started after the locks are set, and the drawer stop is enabled
                // right after.
                this.CheckInput();
                if (this.drawerStop)
                {
                    this.drawerStop.enabled = true;
                }
            }
        }

        /// <summary>
        /// Removes the temporary Rigidbody 3 s after the release of a swinging part.
        /// </summary>
        public IEnumerator WaitToRemove()
        {
            yield return new WaitForSeconds(3f);
            this.RemoveRigidbody();
            yield break;
        }

        /// <summary>
        /// Cancels a pending WaitToRemove, then adds a Rigidbody only if none is present. The body
        /// goes on focalObject normally, or on this GameObject for trashBin.
        /// </summary>
        private void AddRigidbody()
        {
            base.StopCoroutine("WaitToRemove");
            if (!this.trashBin)
            {
                if (!this.focalObject.GetComponent<Rigidbody>())
                {
                    this.focalObject.AddComponent<Rigidbody>();
                    this.focalObject.GetComponent<Rigidbody>().useGravity = false;
                    this.focalObject.GetComponent<Rigidbody>().isKinematic = true;
                }
            }
            else if (!base.gameObject.GetComponent<Rigidbody>())
            {
                base.gameObject.AddComponent<Rigidbody>();
                base.gameObject.GetComponent<Rigidbody>().useGravity = false;
                base.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                base.StopCoroutine("WaitToRemove");
            }
        }

        /// <summary>
        /// Destroys whichever Rigidbody AddRigidbody would have used, chosen by the same trashBin
        /// switch.
        /// </summary>
        private void RemoveRigidbody()
        {
            if (!this.trashBin)
            {
                UnityEngine.Object.Destroy(this.focalObject.GetComponent<Rigidbody>());
            }
            else
            {
                UnityEngine.Object.Destroy(base.gameObject.GetComponent<Rigidbody>());
            }
        }

        /// <summary>
        /// Called with a delay from CheckInput. It undoes the locks that LeftClickDown set, but
        /// only if no new grab has begun.
        /// </summary>
        private void PlayerMove()
        {
            if (!this.isGrabbing)
            {
                this.player.canRotateCamera = true;
                this.player.rotateCameraControl = true;
                this.player.canMoveCharacter = true;
                SmoothZoom.canZoom = true;
                MenuHold.isEngaged = false;
                PlayerMenu.isEngaged = false;
            }
        }

        /// <summary>
        /// A collider that enters on layer 13 with a Pickupable and without a Magnet is parented to
        /// this object, so it moves with the drawer. It is also marked as inside it.
        /// </summary>
        private void OnTriggerEnter(Collider collide)
        {
            if (collide.gameObject.layer == 13 && collide.gameObject.GetComponent<Pickupable>() && collide.gameObject.GetComponent<Magnet>() == null)
            {
                collide.transform.parent = base.transform;
                collide.gameObject.GetComponent<Pickupable>().inParentVolume = true;
                collide.gameObject.GetComponent<Pickupable>().parentDrawer = base.gameObject;
            }
        }

        private void OnTriggerExit(Collider collide)
        {
            // Only colliders with no parent, or parented to this object, are released. Items
            // already parented elsewhere stay as they are.
            if (collide.gameObject.transform.parent == null || collide.gameObject.transform.parent.gameObject == base.gameObject)
            {
                if (!collide.gameObject.GetComponent<PaperReturn>() && collide.gameObject.GetComponent<Pickupable>() && collide.gameObject.GetComponent<Magnet>() == null)
                {
                    collide.gameObject.GetComponent<Pickupable>().inParentVolume = false;
                    collide.gameObject.transform.parent = null;
                }
            }
        }

        /// <summary>
        /// The sliding loop, one step per end of frame while clicked or coasting. It projects look
        /// input onto focalAxis as seen on screen, clamps the step, moves within the limits or
        /// snaps to them, and then runs CheckInput and CheckSound.
        /// </summary>
        public IEnumerator PullIt()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            this.isRunning = true;
            while (this.isClicked || this.isMoving)
            {
                float mouseY;
                float mouseX;
                // With a gamepad the look axes are tripled, since stick values are not per-frame
                // mouse deltas.
                if (ControllerUIHandler.singleton.isMouse)
                {
                    mouseY = Input.GetAxis(MenuControl.lookPlayerVertInput) * 1f;
                    mouseX = Input.GetAxis(MenuControl.lookPlayerHorInput) * 1f;
                }
                else
                {
                    mouseY = Input.GetAxis(MenuControl.lookPlayerVertInput) * 3f * 1f;
                    mouseX = Input.GetAxis(MenuControl.lookPlayerHorInput) * 3f * 1f;
                }
                // screenPos1 minus screenPos2 is the negative of the on-screen direction of a
                // 0.001 step along focalAxis. Dragging toward where the axis points on screen
                // therefore gives a positive newMouse. A closer or more side-on view gives larger
                // multipliers and faster movement.
                this.screenPos1 = this.mainCamera.WorldToScreenPoint(this.focalObject.transform.position);
                this.screenPos2 = this.mainCamera.WorldToScreenPoint(this.focalObject.transform.position + this.focalAxis * 0.001f);
                this.xMultiplier = this.screenPos1.x - this.screenPos2.x;
                this.yMultiplier = this.screenPos1.y - this.screenPos2.y;
                // Example: if a 0.001 step appears 2 pixels to the right, xMultiplier is -2. With
                // mouseX 1, mouseY 0 and openStrength 0.007, newMouse is 0.014.
                this.newMouse = this.mouseStart - (this.xMultiplier * mouseX + this.yMultiplier * mouseY) * this.openStrength;
                // oldMouse holds the previous frame's projected input with the opposite sign. The
                // difference is therefore this frame's and the previous frame's projected input
                // added together, limited to ±1.2 per frame.
                float mouseDelta = this.newMouse - this.oldMouse;
                if (mouseDelta > 1.2f)
                {
                    mouseDelta = 1.2f;
                }
                if (mouseDelta < -1.2f)
                {
                    mouseDelta = -1.2f;
                }
                if (this.isClicked)
                {
                    this.player.canRotateCamera = false;
                    // Equal magnitudes, such as no input for two frames in a row, stop isMoving.
                    // Otherwise the part is marked moving unless a bump flag is set.
                    if (Mathf.Approximately(Mathf.Abs(this.newMouse), Mathf.Abs(this.oldMouse)))
                    {
                        this.isMoving = false;
                    }
                    else if (!this.bumping && !this.itemBump)
                    {
                        this.isMoving = true;
                    }
                    // Inside the range, a step is refused when it would increase `pulled` while
                    // bumping, or decrease it while itemBump is set. A refused step clears
                    // isMoving.
                    if (this.pulled + mouseDelta < this.pullDistance && this.pulled + mouseDelta >= this.pushDistance)
                    {
                        if ((mouseDelta + this.pulled > this.previousPull && this.bumping) || (mouseDelta + this.pulled < this.previousPull && this.itemBump))
                        {
                            this.isMoving = false;
                        }
                        else
                        {
                            this.focalObject.transform.position += this.focalAxis * mouseDelta;
                            this.pulled += mouseDelta;
                            // The middle band lies strictly between 1/9 and 8/9 of pushDistance +
                            // pullDistance. With limits 0 and 0.9 that is 0.1 to 0.8, where the
                            // switch latches re-arm and the start-pull event can fire.
                            if (this.pulled > (this.pushDistance + this.pullDistance) * 1f / 9f && this.pulled < (this.pushDistance + this.pullDistance) * 8f / 9f)
                            {
                                this.canSwitchOn = true;
                                this.canSwitchOff = true;
                                if (this.switchPull && this.isStartingPull)
                                {
                                    this.startPullAction.Invoke();
                                    this.isStartingPull = false;
                                }
                            }
                        }
                    }
                    else if (this.pulled + mouseDelta > this.pullDistance)
                    {
                        // An overshoot moves only by pullDistance - pulled, landing exactly on the
                        // limit. From 0.45 with a step of 0.1 and a limit of 0.5, it moves 0.05.
                        this.focalObject.transform.position += this.focalAxis * (mouseDelta + (this.pullDistance - (this.pulled + mouseDelta)));
                        this.pulled = this.pullDistance;
                        if (this.switchOn && this.canSwitchOn)
                        {
                            this.onAction.Invoke();
                            this.canSwitchOn = false;
                        }
                        // Reaching either limit re-arms the start-pull event for the next trip
                        // away.
                        this.isStartingPull = true;
                    }
                    else if (this.pulled + mouseDelta < this.pushDistance)
                    {
                        this.focalObject.transform.position += this.focalAxis * (mouseDelta + (this.pushDistance - (this.pulled + mouseDelta)));
                        this.pulled = this.pushDistance;
                        if (this.switchOff && this.canSwitchOff)
                        {
                            this.offAction.Invoke();
                            this.canSwitchOff = false;
                        }
                        this.isStartingPull = true;
                    }
                }
                else if (this.isMoving && Time.deltaTime > 0f)
                {
                    // Coasting uses the release speed, decayed by frictionChange. The
                    // Time.deltaTime check skips it on frames where game time does not advance.
                    if (this.pulled + this.frictionChange * this.frictionMultiplier < this.pullDistance && this.pulled + this.frictionChange * this.frictionMultiplier >= this.pushDistance)
                    {
                        this.focalObject.transform.position += this.focalAxis * this.frictionChange * this.frictionMultiplier;
                        this.pulled += this.frictionChange * this.frictionMultiplier;
                        if (this.pulled > (this.pushDistance + this.pullDistance) * 1f / 9f && this.pulled < (this.pushDistance + this.pullDistance) * 8f / 9f)
                        {
                            this.canSwitchOn = true;
                            this.canSwitchOff = true;
                            if (this.switchPull && this.isStartingPull)
                            {
                                this.startPullAction.Invoke();
                                this.isStartingPull = false;
                            }
                        }
                    }
                    else
                    {
                        this.isMoving = false;
                        // When the next coast step would leave the range, the part snaps exactly
                        // to the limit it would cross and fires that limit's event.
                        if (this.pulled + this.frictionChange * this.frictionMultiplier >= this.pullDistance)
                        {
                            this.focalObject.transform.position += this.focalAxis * (this.pullDistance - this.pulled);
                            this.pulled = this.pullDistance;
                            if (this.switchOn && this.canSwitchOn)
                            {
                                this.onAction.Invoke();
                                this.canSwitchOn = false;
                            }
                            this.isStartingPull = true;
                        }
                        if (this.pulled + this.frictionChange * this.frictionMultiplier < this.pushDistance)
                        {
                            this.focalObject.transform.position += this.focalAxis * (this.pushDistance - this.pulled);
                            this.pulled = this.pushDistance;
                            if (this.switchOff && this.canSwitchOff)
                            {
                                this.offAction.Invoke();
                                this.canSwitchOff = false;
                            }
                            this.isStartingPull = true;
                        }
                    }
                    // Example: frictionMultiplier 0.2 gives a step of 0.4 when coasting starts,
                    // 0.2 after one second, and coasting stops after two seconds.
                    this.frictionChange -= Time.deltaTime;
                    if (this.frictionChange <= 0f)
                    {
                        this.isMoving = false;
                    }
                }
                // The projected input is stored without the mouseStart offset and with the
                // opposite sign to newMouse. That is what makes the next difference add the two
                // frames together.
                this.oldMouse = (this.xMultiplier * mouseX + this.yMultiplier * mouseY) * this.openStrength;
                // CheckInput runs inside the loop so a release is caught on the same frame. It
                // also updates previousPull for the next bump test.
                this.CheckInput();
                this.CheckSound();
                yield return waitEnd;
            }
            // A final sound check after the loop ends. isRunning is cleared before the drawer stop
            // is disabled, so a new grab can start a fresh loop.
            this.CheckSound();
            this.isRunning = false;
            if (this.drawerStop)
            {
                this.drawerStop.enabled = false;
            }
            yield break;
        }

        /// <summary>
        /// The rotating counterpart of PullIt. Each frame it maps the look input to a rotation step
        /// about focalAxis and handles both travel orientations given by swingDirection. It
        /// applies, refuses or snaps each step, and then runs CheckInput and CheckSound.
        /// </summary>
        public IEnumerator SwingIt()
        {
            WaitForEndOfFrame waitEnd = new WaitForEndOfFrame();
            this.isRunning = true;
            while (this.isClicked || this.isMoving)
            {
                float mouseY;
                float mouseX;
                if (ControllerUIHandler.singleton.isMouse)
                {
                    mouseY = Input.GetAxis(MenuControl.lookPlayerVertInput) * 1f;
                    mouseX = Input.GetAxis(MenuControl.lookPlayerHorInput) * 1f;
                }
                else
                {
                    mouseY = Input.GetAxis(MenuControl.lookPlayerVertInput) * 7f * 1f;
                    mouseX = Input.GetAxis(MenuControl.lookPlayerHorInput) * 7f * 1f;
                }
                // For swingUp, vertical input sets the direction and |mouseX| is added in that
                // direction. With both coefficients 1 and openStrength 1, mouseY 0.5 and mouseX
                // -0.2 give 0.7, and mouseY -0.5 gives -0.7. A mouseY of exactly 0 gives 0
                // whatever mouseX is.
                if (this.swingUp)
                {
                    if (mouseY > 0f)
                    {
                        this.newMouse = this.yCoefficient * (mouseY + Mathf.Abs(mouseX)) * this.openStrength * this.xCoefficient;
                    }
                    if (mouseY < 0f)
                    {
                        this.newMouse = this.yCoefficient * (mouseY - Mathf.Abs(mouseX)) * this.openStrength * this.xCoefficient;
                    }
                    if (mouseY == 0f)
                    {
                        this.newMouse = 0f;
                    }
                }
                else
                {
                    // For swingSide, horizontal input sets the direction and vertical magnitude is
                    // added. The result is negated and scaled by the coefficients, and a mouseX of
                    // exactly 0 gives 0.
                    if (mouseX > 0f)
                    {
                        this.newMouse = -(mouseX * this.xCoefficient + Mathf.Abs(mouseY)) * this.openStrength * this.yCoefficient;
                    }
                    if (mouseX < 0f)
                    {
                        this.newMouse = -(mouseX * this.xCoefficient - Mathf.Abs(mouseY)) * this.openStrength * this.yCoefficient;
                    }
                    if (mouseX == 0f)
                    {
                        this.newMouse = 0f;
                    }
                }
                // Because oldMouse is set to -newMouse at the end of each frame, this difference
                // is this frame's value plus the previous frame's, limited to ±1.8.
                float mouseDelta = this.newMouse - this.oldMouse;
                if (mouseDelta > 1.8f)
                {
                    mouseDelta = 1.8f;
                }
                if (mouseDelta < -1.8f)
                {
                    mouseDelta = -1.8f;
                }
                if (this.isClicked)
                {
                    this.player.canRotateCamera = false;
                    // The equal-magnitude stop applies only to mouse input. With a gamepad,
                    // isMoving stays set unless a bump flag is set.
                    if (Mathf.Approximately(Mathf.Abs(this.newMouse), Mathf.Abs(this.oldMouse)) && ControllerUIHandler.singleton.isMouse)
                    {
                        this.isMoving = false;
                    }
                    else if (!this.bumping && !this.itemBump)
                    {
                        this.isMoving = true;
                    }
                    // With a mouse, a frame whose input magnitude matches the previous one applies
                    // no rotation at all.
                    if (!Mathf.Approximately(Mathf.Abs(this.newMouse), Mathf.Abs(this.oldMouse)) || !ControllerUIHandler.singleton.isMouse)
                    {
                        // With swingDirection +1 the valid range is [pushDistance, pullDistance).
                        // In the other branch it is (pullDistance, pushDistance], and a pull past
                        // pullDistance means a more negative value.
                        if (this.swingDirection > 0)
                        {
                            if (this.pulled + mouseDelta < this.pullDistance && this.pulled + mouseDelta >= this.pushDistance)
                            {
                                // Each bump flag blocks one direction of travel, and
                                // collideValue's sign chooses which. Bumping with collideValue > 0
                                // blocks increases and with < 0 blocks decreases, while itemBump
                                // blocks the reverse.
                                if (((mouseDelta + this.pulled > this.previousPull && this.bumping && this.collideValue > 0f) || (mouseDelta + this.pulled < this.previousPull && this.bumping && this.collideValue < 0f) || (mouseDelta + this.pulled < this.previousPull && this.itemBump && this.collideValue > 0f)) || (mouseDelta + this.pulled > this.previousPull && this.itemBump && this.collideValue < 0f))
                                {
                                    this.isMoving = false;
                                }
                                else
                                {
                                    this.focalObject.transform.Rotate(this.focalAxis * mouseDelta, Space.World);
                                    this.pulled += mouseDelta;
                                    if (this.pulled > (this.pushDistance + this.pullDistance) * 1f / 9f && this.pulled < (this.pushDistance + this.pullDistance) * 8f / 9f)
                                    {
                                        this.canSwitchOn = true;
                                        this.canSwitchOff = true;
                                        if (this.switchPull && this.isStartingPull)
                                        {
                                            this.startPullAction.Invoke();
                                            this.isStartingPull = false;
                                        }
                                    }
                                }
                            }
                            else if (this.pulled + mouseDelta > this.pullDistance && !this.bumping && !this.itemBump)
                            {
                                // An overshoot rotates only by the remaining gap and snaps
                                // `pulled` to the limit. Unlike PullIt, no snap happens while
                                // either bump flag is set.
                                this.focalObject.transform.Rotate(this.focalAxis * (mouseDelta + (this.pullDistance - (this.pulled + mouseDelta))), Space.World);
                                this.pulled = this.pullDistance;
                                if (this.switchOn && this.canSwitchOn)
                                {
                                    this.onAction.Invoke();
                                    this.canSwitchOn = false;
                                }
                                this.isStartingPull = true;
                            }
                            else if (this.pulled + mouseDelta < this.pushDistance && !this.bumping && !this.itemBump)
                            {
                                this.focalObject.transform.Rotate(this.focalAxis * (mouseDelta + (this.pushDistance - (this.pulled + mouseDelta))), Space.World);
                                this.pulled = this.pushDistance;
                                if (this.switchOff && this.canSwitchOff)
                                {
                                    this.offAction.Invoke();
                                    this.canSwitchOff = false;
                                }
                                this.isStartingPull = true;
                            }
                        }
                        else if (this.pulled + mouseDelta > this.pullDistance && this.pulled + mouseDelta <= this.pushDistance)
                        {
                            // The same bump test, applied to the reversed range.
                            if (((mouseDelta + this.pulled > this.previousPull && this.bumping && this.collideValue > 0f) || (mouseDelta + this.pulled < this.previousPull && this.bumping && this.collideValue < 0f) || (mouseDelta + this.pulled < this.previousPull && this.itemBump && this.collideValue > 0f)) || (mouseDelta + this.pulled > this.previousPull && this.itemBump && this.collideValue < 0f))
                            {
                                this.isMoving = false;
                            }
                            else
                            {
                                this.focalObject.transform.Rotate(this.focalAxis * mouseDelta, Space.World);
                                this.pulled += mouseDelta;
                                if (this.pulled > (this.pushDistance + this.pullDistance) * 1f / 9f && this.pulled < (this.pushDistance + this.pullDistance) * 8f / 9f)
                                {
                                    this.canSwitchOn = true;
                                    this.canSwitchOff = true;
                                    if (this.switchPull && this.isStartingPull)
                                    {
                                        this.startPullAction.Invoke();
                                        this.isStartingPull = false;
                                    }
                                }
                            }
                        }
                        else if (this.pulled + mouseDelta < this.pullDistance && !this.bumping && !this.itemBump)
                        {
                            // In the reversed range, going below pullDistance reaches the open
                            // limit and fires onAction.
                            this.focalObject.transform.Rotate(this.focalAxis * (mouseDelta + (this.pullDistance - (this.pulled + mouseDelta))), Space.World);
                            this.pulled = this.pullDistance;
                            if (this.switchOn && this.canSwitchOn)
                            {
                                this.onAction.Invoke();
                                this.canSwitchOn = false;
                            }
                            this.isStartingPull = true;
                        }
                        else if (this.pulled + mouseDelta > this.pushDistance && !this.bumping && !this.itemBump)
                        {
                            this.focalObject.transform.Rotate(this.focalAxis * (mouseDelta + (this.pushDistance - (this.pulled + mouseDelta))), Space.World);
                            this.pulled = this.pushDistance;
                            if (this.switchOff && this.canSwitchOff)
                            {
                                this.offAction.Invoke();
                                this.canSwitchOff = false;
                            }
                            this.isStartingPull = true;
                        }
                    }
                }
                else if (this.isMoving && Time.deltaTime > 0f)
                {
                    // Coasting after release uses the same decaying step as PullIt, tested against
                    // whichever range orientation applies.
                    if (this.swingDirection > 0)
                    {
                        if (this.pulled + this.frictionChange * this.frictionMultiplier < this.pullDistance && this.pulled + this.frictionChange * this.frictionMultiplier >= this.pushDistance)
                        {
                            this.focalObject.transform.Rotate(this.focalAxis * this.frictionChange * this.frictionMultiplier, Space.World);
                            this.pulled += this.frictionChange * this.frictionMultiplier;
                            if (this.pulled > (this.pushDistance + this.pullDistance) * 1f / 9f && this.pulled < (this.pushDistance + this.pullDistance) * 8f / 9f)
                            {
                                this.canSwitchOn = true;
                                this.canSwitchOff = true;
                                if (this.switchPull && this.isStartingPull)
                                {
                                    this.startPullAction.Invoke();
                                    this.isStartingPull = false;
                                }
                            }
                        }
                        else
                        {
                            this.isMoving = false;
                            if (this.pulled + this.frictionChange * this.frictionMultiplier >= this.pullDistance)
                            {
                                this.focalObject.transform.Rotate(this.focalAxis * (this.pullDistance - this.pulled), Space.World);
                                this.pulled = this.pullDistance;
                                if (this.switchOn && this.canSwitchOn)
                                {
                                    this.onAction.Invoke();
                                    this.canSwitchOn = false;
                                }
                            }
                            if (this.pulled + this.frictionChange * this.frictionMultiplier < this.pushDistance)
                            {
                                this.focalObject.transform.Rotate(this.focalAxis * (this.pushDistance - this.pulled), Space.World);
                                this.pulled = this.pushDistance;
                                if (this.switchOff && this.canSwitchOff)
                                {
                                    this.offAction.Invoke();
                                    this.canSwitchOff = false;
                                }
                            }
                            this.isStartingPull = true;
                        }
                    }
                    else if (this.pulled + this.frictionChange * this.frictionMultiplier > this.pullDistance && this.pulled + this.frictionChange * this.frictionMultiplier <= this.pushDistance)
                    {
                        this.focalObject.transform.Rotate(this.focalAxis * this.frictionChange * this.frictionMultiplier, Space.World);
                        this.pulled += this.frictionChange * this.frictionMultiplier;
                        if (this.pulled > (this.pushDistance + this.pullDistance) * 1f / 9f && this.pulled < (this.pushDistance + this.pullDistance) * 8f / 9f)
                        {
                            this.canSwitchOn = true;
                            this.canSwitchOff = true;
                            if (this.switchPull && this.isStartingPull)
                            {
                                this.startPullAction.Invoke();
                                this.isStartingPull = false;
                            }
                        }
                    }
                    else
                    {
                        // In the reversed range the snaps use the flipped comparisons: at or below
                        // pullDistance means open, and above pushDistance means closed.
                        this.isMoving = false;
                        if (this.pulled + this.frictionChange * this.frictionMultiplier <= this.pullDistance)
                        {
                            this.focalObject.transform.Rotate(this.focalAxis * (this.pullDistance - this.pulled), Space.World);
                            this.pulled = this.pullDistance;
                            if (this.switchOn && this.canSwitchOn)
                            {
                                this.onAction.Invoke();
                                this.canSwitchOn = false;
                            }
                        }
                        if (this.pulled + this.frictionChange * this.frictionMultiplier > this.pushDistance)
                        {
                            this.focalObject.transform.Rotate(this.focalAxis * (this.pushDistance - this.pulled), Space.World);
                            this.pulled = this.pushDistance;
                            if (this.switchOff && this.canSwitchOff)
                            {
                                this.offAction.Invoke();
                                this.canSwitchOff = false;
                            }
                        }
                        this.isStartingPull = true;
                    }
                    // Coasting decay is the same as in PullIt, stopping once frictionChange
                    // reaches zero.
                    this.frictionChange -= Time.deltaTime;
                    if (this.frictionChange <= 0f)
                    {
                        this.isMoving = false;
                    }
                }
                // Storing the negated value means next frame's step is newMouse_next +
                // newMouse_now.
                this.oldMouse = -this.newMouse;
                this.CheckInput();
                this.CheckSound();
                yield return waitEnd;
            }
            this.CheckSound();
            this.isRunning = false;
            if (this.drawerStop)
            {
                this.drawerStop.enabled = false;
            }
            yield break;
        }

        /// <summary>
        /// Drives the part toward the push limit after an automaticClose release, one shuttingValue
        /// step about every 1/60 s. It moves by translation, and only reaching pushDistance ends
        /// the loop.
        /// </summary>
        public IEnumerator ReturnSwitch()
        {
            WaitForSeconds waitEnd = new WaitForSeconds(0.0166666675f);
            // The GameObject is on layer 15 while closing and is then set to layer 0, whatever
            // layer it had before.
            base.gameObject.layer = 15;
            while (this.remoteShut)
            {
                // With the default shuttingValue of -3, a part at 0.5 with pushDistance 0
                // overshoots on the first tick and snaps straight to the limit.
                if (this.pulled + this.shuttingValue < this.pullDistance && this.pulled + this.shuttingValue >= this.pushDistance)
                {
                    // A bump that blocks the step only clears isMoving. remoteShut stays true, so
                    // the loop keeps trying each tick.
                    if (this.shuttingValue + this.pulled > this.previousPull && this.bumping)
                    {
                        this.isMoving = false;
                    }
                    else
                    {
                        this.focalObject.transform.position += this.focalAxis * this.shuttingValue;
                        this.pulled += this.shuttingValue;
                    }
                }
                else if (this.pulled + this.shuttingValue > this.pullDistance)
                {
                    this.focalObject.transform.position += this.focalAxis * (this.shuttingValue + (this.pullDistance - (this.pulled + this.shuttingValue)));
                    this.pulled = this.pullDistance;
                }
                else if (this.pulled + this.shuttingValue < this.pushDistance)
                {
                    // Reaching the push limit is what ends the loop.
                    this.focalObject.transform.position += this.focalAxis * (this.shuttingValue + (this.pushDistance - (this.pulled + this.shuttingValue)));
                    this.pulled = this.pushDistance;
                    this.remoteShut = false;
                }
                this.CheckSound();
                yield return waitEnd;
            }
            // isRunning is cleared here because CheckInput stopped PullIt by name before that loop
            // could clear it.
            base.gameObject.layer = 0;
            this.isRunning = false;
            yield break;
        }

        /// <summary>
        /// Rotates the part by shuttingValue each tick. Leaving the range on either side sets
        /// localEulerAngles to `close`, snaps `pulled` to that limit and ends the loop.
        /// </summary>
        public IEnumerator RemoteClose()
        {
            WaitForSeconds waitEnd = new WaitForSeconds(0.0166666675f);
            base.gameObject.layer = 15;
            while (this.remoteShut)
            {
                if (this.pulled + this.shuttingValue < this.pullDistance && this.pulled + this.shuttingValue >= this.pushDistance)
                {
                    this.focalObject.transform.Rotate(this.focalAxis * this.shuttingValue, Space.World);
                    this.pulled += this.shuttingValue;
                }
                else if (this.pulled + this.shuttingValue > this.pullDistance)
                {
                    // Both overshoot branches set the rotation to `close`, while `pulled` takes
                    // the limit that was crossed.
                    this.focalObject.transform.localEulerAngles = this.close;
                    this.pulled = this.pullDistance;
                    this.remoteShut = false;
                }
                else if (this.pulled + this.shuttingValue < this.pushDistance)
                {
                    this.focalObject.transform.localEulerAngles = this.close;
                    this.pulled = this.pushDistance;
                    this.remoteShut = false;
                }
                this.CheckSound();
                yield return waitEnd;
            }
            base.gameObject.layer = 0;
            yield break;
        }

        /// <summary>
        /// Rotates the part by remoteOpenSpeed each tick toward remoteOpenLength, not pullDistance.
        /// With the defaults 0.1 and 10 from a start of 0, that takes about 100 ticks, or roughly
        /// 1.7 s.
        /// </summary>
        public IEnumerator RemoteOpen()
        {
            WaitForSeconds waitEnd = new WaitForSeconds(0.0166666675f);
            while (this.remoteShut)
            {
                if (this.pulled + this.remoteOpenSpeed < this.remoteOpenLength && this.pulled + this.remoteOpenSpeed >= this.pushDistance)
                {
                    this.focalObject.transform.Rotate(this.focalAxis * this.remoteOpenSpeed, Space.World);
                    this.pulled += this.remoteOpenSpeed;
                }
                else if (this.pulled + this.remoteOpenSpeed >= this.remoteOpenLength)
                {
                    // The last step rotates only by the remaining gap, so `pulled` ends exactly on
                    // remoteOpenLength.
                    this.focalObject.transform.Rotate(this.focalAxis * (this.remoteOpenSpeed + (this.remoteOpenLength - (this.pulled + this.remoteOpenSpeed))), Space.World);
                    this.pulled = this.remoteOpenLength;
                    this.remoteShut = false;
                }
                else if (this.pulled + this.remoteOpenSpeed < this.pushDistance)
                {
                    this.focalObject.transform.Rotate(this.focalAxis * (this.remoteOpenSpeed + (this.pushDistance - (this.pulled + this.remoteOpenSpeed))), Space.World);
                    this.pulled = this.pushDistance;
                    this.remoteShut = false;
                }
                this.CheckSound();
                yield return waitEnd;
            }
            yield break;
        }

        /// <summary>
        /// remoteShut must be true before the coroutine starts, or its loop would end at once.
        /// </summary>
        public void RemoteC()
        {
            this.remoteShut = true;
            base.StartCoroutine(this.RemoteClose());
        }

        public void RemoteO()
        {
            this.remoteShut = true;
            base.StartCoroutine(this.RemoteOpen());
        }

        /// <summary>
        /// Replays the events that match a restored `pulled` value. It relies on exact equality,
        /// which holds after a snap because the limit is assigned directly.
        /// </summary>
        public void LoadAction()
        {
            if (!this.oneTimeAction)
            {
                // Only offAction clears its latch here, while onAction leaves canSwitchOn as it
                // was.
                if (this.switchOn && this.pulled == this.pullDistance)
                {
                    this.onAction.Invoke();
                }
                if (this.switchOff && this.pulled == this.pushDistance)
                {
                    this.offAction.Invoke();
                    this.canSwitchOff = false;
                }
                // A value strictly between the limits counts as mid-pull. The start-pull event is
                // then fired and marked as done for this trip.
                if (this.switchPull && this.pulled != this.pushDistance && this.pulled != this.pullDistance)
                {
                    this.startPullAction.Invoke();
                    this.isStartingPull = false;
                }
            }
        }
    }
}
