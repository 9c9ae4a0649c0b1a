/*
 * Turns this rigidbody's collisions into sounds that depend on the surface and the materials
 * involved. Unity's collision callbacks drop events that are muted, throttled or the first after
 * enabling, then pass a sound type to PhysicalTrigger, which picks a cue and spawns an emitter at
 * the contact. A coroutine samples the object's movement every 0.1 seconds into a five-slot ring
 * buffer, and that average sets both impact volume and the rolling loop's level. Hits against
 * another PhysicalObject use a material-pair table from the shared surface system. Hits against
 * anything else use the smallest footstep zone nearby or the other collider's material. Pickup and
 * drop events switch to held sound types and silence impacts briefly after grabbing.
 */
using System.Collections;
using Station.Interaction;
using UnityEngine;

namespace Station.Audio {
    [RequireComponent(typeof(Collider))]
    [RequireComponent(typeof(Rigidbody))]
    public class PhysicalObject : MonoBehaviour, PickupableActionListener {
        /// <summary>
        /// minVolume and maxVolume bound the speed-based impact factor before it goes through
        /// GlobalObjectCollisionVolume.Evaluate.
        /// </summary>
        [SerializeField] private float minVolume;
        [SerializeField] private float maxVolume = 1f;
        /// <summary>
        /// Minimum seconds between two enter sounds, two leave sounds, or two rolling updates; each
        /// kind keeps its own timestamp.
        /// </summary>
        [SerializeField] private float minTimeBetweenSounds = .2f;
        /// <summary>
        /// Next time a stay event may act; Awake sets it three seconds ahead so resting contacts
        /// right after spawning stay silent.
        /// </summary>
        [SerializeField] private float stayLastTriggerTime;
        [SerializeField] private float velocityForMaxSound = 0.5f;                                                                   //Faster than this and you get no additional increase in volume. (Dropping object onto the floor vs. rolling the ball)
        /// <summary>
        /// Speed range mapped to 0..1 for the rolling loop; with (0.5, 1), a speed of 0.75 gives
        /// 0.5, and anything at or below 0.5 gives 0, which fades the loop out.
        /// </summary>
        [SerializeField] private MinMax rollingVelocity = new MinMax(0.5f, 1f);
        /// <summary>
        /// Divisors in CurrentAverageVelocity; the samples themselves are taken every PICKUP_DELAY
        /// seconds.
        /// </summary>
        private const float AVERAGE_VELOCITY_TIME = 0.5f;
        private const int AVERAGE_VELOCITY_TICKS = 5;
        /// <summary>
        /// Also the sampling interval of DetectVelocityAverage and the radius of the footstep zone
        /// search.
        /// </summary>
        private const float PICKUP_DELAY = 0.1f;
        /// <summary>
        /// Source whose settings are copied for the rolling loop and passed to spawned emitters;
        /// falls back to the AudioSource on this object.
        /// </summary>
        [SerializeField] private AudioSource audioSource;
        private bool leaveWhenHeldPlayed = false;                               //Makes sure that a carried item ONLY plays the carrying->drop sound once.
        /// <summary>
        /// Filled once by TheSurfaceSystem and shared by every instance.
        /// </summary>
        private static SurfaceCollisionSystem surfaceSystem = null;

        private FadeableAudioSource rollingAudio;                               //Used to activate the rolling/sliding material's "slide" cue.
        /// <summary>
        /// Cues of the rolling loop now running; null means no loop, so the next rolling event
        /// starts one.
        /// </summary>
        private SoundCuePhyscialMat currentRollingMat;

        //Prevents an unnecessary sound on awake.
        private bool ignoredFirstCollision = false;
        /// <summary>
        /// While true, OnCollisionEnter is silent except for first magnet contacts, and stay, exit
        /// and rotation sounds are skipped; OnEnable sets it for two seconds.
        /// </summary>
        public bool mute;

        protected bool beingHeld;
        /// <summary>
        /// When false, all three collision callbacks return at once.
        /// </summary>
        public bool canMakeNoise = true;

        private new Rigidbody rigidbody;
        /// <summary>
        /// Time of the last pickup; enter sounds within PICKUP_DELAY of it are dropped.
        /// </summary>
        private float pickupTime;
        private float lastPlayedEnter;
        private float lastPlayedLeave;

