/*
 * Debug keys: releasing keypad 1, 2 or 3 calls DestroyAllPlayers and then spawns at a, b or c. If
 * several keys are released in one frame, the spawns run in that order.
 */
using UnityEngine;

namespace Station.Audio.Demo
{
    public class SpawnPointDemo : MonoBehaviour
    {
        public PlayerSpawn a, b, c;

        void Update()
        {
            if(Input.GetKeyUp(KeyCode.Keypad1))
            {
                Spawn(a);
            }
            if(Input.GetKeyUp(KeyCode.Keypad2))
            {
                Spawn(b);
            }
            if(Input.GetKeyUp(KeyCode.Keypad3))
            {
                Spawn(c);
            }
        }

        void Spawn (PlayerSpawn spawn)
        {
            PlayerSpawn.DestroyAllPlayers();
            spawn.SpawnPlayer(null);
        }

    }
}
