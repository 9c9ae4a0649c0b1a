using Station;
using Station.Audio;
using Station.Interaction;
using System.Collections;
using UnityEngine;

namespace Station
{
    /// <summary>
    /// Script that resides on the "male" part of the socketing
    /// </summary>
    /// 
    namespace InteractiveSocket
    {

        /// <summary>
        /// Docks into a Socket of matching use and frees itself when picked up again.
        /// </summary>
        public class Plug : MonoBehaviour, PickupableActionListener
        {
            [SerializeField]
            [Tooltip("The type of socket and what can be plugged into it.")]
            private uint socketType = 0;

            [SerializeField]
            [Tooltip("The current Socket this is set in.")]
            private Socket currentSocket;

            #region
            private Coroutine interpolatingRoutine;
            #endregion

            /// <summary>
            /// Gets the Socket Type that this plug is (used for matching the plug with the corresponding socket).
            /// </summary>
            /// <value>The type of the socket.</value>
            public uint SocketType
            {
                get { return socketType; }
            }

            /// <summary>
            /// Monobehaviour Start function
            /// </summary>
            void Start()
            {
                Pickupable pi = GetComponent<Pickupable>();
                pi.AddEventListener(this);
            }

            /// <summary>
            /// Sets the current socket that this Plug is docked to.
            /// </summary>
            /// <param name="socket"> The socket that this plug is docking to.</param>
            public void Dock(Socket socket)
            {
                // If we are currently carrying/holding this object...
                Pickupable pickupable = GetComponent<Pickupable>();
                // A held plug is dropped first so the player's carry logic doesn't keep moving it
                // during the dock.
                if (pickupable == Pickupable.CarriedObject)
                {
                    // Drop it.
                    Pickupable.DropObject(pickupable);
                }

                // Stop any risk of performing physics collisions during transitions.
                PhysicalObject physObj = GetComponent<PhysicalObject>();
                if(physObj != null)
                {
                    physObj.enabled = false;
                }

                // Make this piece controlled or influenced only be animations.
                Rigidbody rigidBody = GetComponent<Rigidbody>();
                // Kinematic so gravity and collisions don't fight the interpolation.
                rigidBody.isKinematic = true;

                interpolatingRoutine = StartCoroutine(InterpolateToSocket(socket.SocketLocation, socket.SocketRotation, socket.DockingTime));
                // Set after starting the routine; OnPickup relies on this reference to detach.
                currentSocket = socket;
            }

            /// <summary>
            /// Reverses Dock: stops any unfinished interpolation and gives the plug back to
            /// physics.
            /// </summary>
            internal void Undock()
            {
                if(interpolatingRoutine != null)
                {
                    StopCoroutine(interpolatingRoutine);
                    interpolatingRoutine = null;
                }

                PhysicalObject physObj = GetComponent<PhysicalObject>();
                if (physObj != null)
                {
                    physObj.enabled = true;
                    // Makes the next collision count rather than being skipped by PhysicalObject.
                    physObj.SkipIgnoreFirstCollision();
                    physObj.mute = false;
                }

                Rigidbody rigidBody = GetComponent<Rigidbody>();
                rigidBody.isKinematic = false;

                currentSocket = null;
            }

            /// <summary>
            /// Implementation of PickupableActionListener
            /// </summary>
            public void OnPickup()
            {
                if (currentSocket != null)
                {
                    currentSocket.Detatch(this);
                }
            }

            /// <summary>
            /// Implementation of PickupableActionListener
            /// </summary>
            public void OnDrop()
            {
                
            }

            /// <summary>
            /// Docking animation that moves the plug into the socket over the given time.
            /// </summary>
            /// <param name="endPos">final position for the plug</param>
            /// <param name="endRot">final rotation for the plug</param>
            /// <param name="time">time it takes in seconds to do the full transition</param>
            /// <returns></returns>
            private IEnumerator InterpolateToSocket(Vector3 endPos, Quaternion endRot, float time)
            {
                float startTime = Time.time;
                float endTime = startTime + time;

                Vector3 startPos = transform.position;
                Quaternion startRot = transform.rotation;

                float percent = 0.0f;

                // A zero or negative time skips the loop and snaps straight to the end.
                while (time > 0.0f && (percent = Mathf.InverseLerp(startTime, endTime, Time.time)) < 1.0f)
                {
                    transform.position = Vector3.Lerp(startPos, endPos, percent);
                    transform.rotation = Quaternion.Lerp(startRot, endRot, percent);

                    yield return new WaitForEndOfFrame();
                }

                transform.position = endPos;
                transform.rotation = endRot;

                interpolatingRoutine = null;
            }
        }
    }
}
