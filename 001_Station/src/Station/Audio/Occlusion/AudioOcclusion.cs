/*
 * Computes audio occlusion for every registered AudioSourceInfluencer against the box volumes in
 * the scene, with all state held in static members. AudioOcclusionUpdater calls Process each
 * frame. Each pass builds a raycaster from the current static and dynamic boxes, then handles each
 * source by its detection type. Simple sources get one listener-to-source ray, which picks mute or
 * normal occlusion. Advanced sources get a jittered three-segment path whose total hit count is
 * passed to SetArray. Callers register and unregister sources, and OnDestroy resets the shared
 * state when the volumes component goes away.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using UnityEngine;
using Station.SimpleVolumes;

using Random = System.Random;

namespace Station.Audio.Occlusion
{
	public class AudioOcclusion
	{
		public static AudioOcclusion Occlusion { get; private set; }
		public static List<AudioSourceInfluencer> Sources { get; private set; }

		private static Thread thread;
		private static AudioOcclusionVolumes occlusionVolumes;

		private const float MAX_DISTANCE_PADDING = 4.0F;

		private static System.Random random;



		/// <summary>
		/// A static constructor runs once, before any static member is first used, so Sources
		/// exists before the first AddAudioSource call. If no volumes component is found yet,
		/// Process looks for one again.
		/// </summary>
		static AudioOcclusion()
		{
			if (Occlusion == null) {
				Sources = new List<AudioSourceInfluencer>(512);
				Occlusion = new AudioOcclusion();

				occlusionVolumes = Object.FindObjectOfType<AudioOcclusionVolumes>();
				random = new Random(376541961);

				if (occlusionVolumes != null) {
				}
			}
		}


		public static void OnDestroy()
		{
			if (thread != null) {
				thread.Abort();
			}
			// Sources becomes a new empty list, so any source registered before this call must add
			// itself again.
			Sources = new List<AudioSourceInfluencer>();
			occlusionVolumes = null;
		}

		public static void AddAudioSource(AudioSourceInfluencer source)
		{
			Sources.Add(source);
		}

		public static void RemoveAudioSource(AudioSourceInfluencer source)
		{
			Sources.Remove(source);
		}
		
		/// <summary>
		/// One pass over the sources, run by the updater each frame while the scene's volume
		/// component exists.
		/// </summary>
		public void Process()
		{
			Stopwatch timer = new Stopwatch();

			// This finds the volumes again after OnDestroy has cleared the reference.
			if (occlusionVolumes == null) {
				occlusionVolumes = Object.FindObjectOfType<AudioOcclusionVolumes>();
			}
			if (occlusionVolumes != null) {
				timer.Stop();
				int goalMs = 7;
				long timeToWaste = timer.ElapsedMilliseconds - goalMs;
				if (timeToWaste < 0) {
				}
				timer.Start();

				Vector3 listenerPos = AudioOcclusionVolumes.AudioListenerLocation;
				
				// The property builds a new raycaster on each access, so this pass uses a snapshot
				// of the boxes as they are this frame.
				SimpleRaycast raycast = occlusionVolumes.SimpleRaycast;

				for (int i = 0; i < Sources.Count; i++) {
					AudioSourceInfluencer source = Sources[i];
					switch (source.DetectionType) {
						case OcclusionDetectionTypes.Ignore:
							continue;
						case OcclusionDetectionTypes.SimpleRaycast:
							SimpleRaycastHit[] hits = raycast.RaycastAllColliders(listenerPos, source.Position, source.OcclusionEffect.Layer);
							OcclusionEffect effect = source.OcclusionEffect;
							// A TotalMute hit mutes the source, and a Normal hit sets the target
							// to true. Ignore, or no hit on the layer, clears both the mute and
							// the target.
							AudioObstruction.ObstructionWallType obstructionValue = GetObstructionValue(hits, effect.Layer);
							effect.Mute = obstructionValue == AudioObstruction.ObstructionWallType.TotalMute;
							effect.SetTarget(obstructionValue == AudioObstruction.ObstructionWallType.Normal);
							continue;
						case OcclusionDetectionTypes.AdvancedRaycast:
							break;
						default:
							continue;
					}

					// Sources marked AdvancedRaycast without an AdvancedOcclusionEffect are skipped.
					AdvancedOcclusionEffect advEffect = source.OcclusionEffect as AdvancedOcclusionEffect;
					if (advEffect == null) {
						continue;
					}

					// The point c is jittered around the listener within a fifth of the distance
					// to the source, and d is jittered around the source within DetectionSize. For
					// example, a source 10 units away puts c within 2 units of the listener.
					Vector3 c = listenerPos + (this.GetRandomSphere() * ((listenerPos - source.Position).magnitude / 5.0F));
					Vector3 d = source.Position + (this.GetRandomSphere() * advEffect.DetectionSize);

					int count;
					SimpleRaycastHit[] raycasts;
					SimpleRaycastHit[] raycasts2;

					raycasts = raycast.RaycastAllColliders(listenerPos, c, advEffect.Layer);
					int total = raycasts.Length;
					if (total != 0) {
						// If the first leg is blocked, c is moved halfway toward d and cast again.
						// Only the hits from that second cast are counted.
						c = Vector3.Lerp(c, d, 0.5F);
						raycasts = raycast.RaycastAllColliders(listenerPos, c, advEffect.Layer);
						total = raycasts.Length;
					}
					count = total;

					raycasts2 = raycast.RaycastAllColliders(source.Position, d, advEffect.Layer);
					total = raycasts2.Length;
					if (total > 0) {
						d = Vector3.Lerp(d, c, 0.5F);
						raycasts2 = raycast.RaycastAllColliders(source.Position, d, advEffect.Layer);
						total = raycasts2.Length;
					} else if (total == -1) {
						advEffect.Mute = true;
						continue;
					}
					count += total;

					// The last leg joins c to d. Its hits are added to those of the two earlier
					// legs, so 1 + 0 + 2 gives SetArray a count of 3.
					total = raycast.RaycastAllColliders(c, d, advEffect.Layer).Length;
					if (total == -1) {
						advEffect.Mute = true;
						continue;
					}
					else {
						count += total;
						advEffect.Mute = false;
						advEffect.SetArray(count);
						continue;
					}
				}
			}
		}

		Vector3 GetRandomSphere()
		{
			// The random rotation turns a vector of length in [0, 1), which gives a point inside
			// the unit sphere around the origin.
			Vector3 eulers = new Vector3(((float)random.NextDouble() * 360.0F), ((float)random.NextDouble() * 360.0F), ((float)random.NextDouble() * 360.0F));
			float magnitude = (float)random.NextDouble();
			return Quaternion.Euler(eulers) * new Vector3(magnitude, 0.0F, 0.0F);
		}



		public static AudioObstruction.ObstructionWallType GetObstructionValue(SimpleRaycastHit[] hits, OcclusionLayer layerMask)
		{
			if (hits == null || hits.Length == 0) {
				return AudioObstruction.ObstructionWallType.Ignore;
			}

			AudioObstruction.ObstructionWallType lastValue = AudioObstruction.ObstructionWallType.Ignore;
			for (int i = 0; i < hits.Length; i++) {
				// Every hit volume must be an AudioOcclusionBox, because the cast runs before the
				// layer check.
				OcclusionVolume occlusion = ((AudioOcclusionBox)hits[i].hitVolume).occlusion;
				// Hits whose volume layer shares no bit with the mask are skipped.
				if ((hits[i].hitVolume.layer & (int)layerMask) == 0) {
					continue;
				}
				switch (occlusion.obstructionWallType) {
					case AudioObstruction.ObstructionWallType.Ignore:
						break;
					case AudioObstruction.ObstructionWallType.Normal:
						lastValue = AudioObstruction.ObstructionWallType.Normal;
						break;
					case AudioObstruction.ObstructionWallType.TotalMute:
						// Any matching TotalMute wins at once, whatever other hits there are.
						return AudioObstruction.ObstructionWallType.TotalMute;
				}
			}

			// The result is Normal if any matching hit was Normal, and Ignore otherwise.
			return lastValue;
		}
	}
}
