// Stand-in for the Unity engine API that the game's scripts call (written from those calls; not Unity's code).
// Plain physics in the x-y plane: colliders as boxes, trigger enters, particle hits, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		static int nextId;
		internal readonly int id = ++nextId;
		public bool enabled = true;
		internal virtual Vector3 BoxSize { get { return Vector3.one; } }
		public Bounds bounds
		{
			get
			{
				// The box is centred on the transform position and ignores rotation; a Unity box
				// collider also has a center offset and turns with its object.
				Vector3 s = transform.lossyScale, size = BoxSize;
				return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), size.z * Math.Abs(s.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 BoxSize { get { return size; } }
	}

	public class Rigidbody : Component
	{
		public void WakeUp() { }
	}

	public class ParticleSystem : Component
	{
		public Vector2 size = new Vector2(60, 60);
	}

	public class Collision
	{
		public GameObject gameObject { get { return collider?.gameObject; } }
		public Collider collider;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		internal Collider hitCollider;
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider?.transform; } }
	}

	public static class Physics
	{
		static HashSet<(int, int)> overlapping = new HashSet<(int, int)>();

		internal static void Clear() { overlapping.Clear(); }

		static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (var go in EngineHost.LiveObjects())
				foreach (var c in go.components) if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
			return list;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y;
		}

		static bool Usable(Collider c) { return !c.destroyed && c.enabled && c.gameObject.Live; }

		static void Send(GameObject go, string method, object arg)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.destroyed && go.Live) EngineHost.Call(mb, method, arg, true);
		}

		// After LateUpdate: OnTriggerEnter for pairs that start to overlap, OnParticleCollision for every overlap of a particle area.
		internal static void Step()
		{
			// Unlike Unity, a pair needs neither isTrigger nor a Rigidbody to be reported, and no
			// OnTriggerStay or OnTriggerExit is ever sent.
			var cols = LiveColliders();
			var boxes = cols.Select(c => c.bounds).ToList();
			var now = new HashSet<(int, int)>();
			var enters = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					if (cols[i].gameObject == cols[j].gameObject || !Overlap(boxes[i], boxes[j])) continue;
					var key = cols[i].id < cols[j].id ? (cols[i].id, cols[j].id) : (cols[j].id, cols[i].id);
					now.Add(key);
					if (!overlapping.Contains(key)) enters.Add((cols[i], cols[j]));
				}
			overlapping = now;
			foreach (var (a, b) in enters)
			{
				if (Usable(a) && Usable(b)) Send(a.gameObject, "OnTriggerEnter", b);
				if (Usable(a) && Usable(b)) Send(b.gameObject, "OnTriggerEnter", a);
			}

			var live = LiveColliders();
			foreach (var go in EngineHost.LiveObjects())
				foreach (var ps in go.components.OfType<ParticleSystem>().ToList())
				{
					if (!go.Live || ps.destroyed) continue;
					var area = new Bounds(ps.transform.position, new Vector3(ps.size.x, ps.size.y, 0));
					var hitObjects = live.Where(c => Usable(c)).Where(c => c.gameObject != go && Overlap(area, c.bounds)).Select(c => c.gameObject).Distinct().ToList();
					foreach (var target in hitObjects) if (target.Live) Send(target, "OnParticleCollision", go);
				}
		}

		/// <summary>
		/// Only x and y are tested against each box here, so z never stops a ray, unlike Unity's 3D
		/// raycasts.
		/// </summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			var hits = new List<RaycastHit>();
			double len = Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			foreach (var c in LiveColliders())
			{
				Bounds b = c.bounds;
				Vector3 min = b.min, max = b.max;
				bool inside = origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y;
				if (len < 1e-6)
				{
					if (inside) hits.Add(new RaycastHit { hitCollider = c, point = new Vector3(origin.x, origin.y, b.center.z), distance = Math.Abs(b.center.z - origin.z) });
					continue;
				}
				if (inside) continue;
				double ux = direction.x / len, uy = direction.y / len, tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
				if (!Slab(origin.x, ux, min.x, max.x, ref tmin, ref tmax) || !Slab(origin.y, uy, min.y, max.y, ref tmin, ref tmax)) continue;
				if (tmax < tmin || tmin < 0 || tmin > maxDistance) continue;
				hits.Add(new RaycastHit { hitCollider = c, distance = (float)tmin, point = new Vector3((float)(origin.x + ux * tmin), (float)(origin.y + uy * tmin), origin.z) });
			}
			return len < 1e-6 ? hits.OrderBy(h => h.point.z).ToList() : hits.OrderBy(h => h.distance).ToList();
		}

		static bool Slab(double o, double u, double min, double max, ref double tmin, ref double tmax)
		{
			if (Math.Abs(u) < 1e-9) return o >= min && o <= max;
			double t1 = (min - o) / u, t2 = (max - o) / u;
			tmin = Math.Max(tmin, Math.Min(t1, t2));
			tmax = Math.Min(tmax, Math.Max(t1, t2));
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			var hits = Cast(origin, direction, maxDistance);
			hitInfo = hits.FirstOrDefault();
			return hits.Count > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return Cast(origin, direction, maxDistance).ToArray(); }
	}
}
