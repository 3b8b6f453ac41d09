// Stands in for the Unity engine's physics: axis-aligned box colliders, ray and line casts, trigger events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		static int count;
		internal int id = ++count;
		public bool isTrigger;
		public bool enabled { get { return on; } set { on = value; } }
		internal virtual Vector3 Size { get { return Vector3.one; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }
		/// <summary>
		/// Boxes stay axis-aligned whatever the rotation, unlike Unity's colliders, which turn with
		/// their transform.
		/// </summary>
		internal void Box(out Vector3 min, out Vector3 max)
		{
			// A child's box grows with its parents' scales, as the player's magnet child does.
			Vector3 scale = Vector3.one, center = Center, size = Size;
			for (Transform t = transform; t != null; t = t.parent)
				scale = new Vector3(scale.x * Math.Abs(t.localScale.x), scale.y * Math.Abs(t.localScale.y), scale.z * Math.Abs(t.localScale.z));
			Vector3 mid = transform.position + new Vector3(center.x * scale.x, center.y * scale.y, center.z * scale.z), half = new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z) / 2;
			min = mid - half;
			max = mid + half;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Size { get { return size; } }
		internal override Vector3 Center { get { return center; } }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2;
		public Vector3 center;
		/// <summary>
		/// The controller's capsule is treated as a box, so its corners hit where Unity's rounded
		/// capsule would not.
		/// </summary>
		internal override Vector3 Size { get { return new Vector3(2 * radius, height, 2 * radius); } }
		internal override Vector3 Center { get { return center; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void Clear() { touching.Clear(); }
		static IEnumerable<Collider> Live()
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<Collider>()).Where(c => c.on && !c.destroyed);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, out RaycastHit h, float.PositiveInfinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, out RaycastHit h, distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { return Raycast(origin, direction, out hit, float.PositiveInfinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return false;
			float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
			foreach (Collider c in Live())
			{
				if (c.gameObject.layer == 2 || (layerMask & 1 << c.gameObject.layer) == 0) continue;
				c.Box(out Vector3 mn, out Vector3 mx);
				float[] lo = { mn.x, mn.y, mn.z }, hi = { mx.x, mx.y, mx.z };
				float t0 = 0, t1 = distance;
				bool inside = true;
				for (int i = 0; i < 3; i++)
				{
					inside &= o[i] >= lo[i] && o[i] <= hi[i];
					if (Math.Abs(v[i]) < 1e-7f) { if (o[i] < lo[i] || o[i] > hi[i]) t0 = float.PositiveInfinity; continue; }
					float a = (lo[i] - o[i]) / v[i], b = (hi[i] - o[i]) / v[i];
					t0 = Math.Max(t0, Math.Min(a, b));
					t1 = Math.Min(t1, Math.Max(a, b));
				}
				if (inside || t0 > t1 || t0 >= hit.distance) continue;
				// normal is never set and stays zero; Unity gives the surface normal.
				hit = new RaycastHit { point = origin + d * t0, distance = t0, collider = c };
			}
			return hit.collider != null;
		}
		public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, out RaycastHit h); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit)
		{
			Vector3 d = end - start;
			if (d.magnitude == 0) { hit = new RaycastHit(); return false; }
			return Raycast(start, d, out hit, d.magnitude);
		}

		static bool Overlap(Collider a, Collider b)
		{
			a.Box(out Vector3 amn, out Vector3 amx);
			b.Box(out Vector3 bmn, out Vector3 bmx);
			return amn.x < bmx.x && bmn.x < amx.x && amn.y < bmx.y && bmn.y < amx.y && amn.z < bmx.z && bmn.z < amx.z;
		}
		/// <summary>
		/// Only enter and exit messages are sent, with no OnTriggerStay and no collision messages.
		/// Neither side needs a Rigidbody, unlike in Unity.
		/// </summary>
		internal static void Triggers()
		{
			Collider[] all = Live().OrderBy(c => c.id).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j]))
						now.Add((all[i], all[j]));
			HashSet<(Collider, Collider)> before = touching;
			touching = now;
			foreach ((Collider a, Collider b) in before.Where(p => !now.Contains(p)).ToArray())
			{
				if (a.gameObject.activeInHierarchy) Engine.SendAll(a.gameObject, "OnTriggerExit", b);
				if (b.gameObject.activeInHierarchy) Engine.SendAll(b.gameObject, "OnTriggerExit", a);
			}
			foreach ((Collider a, Collider b) in now.Where(p => !before.Contains(p)).ToArray())
			{
				if (a.gameObject.activeInHierarchy && b.on) Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
				if (b.gameObject.activeInHierarchy && a.on) Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
			}
		}
	}
}