        //Required components and objects, used for "velocity" checking and sound management.
        private float[] averageArr = new float[AVERAGE_VELOCITY_TICKS];        //We store all the last AVERAGE_VELOCITY_TICKS velocities.
        /// <summary>
        /// Running sum of averageArr, kept current by subtracting the slot being overwritten before
        /// adding the new sample.
        /// </summary>
        private float averageVelocitySum;
        private Vector3 lastVelocityPistion;
        private Coroutine velocityRoutine;

        /// <summary>
        /// Object this one last played a pair sound with; a repeat contact with it takes the
        /// surface path, and OnCollisionExit clears it.
        /// </summary>
        private PhysicalObject lastObjectHit = null;
        /// <summary>
        /// Frame of the last pair or special sound involving this object; both objects of a pair
        /// get the same stamp so only one of them plays per frame.
        /// </summary>
        internal float otherPhysicalObjectCollisionSoundFrame = -1;

        /// <summary>
        /// Fetches the surface system from the audio controller on first use and keeps it in the
        /// static field.
        /// </summary>
        private static SurfaceCollisionSystem TheSurfaceSystem {
            get {
                if (surfaceSystem == null) {
                    surfaceSystem = AudioController.TheAudioController.SurfaceSystem;
                }
                return surfaceSystem;
            }
        }

        /// <summary>
        /// Lets the very next collision event make a sound instead of being swallowed; OnEnable
        /// undoes this.
        /// </summary>
        public void SkipIgnoreFirstCollision() {
            ignoredFirstCollision = true;
        }

        /// <summary>
        /// Each enable mutes the object for two real-time seconds, re-arms the first-collision skip
        /// and restarts the velocity sampler, stopping any previous one so only one runs.
        /// </summary>
        private void OnEnable() {
            mute = true;
            ignoredFirstCollision = false;
            StartCoroutine(UnMute(2f));

            if (velocityRoutine != null)
                StopCoroutine(velocityRoutine);

            velocityRoutine = StartCoroutine(DetectVelocityAverage());
        }

        /// <summary>
        /// Uses real time, so the mute runs out even while Time.timeScale is zero.
        /// </summary>
        private IEnumerator UnMute(float time) {
            yield return new WaitForSecondsRealtime(time);
            mute = false;
        }

        /// <summary>
        /// Average distance per sample divided by 0.5; if each sample moved 0.1 units, the sum is
        /// 0.5 and the result is 0.5 / 5 / 0.5 = 0.2.
        /// </summary>
        private float CurrentAverageVelocity { get { return averageVelocitySum / AVERAGE_VELOCITY_TICKS / AVERAGE_VELOCITY_TIME; } }

        /// <summary>
        /// Protected so the subclass can call it from its own Awake.
        /// </summary>
        protected void Awake() {
            rigidbody = GetComponent<Rigidbody>();
            if (audioSource == null)
                audioSource = GetComponent<AudioSource>();

            // Registers for OnPickup and OnDrop when the object can be carried.
            var pickupableComp = GetComponent<Pickupable>();
            if (pickupableComp)
                pickupableComp.AddEventListener(this);

            //Initialize the rolling/slide sound, unity doesn't allow playing one-shots with lots of control, so we must do this.
            if(!rollingAudio) {
                rollingAudio = gameObject.AddComponent<FadeableAudioSource>();
                // The loop gets its own AudioSource copied from audioSource, so looping it never
                // disturbs the source used for impacts.
                if (audioSource) {
                    var src = gameObject.AddComponent<AudioSource>();
                    audioSource.CopyValuesTo(src);
                    rollingAudio.Source = src;
                }
            }
            // The loop must survive fading to silence and only starts once a rolling contact sets
            // its clip.
            rollingAudio.destroyWhenVolumeIsZero = false;
            rollingAudio.Source.loop = true;
            rollingAudio.Source.playOnAwake = false;

            //Initialize the velocity checker.
            velocityRoutine = StartCoroutine(DetectVelocityAverage());
            stayLastTriggerTime = Time.time + 3f;
        }

