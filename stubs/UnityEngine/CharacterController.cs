// Engine stand-in: UnityEngine.CharacterController, an upright capsule collider that Move shifts without sweeping
// (nothing stops it); isGrounded is a flag the host sets (EngineHost.SetGrounded), true until then.
using System;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Below = 4 }

	public class CharacterController : Collider
	{
		internal bool grounded = true;
		internal float radius = 0.5f;
		internal Vector3 center;

		public float height { get; set; } = 2f;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get { return grounded; } }

		/// <summary>Moves the transform by motion; velocity becomes motion / deltaTime. An inactive controller doesn't move.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (!InQueries)
				return CollisionFlags.None;
			transform.position += motion;
			float dt = Time.deltaTime;
			velocity = dt > 0f ? motion / dt : Vector3.zero;
			return grounded ? CollisionFlags.Below : CollisionFlags.None;
		}

		internal override bool CastRay(Vector3 origin, Vector3 direction, out float distance)
		{
			Vector3 a, b;
			float r;
			Shapes.CapsuleInWorld(transform, center, radius, height, 1, out a, out b, out r);
			return Shapes.RayCapsule(origin, direction, a, b, r, out distance);
		}

		internal override bool TouchesSphere(Vector3 point, float sphereRadius)
		{
			Vector3 a, b;
			float r;
			Shapes.CapsuleInWorld(transform, center, radius, height, 1, out a, out b, out r);
			return Shapes.DistanceToSegment(point, a, b) <= r + sphereRadius;
		}
	}

	/// <summary>What OnControllerColliderHit receives; made by the host (EngineHost.MakeControllerHit).</summary>
	public class ControllerColliderHit
	{
		readonly Collider m_Collider;
		readonly Vector3 m_Point;

		internal ControllerColliderHit(Collider collider, Vector3 point)
		{
			m_Collider = collider;
			m_Point = point;
		}

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } }
	}
}
