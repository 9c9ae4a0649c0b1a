/*
 * Each frame, if a ReverbSystem exists and its current room differs from the chosen room, this
 * asks it to switch rooms at the chosen strength.
 */
using UnityEngine;

namespace Station.Audio.Reverb
{
	public class ReverbDebug : MonoBehaviour
	{
		[SerializeField]
		private RoomPointer reverbRoom;

		private int currentReverbRoom;



		private void Update()
		{
			if (ReverbSystem.System != null && reverbRoom.room != ReverbSystem.System.CurrentRoom) {
				ReverbSystem.System.SetRoom(currentReverbRoom = reverbRoom.room, reverbRoom.strength);
			}
		}
	}
}
