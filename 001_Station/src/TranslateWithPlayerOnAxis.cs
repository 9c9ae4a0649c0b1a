/*
 * Each frame, moves this object along one chosen axis to follow the player camera's coordinate on
 * that axis, passed through clamp.Clamp. The other two coordinates stay where they are.
 */
using UnityEngine;


public class TranslateWithPlayerOnAxis : MonoBehaviour
{

    public Axis axis;
    public MinMax clamp;

    private void Update()
    {
        Camera pCam = Station.Player.Camera;

        // Nothing moves while the player has no camera.
        if (pCam != null)
        {

            Vector3 newPos = this.transform.position;

            switch (this.axis)
            {
                case Axis.X:
                    newPos.x = this.clamp.Clamp(pCam.transform.position.x);
                    break;
                case Axis.Y:
                    newPos.y = this.clamp.Clamp(pCam.transform.position.y);
                    break;
                case Axis.Z:
                    newPos.z = this.clamp.Clamp(pCam.transform.position.z);
                    break;
            }

            this.transform.position = newPos;

        }


    }



}
