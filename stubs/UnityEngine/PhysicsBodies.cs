// Stand-in for the Unity engine: physics bodies, Rigidbody and CharacterController.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Rigidbody : Component
	{
		[NonSerialized] public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;
		// Forces wait for the next physics step, as in Unity.
		[NonSerialized] Vector3 force, change;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			switch (mode) {
			case ForceMode.Force: force += f; break;
			case ForceMode.Acceleration: force += f * mass; break;
			case ForceMode.Impulse: change += f / mass; break;
			case ForceMode.VelocityChange: change += f; break;
			}
		}

		/// <summary>A force along the line from the explosion, fading to none at radius (0: no limit).</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float distance = d.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(d.normalized * explosionForce * falloff, ForceMode.Force);
		}

		internal void Integrate(float dt)
		{
			if (!isKinematic) {
				velocity += force / mass * dt + change;
				if (useGravity) velocity += Physics.gravity * dt;
				velocity *= Mathf.Clamp01(1f - drag * dt);
				// Only the position changes. This stub never gives a body angular velocity, unlike
				// Unity, which turns bodies from torques and off-center contacts.
				transform.position += velocity * dt;
			}
			force = change = Vector3.zero;
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		/// <summary>Moves the transform, then steps it out of the solid colliders it ends in.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			// The whole motion is applied at once and only then resolved, so a fast move can pass
			// through a thin collider. Unity instead sweeps the capsule along the motion and
			// slides it along what it meets, with slope and step limits.
			transform.position += motion;
			CollisionFlags flags = CollisionFlags.None;
			foreach (Collider other in Engine.Live<Collider>()) {
				if (!other.enabled || other.isTrigger || other.gameObject == gameObject) continue;
				Vector3 normal, point;
				float depth;
				if (!Physics.Touch(this, bounds, other, other.bounds, out normal, out depth, out point)) continue;
				transform.position += normal * depth;
				if (normal.y > 0.5f) flags |= CollisionFlags.Below;
				else if (normal.y < -0.5f) flags |= CollisionFlags.Above;
				else flags |= CollisionFlags.Sides;
			}
			return flags;
		}

		internal override Bounds WorldBounds()
		{
			Vector3 p0, p1;
			float r;
			CapsuleCollider.World(transform, center, radius, height, 1, out p0, out p1, out r);
			return CapsuleCollider.SegmentBounds(p0, p1, r);
		}

		internal override bool Cast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
		{
			Vector3 p0, p1;
			float r;
			CapsuleCollider.World(transform, center, radius, height, 1, out p0, out p1, out r);
			return CapsuleCollider.CastCapsule(origin, dir, p0, p1, r, out distance, out normal);
		}
	}
}
