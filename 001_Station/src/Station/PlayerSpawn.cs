using UnityEngine;
using Station.Audio;

namespace Station
{
	/// <summary>
	/// use this to spawn the player into the world
	/// </summary>
	public class PlayerSpawn : MonoBehaviour
	{
		[SerializeField] private GameObject PlayerPrefab;

		[SerializeField] public bool spawnHere;
        [SerializeField] private SoundZoneProperties[] playAudioOnSpawn;

		[SerializeField] private SceneCulling sceneCuller;

		private void Start()
		{
			if(this.spawnHere)
				this.SpawnPlayer();
		}

		/// <summary>
		/// Spawns a player at the position of the PlayerSpawn
		/// if a player already exists (in or above the scene), it gets moved to the position of the PlayerSpawn
		/// </summary>
		public Player SpawnPlayer(Transform spawnPoint = null)
		{

			if (sceneCuller)
			{
				// Hands the master role from the current master culler to this spawn's culler and
				// stops the old culler's coroutines; if none is master, this culler is not
				// promoted.
				SceneCulling[] otherSpawnpoints = GameObject.FindObjectsOfType<SceneCulling>();
				//stop the distal setup of the current master culler and make this culler the master
				for (int i = 0; i < otherSpawnpoints.Length; i++)
				{
					if(otherSpawnpoints[i].isMasterSceneCuller)
					{
						SceneCulling oldCuller = otherSpawnpoints[i];
						oldCuller.isMasterSceneCuller = false;
						oldCuller.StopAllCoroutines();

						sceneCuller.isMasterSceneCuller = true;

						break;
					}
				}
			}

			// Reuses an existing Player instead of instantiating a second one.
			Player p = UnityEngine.Object.FindObjectOfType<Player>();
			if (p)
			{
				p.MovePlayer (this.transform.position);
			}
			else {
				GameObject instance = UnityEngine.Object.Instantiate<GameObject>(this.PlayerPrefab);
				p = instance.GetComponent<Player>();

			}
			if(spawnPoint == null)
			{
				spawnPoint = this.transform;
			}
			// Position is set again here so an explicit spawnPoint overrides the move above.
			p.transform.position = spawnPoint.position;
			p.transform.rotation = spawnPoint.rotation;
            for (int i = 0; i < playAudioOnSpawn.Length; i++)
            {
                // Registers each spawn sound zone with the organizer matching its type.
                AudioController.TheAudioController.GetOrganizer(playAudioOnSpawn[i].type).AddZone(playAudioOnSpawn[i]);
            }
            return p;
		}

		public static void DestroyAllPlayers(){
			Player[] players = UnityEngine.Object.FindObjectsOfType<Player>();
			foreach(Player p in players)
			{
				// Destroyed at once, so a spawn right after this makes a new player instead of moving
				// the old one.
				UnityEngine.Object.DestroyImmediate(p.gameObject);
			}
		}
	}

}
