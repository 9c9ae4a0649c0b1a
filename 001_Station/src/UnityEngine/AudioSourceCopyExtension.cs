/*
 * Copies playback, mixing and 3D settings from one AudioSource onto another and returns the target
 * so calls can be chained. The pool in AudioSourcePlayOneShotImprovedExtension uses it before
 * setting its own clip, volume and loop.
 */
namespace UnityEngine
{
	public static class AudioSourceCopyExtension
	{
		public static AudioSource CopyValuesTo(this AudioSource original, AudioSource target)
		{
			target.clip = original.clip;
			target.outputAudioMixerGroup = original.outputAudioMixerGroup;
			target.mute = original.mute;
			target.bypassEffects = original.bypassEffects;
			target.bypassListenerEffects = original.bypassListenerEffects;
			target.bypassReverbZones = original.bypassReverbZones;
			target.playOnAwake = original.playOnAwake;
			target.loop = original.loop;
			target.priority = original.priority;
			target.volume = original.volume;
			target.pitch = original.pitch;
			target.panStereo = original.panStereo;
			target.spatialBlend = original.spatialBlend;
			target.reverbZoneMix = original.reverbZoneMix;
			target.dopplerLevel = original.dopplerLevel;
			target.spread = original.spread;
			target.rolloffMode = original.rolloffMode;
			// The check reads the target, which already holds the copied mode; the four custom
			// curves are copied only for Custom rolloff, otherwise the target keeps whatever
			// curves it already had.
			if(target.rolloffMode == AudioRolloffMode.Custom)
			{
				target.SetCustomCurve(AudioSourceCurveType.CustomRolloff, original.GetCustomCurve(AudioSourceCurveType.CustomRolloff));
				target.SetCustomCurve(AudioSourceCurveType.ReverbZoneMix, original.GetCustomCurve(AudioSourceCurveType.ReverbZoneMix));
				target.SetCustomCurve(AudioSourceCurveType.SpatialBlend, original.GetCustomCurve(AudioSourceCurveType.SpatialBlend));
				target.SetCustomCurve(AudioSourceCurveType.Spread, original.GetCustomCurve(AudioSourceCurveType.Spread));
			}
			target.minDistance = original.minDistance;
			target.maxDistance = original.maxDistance;
			return target;
		}
	}
}
