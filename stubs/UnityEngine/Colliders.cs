// Engine stand-in: UnityEngine.Collider and its box, sphere, capsule and mesh kinds, PolygonCollider2D, PhysicMaterial,
// Collision and ContactPoint. Colliders keep their values and answer the physics queries in world space; nothing collides.
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public partial class Collider
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null)
						return body;
				}
				return null;
			}
		}

		/// <summary>Whether the queries see this collider: live, enabled, on an active object.</summary>
		internal bool InQueries { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		/// <summary>Distance along a world ray (unit direction) to where it enters the shape; false if it misses or
		/// starts inside.</summary>
		internal virtual bool CastRay(Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			return false;
		}

		/// <summary>Whether a world sphere touches or overlaps the shape.</summary>
		internal virtual bool TouchesSphere(Vector3 center, float radius) { return false; }
	}

	public partial class BoxCollider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool CastRay(Vector3 origin, Vector3 direction, out float distance)
		{
			return Shapes.RayBox(transform, center, size, origin, direction, out distance);
		}

		internal override bool TouchesSphere(Vector3 point, float radius)
		{
			return Shapes.BoxTouchesSphere(transform, center, size, point, radius);
		}
	}

	public partial class SphereCollider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
		float WorldRadius { get { return radius * Shapes.MaxAbs(transform.lossyScale); } }

		internal override bool CastRay(Vector3 origin, Vector3 direction, out float distance)
		{
			return Shapes.RaySphere(origin, direction, WorldCenter, WorldRadius, out distance);
		}

		internal override bool TouchesSphere(Vector3 point, float r)
		{
			return (point - WorldCenter).magnitude <= WorldRadius + r;
		}
	}

	public partial class CapsuleCollider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>The axis the capsule runs along: 0 x, 1 y, 2 z.</summary>
		public int direction { get; set; } = 1;

		internal override bool CastRay(Vector3 origin, Vector3 dir, out float distance)
		{
			Vector3 a, b;
			float r;
			Shapes.CapsuleInWorld(transform, center, radius, height, direction, out a, out b, out r);
			return Shapes.RayCapsule(origin, dir, a, b, r, out distance);
		}

		internal override bool TouchesSphere(Vector3 point, float sphereRadius)
		{
			Vector3 a, b;
			float r;
			Shapes.CapsuleInWorld(transform, center, radius, height, direction, out a, out b, out r);
			return Shapes.DistanceToSegment(point, a, b) <= r + sphereRadius;
		}
	}

	/// <summary>There is no mesh data here: a mesh collider is taken as a unit cube under its transform.</summary>
	public class MeshCollider : Collider
	{
		public bool convex { get; set; }

		internal override bool CastRay(Vector3 origin, Vector3 direction, out float distance)
		{
			return Shapes.RayBox(transform, Vector3.zero, Vector3.one, origin, direction, out distance);
		}

		internal override bool TouchesSphere(Vector3 point, float radius)
		{
			return Shapes.BoxTouchesSphere(transform, Vector3.zero, Vector3.one, point, radius);
		}
	}

	/// <summary>Only its outline (local points); nothing queries 2D colliders.</summary>
	public class PolygonCollider2D : Behaviour
	{
		Vector2[] m_Points = new Vector2[0];

		public Vector2[] points
		{
			get { return (Vector2[])m_Points.Clone(); }
			set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}
	}

	public struct ContactPoint
	{
		Vector3 m_Point;

		internal ContactPoint(Vector3 point) { m_Point = point; }

		public Vector3 point { get { return m_Point; } }
	}

	/// <summary>What OnCollisionEnter/Stay/Exit receive; made by the host (EngineHost.MakeCollision).</summary>
	public class Collision
	{
		readonly Collider m_Collider;
		readonly ContactPoint[] m_Contacts;

		internal Collision(Collider collider, ContactPoint[] contacts)
		{
			m_Collider = collider;
			m_Contacts = contacts;
		}

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		public ContactPoint[] contacts { get { return (ContactPoint[])m_Contacts.Clone(); } }
	}

	/// <summary>The geometry behind the queries. Directions are unit vectors, so distances along them are world distances.</summary>
	internal static class Shapes
	{
		internal static float MaxAbs(Vector3 v) { return Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z))); }

		/// <summary>A box given in the transform's local space. The ray is taken into that space, where the same
		/// parameter still measures world distance.</summary>
		internal static bool RayBox(Transform t, Vector3 center, Vector3 size, Vector3 origin, Vector3 direction, out float distance)
		{
			distance = 0f;
			Vector3 o = t.InverseTransformPoint(origin), d = t.InverseTransformVector(direction);
			Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float lo = center[i] - half[i], hi = center[i] + half[i];
				if (Math.Abs(d[i]) < 1E-9f)
				{
					if (o[i] < lo || o[i] > hi)
						return false;
					continue;
				}
				float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (enter > exit || enter < 0f)
				return false;
			distance = enter;
			return true;
		}

		internal static bool BoxTouchesSphere(Transform t, Vector3 center, Vector3 size, Vector3 point, float radius)
		{
			Vector3 p = t.InverseTransformPoint(point);
			Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
			Vector3 closest = new Vector3(
				Mathf.Clamp(p.x, center.x - half.x, center.x + half.x),
				Mathf.Clamp(p.y, center.y - half.y, center.y + half.y),
				Mathf.Clamp(p.z, center.z - half.z, center.z + half.z));
			return (t.TransformPoint(closest) - point).magnitude <= radius;
		}

		internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
		{
			distance = 0f;
			Vector3 m = origin - center;
			float b = Vector3.Dot(m, direction), c = Vector3.Dot(m, m) - radius * radius;
			if (c < 0f)
				return false;
			float disc = b * b - c;
			if (disc < 0f)
				return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f)
				return false;
			distance = t;
			return true;
		}

		/// <summary>The world ends of a capsule's inner segment and its world radius: the axis length scales with the
		/// scale along the axis, the radius with the largest of the other two.</summary>
		internal static void CapsuleInWorld(Transform t, Vector3 center, float radius, float height, int direction,
			out Vector3 a, out Vector3 b, out float worldRadius)
		{
			int axis = direction < 0 || direction > 2 ? 1 : direction;
			Vector3 scale = t.lossyScale, local = Vector3.zero;
			local[axis] = 1f;
			float along = Math.Abs(scale[axis]), across = 0f;
			for (int i = 0; i < 3; i++)
				if (i != axis)
					across = Math.Max(across, Math.Abs(scale[i]));
			worldRadius = Math.Abs(radius) * across;
			float half = Math.Max(Math.Abs(height) * along * 0.5f - worldRadius, 0f);
			Vector3 c = t.TransformPoint(center), up = t.rotation * local;
			a = c - up * half;
			b = c + up * half;
		}

		internal static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float lengthSq = ab.sqrMagnitude;
			float s = lengthSq < 1E-12f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSq);
			return (p - (a + ab * s)).magnitude;
		}

		internal static bool RayCapsule(Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, float radius, out float distance)
		{
			distance = 0f;
			if (DistanceToSegment(origin, a, b) < radius)
				return false;
			float best = float.PositiveInfinity, t;
			if (RaySphere(origin, direction, a, radius, out t))
				best = Math.Min(best, t);
			if (RaySphere(origin, direction, b, radius, out t))
				best = Math.Min(best, t);
			Vector3 ab = b - a;
			float length = ab.magnitude;
			if (length > 1E-6f)
			{
				// The side of the cylinder between the two end spheres.
				Vector3 u = ab / length, m = origin - a;
				Vector3 dPerp = direction - u * Vector3.Dot(direction, u), mPerp = m - u * Vector3.Dot(m, u);
				float qa = Vector3.Dot(dPerp, dPerp), qb = Vector3.Dot(mPerp, dPerp), qc = Vector3.Dot(mPerp, mPerp) - radius * radius;
				if (qa > 1E-12f)
				{
					float disc = qb * qb - qa * qc;
					if (disc >= 0f)
					{
						t = (-qb - (float)Math.Sqrt(disc)) / qa;
						float s = Vector3.Dot(m + direction * t, u);
						if (t >= 0f && s >= 0f && s <= length)
							best = Math.Min(best, t);
					}
				}
			}
			if (float.IsPositiveInfinity(best))
				return false;
			distance = best;
			return true;
		}
	}
}