        /// <summary>
        /// Each step overwrites the oldest of five distance samples and adjusts the running sum, so
        /// CurrentAverageVelocity covers the last five steps; it ends, clearing velocityRoutine,
        /// once the rigidbody is gone.
        /// </summary>
        private IEnumerator DetectVelocityAverage() {
            //We store the space of the previous frame.
            lastVelocityPistion = transform.position;
            // Starts at -1 so the first increment lands on slot 0; the index wraps from 4 back to
            // 0.
            int i = -1;
            while(rigidbody != null) {
                i++;
                if (i >= averageArr.Length)
                    i = 0;

                Vector3 currentPos = transform.position;
                //Remove the position distance we just added at the same point THIS next frame.
                averageVelocitySum -= averageArr[i];
                averageArr[i] = Vector3.Distance(currentPos, lastVelocityPistion);
                averageVelocitySum += averageArr[i];
                lastVelocityPistion = currentPos;
                yield return new WaitForSeconds(PICKUP_DELAY);
            }
            velocityRoutine = null;
        }

        /// <summary>
        /// Plays the enter or enter-while-held sound after these gates in order: noise allowed, not
        /// within PICKUP_DELAY of a pickup, not muted (with a magnet exception), not the first
        /// event after enable, and minTimeBetweenSounds since the last enter sound.
        /// </summary>
        private void OnCollisionEnter(Collision collision) {
            if(canMakeNoise) {
                if(Time.time < (pickupTime + PICKUP_DELAY)) {
                    return;
                }
                PhysicalObject physObj = collision.gameObject.GetComponent<PhysicalObject>();
                //If this audio manager or the object we hit is muted, stfu
                if(mute || (physObj != null && physObj.mute)) {
                    // While muted, a first contact between a magnetic pickupable and a Magnet
                    // still sounds once; the flag on the pickupable stops repeats. The first case
                    // needs a Pickupable on both objects.
                    Pickupable thisPickupable = GetComponent<Pickupable>();
                    Pickupable otherPickupable = collision.gameObject.GetComponent<Pickupable>();
                    if (thisPickupable != null && otherPickupable != null && 
                        thisPickupable.isMagnetic && !thisPickupable.playedMagnetSoundOnce &&
                        collision.gameObject.GetComponent<Magnet>() != null) {
                        thisPickupable.playedMagnetSoundOnce = true;
                    } else if(otherPickupable != null && otherPickupable.isMagnetic && !otherPickupable.playedMagnetSoundOnce &&
                        gameObject.GetComponent<Magnet>() != null) {
                        otherPickupable.playedMagnetSoundOnce = true;
                    } else {
                    return;
                    }
                }
                
                // The first collision event of any kind after enabling only sets the flag, so an
                // object spawned in contact stays quiet.
                if(!ignoredFirstCollision) {
                    ignoredFirstCollision = true;
                    return;
                }

                if(Time.time - lastPlayedEnter >= minTimeBetweenSounds) {
                    PhysicalTrigger(beingHeld ? PhysicalSoundType.EnterWhileHeld : PhysicalSoundType.Enter, collision);
                    lastPlayedEnter = Time.time;
                }
            }
        }

        /// <summary>
        /// Rolling update, throttled by stayLastTriggerTime; the timestamp advances before the mute
        /// check, so muted frames still use up the slot.
        /// </summary>
        private void OnCollisionStay(Collision collision) {
            if (!canMakeNoise) return;
            if (stayLastTriggerTime + minTimeBetweenSounds < Time.time) {
                stayLastTriggerTime = Time.time;
            } else {
                return;
            }
            if (mute || rigidbody == null) {
                return;
            }

            if(!ignoredFirstCollision) {
                ignoredFirstCollision = true;
                return;
            }
            // Passes where the average speed falls within rollingVelocity, as a 0..1 value.
            float velocityPercent = Mathf.InverseLerp(rollingVelocity.min, rollingVelocity.max, this.CurrentAverageVelocity);
            PhysicalTrigger(PhysicalSoundType.SlidingOrRolling, collision, velocityPercent);
        }

        /// <summary>
        /// lastObjectHit is cleared on every exit, before the mute check, so the next contact with
        /// the same object can play a pair sound again.
        /// </summary>
        private void OnCollisionExit(Collision collision) {
            if (!canMakeNoise) return;
            lastObjectHit = null;
            if (mute) {
                return;
            }

            if(!ignoredFirstCollision) {
                ignoredFirstCollision = true;
                return;
            }

            if(Time.time - lastPlayedLeave >= minTimeBetweenSounds) {
                // While held, only the first exit plays LeaveWhileHeld; later exits until OnDrop
                // play the normal Leave sound.
                PhysicalTrigger(beingHeld && !leaveWhenHeldPlayed ? PhysicalSoundType.LeaveWhileHeld : PhysicalSoundType.Leave, collision);
                leaveWhenHeldPlayed |= beingHeld && !leaveWhenHeldPlayed;
                lastPlayedLeave = Time.time;
            }
        }

