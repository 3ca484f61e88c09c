// Stand-in for Unity's physics: colliders as axis-aligned boxes scaled by lossyScale, raycasts,
// overlap checks and trigger messages. There are no dynamics: forces change a Rigidbody's velocity
// and nothing moves bodies.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal abstract Vector3 Size { get; }
		internal abstract Vector3 Center { get; }
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale, size = Vector3.Scale(Size, s);
				return new Bounds(transform.position + Vector3.Scale(Center, s), new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 Size { get { return size; } }
		internal override Vector3 Center { get { return center; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 Size { get { return Vector3.one * radius * 2; } }
		internal override Vector3 Center { get { return center; } }
	}

	// Height along y.
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		internal override Vector3 Size { get { return new Vector3(radius * 2, Mathf.Clamp(height, radius * 2, float.MaxValue), radius * 2); } }
		internal override Vector3 Center { get { return center; } }
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse)
				force /= mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
				force *= Time.fixedDeltaTime;
			velocity += force;
		}
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		static IEnumerable<Collider> Solid(int mask)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !c.isTrigger && (mask & 1 << c.gameObject.layer) != 0);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			bool hit = false;
			foreach (Collider c in Solid(layerMask))
			{
				Bounds b = c.bounds;
				if (b.Contains(origin))
					continue;
				// Slab test: the ray enters the box at the latest of the three entry distances.
				float enter = 0, exit = float.MaxValue;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					if (Mathf.Abs(d[i]) < 1e-8f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i])
							exit = -1;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
					if (t1 > t2)
					{
						float t = t1;
						t1 = t2;
						t2 = t;
					}
					if (t1 > enter)
					{
						enter = t1;
						axis = i;
					}
					exit = System.Math.Min(exit, t2);
				}
				if (axis < 0 || enter > exit || enter > best)
					continue;
				Vector3 n = Vector3.zero;
				n[axis] = d[axis] > 0 ? -1 : 1;
				best = enter;
				hit = true;
				hitInfo = new RaycastHit { point = origin + d * enter, normal = n, distance = enter, collider = c };
			}
			return hit;
		}

		// The capsule is taken as the box around its two end spheres.
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			Vector3 lo = new Vector3(System.Math.Min(start.x, end.x), System.Math.Min(start.y, end.y), System.Math.Min(start.z, end.z)) - Vector3.one * radius;
			Vector3 hi = new Vector3(System.Math.Max(start.x, end.x), System.Math.Max(start.y, end.y), System.Math.Max(start.z, end.z)) + Vector3.one * radius;
			Bounds box = new Bounds((lo + hi) / 2, hi - lo);
			return Solid(layerMask).Any(c => c.bounds.Intersects(box));
		}

		// Each fixed step: a trigger overlapping another collider gets OnTriggerEnter the first time,
		// OnTriggerStay while they overlap and OnTriggerExit when they part, on both objects.
		internal static void Triggers()
		{
			List<Collider> all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].bounds.Intersects(all[j].bounds))
						now.Add(new KeyValuePair<Collider, Collider>(all[i], all[j]));
			foreach (var p in touching.Where(p => !now.Contains(p) && p.Key && p.Value && p.Key.gameObject.activeInHierarchy && p.Value.gameObject.activeInHierarchy).ToList())
				Send(p, "OnTriggerExit");
			foreach (var p in now)
				Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			touching = now;
		}

		static void Send(KeyValuePair<Collider, Collider> p, string message)
		{
			foreach (Component c in p.Key.gameObject.components.ToList())
				EngineHost.Call(c, message, p.Value);
			foreach (Component c in p.Value.gameObject.components.ToList())
				EngineHost.Call(c, message, p.Key);
		}

		internal static void Reset() { touching.Clear(); }
	}
}
