// Stand-in for the Unity engine: colliders, their world bounds and their ray tests.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool enabledFlag = true;
		public bool isTrigger;

		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		/// <summary>The world axis-aligned box around the collider.</summary>
		public Bounds bounds { get { return WorldBounds(); } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Hit(ray.origin, ray.direction, distance, out hitInfo);
		}

		internal bool Hit(Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float distance;
			Vector3 normal;
			if (!Cast(origin, dir, out distance, out normal) || distance > maxDistance) return false;
			hitInfo.point = origin + dir * distance;
			hitInfo.normal = normal;
			hitInfo.distance = distance;
			hitInfo.hitCollider = this;
			return true;
		}

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		/// <summary>Where a ray (dir of length 1) enters the collider; false when it misses or starts inside.</summary>
		internal virtual bool Cast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}

		internal static float Axis(Vector3 v, int k) { return k == 0 ? v.x : k == 1 ? v.y : v.z; }
		internal static Vector3 Unit(int k) { return k == 0 ? Vector3.right : k == 1 ? Vector3.up : Vector3.forward; }
		internal static float MaxAbs(Vector3 v) { return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z))); }

		/// <summary>The world box around a local box (center, half size) through a transform.</summary>
		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 extents)
		{
			Matrix4x4 m = t.localToWorldMatrix;
			Bounds b = new Bounds(m.MultiplyPoint3x4(center - extents), Vector3.zero);
			for (int i = 1; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) == 0 ? -extents.x : extents.x, (i & 2) == 0 ? -extents.y : extents.y, (i & 4) == 0 ? -extents.z : extents.z);
				b.Encapsulate(m.MultiplyPoint3x4(center + corner));
			}
			return b;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		Vector3 extents { get { return new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)) * 0.5f; } }

		internal override Bounds WorldBounds() { return BoxBounds(transform, center, extents); }

		/// <summary>Whether a world box, seen in this box's own axes, touches it.</summary>
		internal bool LocalOverlap(Bounds world)
		{
			Transform t = transform;
			Vector3 c = world.center, e = world.extents;
			Bounds local = new Bounds(t.InverseTransformPoint(c - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				local.Encapsulate(t.InverseTransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			Vector3 min = center - extents, max = center + extents;
			for (int k = 0; k < 3; k++)
				if (Axis(local.min, k) > Axis(max, k) || Axis(local.max, k) < Axis(min, k)) return false;
			return true;
		}

		// Slab test in the box's own space: a parameter there is the world distance along the ray.
		internal override bool Cast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(origin);
			Vector3 d = t.InverseTransformPoint(origin + dir) - o;
			o -= center;
			Vector3 e = extents;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			Vector3 face = Vector3.zero;
			for (int k = 0; k < 3; k++) {
				float ok = Axis(o, k), dk = Axis(d, k), ek = Axis(e, k);
				if (Mathf.Abs(dk) < 1e-9f) {
					if (ok < -ek || ok > ek) return false;
					continue;
				}
				float t1 = (-ek - ok) / dk, t2 = (ek - ok) / dk;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > enter) { enter = t1; face = Unit(k) * (dk > 0f ? -1f : 1f); }
				exit = Mathf.Min(exit, t2);
				if (enter > exit) return false;
			}
			if (enter < 0f) return false;
			distance = enter;
			normal = (t.TransformPoint(center + face) - t.TransformPoint(center)).normalized;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 worldCenter { get { return transform.TransformPoint(center); } }
		internal float worldRadius { get { return radius * MaxAbs(transform.lossyScale); } }

		internal override Bounds WorldBounds() { return new Bounds(worldCenter, Vector3.one * worldRadius * 2f); }

		internal override bool Cast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			return CastSphere(origin, dir, worldCenter, worldRadius, out distance, out normal);
		}

		internal static bool CastSphere(Vector3 origin, Vector3 dir, Vector3 c, float r, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 oc = origin - c;
			float b = Vector3.Dot(oc, dir), cc = Vector3.Dot(oc, oc) - r * r;
			float h = b * b - cc;
			if (cc < 0f || h < 0f) return false;
			distance = -b - Mathf.Sqrt(h);
			if (distance < 0f) return false;
			normal = (origin + dir * distance - c).normalized;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis of the capsule: 0 x, 1 y, 2 z.</summary>
		public int direction = 1;

		internal override Bounds WorldBounds()
		{
			Vector3 p0, p1;
			float r;
			World(transform, center, radius, height, direction, out p0, out p1, out r);
			return SegmentBounds(p0, p1, r);
		}

		internal override bool Cast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 p0, p1;
			float r;
			World(transform, center, radius, height, direction, out p0, out p1, out r);
			return CastCapsule(origin, dir, p0, p1, r, out distance, out normal);
		}

		/// <summary>The ends of the capsule's inner segment in the world, and its world radius.</summary>
		internal static void World(Transform t, Vector3 center, float radius, float height, int direction, out Vector3 p0, out Vector3 p1, out float r)
		{
			Vector3 s = t.lossyScale;
			r = radius * Mathf.Max(Mathf.Abs(Axis(s, (direction + 1) % 3)), Mathf.Abs(Axis(s, (direction + 2) % 3)));
			float half = Mathf.Max(height * Mathf.Abs(Axis(s, direction)) * 0.5f - r, 0f);
			Vector3 c = t.TransformPoint(center), axis = t.rotation * Unit(direction);
			p0 = c - axis * half;
			p1 = c + axis * half;
		}

		internal static Bounds SegmentBounds(Vector3 p0, Vector3 p1, float r)
		{
			Bounds b = new Bounds(p0, Vector3.one * r * 2f);
			b.Encapsulate(p1 - Vector3.one * r);
			b.Encapsulate(p1 + Vector3.one * r);
			return b;
		}

		internal static Vector3 ClosestOnSegment(Vector3 p, Vector3 p0, Vector3 p1)
		{
			Vector3 ba = p1 - p0;
			float len = Vector3.Dot(ba, ba);
			if (len < 1e-12f) return p0;
			return p0 + ba * Mathf.Clamp01(Vector3.Dot(p - p0, ba) / len);
		}

		// The capsule is its side and its two end spheres: the first of them the ray enters.
		internal static bool CastCapsule(Vector3 origin, Vector3 dir, Vector3 p0, Vector3 p1, float r, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			if ((origin - ClosestOnSegment(origin, p0, p1)).sqrMagnitude < r * r) return false;
			float best = float.PositiveInfinity, t;
			Vector3 n;
			if (SphereCollider.CastSphere(origin, dir, p0, r, out t, out n)) best = t;
			if (SphereCollider.CastSphere(origin, dir, p1, r, out t, out n) && t < best) best = t;
			Vector3 ba = p1 - p0, oc = origin - p0;
			float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, dir), baoc = Vector3.Dot(ba, oc);
			float a = baba - bard * bard;
			if (baba > 1e-12f && a > 1e-9f) {
				float b = baba * Vector3.Dot(oc, dir) - baoc * bard;
				float c = baba * Vector3.Dot(oc, oc) - baoc * baoc - r * r * baba;
				float h = b * b - a * c;
				if (h >= 0f) {
					t = (-b - Mathf.Sqrt(h)) / a;
					float y = baoc + t * bard;
					if (t >= 0f && y >= 0f && y <= baba && t < best) best = t;
				}
			}
			if (float.IsPositiveInfinity(best)) return false;
			distance = best;
			Vector3 point = origin + dir * best;
			normal = (point - ClosestOnSegment(point, p0, p1)).normalized;
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		// The mesh is read when it is assigned, as Unity bakes it then; assigning the same mesh again
		// does not read it again.
		Mesh mesh;
		Vector3[] vertices = new Vector3[0];
		int[] triangles = new int[0];
		Vector3 localMin, localMax;

		public Mesh sharedMesh
		{
			get { return mesh; }
			set
			{
				if (ReferenceEquals(value, mesh)) return;
				mesh = value;
				vertices = value == null ? new Vector3[0] : value.vertices;
				triangles = value == null ? new int[0] : value.triangles;
				localMin = localMax = vertices.Length > 0 ? vertices[0] : Vector3.zero;
				foreach (Vector3 v in vertices) {
					localMin = new Vector3(Mathf.Min(localMin.x, v.x), Mathf.Min(localMin.y, v.y), Mathf.Min(localMin.z, v.z));
					localMax = new Vector3(Mathf.Max(localMax.x, v.x), Mathf.Max(localMax.y, v.y), Mathf.Max(localMax.z, v.z));
				}
			}
		}

		internal override Bounds WorldBounds()
		{
			return BoxBounds(transform, (localMin + localMax) * 0.5f, (localMax - localMin) * 0.5f);
		}

		// Möller–Trumbore on every triangle, both faces, in the mesh's own space.
		internal override bool Cast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Transform tr = transform;
			Vector3 o = tr.InverseTransformPoint(origin);
			Vector3 d = tr.InverseTransformPoint(origin + dir) - o;
			float best = float.PositiveInfinity;
			Vector3 bestNormal = Vector3.zero;
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				Vector3 v0 = vertices[triangles[i]], v1 = vertices[triangles[i + 1]], v2 = vertices[triangles[i + 2]];
				Vector3 e1 = v1 - v0, e2 = v2 - v0;
				Vector3 p = Vector3.Cross(d, e2);
				float det = Vector3.Dot(e1, p);
				if (Mathf.Abs(det) < 1e-12f) continue;
				float inv = 1f / det;
				Vector3 s = o - v0;
				float u = Vector3.Dot(s, p) * inv;
				if (u < 0f || u > 1f) continue;
				Vector3 q = Vector3.Cross(s, e1);
				float v = Vector3.Dot(d, q) * inv;
				if (v < 0f || u + v > 1f) continue;
				float t = Vector3.Dot(e2, q) * inv;
				if (t < 0f || t >= best) continue;
				best = t;
				bestNormal = Vector3.Cross(e1, e2);
			}
			if (float.IsPositiveInfinity(best)) return false;
			Vector3 sc = tr.lossyScale;
			normal = (tr.rotation * new Vector3(bestNormal.x / sc.x, bestNormal.y / sc.y, bestNormal.z / sc.z)).normalized;
			// The normal is turned to face the ray, so a back face is hit as a front face is. In
			// Unity, raycasts skip the back faces of a mesh unless Physics.queriesHitBackfaces is
			// set.
			if (Vector3.Dot(normal, dir) > 0f) normal = -normal;
			distance = best;
			return true;
		}

		/// <summary>The height of the mesh's top surface straight under (or over) a point.</summary>
		internal bool SurfaceAt(Vector3 p, out float height)
		{
			Vector3 from = new Vector3(p.x, bounds.max.y + 1f, p.z);
			float distance;
			Vector3 normal;
			height = 0f;
			if (!Cast(from, Vector3.down, out distance, out normal)) return false;
			height = from.y - distance;
			return true;
		}
	}
}
