// Engine stand-in: Collider and the box and sphere colliders, with the shape tests the queries use.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// Distance along the unit direction to where the ray enters the shape; a ray that starts
		// inside the shape does not hit it.
		internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			return false;
		}

		internal virtual bool OverlapsSphere(Vector3 center, float radius) => false;

		internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));

		internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
		{
			distance = 0f;
			Vector3 oc = origin - center;
			float b = Vector3.Dot(oc, direction), c = oc.sqrMagnitude - radius * radius;
			if (c <= 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return distance >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		Vector3 HalfExtents()
		{
			Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}

		internal override bool RaycastShape(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			distance = 0f; normal = Vector3.zero;
			Quaternion rot = transform.rotation, inv = Quaternion.Inverse(rot);
			Vector3 o = inv * (origin - transform.TransformPoint(center)), d = inv * direction, h = HalfExtents();
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			Vector3 n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
				if (Math.Abs(di) < 1e-9f)
				{
					if (oi < -hi || oi > hi) return false;
					continue;
				}
				float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tMin)
				{
					tMin = t1;
					float s = di > 0f ? -1f : 1f;
					n = new Vector3(i == 0 ? s : 0f, i == 1 ? s : 0f, i == 2 ? s : 0f);
				}
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMin < 0f) return false;
			distance = tMin;
			normal = rot * n;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 point, float radius)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center)), h = HalfExtents();
			Vector3 closest = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
			return (local - closest).sqrMagnitude <= radius * radius;
		}
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// Fixed at zero here, unlike Unity, where a sphere collider's center can be set.
		/// </summary>
		public Vector3 center { get; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return Math.Abs(radius) * Math.Max(MaxAbs(s.x, s.y), Math.Abs(s.z));
		}

		internal override bool RaycastShape(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(center);
			normal = Vector3.zero;
			if (!RaySphere(origin, direction, c, WorldRadius(), out distance)) return false;
			normal = (origin + direction * distance - c).normalized;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 point, float r)
		{
			float sum = WorldRadius() + r;
			return (point - transform.TransformPoint(center)).sqrMagnitude <= sum * sum;
		}
	}
}
