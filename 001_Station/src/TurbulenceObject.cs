/*
 * Only carries the serialized integer saveID; its Start method is empty.
 */
using UnityEngine;


    public class TurbulenceObject : MonoBehaviour
    {
         [Tooltip("Unique ID.")]
        public int saveID;

        void Start()
        {

        }
    }
