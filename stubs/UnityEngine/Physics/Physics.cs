// Engine stand-in: Physics queries, answered from the enabled colliders of the active objects in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct RaycastHit
	{
		Collider m_Collider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_Collider = collider; this.point = point; this.normal = normal; this.distance = distance;
		}

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider => m_Collider;
		public Transform transform => m_Collider ? m_Collider.transform : null;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		/// <summary>
		/// Fixed at true here; Unity also starts with true but lets it be set.
		/// </summary>
		public static bool queriesHitTriggers { get; } = true;

		static readonly HashSet<(Collider, Collider)> s_Ignored = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (ignore) { s_Ignored.Add((collider1, collider2)); s_Ignored.Add((collider2, collider1)); }
			else { s_Ignored.Remove((collider1, collider2)); s_Ignored.Remove((collider2, collider1)); }
		}

		internal static bool GetIgnoreCollision(Collider collider1, Collider collider2) => s_Ignored.Contains((collider1, collider2));

		static List<Collider> Colliders(int layerMask, QueryTriggerInteraction query)
		{
			bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
			var result = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c && c.enabled && c.gameObject.activeInHierarchy && (triggers || !c.isTrigger) && (layerMask & (1 << c.gameObject.layer)) != 0)
					result.Add(c);
			return result;
		}

		static List<RaycastHit> Hits(IEnumerable<Collider> colliders, Vector3 origin, Vector3 direction, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f) return hits;
			direction = direction.normalized;
			foreach (Collider c in colliders)
				if (c.RaycastShape(origin, direction, out float distance, out Vector3 normal) && distance <= maxDistance)
					hits.Add(new RaycastHit(c, origin + direction * distance, normal, distance));
			// This sort makes RaycastAll return hits nearest first, while Unity gives its
			// RaycastAll results in no set order.
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		// Nearest hit on the colliders that accept says block; used by CharacterController.
		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, Func<Collider, bool> accept, out RaycastHit hitInfo)
		{
			var colliders = Colliders(AllLayers, QueryTriggerInteraction.Collide).FindAll(c => accept(c));
			return Nearest(Hits(colliders, origin, direction, maxDistance), out hitInfo);
		}

		static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Nearest(Hits(Colliders(layerMask, queryTriggerInteraction), origin, direction, maxDistance), out hitInfo);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

		// All hits along the ray, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity,
			int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Hits(Colliders(layerMask, queryTriggerInteraction), ray.origin, ray.direction, maxDistance).ToArray();

		public static Collider[] OverlapSphere(Vector3 position, float radius,
			int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
			Colliders(layerMask, queryTriggerInteraction).FindAll(c => c.OverlapsSphere(position, radius)).ToArray();

		// Fills results with up to results.Length overlapping colliders and returns how many it stored.
		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results,
			int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Collider[] found = OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
			int count = Math.Min(found.Length, results.Length);
			Array.Copy(found, results, count);
			return count;
		}
	}
}
