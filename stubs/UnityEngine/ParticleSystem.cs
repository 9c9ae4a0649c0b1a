// Engine stand-in: UnityEngine.ParticleSystem (play state, time, emitted count and start size recorded; no particles simulated).
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startSize = 1f;

		public bool isPlaying { get; private set; }
		/// <summary>Seconds played since the last Stop (or Simulate with restart).</summary>
		public float time { get; private set; }
		/// <summary>Particles emitted with Emit (none die here; a Simulate with restart clears them).</summary>
		public int particleCount { get; private set; }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
				system.isPlaying = true;
		}

		public void Stop()
		{
			foreach (ParticleSystem system in Systems(true))
			{
				system.isPlaying = false;
				system.time = 0f;
			}
		}

		public void Emit(int count)
		{
			if (count > 0)
				particleCount += count;
		}

		/// <summary>Moves the time on by t (from 0 with restart) and leaves the system paused, as the engine does.</summary>
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				if (restart)
				{
					system.time = 0f;
					system.particleCount = 0;
				}
				system.time += t;
				system.isPlaying = false;
			}
		}

		internal override void EngineFrame()
		{
			if (isPlaying && gameObject.activeInHierarchy)
				time += Time.deltaTime;
		}
	}
}
