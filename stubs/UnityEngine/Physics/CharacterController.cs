// Engine stand-in: CharacterController, an upright capsule moved by Move, stopped by the colliders around it.
using System;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		const float ContactOffset = 0.01f;

		public Vector3 center { get; set; } = Vector3.zero;
		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		/// <summary>
		/// Fixed at 45 here and never read by Move; Unity's slopeLimit can be set and keeps the
		/// controller from climbing steeper slopes.
		/// </summary>
		public float slopeLimit { get; } = 45f;
		/// <summary>
		/// Fixed here, unlike Unity, where skinWidth can be set.
		/// </summary>
		public float skinWidth { get; } = 0.08f;
		[field: NonSerialized] public bool isGrounded { get; private set; }
		[field: NonSerialized] public Vector3 velocity { get; private set; }
		[field: NonSerialized] public CollisionFlags collisionFlags { get; private set; }

		// World centre, radius and half height of the capsule, which stays upright whatever the rotation.
		void Capsule(out Vector3 c, out float r, out float half)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			r = Math.Abs(radius) * MaxAbs(s.x, s.z);
			half = Math.Max(Math.Abs(height * s.y) * 0.5f, r);
		}

		internal override bool RaycastShape(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Capsule(out Vector3 c, out float r, out float half);
			Vector3 a = c - Vector3.up * (half - r), b = c + Vector3.up * (half - r);
			distance = float.PositiveInfinity; normal = Vector3.zero;
			if ((origin - ClosestOnSegment(origin, a, b)).sqrMagnitude <= r * r) return false;
			if (RaySphere(origin, direction, a, r, out float t) && t < distance) distance = t;
			if (RaySphere(origin, direction, b, r, out t) && t < distance) distance = t;
			// Side of the vertical cylinder between the two cap centres.
			Vector2 o2 = new Vector2(origin.x - c.x, origin.z - c.z), d2 = new Vector2(direction.x, direction.z);
			float qa = d2.sqrMagnitude, qb = o2.x * d2.x + o2.y * d2.y, qc = o2.sqrMagnitude - r * r, disc = qb * qb - qa * qc;
			if (qa > 1e-12f && disc >= 0f)
			{
				t = (-qb - (float)Math.Sqrt(disc)) / qa;
				float y = origin.y + direction.y * t;
				if (t >= 0f && t < distance && y >= a.y && y <= b.y) distance = t;
			}
			if (float.IsPositiveInfinity(distance)) return false;
			Vector3 p = origin + direction * distance;
			normal = (p - ClosestOnSegment(p, a, b)).normalized;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 point, float r)
		{
			Capsule(out Vector3 c, out float cr, out float half);
			Vector3 a = c - Vector3.up * (half - cr), b = c + Vector3.up * (half - cr);
			float sum = cr + r;
			return (point - ClosestOnSegment(point, a, b)).sqrMagnitude <= sum * sum;
		}

		static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
		}

		bool Blocks(Collider other) => other != this && !other.isTrigger && other.gameObject != gameObject && !Physics.GetIgnoreCollision(this, other);

		// Nearest blocking hit from any of the origins along the direction.
		float Probe(Vector3[] origins, Vector3 direction, float maxDistance, out RaycastHit nearest)
		{
			nearest = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Vector3 origin in origins)
				if (Physics.Cast(origin, direction, maxDistance, Blocks, out RaycastHit hit) && hit.distance < nearest.distance) nearest = hit;
			return nearest.distance;
		}

		void Touched(RaycastHit hit) => SendMessage("OnControllerColliderHit", new ControllerColliderHit(hit.collider, hit.point, hit.normal), SendMessageOptions.DontRequireReceiver);

		// Moves by motion (no gravity added): sideways until a wall is within the radius, down until
		// the feet reach the ground, up until the head touches a ceiling, sending OnControllerColliderHit for what stops it.
		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
			Vector3 start = transform.position, move = Vector3.zero;
			Capsule(out Vector3 c, out float r, out float half);
			CollisionFlags flags = CollisionFlags.None;

			Vector3 side = new Vector3(motion.x, 0f, motion.z);
			float sideLength = side.magnitude;
			if (sideLength > 1e-6f)
			{
				Vector3 dir = side / sideLength, limb = Vector3.up * (half - r);
				float d = Probe(new[] { c, c + limb, c - limb }, dir, sideLength + r + skinWidth, out RaycastHit wall);
				// A blocked sideways move stops short of the wall here, while Unity's controller
				// slides along it with the rest of the motion.
				float allowed = Math.Min(sideLength, Math.Max(0f, d - r - skinWidth));
				if (allowed < sideLength) { flags |= CollisionFlags.Sides; Touched(wall); }
				move = dir * allowed;
				c += move;
			}

			if (motion.y != 0f)
			{
				float dy = Math.Abs(motion.y), spread = r * 0.7f;
				Vector3 dir = motion.y < 0f ? Vector3.down : Vector3.up;
				Vector3[] origins = { c, c + Vector3.right * spread, c + Vector3.left * spread, c + Vector3.forward * spread, c + Vector3.back * spread };
				float gap = Probe(origins, dir, half + dy + ContactOffset, out RaycastHit floor) - half;
				if (gap <= dy + ContactOffset)
				{
					flags |= motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
					Touched(floor);
					// Feet sunk into the ground are lifted back onto it.
					move += motion.y < 0f ? Vector3.down * gap : Vector3.up * Math.Max(0f, gap);
				}
				else move += dir * dy;
			}

			transform.position = start + move;
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			velocity = Time.deltaTime > 0f ? move / Time.deltaTime : Vector3.zero;
			return flags;
		}
	}
}
