/*
 * Makes a carryable magnet that tracks two kinds of objects inside its trigger sphere:
 * non-kinematic magnetic Pickupables and kinematic objects tagged MagPad. While the player is
 * within 15 units, each Update pulls the magnet toward the nearest MagPad. It also pulls each
 * magnetized object toward the focalObject entry chosen by that object's magValue, or snaps it
 * there. Collisions attach magnetic objects as children with gravity off, and trigger exit undoes
 * that. Enter and leave sounds go through PlayASpecialSound with a minimum gap between plays.
 */
using Station.Audio;
using System;
using UnityEngine;

namespace Station.Interaction
{
    public class Magnet : Pickupable, ISpecialPhysicalSounds
    {
        [SerializeField]
        public SphereCollider magneticPoint;

        public Pickupable[] MagnetizedObjects
        {
            get
            {
                return this.magnetizedObjects;
            }
        }

        public GameObject[] KinematicMagnetizedObjects
        {
            get
            {
                return kinematicMagnetizedObjects;
            }
        }

        [SerializeField]
        [Range(0f, 300f)]
        public float magneticStrength = 100f;

        /// <summary>
        /// Fixed-size slot arrays in which null marks a free slot. A sixth magnetic object, or a
        /// fifth MagPad, finds no free slot and is simply not tracked.
        /// </summary>
        private GameObject[] kinematicMagnetizedObjects = new GameObject[4];
        private Pickupable[] magnetizedObjects = new Pickupable[5];

        /// <summary>
        /// Holds the current object's magValue, used as an index into focalObject, so every
        /// magValue must be a valid index there.
        /// </summary>
        private int indexer;

        public GameObject playerGuy;
        public GameObject[] focalObject;
        public bool[] focalObjectBools;

        [SerializeField]
        private AudioSource as_MagnetSounds;

        [SerializeField]
        private SoundCue sc_MagnetEnter;
        [SerializeField]
        private SoundCue sc_MagnetLeave;
        [SerializeField]
        private float minTimeBetweenSounds = 0.1f;
        [SerializeField]
        private float minVolume = 0.25f;

        private float lastPlayedEnterSound;
        private float lastPlayedLeaveSound;

        private void Start()
        {
            playerGuy = Player.ThePlayer.gameObject;
            // Strength is quartered unless the fixed timestep is exactly 0.005 s. For example, the
            // default 100 becomes 25.
            if(Time.fixedDeltaTime != 0.005f)
            {
                magneticStrength /= 4;
            }
        }
        private void Update()
        {
            // All pulling and snapping stops while the player is 15 or more units away.
            if (Vector3.Distance(playerGuy.transform.position, transform.position) < 15)
            {
                // Children from index 10 onward are given this magnet's velocity, so each of them
                // needs a Rigidbody.
                for (int i = 10; i < gameObject.transform.childCount; i++)
                {
                    gameObject.transform.GetChild(i).GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
                }

                Vector3 newForce = Vector3.zero;

                int numberOfObjects = 0;

                GameObject closestObject = null;
                // The radius start value is replaced by the first non-null entry's distance. Any
                // listed MagPad can therefore be chosen, and only the single nearest one
                // contributes force.
                float closestDistance = magneticPoint.radius;

                for (int i = 0; i < kinematicMagnetizedObjects.Length; i++)
                {
                    if (kinematicMagnetizedObjects[i])
                    {
                        if (!closestObject)
                        {
                            closestObject = kinematicMagnetizedObjects[i];
                            closestDistance = Vector3.Distance(closestObject.transform.position, transform.position);
                        }
                        else
                        {
                            if (Vector3.Distance(transform.position, kinematicMagnetizedObjects[i].transform.position) < closestDistance)
                            {
                                closestObject = kinematicMagnetizedObjects[i];
                                closestDistance = Vector3.Distance(transform.position, kinematicMagnetizedObjects[i].transform.position);
                            }
                        }
                    }
                }

                if (closestObject)
                {
                    newForce += (closestObject.transform.position - transform.position).normalized * magneticStrength;
                    numberOfObjects++;
                }

                // The pull toward the pad acts only while gravity is on and the magnet is not the
                // carried object. The force is scaled by mass and divided by 3; for example,
                // strength 25 and mass 2 give about 16.7.
                if (numberOfObjects != 0 && GetComponent<Rigidbody>().useGravity)
                {
                    if (Pickupable.CarriedObject == null || gameObject != Pickupable.CarriedObject.gameObject)
                    {
                        GetComponent<Rigidbody>().AddForce((newForce * GetComponent<Rigidbody>().mass) / 3);
                    }
                }


                //Loop for slapping mag objects to the magnet, Also takes care of scaling the pull
                for (int i = 0; i < magnetizedObjects.Length; i++)
                {
                    if (magnetizedObjects[i])
                    {
                        // Each object is drawn to its own focal point rather than the magnet's
                        // centre.
                        indexer = magnetizedObjects[i].magValue;

                        if (Pickupable.CarriedObject)
                        {
                            // While anything is carried, an object that is neither carried nor a
                            // child of the magnet is pulled. A child that is not carried is
                            // snapped to its focal point. The carried object itself is detached
                            // from the magnet.
                            if (Pickupable.CarriedObject.gameObject != magnetizedObjects[i].gameObject && magnetizedObjects[i].gameObject.transform.parent != gameObject.transform)
                            {
                                // The pull fades linearly with distance: at a quarter of the
                                // radius it is 0.75 of the strength, and at or beyond the radius
                                // it is 0.
                                magnetizedObjects[i].GetComponent<Rigidbody>().AddForce((focalObject[indexer].transform.position - magnetizedObjects[i].transform.position).normalized * magneticStrength * Mathf.Clamp01(1f - (Vector3.Distance(focalObject[indexer].transform.position, magnetizedObjects[i].transform.position) / magneticPoint.radius)));
                            }
                            else if (Pickupable.CarriedObject != magnetizedObjects[i])
                            {
                                magnetizedObjects[i].transform.position = focalObject[indexer].transform.position;
                            }
                            else
                            {
                                magnetizedObjects[i].gameObject.transform.parent = null;
                            }
                        }
                        //Exception if the object is too close to the magnet, the object must be slapped on.
                        else if (magnetizedObjects[i].magDistance < Vector3.Distance(focalObject[indexer].transform.position, magnetizedObjects[i].gameObject.transform.position) && magnetizedObjects[i].gameObject.transform.parent != gameObject.transform)
                        {
                            magnetizedObjects[i].GetComponent<Rigidbody>().AddForce((focalObject[indexer].transform.position - magnetizedObjects[i].transform.position).normalized * magneticStrength * Mathf.Clamp01(1f - (Vector3.Distance(focalObject[indexer].transform.position, magnetizedObjects[i].transform.position) / magneticPoint.radius)));
                        }
                        else
                        {
                            magnetizedObjects[i].transform.position = focalObject[indexer].transform.position;
                        }

                    }

                }
            }
        }

