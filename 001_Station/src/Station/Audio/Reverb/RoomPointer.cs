/*
 * Refers to a reverb room by index, with a strength from 0 to 1. The name constructor takes the
 * first room whose name matches in the AudioController's reverb system, or -1 if none matches.
 */
using UnityEngine;

namespace Station.Audio.Reverb
{
	[System.Serializable]
	public struct RoomPointer
	{
		[SerializeField]
		public int room;
		[SerializeField, Range(0, 1)]
		public float strength;

		public RoomPointer(int roomNumer, float strength = 1)
		{
			this.room = roomNumer;
			this.strength = strength;
		}

		public RoomPointer(string name, float strength = 1)
		{
			this.strength = strength;
			ReverbRoom[] rooms = AudioController.TheAudioController.TheMixer.TheReverbSystem.Rooms;
			for (int i = 0; i < rooms.Length; i++) {
				if (rooms[i].roomName == name) {
					this.room = i;
					return;
				}
			}
			this.room = -1;
		}

		public ReverbRoom GetRoom
		{
			get
			{
				// The array is indexed directly, so room must be a valid index, and -1 fails here.
				return AudioController.TheAudioController.TheMixer.TheReverbSystem.Rooms[this.room];
			}
		}
	}
}