        /// <summary>
        /// Gives the volume PhysicalTrigger would use, applied on top of the given multiplier: with
        /// average speed 0.25, velocityForMaxSound 0.5 and bounds 0..1, an enter sound with
        /// multiplier 1 evaluates GlobalObjectCollisionVolume at 0.5. Other trigger types keep the
        /// multiplier unscaled.
        /// </summary>
        public float GetCollisionVolume(float volumeMultiplier, PhysicalSoundType trigger) {
            if (trigger == PhysicalSoundType.Enter || trigger == PhysicalSoundType.EnterWhileHeld || trigger == PhysicalSoundType.Leave) {
                if (rigidbody != null) {
                    volumeMultiplier *= Mathf.Clamp(this.CurrentAverageVelocity / velocityForMaxSound, minVolume, maxVolume);
                }
            }
            return AudioController.TheAudioController.SurfaceSystem.GlobalObjectCollisionVolume.Evaluate(volumeMultiplier);
        }

        /// <summary>
        /// Lets ISpecialPhysicalSounds components on this object, then on the other, replace the
        /// normal sound; true means handled, either because one played or because this pair already
        /// sounded this frame. Either check needs a PhysicalObject on the other object.
        /// </summary>
        private bool AttemptToPlaySpecialSound(PhysicalObject specialObject, PhysicalSoundType trigger, Collision collision) {
            ISpecialPhysicalSounds[] specialSounds = GetComponents<ISpecialPhysicalSounds>();
            if (specialSounds != null && specialSounds.Length > 0) {
                PhysicalObject otherObject = collision.gameObject.GetComponent<PhysicalObject>();
                if (otherObject != null) {
                    if (otherPhysicalObjectCollisionSoundFrame == Time.frameCount) {
                        return true;
                    }

                    for (int i = 0; i < specialSounds.Length; ++i) {
                        // The first component that reports playing wins; stamping both objects
                        // makes the other object's callback for the same collision return early.
                        if (specialSounds[i].PlayASpecialSound(this, otherObject, trigger)) {
                            otherPhysicalObjectCollisionSoundFrame = Time.frameCount;
                            otherObject.otherPhysicalObjectCollisionSoundFrame = Time.frameCount;
                            return true;
                        }
                    }
                }
            }
            ISpecialPhysicalSounds[] otherSpecialSounds = collision.gameObject.GetComponents<ISpecialPhysicalSounds>();
            if (otherSpecialSounds != null && otherSpecialSounds.Length > 0) {
                PhysicalObject otherObject = collision.gameObject.GetComponent<PhysicalObject>();
                if (otherObject != null) {
                    for (int i = 0; i < otherSpecialSounds.Length; ++i) {
                        if (otherPhysicalObjectCollisionSoundFrame == Time.frameCount) {
                            return true;
                        }
                        // The other object's components get it as the first argument, as if it had
                        // triggered the sound.
                        if (otherSpecialSounds[i].PlayASpecialSound(otherObject, this, trigger)) {
                            otherPhysicalObjectCollisionSoundFrame = Time.frameCount;
                            otherObject.otherPhysicalObjectCollisionSoundFrame = Time.frameCount;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Plays the sound for one collision event: special sounds first, then the rolling loop,
        /// then a material-pair cue for another PhysicalObject or a surface cue for anything else.
        /// velocityPercent only matters for rolling.
        /// </summary>
        private void PhysicalTrigger(PhysicalSoundType trigger, Collision collision, float velocityPercent = 1f) {
            if (AttemptToPlaySpecialSound(this, trigger, collision)) {
                return;
            }
            float volumeMultiplier = 1f;
            if (trigger == PhysicalSoundType.Enter || trigger == PhysicalSoundType.EnterWhileHeld || trigger == PhysicalSoundType.Leave) {
                if (rigidbody != null) {
                    // Example: average speed 1.0 over velocityForMaxSound 0.5 gives 2, clamped to
                    // maxVolume 1, so hard drops and faster hits reach the same level.
                    volumeMultiplier = Mathf.Clamp(this.CurrentAverageVelocity / velocityForMaxSound, minVolume, maxVolume);
                }
            }
            volumeMultiplier = AudioController.TheAudioController.SurfaceSystem.GlobalObjectCollisionVolume.Evaluate(volumeMultiplier);

            // A running loop is only re-levelled here; below 0.005 it fades out and is released so
            // a later rolling contact picks a new surface.
            if (trigger == PhysicalSoundType.SlidingOrRolling && currentRollingMat != null) {
                if(velocityPercent < 0.005f) {
                    rollingAudio.Fade(0.025f, 0);
                    currentRollingMat = null;
                    return;
                }
                var cue = currentRollingMat.Stay;
                if (cue != null) {
                    MinMax v = (MinMax)cue.volumeMinMax;
                    // Maps velocityPercent into the Stay cue's volume range, e.g. 0.5 with range
                    // (0.2, 0.6) gives 0.4.
                    rollingAudio.Fade(0f, Mathf.Lerp(v.min, v.max, Mathf.Clamp01(velocityPercent)));
                }
                return;
            } else if(trigger == PhysicalSoundType.Leave || trigger == PhysicalSoundType.LeaveWhileHeld) {
                if(rollingAudio) {
                    rollingAudio.Fade(0.025f, 0);
                }
                currentRollingMat = null;
            }

            PhysicalObject physObj = collision.gameObject.GetComponent<PhysicalObject>();
            // A repeat contact with lastObjectHit skips this branch and is handled as a surface
            // hit using that object's collider material.
            if (physObj != null && physObj != lastObjectHit) {
                if (otherPhysicalObjectCollisionSoundFrame == Time.frameCount) {
                    return;
                }
                PhysicMaterial physMatThis = GetComponent<Collider>().sharedMaterial;
                PhysicMaterial physMatOther = physObj.GetComponent<Collider>().sharedMaterial;
                ParentPhysMaterial[] parentXchildRelations = TheSurfaceSystem.objectMaterialParents;

                SoundCue foundMatOnMatCue = null;

                // Looks for this collider's material among the parents and the other collider's
                // material among its children; the loops don't stop at a match, so the last match
                // wins.
                for (int i = 0; i < parentXchildRelations.Length; ++i) {
                    if (parentXchildRelations[i].material == physMatThis) {
                        for (int j = 0; j < parentXchildRelations[i].children.Length; ++j) {
                            if (parentXchildRelations[i].children[j].material == physMatOther) {
                                string physMatOnMatTitle = TheSurfaceSystem.objToObj_SoundCue_Titles[parentXchildRelations[i].children[j].id].title;
                                foundMatOnMatCue = TheSurfaceSystem.SoundCueCollection.FindSoundCue(physMatOnMatTitle);
                            }
                        }
                    }
                }

                // Without a pair entry, falls back to this material's Enter cue from the default
                // surface sounds, whatever the trigger type.
                if (foundMatOnMatCue == null) {
                    SoundCuePhyscialMat cues = TheSurfaceSystem.defaultSurfaceCollsionSounds.FindObjectsSoundCues(
                    physMatThis,
                    trigger,
                    true
                );

                    foundMatOnMatCue = cues == null ? null : cues.Enter;
                }
                // The emitter object is made even if no cue was found; it sits at the mean of all
                // contact points, or at this object's position when there are none.
                GameObject objectSound = new GameObject("Object Collision Sound");
                var soundEmitter = objectSound.AddComponent<ParticleSoundEmitter>();

                Vector3 averagePosition = Vector3.zero;
                var contactPoints = collision.contacts;
                if (contactPoints != null && contactPoints.Length > 0) {
                    for (int i = 0; i < contactPoints.Length; ++i) {
                        averagePosition += contactPoints[i].point;
                    }
                    averagePosition /= contactPoints.Length;
                } else {
                    averagePosition = transform.position;
                }
                objectSound.transform.position = averagePosition;

                if (foundMatOnMatCue != null) {
                    soundEmitter.PlaySound(foundMatOnMatCue, volumeMultiplier, audioSource);
                }
                // Stamps both objects with this frame and links them through lastObjectHit so the
                // other object's callback doesn't repeat the pair sound.
                otherPhysicalObjectCollisionSoundFrame = physObj.otherPhysicalObjectCollisionSoundFrame = Time.frameCount;
                lastObjectHit = physObj;
                physObj.lastObjectHit = this;
            } else {
                //We haven't hit a physics object, the following code is for all other collision impacts (sliding on the ground, dropping on the floor, etc.)
                PhysicMaterial surfaceMat = null;

                // Searches a 0.1-unit sphere on every layer, triggers included, for footstep
                // zones; the smallest wins, so a nested zone overrides the one around it.
                Collider[] colliders = Physics.OverlapSphere(transform.position, PICKUP_DELAY, int.MaxValue, QueryTriggerInteraction.Collide);
                float smallestSize = Mathf.Infinity;
                for(int i = 0; i < colliders.Length; ++i) {
                    var zone = colliders[i].GetComponent<FootstepZone>();
                    if(zone != null && zone.Size < smallestSize) {
                        surfaceMat = zone.MaterialToBeReferenced;
                        smallestSize = zone.Size;
                    }
                }

                // Without a zone, the surface is the material of the collider that was hit.
                if (surfaceMat == null) {
                    surfaceMat = collision.collider.sharedMaterial;
                }

                SurfaceMaterial surface = TheSurfaceSystem.FindSurface(surfaceMat);
                Collider thisCollider = GetComponent<Collider>();
                if(thisCollider != null) {
                    if (surface != null) {
                        SoundCuePhyscialMat soundCues = surface.FindObjectsSoundCues(
                            thisCollider.sharedMaterial,
                            trigger,
                            true
                        );

                        ParticleSoundEmitter source = null;
                        if (soundCues != null) {
                            var contactPoints = collision.contacts;
                            // Spawns one emitter per contact point and keeps only the last; with
                            // no contacts, one at this object's position.
                            for (int i = 0; i < contactPoints.Length; ++i) {
                                source = soundCues.SpawnEmitter(contactPoints[i].point);
                            }
                            if (source == null) {
                                source = soundCues.SpawnEmitter(transform.position);
                            }

                            // A rolling contact with no loop running loads a random Stay clip into
                            // the loop source at the speed-scaled volume; other triggers play the
                            // cue through the emitter.
                            if (trigger == PhysicalSoundType.SlidingOrRolling && currentRollingMat == null) {
                                currentRollingMat = soundCues;
                                var cue = currentRollingMat.Stay;
                                if (cue != null) {
                                    MinMax v = (MinMax)currentRollingMat.Stay.volumeMinMax;
                                    currentRollingMat.Stay.SetRandomClip(rollingAudio.Source, Mathf.Lerp(v.min, v.max, Mathf.Clamp01(velocityPercent)));
                                }
                            } else {
                                source.PlaySound(soundCues, trigger, volumeMultiplier, audioSource);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by Pickupable; starts the pickup grace period and switches enter and leave sounds
        /// to their held variants.
        /// </summary>
        public void OnPickup() {
            pickupTime = Time.time;
            beingHeld = true;
        }

        /// <summary>
        /// Re-arms the one-time LeaveWhileHeld sound for the next pickup.
        /// </summary>
        public void OnDrop() {
            beingHeld = false;
            leaveWhenHeldPlayed = false;
        }
    }

    /// <summary>
    /// Adds rotation sounds on top of the collision sounds.
    /// </summary>
    public class PhysicalObjectWithRotationalSounds : PhysicalObject {
        [SerializeField] [UnityEngine.Serialization.FormerlySerializedAs("source")] private AudioSource audioSource_Rotating;
        [SerializeField] private SoundCue rotatingSounds;
        [SerializeField] private float rotationTriggerAngle = 30;

        private Quaternion lastRotation = new Quaternion();

        /// <summary>
        /// Unity calls this instead of the base Awake, so it calls that itself. The serialized
        /// rotating source is replaced by the first AudioSource on the object.
        /// </summary>
        private void Awake() {
            base.Awake();
            lastRotation = transform.rotation;
            audioSource_Rotating = GetComponent<AudioSource>();
            enabled = true;
        }

        private void Update() {
            if (mute) {
                return;
            }
            // Plays a random rotating clip each time the object has turned rotationTriggerAngle
            // degrees from where the last one played, e.g. every 30 degrees of spin.
            if (audioSource_Rotating && Quaternion.Angle(lastRotation, transform.rotation) >= rotationTriggerAngle) {
                rotatingSounds.PlayRandomClip(audioSource_Rotating);
                lastRotation = transform.rotation;
            }
        }
    }
}