        /// <summary>
        /// A magnetic object's mass is cut to 0.0001 so the pulls dominate. It takes the first free
        /// slot and its PhysicalObject, which must exist, is muted.
        /// </summary>
        private void OnTriggerEnter(Collider c)
        {
            if (c.GetComponent<Rigidbody>())
            {
                if (c.transform.GetComponent<Rigidbody>().isKinematic == false)
                {
                    //Turn off physics on mag objects so magnet has total control.
                    if (c.transform.GetComponent<Pickupable>() && c.transform.GetComponent<Pickupable>().isMagnetic)
                    {
                        c.transform.GetComponent<Rigidbody>().mass = .0001f;

                        for (int i = 0; i < magnetizedObjects.Length; i++)
                        {
                            if (!magnetizedObjects[i])
                            {
                                magnetizedObjects[i] = c.GetComponent<Pickupable>();
                                magnetizedObjects[i].GetComponent<PhysicalObject>().mute = true;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Kinematic objects are listed only if tagged MagPad. An existing entry found
                    // before a free slot ends the search without adding it again.
                    for (int i = 0; i < kinematicMagnetizedObjects.Length; i++)
                    {
                        if (kinematicMagnetizedObjects[i] == c.gameObject)
                        {
                            break;
                        }
                        if (kinematicMagnetizedObjects[i] == null && c.gameObject.CompareTag("MagPad"))
                        {
                            kinematicMagnetizedObjects[i] = c.gameObject;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the entry and contact changes: detaches the object, sets its mass to 1 rather
        /// than a saved value, zeroes magDistance, turns gravity back on, and frees its slot with
        /// sound unmuted.
        /// </summary>
        private void OnTriggerExit(Collider c)
        {
            if (c.GetComponent<Rigidbody>())
            {
                if (c.transform.GetComponent<Rigidbody>().isKinematic == false)
                {
                    if (c.transform.GetComponent<Pickupable>() && c.transform.GetComponent<Pickupable>().isMagnetic)
                    {
                        if (c.transform.parent == gameObject.transform)
                        {
                            c.transform.parent = null;
                        }

                        c.transform.GetComponent<Rigidbody>().mass = 1;
                        c.transform.GetComponent<Pickupable>().magDistance = 0;
                        c.transform.GetComponent<Rigidbody>().useGravity = true;


                        //remove the mag Object from the Slot
                        for (int i = 0; i < magnetizedObjects.Length; i++)
                        {
                            if (magnetizedObjects[i] == c.transform.GetComponent<Pickupable>())
                            {
                                magnetizedObjects[i].GetComponent<PhysicalObject>().mute = false;
                                magnetizedObjects[i].playedMagnetSoundOnce = false;
                                magnetizedObjects[i] = null;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < kinematicMagnetizedObjects.Length; i++)
                    {
                        if (kinematicMagnetizedObjects[i] == c.gameObject)
                        {
                            kinematicMagnetizedObjects[i] = null;
                            break;
                        }
                    }
                }
            }
        }

        private void OnCollisionEnter(Collision collide)
        {
            Rigidbody rb = collide.gameObject.GetComponent<Rigidbody>();

            // Collisions attach objects only while they are non-kinematic and the magnet has fewer
            // than 15 children.
            if (rb && rb.isKinematic == false && gameObject.transform.childCount < 15)
            {
                //This takes care of an object hitting a magnet while the player is dragging another around. Those objects are welcome to join.
                if (Pickupable.CarriedObject && collide.gameObject.GetComponent<Pickupable>())
                {
                    // While the player carries something, other magnetic objects that bump the
                    // magnet are attached without the enter sound.
                    if (collide.gameObject.GetComponent<Pickupable>().isMagnetic && Pickupable.CarriedObject.gameObject != collide.gameObject && collide.gameObject.transform.parent != gameObject.transform)
                    {
                        collide.gameObject.transform.parent = gameObject.transform;
                        rb.useGravity = false;
                        rb.freezeRotation = true;
                        rb.velocity = Vector3.zero;
                        // Records the contact distance from the object's focal point. Update later
                        // keeps pulling only while the object is farther than this.
                        collide.gameObject.GetComponent<Pickupable>().magDistance = Vector3.Distance(focalObject[collide.gameObject.GetComponent<Pickupable>().magValue].transform.position, collide.gameObject.transform.position);
                    }
                }
                else if (collide.gameObject.GetComponent<Pickupable>() && collide.gameObject.GetComponent<Pickupable>().isMagnetic && collide.gameObject.transform.parent != gameObject.transform)
                {
                    PhysicalObject collided = collide.gameObject.GetComponent<PhysicalObject>();
                    PhysicalObject us = GetComponent<PhysicalObject>();

                    if (collided != null && us != null)
                    {
                        PlayASpecialSound(us, collided, PhysicalSoundType.Enter);
                    }

                    collide.gameObject.transform.parent = gameObject.transform;
                    rb.useGravity = false;
                    rb.freezeRotation = true;
                    rb.velocity = Vector3.zero;
                    collide.gameObject.GetComponent<Pickupable>().magDistance = Vector3.Distance(focalObject[collide.gameObject.GetComponent<Pickupable>().magValue].transform.position, collide.gameObject.transform.position);
                }
            }
        }

        /// <summary>
        /// Pins the magnet in place by freezing every position and rotation axis and clearing its
        /// velocity.
        /// </summary>
        void StickIt()
        {
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        /// <summary>
        /// Returns true for any magnetic partner unless the trigger is sliding or rolling, even
        /// when the sound is throttled. Volume is clamped to the range minVolume to 1.5; for
        /// example, a raw 0.1 becomes 0.25.
        /// </summary>
        public bool PlayASpecialSound(PhysicalObject specialObject, PhysicalObject other, PhysicalSoundType trigger)
        {
            if (trigger != PhysicalSoundType.SlidingOrRolling)
            {
                if (other.GetComponent<Pickupable>() != null && other.GetComponent<Pickupable>().isMagnetic)
                {
                    float volume = Mathf.Clamp(specialObject.GetCollisionVolume(1f, trigger), minVolume, 1.5f);
                    switch (trigger)
                    {
                        case PhysicalSoundType.Enter:
                        case PhysicalSoundType.EnterWhileHeld:
                            // Enter and leave sounds keep separate timestamps. With the 0.1
                            // default, an enter sound at 2.00 s blocks further enter sounds until
                            // 2.10 s.
                            if (Time.time >= lastPlayedEnterSound + minTimeBetweenSounds)
                            {
                                lastPlayedEnterSound = Time.time;
                                sc_MagnetEnter.PlayRandomClip(as_MagnetSounds, volume);
                            }
                            break;
                        case PhysicalSoundType.Leave:
                        case PhysicalSoundType.LeaveWhileHeld:
                            if (Time.time >= lastPlayedLeaveSound + minTimeBetweenSounds)
                            {
                                lastPlayedLeaveSound = Time.time;
                                sc_MagnetLeave.PlayRandomClip(as_MagnetSounds, volume);
                            }
                            break;
                    }
                    return true;
                }
            }

            return false;
        }
    }
}
