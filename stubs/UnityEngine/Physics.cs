// Engine stand-in: UnityEngine.Physics queries (Raycast, RaycastAll, OverlapSphere) over the enabled colliders in world
// space, with RaycastHit, LayerMask and QueryTriggerInteraction. Nothing is simulated: gravity and ignored pairs are kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Whether queries see trigger colliders; UseGlobal sees them (the engine's default).</summary>
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct RaycastHit
	{
		Vector3 m_Point;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			m_Collider = collider;
			m_Point = point;
			m_Distance = distance;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }

		/// <summary>The transform of the hit collider's Rigidbody if it has one, else of the collider.</summary>
		public Transform transform
		{
			get
			{
				if (m_Collider == null)
					return null;
				Rigidbody body = m_Collider.attachedRigidbody;
				return body != null ? body.transform : m_Collider.transform;
			}
		}
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		int m_Mask;

		static LayerMask()
		{
			ResetNames();
			EngineHost.OnReset(ResetNames);
		}

		/// <summary>The engine's built-in layer names; the rest are the host's (EngineHost.SetLayerName).</summary>
		static void ResetNames()
		{
			Array.Clear(names, 0, names.Length);
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		internal static void SetName(int layer, string layerName)
		{
			if (layer < 0 || layer > 31)
				throw new ArgumentOutOfRangeException(nameof(layer), "A layer is between 0 and 31.");
			names[layer] = string.IsNullOrEmpty(layerName) ? null : layerName;
		}

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		/// <summary>The layer with that name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return Array.IndexOf(names, layerName);
		}
	}

	public static class Physics
	{
		/// <summary>Every layer but "Ignore Raycast" (2): what a raycast sees unless told.</summary>
		internal const int DefaultRaycastLayers = ~(1 << 2);
		internal const int AllLayers = -1;

		static Vector3 m_Gravity;
		static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();

		static Physics()
		{
			ResetState();
			EngineHost.OnReset(ResetState);
		}

		static void ResetState()
		{
			m_Gravity = new Vector3(0f, -9.81f, 0f);
			ignoredPairs.Clear();
		}

		public static Vector3 gravity { get { return m_Gravity; } set { m_Gravity = value; } }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).Count > 0;
		}

		/// <summary>Every collider along the ray, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return OverlapSphere(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal);
		}

		/// <summary>Every collider touching or inside the sphere.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			return Candidates(layerMask, queryTriggerInteraction).Where(c => c.TouchesSphere(position, radius)).ToArray();
		}

		/// <summary>Recorded only (EngineHost.CollisionIgnored reads it back): nothing collides here.</summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			if (collider1 == null || collider2 == null)
				return;
			ignoredPairs.Add(Pair(collider1, collider2));
		}

		internal static bool IsIgnored(Collider collider1, Collider collider2)
		{
			return collider1 != null && collider2 != null && ignoredPairs.Contains(Pair(collider1, collider2));
		}

		static (int, int) Pair(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}

		/// <summary>Hits nearest first. A collider the ray starts inside isn't hit, as in the engine.</summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f)
				return hits;
			foreach (Collider c in Candidates(layerMask, query))
			{
				float distance;
				if (c.CastRay(origin, dir, out distance) && distance <= maxDistance)
					hits.Add(new RaycastHit(c, origin + dir * distance, distance));
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		static IEnumerable<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
		{
			foreach (GameObject go in EngineHost.LiveGameObjects())
			{
				if (go.layer < 0 || go.layer > 31 || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
					if (c is Collider collider && collider.InQueries && !(collider.isTrigger && query == QueryTriggerInteraction.Ignore))
						yield return collider;
			}
		}
	}
}
