/*
 * A Box collider volume that carries an OcclusionVolume. The occlusion pass casts its raycast hits
 * to this type to read the wall type.
 */
using System;

using UnityEngine;
using Station.SimpleVolumes.Colliders;

namespace Station.Audio.Occlusion
{
	[Serializable]
	public class AudioOcclusionBox : Box
	{
		[SerializeField]
		public OcclusionVolume occlusion;


		public AudioOcclusionBox(Vector3 position, Vector3 rotation, Vector3 size, OcclusionVolume occlusion)
			: base(position, rotation, size)
		{
			this.occlusion = occlusion;
		}
	}
}
