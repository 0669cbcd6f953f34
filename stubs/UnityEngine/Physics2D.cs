/*
 * Stand-in for the engine's 2D physics (UnityEngine): queries over the enabled BoxCollider2D
 * shapes of active objects, by layer mask, as axis-aligned boxes. No bodies move and no contacts
 * are raised here: Rigidbody2D only keeps what the scripts set.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal virtual (Vector2 min, Vector2 max) Bounds() { return (Vector2.zero, Vector2.zero); }

		internal bool Contains(Vector2 p)
		{
			var (min, max) = Bounds();
			return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override (Vector2 min, Vector2 max) Bounds()
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
			Vector2 h = new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2);
			return (c - h, c + h);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public bool isKinematic;
		public float rotation;
		internal Vector2 force;

		public void AddForce(Vector2 f) { force = force + f; }

		public void MoveRotation(float angle) { rotation = angle; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
	}

	public static class Physics2D
	{
		public static int velocityIterations;
		public static int positionIterations;

		static List<Collider2D> Colliders(int layerMask)
		{
			List<Collider2D> found = new List<Collider2D>();
			foreach (GameObject go in EngineHost.objects) {
				if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider2D c in go.GetComponents<Collider2D>()) {
					if (c.enabled) found.Add(c);
				}
			}
			return found;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask)
		{
			return Colliders(layerMask).Find(c => c.Contains(point));
		}

		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask)
		{
			return Colliders(layerMask).FindAll(c => c.Contains(point)).ToArray();
		}

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
		{
			Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
			Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
			return Colliders(layerMask).FindAll(c => {
				var (cmin, cmax) = c.Bounds();
				return cmin.x <= max.x && cmax.x >= min.x && cmin.y <= max.y && cmax.y >= min.y;
			}).ToArray();
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return BoxCast(origin, Vector2.zero, 0, direction, distance, layerMask);
		}

		// A box swept along the direction; the nearest collider that it meets.
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float best = distance;
			foreach (Collider2D c in Colliders(layerMask)) {
				var (min, max) = c.Bounds();
				min = min - size * 0.5f;
				max = max + size * 0.5f;
				float enter = 0, exit = float.PositiveInfinity;
				if (!Slab(origin.x, direction.x, min.x, max.x, ref enter, ref exit)) continue;
				if (!Slab(origin.y, direction.y, min.y, max.y, ref enter, ref exit)) continue;
				if (enter <= best) {
					best = enter;
					hit.collider = c;
					hit.point = origin + direction * enter;
				}
			}
			return hit;
		}

		static bool Slab(float o, float d, float min, float max, ref float enter, ref float exit)
		{
			if (d == 0) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}
	}
}
