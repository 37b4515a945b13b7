// Plain stand-in for the Unity engine (not the engine): colliders with axis-aligned bounds, rigidbodies
// moved by their velocity (no gravity, no collision response), trigger and collision messages, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t; t = t.parent) if (t.GetComponent<Rigidbody>()) return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		internal bool isLive { get { return enabled && gameObject.activeInHierarchy; } }
		internal Vector3 WorldSize(Vector3 size) { return Vector3.Scale(size, Scale(transform)); }

		static Vector3 Scale(Transform t)
		{
			Vector3 s = t.parent ? Vector3.Scale(Scale(t.parent), t.localScale) : t.localScale;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), WorldSize(size)); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = WorldSize(Vector3.one);
				return new Bounds(transform.TransformPoint(center), Vector3.one * radius * 2 * Math.Max(s.x, Math.Max(s.y, s.z)));
			}
		}
	}

	/// <summary>
	/// This collider has no mesh, so the base bounds apply: a point at the transform's position. In
	/// Unity the bounds enclose the collider's mesh.
	/// </summary>
	public class MeshCollider : Collider
	{
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		static Dictionary<(int, int), (Collider a, Collider b)> contacts = new Dictionary<(int, int), (Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
		}

		/// <summary>Hits the nearest live collider whose bounds the ray meets, leaving out those that hold its start.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (Collider c in Colliders())
			{
				Bounds b = c.bounds;
				// Every collider is tested by its axis-aligned bounds, so a sphere is hit as a
				// cube. Unity tests each collider's actual shape.
				if (!b.Contains(ray.origin) && b.IntersectRay(ray, out float distance, out Vector3 normal) && distance <= nearest)
				{
					nearest = distance;
					hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, collider = c };
				}
			}
			return hitInfo.collider;
		}

		static List<Collider> Colliders()
		{
			return Engine.objects.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.isLive).ToList();
		}

		/// <summary>One fixed step: bodies move, then overlapping pairs get their trigger or collision messages.</summary>
		internal static void Simulate()
		{
			foreach (Rigidbody body in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
			{
				if (body.isKinematic) continue;
				Vector3 step = body.velocity * Time.fixedDeltaTime;
				if ((body.constraints & RigidbodyConstraints.FreezePositionX) != 0) step.x = 0;
				if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) step.y = 0;
				if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) step.z = 0;
				body.transform.position += step;
			}
			var colliders = Colliders().Select(c => (collider: c, body: c.attachedRigidbody, bounds: c.bounds)).ToList();
			var current = new Dictionary<(int, int), (Collider a, Collider b)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var (a, b) = (colliders[i], colliders[j]);
					if (a.collider.gameObject == b.collider.gameObject || (!a.body && !b.body) || a.body == b.body || !a.bounds.Intersects(b.bounds)) continue;
					current[(a.collider.id, b.collider.id)] = (a.collider, b.collider);
					bool entered = !contacts.ContainsKey((a.collider.id, b.collider.id));
					if (a.collider.isTrigger || b.collider.isTrigger) Both(a.collider, b.collider, entered ? "OnTriggerEnter" : "OnTriggerStay");
					else if (entered) Both(a.collider, b.collider, "OnCollisionEnter");
				}
			}
			foreach (KeyValuePair<(int, int), (Collider a, Collider b)> left in contacts.Where(c => !current.ContainsKey(c.Key)))
			{
				if (left.Value.a && left.Value.b)
					Both(left.Value.a, left.Value.b, left.Value.a.isTrigger || left.Value.b.isTrigger ? "OnTriggerExit" : "OnCollisionExit");
			}
			contacts = current;
		}

		/// <summary>Trigger and collision messages reach disabled scripts too, as in the engine.</summary>
		static void Both(Collider a, Collider b, string message)
		{
			bool trigger = message.StartsWith("OnTrigger");
			foreach (Component c in a.gameObject.components.ToList()) Engine.Send(c, message, trigger ? b : new Collision { collider = b });
			foreach (Component c in b.gameObject.components.ToList()) Engine.Send(c, message, trigger ? a : new Collision { collider = a });
		}
	}
}
