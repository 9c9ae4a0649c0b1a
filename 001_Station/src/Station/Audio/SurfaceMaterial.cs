/*
 * Maps the object materials touching one surface PhysicMaterial to their SoundCuePhyscialMat
 * entries. FindObjectsSoundCues returns the first entry for the material only if that entry
 * resolves a cue for the sound type.
 */
using UnityEngine;
using System;

namespace Station.Audio
{
	[Serializable]
	public class SurfaceMaterial
	{
		[SerializeField]
		public PhysicMaterial surfaceMaterial;

		[SerializeField]
		SoundCuePhyscialMat[] objectSoundCues;

		[HideInInspector]
		[SerializeField]
		bool editorCarrotOpenned;

		public SoundCuePhyscialMat FindObjectsSoundCues(PhysicMaterial material, PhysicalSoundType soundType, bool revertBackToDefaultObjectsSounds = true)
		{
			// A null material returns null without trying the default surface.
			if (material == null)
				return null;

			for (int i = 0; i < objectSoundCues.Length; i++)
			{
				if (objectSoundCues[i].material == material)
				{
					// found a material for this object, return so we don't look at the default ones to return
					if (objectSoundCues[i].GetSoundCue(soundType) != null)
						return objectSoundCues[i];

					break;
				}
			}

			// Retries once on the default surface. Passing false there stops the search from
			// repeating.
			if (revertBackToDefaultObjectsSounds)
				return AudioController.TheAudioController.SurfaceSystem.defaultSurfaceCollsionSounds.FindObjectsSoundCues(material, soundType, false);

			return null;
		}
	}
}
