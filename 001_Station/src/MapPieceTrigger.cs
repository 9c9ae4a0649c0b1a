using UnityEngine;

/// <summary>
/// Trigger volume that either reveals roomName or, when a floor flag is set, moves the map to that
/// deck.
/// </summary>
public class MapPieceTrigger : MonoBehaviour
{

    public string roomName;
    public bool isFirstFloor;
    public bool isSecondFloor;
    public MapLoad playerMap;

    private void OnTriggerEnter(Collider collide)
    {
        if (collide.CompareTag("Player"))
        {
            // With neither flag set, this is a room trigger. If both flags are set, isFirstFloor
            // wins.
            if (isFirstFloor == false && isSecondFloor == false)
            {
                playerMap.LoadMapPiece(roomName);
            }
            else
            {
                // onFloor2 must be set before LoadMapF1/F2 runs, because those methods read it to
                // decide whether to show the player icon.
                playerMap.isFloor2Active = true;

                //sets bool isFloor2Active and loads first floor if going to floor one
                if (isFirstFloor == true)
                {
                    playerMap.onFloor2 = false;
                    playerMap.LoadMapF1();
                }
                //loads map if going to second floor
                else
                {
                    playerMap.onFloor2 = true;
                    playerMap.LoadMapF2();
                }
            }
        }
    }
}
