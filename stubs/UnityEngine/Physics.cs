// Stand-in for the Unity engine: physics queries, the fixed step and the contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Vector3 point;
		public Vector3 normal;
		public float distance;

		public Collider collider { get { return hitCollider; } }
		public Rigidbody rigidbody { get { return hitCollider == null ? null : hitCollider.attachedRigidbody; } }
		public Transform transform
		{
			get
			{
				if (hitCollider == null) return null;
				Rigidbody body = hitCollider.attachedRigidbody;
				return body != null ? body.transform : hitCollider.transform;
			}
		}
	}

	public struct ContactPoint
	{
		internal Vector3 contactPoint, contactNormal;
		internal Collider self, other;

		public Vector3 point { get { return contactPoint; } }
		/// <summary>Points from the other collider toward this one.</summary>
		public Vector3 normal { get { return contactNormal; } }
		public Collider thisCollider { get { return self; } }
		public Collider otherCollider { get { return other; } }
	}

	/// <summary>What one side of a contact is told: everything here is about the other side.</summary>
	public class Collision
	{
		internal Collider other;
		internal Vector3 relative;
		internal ContactPoint[] points;

		public Vector3 relativeVelocity { get { return relative; } }
		public Collider collider { get { return other; } }
		public Rigidbody rigidbody { get { return other.attachedRigidbody; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : other.transform; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public ContactPoint[] contacts { get { return points; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		class Contact
		{
			public Collider a, b;
			public bool trigger;
			public Vector3 point, normal, relative;
		}

		// The pairs in contact at the end of the last step.
		static List<Contact> contacts = new List<Contact>();
		// The project's layer collision matrix: the layer pairs that never touch.
		static HashSet<int> ignoredLayers = new HashSet<int>();

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2);
			if (ignore) ignoredLayers.Add(key);
			else ignoredLayers.Remove(key);
		}

		static bool Ignored(Collider a, Collider b)
		{
			int la = a.gameObject.layer, lb = b.gameObject.layer;
			return ignoredLayers.Contains(Mathf.Min(la, lb) * 32 + Mathf.Max(la, lb));
		}

		internal static void Reset()
		{
			contacts.Clear();
			ignoredLayers.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		/// <summary>Every collider the ray enters, nearest first; triggers too.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f) return hits.ToArray();
			foreach (Collider c in Engine.Live<Collider>()) {
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit hit;
				if (c.Hit(origin, dir, distance, out hit)) hits.Add(hit);
			}
			// Hits are sorted by distance in this stub, unlike Unity, whose RaycastAll returns
			// them in no guaranteed order.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }
		/// <summary>The colliders whose bounds (a sphere's own sphere) come within radius, nearest first.</summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<KeyValuePair<Collider, float>> found = new List<KeyValuePair<Collider, float>>();
			foreach (Collider c in Engine.Live<Collider>()) {
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				SphereCollider sphere = c as SphereCollider;
				float d = sphere != null
					? Mathf.Max(Vector3.Distance(position, sphere.worldCenter) - sphere.worldRadius, 0f)
					: Vector3.Distance(position, Closest(c.bounds, position));
				if (d <= radius) found.Add(new KeyValuePair<Collider, float>(c, d));
			}
			// The result is sorted nearest first in this stub, unlike Unity, whose OverlapSphere
			// guarantees no order.
			return found.OrderBy(p => p.Value).Select(p => p.Key).ToArray();
		}

		static Vector3 Closest(Bounds b, Vector3 p)
		{
			Vector3 min = b.min, max = b.max;
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}

		static bool Overlaps(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		// Narrows a box overlap: a sphere by its sphere, a box also in its own axes.
		static bool Overlaps(Collider a, Bounds ba, Collider b, Bounds bb)
		{
			if (!Overlaps(ba, bb)) return false;
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null) return Vector3.Distance(sa.worldCenter, sb.worldCenter) <= sa.worldRadius + sb.worldRadius;
			if (sa != null && Vector3.Distance(sa.worldCenter, Closest(bb, sa.worldCenter)) > sa.worldRadius) return false;
			if (sb != null && Vector3.Distance(sb.worldCenter, Closest(ba, sb.worldCenter)) > sb.worldRadius) return false;
			BoxCollider xa = a as BoxCollider, xb = b as BoxCollider;
			if (xa != null && !xa.LocalOverlap(bb)) return false;
			if (xb != null && !xb.LocalOverlap(ba)) return false;
			return true;
		}

		/// <summary>
		/// Whether two solid colliders touch, and how far a must move along normal (from b toward a)
		/// to get out: along the shallowest axis of the box overlap, or up onto a mesh's surface.
		/// </summary>
		internal static bool Touch(Collider a, Bounds ba, Collider b, Bounds bb, out Vector3 normal, out float depth, out Vector3 point)
		{
			normal = point = Vector3.zero;
			depth = 0f;
			if (!Overlaps(ba, bb)) return false;
			MeshCollider mesh = b as MeshCollider ?? a as MeshCollider;
			if (mesh != null && !(a is MeshCollider && b is MeshCollider)) {
				Bounds body = mesh == b ? ba : bb;
				float h;
				// A mesh is treated only as ground here: the other body is lifted onto the top
				// surface under its center. Unity instead collides with each face of the mesh,
				// including its sides and underside.
				if (!mesh.SurfaceAt(body.center, out h) || body.min.y > h || body.max.y < h) return false;
				normal = mesh == b ? Vector3.up : Vector3.down;
				depth = h - body.min.y;
				point = new Vector3(body.center.x, h, body.center.z);
				return true;
			}
			if (!Overlaps(a, ba, b, bb)) return false;
			depth = float.MaxValue;
			for (int k = 0; k < 3; k++) {
				float down = Collider.Axis(ba.max, k) - Collider.Axis(bb.min, k);
				float up = Collider.Axis(bb.max, k) - Collider.Axis(ba.min, k);
				if (Mathf.Min(down, up) >= depth) continue;
				depth = Mathf.Min(down, up);
				normal = Collider.Unit(k) * (up <= down ? 1f : -1f);
			}
			Vector3 amin = ba.min, amax = ba.max, bmin = bb.min, bmax = bb.max;
			point = new Vector3(Mathf.Max(amin.x, bmin.x) + Mathf.Min(amax.x, bmax.x), Mathf.Max(amin.y, bmin.y) + Mathf.Min(amax.y, bmax.y), Mathf.Max(amin.z, bmin.z) + Mathf.Min(amax.z, bmax.z)) * 0.5f;
			return true;
		}

		static bool Moves(Collider c) { return c.attachedRigidbody != null || c is CharacterController; }
		static bool Dynamic(Rigidbody body) { return body != null && !body.isKinematic; }
		static Vector3 Velocity(Rigidbody body) { return body == null ? Vector3.zero : body.velocity; }

		static void Push(Rigidbody body, Vector3 normal, float depth)
		{
			body.transform.position += normal * depth;
			float into = Vector3.Dot(body.velocity, normal);
			// Only the speed into the surface is removed and the sliding part is kept whole. This
			// stub applies no friction and no bounce, unlike Unity, where physic materials give
			// friction by default.
			if (into < 0f) body.velocity -= normal * into;
		}

		/// <summary>One fixed step: bodies move, then the pairs in contact get their messages.</summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody body in Engine.Live<Rigidbody>()) body.Integrate(dt);
			Collider[] all = Engine.Live<Collider>().Where(c => c.enabled).ToArray();
			Bounds[] bounds = all.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			bool[] moves = all.Select(c => Moves(c)).ToArray();
			List<Contact> now = new List<Contact>();
			for (int i = 0; i < all.Length; i++) {
				for (int j = i + 1; j < all.Length; j++) {
					if (!moves[i] && !moves[j]) continue;
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra != null && ra == rb || Ignored(a, b)) continue;
					if (a.isTrigger || b.isTrigger) {
						if (Overlaps(a, bounds[i], b, bounds[j])) now.Add(new Contact { a = a, b = b, trigger = true });
						continue;
					}
					// As in Unity, solid pairs need a body that is not kinematic.
					if (!Dynamic(ra) && !Dynamic(rb)) continue;
					Vector3 normal, point;
					float depth;
					if (!Touch(a, bounds[i], b, bounds[j], out normal, out depth, out point)) continue;
					now.Add(new Contact { a = a, b = b, point = point, normal = normal, relative = Velocity(ra) - Velocity(rb) });
					// Two dynamic bodies each take half the depth, whatever their masses, and each
					// loses only its own approach speed, so no momentum passes between them.
					// Unity's solver instead weighs the masses.
					float share = Dynamic(ra) && Dynamic(rb) ? 0.5f : 1f;
					if (Dynamic(ra)) {
						Push(ra, normal, depth * share);
						bounds[i] = a.bounds;
					}
					if (Dynamic(rb)) {
						Push(rb, -normal, depth * share);
						bounds[j] = b.bounds;
					}
				}
			}
			List<Contact> before = contacts;
			contacts = now;
			foreach (Contact c in now) {
				bool stay = before.Any(p => p.a == c.a && p.b == c.b || p.a == c.b && p.b == c.a);
				if (c.trigger) {
					string message = stay ? "OnTriggerStay" : "OnTriggerEnter";
					Tell(c.a, message, c.b);
					Tell(c.b, message, c.a);
				} else {
					string message = stay ? "OnCollisionStay" : "OnCollisionEnter";
					// Each pair reports one contact point, at the middle of the box overlap, while
					// Unity reports the several points of its contact manifold.
					Tell(c.a, message, Side(c.a, c.b, c.point, c.normal, c.relative, true));
					Tell(c.b, message, Side(c.b, c.a, c.point, -c.normal, -c.relative, true));
				}
			}
			// As in Unity, a pair that ends by a destroy or a deactivation gets no exit message.
			foreach (Contact c in before) {
				if (now.Any(p => p.a == c.a && p.b == c.b || p.a == c.b && p.b == c.a)) continue;
				if (!Usable(c.a) || !Usable(c.b)) continue;
				if (c.trigger) {
					Tell(c.a, "OnTriggerExit", c.b);
					Tell(c.b, "OnTriggerExit", c.a);
				} else {
					Tell(c.a, "OnCollisionExit", Side(c.a, c.b, c.point, c.normal, c.relative, false));
					Tell(c.b, "OnCollisionExit", Side(c.b, c.a, c.point, -c.normal, -c.relative, false));
				}
			}
		}

		static bool Usable(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		static Collision Side(Collider self, Collider other, Vector3 point, Vector3 normal, Vector3 relative, bool touching)
		{
			ContactPoint[] points = touching
				? new ContactPoint[] { new ContactPoint { contactPoint = point, contactNormal = normal, self = self, other = other } }
				: new ContactPoint[0];
			return new Collision { other = other, relative = relative, points = points };
		}

		// To the collider's object, and to its body's object when that is a parent.
		static void Tell(Collider self, string message, object argument)
		{
			if (!Usable(self)) return;
			Engine.Send(self.gameObject, message, argument);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) Engine.Send(body.gameObject, message, argument);
		}
	}
}
