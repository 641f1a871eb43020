// Stand-in for the Unity engine: plain physics with spheres and axis-aligned boxes, written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }
		internal abstract Vector3 Closest(Vector3 p);
		internal abstract bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal);

		internal bool Contains(Vector3 p) { return (Closest(p) - p).sqrMagnitude < 1e-8f; }

		internal bool Overlaps(Collider o)
		{
			if (o is SphereCollider s) return (Closest(s.worldCenter) - s.worldCenter).magnitude <= s.radius;
			if (this is SphereCollider) return o.Overlaps(this);
			var a = (BoxCollider)this;
			var b = (BoxCollider)o;
			Vector3 d = a.worldCenter - b.worldCenter, r = (a.size + b.size) * 0.5f;
			return Math.Abs(d.x) <= r.x && Math.Abs(d.y) <= r.y && Math.Abs(d.z) <= r.z;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Vector3 Closest(Vector3 p)
		{
			var d = p - worldCenter;
			return d.magnitude <= radius ? p : worldCenter + d.normalized * radius;
		}

		internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			var m = origin - worldCenter;
			float b = Vector3.Dot(m, dir), c = m.sqrMagnitude - radius * radius, disc = b * b - c;
			distance = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
			normal = (origin + dir * distance - worldCenter).normalized;
			return disc >= 0 && distance >= 0;
		}
	}

	/// <summary>
	/// Boxes here stay aligned to the world axes and ignore rotation and scale, unlike Unity, whose
	/// box collider turns and scales with its transform.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 c = worldCenter, h = size * 0.5f;
			return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
		}

		internal override bool Intersect(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 lo = worldCenter - size * 0.5f, hi = worldCenter + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			normal = Vector3.zero;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z }, l = { lo.x, lo.y, lo.z }, h = { hi.x, hi.y, hi.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < l[i] || o[i] > h[i]) { distance = 0; return false; }
					continue;
				}
				float t1 = (l[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				if (Math.Min(t1, t2) > near)
				{
					near = Math.Min(t1, t2);
					var n = new float[3];
					n[i] = -Math.Sign(d[i]);
					normal = new Vector3(n[0], n[1], n[2]);
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			distance = near;
			return near <= far && near >= 0;
		}
	}

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;
		[NonSerialized] internal Vector3 force;

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse) velocity += f / mass;
			else force += f;
		}

		/// <summary>
		/// This stub sets the position at once; Unity applies MovePosition during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		/// <summary>
		/// Gravity is fixed in this stub, while Unity exposes Physics.gravity as a settable
		/// property.
		/// </summary>
		static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		internal static void Clear()
		{
			triggers.Clear();
			contacts.Clear();
		}

		static Collider[] All()
		{
			return EngineHost.LiveComponents().OfType<Collider>().Where(c => c.enabled).ToArray();
		}

		static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		internal static void Step(float dt)
		{
			var all = All();
			var touching = new HashSet<(Collider, Collider)>();
			foreach (var body in EngineHost.LiveComponents().OfType<Rigidbody>().Where(b => !b.isKinematic).ToArray())
			{
				if (body.useGravity) body.velocity += gravity * dt;
				body.velocity += body.force / body.mass * dt;
				body.force = Vector3.zero;
				var own = body.gameObject.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger).ToArray();
				var others = all.Where(c => !c.isTrigger && c.gameObject != body.gameObject && !own.Any(o => o.Overlaps(c))).ToArray();
				var from = body.transform.position;
				body.transform.position = from + body.velocity * dt;
				var hits = others.SelectMany(c => own.Where(o => o.Overlaps(c)).Select(o => Pair(o, c))).ToArray();
				if (hits.Length == 0) continue;
				// A blocked body is put back and its velocity is zeroed, with none of the bounce
				// or friction response that Unity gives.
				body.transform.position = from;
				body.velocity = Vector3.zero;
				touching.UnionWith(hits);
			}
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
					if (a.isTrigger || b.isTrigger) touching.Add(Pair(a, b));
					else if (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null) touching.Add(Pair(a, b));
				}
			var nowTriggers = new HashSet<(Collider, Collider)>(touching.Where(p => p.Item1.isTrigger || p.Item2.isTrigger));
			var nowContacts = new HashSet<(Collider, Collider)>(touching.Except(nowTriggers));
			// Only OnCollisionEnter is sent here; Unity also sends OnCollisionStay and
			// OnCollisionExit.
			foreach (var p in nowContacts.Except(contacts))
			{
				Send(p.Item1.gameObject, "OnCollisionEnter", new Collision { collider = p.Item2 });
				Send(p.Item2.gameObject, "OnCollisionEnter", new Collision { collider = p.Item1 });
			}
			foreach (var p in nowTriggers) Both(p, triggers.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in triggers.Except(nowTriggers)) if (p.Item1 && p.Item2) Both(p, "OnTriggerExit");
			triggers = nowTriggers;
			contacts = nowContacts;
		}

		static (Collider, Collider) Pair(Collider a, Collider b)
		{
			return a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
		}

		static void Both((Collider, Collider) p, string message)
		{
			Send(p.Item1.gameObject, message, p.Item2);
			Send(p.Item2.gameObject, message, p.Item1);
		}

		static void Send(GameObject g, string message, object arg)
		{
			foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
				if (!mb.destroyed && mb.enabled && mb.awoken && g.activeInHierarchy) EngineHost.Call(mb, message, arg);
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		}

		// The nearest hit; triggers and colliders that hold the origin are passed over.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			hit = new RaycastHit { distance = float.PositiveInfinity };
			var dir = direction.normalized;
			foreach (var c in All())
			{
				if (c.isTrigger || !InMask(c, layerMask) || c.Contains(origin)) continue;
				if (c.Intersect(origin, dir, out var d, out var n) && d <= maxDistance && d < hit.distance)
					hit = new RaycastHit { collider = c, distance = d, point = origin + dir * d, normal = n };
			}
			return hit.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			// This stub leaves triggers out and takes no layer mask; Unity's OverlapSphere takes a
			// mask and by default includes triggers.
			return All().Where(c => !c.isTrigger && (c.Closest(position) - position).magnitude <= radius).ToArray();
		}
	}
}
