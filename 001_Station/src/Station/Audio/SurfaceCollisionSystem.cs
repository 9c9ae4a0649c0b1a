/*
 * Holds the collision-sound settings. These are the SoundCueCollection that cue names resolve
 * against, a default SurfaceMaterial and per-surface ones, object-on-object cue titles, material
 * parent lists and a global volume curve. FindSurface returns the first entry whose
 * surfaceMaterial matches. For a null or unmatched material it returns the default.
 */
using UnityEngine;
using System;

namespace Station.Audio
{
	[System.Serializable]
	public class SurfaceCollisionSystem
	{
		[SerializeField]
		bool editorCarrotExpanded;

		[SerializeField]
		SoundCueCollection soundCues;
		public SoundCueCollection SoundCueCollection { get { return soundCues; } }

		[SerializeField]
		public SurfaceMaterial defaultSurfaceCollsionSounds;
		[SerializeField]
		SurfaceMaterial[] objectToSurfaceCollisionSounds;
		[SerializeField]
		public MatOnMatTitlePointer[] objToObj_SoundCue_Titles;

		//has all the list of materials that are the parents of others
		[SerializeField]
		public ParentPhysMaterial[] objectMaterialParents;

		[SerializeField]
		AnimationCurve globalObjectCollisionVolume;
		public AnimationCurve GlobalObjectCollisionVolume { get { return globalObjectCollisionVolume; } }

		public SurfaceMaterial FindSurface(PhysicMaterial material)
		{
			if (material == null) return defaultSurfaceCollsionSounds;

			for (int i = 0; i < objectToSurfaceCollisionSounds.Length; i++)
			{
			 if (objectToSurfaceCollisionSounds[i].surfaceMaterial == material)
				{
					return objectToSurfaceCollisionSounds[i];
				}
			}

			return defaultSurfaceCollsionSounds;
		}
	}
}
