// Engine stand-in: UnityEngine.Rigidbody keeps its values; forces change its velocity at once (force / mass), and
// nothing integrates its position. With RigidbodyConstraints, CollisionDetectionMode and ForceMode.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum CollisionDetectionMode { Discrete = 0, ContinuousDynamic = 2 }

	/// <summary>Force: applied over one fixed step (force / mass × fixedDeltaTime); Impulse: at once (force / mass).</summary>
	public enum ForceMode { Force = 0, Impulse = 1 }

	public class Rigidbody : Component
	{
		float m_Mass = 1f;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = Math.Max(value, 1E-07f); }
		}

		/// <summary>True when all three rotation axes are frozen; setting it freezes or frees them.</summary>
		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if (value)
					constraints |= RigidbodyConstraints.FreezeRotation;
				else
					constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			Vector3 change = force / m_Mass;
			if (mode == ForceMode.Force)
				change *= Time.fixedDeltaTime;
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
				change.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
				change.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
				change.z = 0f;
			velocity += change;
		}

		/// <summary>The velocity part only: no spin is worked out (there is no inertia here).</summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
		}

		/// <summary>A push away from the explosion (whose point is lowered by upwardsModifier, which lifts the body),
		/// fading linearly to nothing at explosionRadius; a radius of 0 gives the full force at any distance.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 body = transform.position;
			float distance = Vector3.Distance(body, explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius)
				return;
			float strength = explosionRadius > 0f ? explosionForce * (1f - distance / explosionRadius) : explosionForce;
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			AddForce((body - from).normalized * strength, ForceMode.Force);
		}
	}
}
