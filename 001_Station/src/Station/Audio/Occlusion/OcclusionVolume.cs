/*
 * A serializable holder for one wall type. The occlusion pass reads it from each hit box to choose
 * between mute, normal occlusion or ignore.
 */
using System;

using UnityEngine;

namespace Station.Audio.Occlusion
{
	[Serializable]
	public class OcclusionVolume
	{
		[SerializeField]
		public AudioObstruction.ObstructionWallType obstructionWallType;


		public OcclusionVolume(AudioObstruction.ObstructionWallType obstructionWallType)
		{
			this.obstructionWallType = obstructionWallType;
		}
	}
}
