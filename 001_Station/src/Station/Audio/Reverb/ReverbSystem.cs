/*
 * Holds the default reverb values and the per-room values. The first instance to run Awake becomes
 * the shared System. SetRoom records the current room and starts that room's fade on the master
 * mixer.
 */
using UnityEngine;

namespace Station.Audio.Reverb
{
	[System.Serializable]
	public class ReverbSystem
	{
		public ReverbRoom DefaultValues { get { return defaultValues; } }
		public ReverbRoom[] Rooms { get { return rooms; } }
		public static ReverbSystem System { get { return system; } }
		public int CurrentRoom
		{
			get
			{
				return currentRoom;
			}
		}

		[SerializeField]
		private int startingRoom;
		[SerializeField]
		private ReverbRoom defaultValues;
		[SerializeField]
		private ReverbRoom[] rooms;

		private static ReverbSystem system;
		private int currentRoom;



		public void SetRoom(int id, float strength = 1)
		{
			// An out-of-range id is ignored, and both the current room and the mixer stay as they
			// were.
			if (id >= 0 && id < rooms.Length) {
				currentRoom = id;
				rooms[currentRoom].StartInterpolation(Mixer.MasterMixer.theAudioMixer, strength);
			}
		}

		public void Awake()
		{
			// Later instances leave System unchanged.
			if (system == null) {
				system = this;
			}
		}
	}
}
