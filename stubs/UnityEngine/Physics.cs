// Plain stand-in for the engine's physics API: no simulation. Bodies only fall by gravity and move by
// their velocity; rays test colliders as spheres; collision and trigger messages come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Impulse = 1 }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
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
					Vector3 s = k.transform.lossyScale, ctr = k.transform.position;
					float r = k.Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
					Vector3 oc = ctr - ray.origin;
					float b = Vector3.Dot(oc, ray.direction), d2 = oc.sqrMagnitude - b * b;
					if (d2 > r * r) continue;
					float t = b - Mathf.Sqrt(r * r - d2);
					if (t < 0 || t > maxDistance) continue;
					Vector3 p = ray.GetPoint(t);
					l.Add(new RaycastHit { point = p, distance = t, collider = k });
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
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>
		/// Sets the position at once, where Unity moves the body to it during the next physics
		/// step.
		/// </summary>
		public void MovePosition(Vector3 p) => position = p;
		public void MoveRotation(Quaternion r) => rotation = r;
		// An impulse on a body of mass 1.
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
		/// <summary>
		/// Adds the torque to angularVelocity whatever the mode, and Integrate never turns the body
		/// by it. In Unity, torque does rotate the body.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += torque;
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
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override float Radius => radius;
	}

	public class CapsuleCollider : Collider { }

	public class CharacterController : Collider
	{
		/// <summary>
		/// Moves by the full motion with no collision check, unlike Unity, whose
		/// CharacterController stops and slides against colliders.
		/// </summary>
		public void Move(Vector3 motion) => transform.position += motion;
	}

	public class Collision
	{
		public Collision(Collider other) { collider = other; }
		public Collider collider { get; private set; }
	}
}
