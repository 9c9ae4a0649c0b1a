// Third-party stand-in: EZ Camera Shake's CameraShaker, on the camera it shakes. Each running shake fades in, then out,
// and adds a smooth noise offset to the camera's local position and rotation; the offsets are taken off again before
// the next frame's scripts run, so the camera is back at its rest pose when the shakes end.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
	public class CameraShaker : MonoBehaviour
	{
		sealed class Shake
		{
			internal float magnitude, roughness, fadeIn, fadeOut, time, tick;
			internal Vector3 posInfluence, rotInfluence;
			internal int seed;

			internal bool Done { get { return time >= fadeIn + fadeOut; } }

			/// <summary>How strong the shake is now: rising over fadeIn, then falling over fadeOut.</summary>
			internal float Envelope
			{
				get
				{
					if (time < fadeIn)
						return time / fadeIn;
					return fadeOut > 0f ? Mathf.Clamp01(1f - (time - fadeIn) / fadeOut) : 0f;
				}
			}
		}

		/// <summary>The rest pose (local position and local Euler angles) the game records before it shakes the camera.</summary>
		public Vector3 DefaultPosInfluence;
		public Vector3 DefaultRotInfluence;

		readonly List<Shake> shakes = new List<Shake>();
		Vector3 appliedPosition;
		Quaternion appliedRotation = Quaternion.identity;
		bool applied;

		/// <summary>Starts shaking from the rest pose: unless a shake is already running, the camera is put at
		/// DefaultPosInfluence / DefaultRotInfluence.</summary>
		public void StartShake()
		{
			if (shakes.Count > 0)
				return;
			RemoveOffset();
			transform.localPosition = DefaultPosInfluence;
			transform.localEulerAngles = DefaultRotInfluence;
		}

		/// <summary>One shake of the given strength and noise speed, fading in then out over the given seconds;
		/// the influences scale it on each axis of position and rotation (degrees).</summary>
		public void ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime, Vector3 posInfluence, Vector3 rotInfluence)
		{
			shakes.Add(new Shake
			{
				magnitude = magnitude,
				roughness = roughness,
				fadeIn = Mathf.Max(fadeInTime, 0f),
				fadeOut = Mathf.Max(fadeOutTime, 0f),
				posInfluence = posInfluence,
				rotInfluence = rotInfluence,
				seed = Random.Range(0, 1000000)
			});
		}

		void LateUpdate()
		{
			Vector3 position = Vector3.zero, rotation = Vector3.zero;
			for (int i = shakes.Count - 1; i >= 0; i--)
			{
				Shake shake = shakes[i];
				shake.time += Time.deltaTime;
				shake.tick += Time.deltaTime * shake.roughness;
				if (shake.Done)
				{
					shakes.RemoveAt(i);
					continue;
				}
				float amount = shake.magnitude * shake.Envelope;
				Vector3 noise = new Vector3(Noise(shake.tick, shake.seed), Noise(shake.tick, shake.seed + 1), Noise(shake.tick, shake.seed + 2)) * amount;
				position += Vector3.Scale(noise, shake.posInfluence);
				rotation += Vector3.Scale(noise, shake.rotInfluence);
			}
			if (shakes.Count == 0)
				return;
			appliedPosition = position;
			appliedRotation = Quaternion.Euler(rotation);
			transform.localPosition += appliedPosition;
			transform.localRotation = transform.localRotation * appliedRotation;
			applied = true;
		}

		void OnDisable() { RemoveOffset(); }

		internal override void EngineFrame() { RemoveOffset(); }

		void RemoveOffset()
		{
			if (!applied)
				return;
			transform.localPosition -= appliedPosition;
			transform.localRotation = transform.localRotation * Quaternion.Inverse(appliedRotation);
			applied = false;
		}

		/// <summary>Smooth noise in [-1, 1]: random values at whole ticks, eased in between.</summary>
		static float Noise(float tick, int seed)
		{
			int i = Mathf.FloorToInt(tick);
			float f = tick - i;
			float u = f * f * (3f - 2f * f);
			return Mathf.Lerp(Lattice(i, seed), Lattice(i + 1, seed), u);
		}

		static float Lattice(int i, int seed)
		{
			unchecked
			{
				uint h = (uint)i * 374761393u + (uint)seed * 668265263u;
				h = (h ^ (h >> 13)) * 1274126177u;
				h ^= h >> 16;
				return (h & 0xFFFFFF) / 16777215f * 2f - 1f;
			}
		}
	}
}
