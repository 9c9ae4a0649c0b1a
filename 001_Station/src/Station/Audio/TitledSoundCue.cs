/*
 * A SoundCue that also carries a title string.
 */
using System;
using UnityEngine;

namespace Station.Audio
{
	[Serializable]
	public class TitledSoundCue : SoundCue
	{
		[SerializeField]
		bool editorCarrotOpenned;

		[SerializeField]
		public string title;
	}
}
