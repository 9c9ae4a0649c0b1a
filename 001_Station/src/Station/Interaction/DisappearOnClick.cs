/*
 * Reports a collected item to the bridge door object when OnKillSelf is called, choosing calls by
 * the flags set on this object. Calls are ignored until AllowDestroy runs two seconds after Start.
 * Each flag is checked separately, so several can fire in one call. The science wing flag and both
 * note piece flags all lead to the same ScienceWing call.
 */
using UnityEngine;


namespace Station.Interaction
{
    public class DisappearOnClick : MonoBehaviour
    {

        public bool isAiden, isMila, isSilas, isScienceWing, isNotePiece1, isNotePiece2;
        public TextTyperDoor maintainenceDoor;
        public UniqueARCardFunction bridgeDoor;

        bool allowCommunication;
        // Use this for initialization
        void Start()
        {
            // Invoke takes the method by name, so renaming AllowDestroy stops the delay from ever
            // ending.
            Invoke("AllowDestroy", 2);
        }

        void AllowDestroy()
        {
            allowCommunication = true;
        }

        public void OnKillSelf()
        {
            if (allowCommunication)
            {
                if (isAiden)
                {
                    bridgeDoor.haveBraceletAiden = true;
                    bridgeDoor.Maintenance();
                }
                if (isMila)
                {
                    bridgeDoor.haveBraceletMila = true;
                    bridgeDoor.Bridge();
                }
                if (isSilas)
                {
                    bridgeDoor.LabOpen();
                }
                if (isScienceWing)
                {
                    bridgeDoor.ScienceWing();
                }
                if (isNotePiece1)
                {
                    bridgeDoor.ScienceWing();
                }
                if (isNotePiece2)
                {
                    bridgeDoor.ScienceWing();
                }

            }
        }

    }

}
