/*
 * Puts a tracked collider back where it started when it leaves this object's trigger. Start
 * records the collider's position and rotation, and OnTriggerExit restores them and stops its
 * motion.
 */
using UnityEngine;


namespace Audio{
    namespace Demo{

        /// <summary>
        /// When a collider exits a certain zone it will reset its position.
        /// </summary>
        public class ResetPosition : MonoBehaviour {
            [SerializeField] 
            Collider obj;
            Vector3 startPos;
            Quaternion startRot;
            [SerializeField] bool resetRotation = true;

            public void Start(){
                startPos = obj.transform.position;
                startRot = obj.transform.rotation;
            }

            void OnTriggerExit(Collider c){
                if (c == obj){
                    obj.transform.position = startPos;
                    if (resetRotation){
                        obj.transform.rotation = startRot;
                    }
                    // Clearing both velocities stops the object carrying its earlier motion past
                    // the reset; obj must have a Rigidbody.
                    obj.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                    obj.GetComponent<Rigidbody>().velocity = Vector3.zero;
                }
            }
        }
    }

}
