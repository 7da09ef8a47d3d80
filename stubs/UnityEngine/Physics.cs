// Plain stand-in for the engine's physics API: no simulation. Bodies only fall by gravity and move by
// their velocity; rays test colliders as spheres; collision and trigger messages come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
		public Transform transform { get { Rigidbody r = rigidbody; return r != null ? r.transform : collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			RaycastHit[] h = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = h.Length > 0 ? h[0] : default(RaycastHit);
			return h.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}
		// Every enabled collider of an active scene object in the mask, as a sphere; nearest first.
		// A ray starting inside a sphere does not hit it.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = -1)
		{
			var l = new List<RaycastHit>();
			foreach (GameObject g in EngineHost.Scene())
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Component c in g.m_comps)
				{
					var k = c as Collider;
					if (k == null || !k.enabled) continue;
					Vector3 s = k.transform.lossyScale, ctr = k.transform.TransformPoint(k.Center);
					float r = k.Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
					Vector3 oc = ctr - ray.origin;
					float b = Vector3.Dot(oc, ray.direction), d2 = oc.sqrMagnitude - b * b;
					if (d2 > r * r) continue;
					float t = b - Mathf.Sqrt(r * r - d2);
					if (t < 0 || t > maxDistance) continue;
					Vector3 p = ray.GetPoint(t);
					l.Add(new RaycastHit { point = p, distance = t, normal = (p - ctr).normalized, collider = k });
				}
			}
			l.Sort((a, b) => a.distance.CompareTo(b.distance));
			return l.ToArray();
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool isKinematic, useGravity = true;
		public float mass = 1;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MovePosition(Vector3 p) => position = p;
		public void MoveRotation(Quaternion r) => rotation = r;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
		Vector3 Change(Vector3 f, ForceMode m)
		{
			switch (m)
			{
				case ForceMode.Force: return f * Time.fixedDeltaTime / mass;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}
		internal void Integrate(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		internal virtual float Radius => 0.5f;
		internal virtual Vector3 Center => Vector3.zero;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override float Radius => radius;
		internal override Vector3 Center => center;
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;
		public Vector3 center;
		internal override float Radius => radius;
		internal override Vector3 Center => center;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one, center;
		internal override float Radius => Mathf.Max(size.x, Mathf.Max(size.y, size.z)) * 0.5f;
		internal override Vector3 Center => center;
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2;
		public Vector3 center;
		// Nothing is simulated, so no ground is ever met: the host sets it when a test needs it.
		public bool isGrounded { get; set; }
		internal override float Radius => radius;
		internal override Vector3 Center => center;
		public CollisionFlags Move(Vector3 motion) { transform.position += motion; return CollisionFlags.None; }
	}

	public class Collision
	{
		public Collision(Collider other, Vector3 relativeVelocity = default(Vector3)) { collider = other; this.relativeVelocity = relativeVelocity; }
		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}
}
