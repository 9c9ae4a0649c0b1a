using Station.Interaction;
using Station.Audio;
using UnityEngine;

namespace Station
{
    namespace InteractiveSocket
    {
        /// <summary>
        /// Script placed on a socket to determine where a plug should fit.
        /// </summary>
        public class Socket : MonoBehaviour
        {
            [SerializeField]
            [Tooltip("The type of socket and what can be plugged into it.")]
            private uint socketType = 0;

            [SerializeField]
            [Tooltip("The current plug in this Socket.")]
            private Plug currentPlug;

            [SerializeField]
            private AudioSource audioSource;

            [SerializeField]
            SoundCue pluggedin;
            [SerializeField]
            SoundCue unplugged;

            [SerializeField]
            float dockingAnimationTime = 0.25f;

            /// <summary>
            /// Gets the transform's position that the plug will be set to as a docking position.
            /// </summary>
            /// <value>The position of the socket.</value>
            public Vector3 SocketLocation
            {
                get { return transform.position; }
            }

            /// <summary>
            /// Gets the transform's rotation that the plug will be set to as a docking rotation.
            /// </summary>
            /// <value>The rotation of the socket.</value>
            public Quaternion SocketRotation
            {
                get { return transform.rotation; }
            }

            /// <summary>
            /// Gets the docking time so the Plug can execute the docking execution easily.
            /// Getter only.
            /// </summary>
            /// <value>The time it takes to dock the piece.</value>
            public float DockingTime
            {
                get { return dockingAnimationTime; }
            }

            /// <summary>
            /// Monobehaviour Start function
            /// </summary>
            void Start()
            {
                if (currentPlug != null)
                {
                    currentPlug.transform.position = SocketLocation;
                    currentPlug.transform.rotation = SocketRotation;
                }
            }

            /// <summary>
            /// When plug and socket collides, the plug will initiate the animation and directing towards this socket.
            /// </summary>
            /// <param name="other">Other.</param>
            void OnTriggerEnter(Collider other)
            {
                // Ignores other triggers and refuses a second plug while one is docked.
                if(other.isTrigger || currentPlug != null)
                {
                    return;
                }

                Plug plug = other.GetComponent<Plug>();
                if (plug != null)
                {
                    // Sound first, then Dock, then record the plug; Detatch uses currentPlug, so
                    // it must be set here.
                    pluggedin.PlayRandomClip(audioSource);
                    plug.Dock(this);
                    currentPlug = plug;
                }
            }

            /// <summary>
            /// Always undocks the stored plug and ignores the argument; calling it with no plug
            /// docked throws.
            /// </summary>
            public void Detatch (Plug plug)
            {
                unplugged.PlayRandomClip(audioSource);
                currentPlug.Undock();
                currentPlug = null;
            }
        }
    }
}
