// Stand-in for Unity's physics: colliders as axis-aligned boxes scaled by lossyScale, raycasts,
// overlap checks, trigger messages and plain dynamics: non-kinematic bodies fall, slow by their drag
// and stop against solid colliders, with no rotation, bounce or forces between bodies.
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
		/// <summary>
		/// Rotation is ignored and the box stays aligned to the world axes, whereas Unity's bounds
		/// enclose the rotated shape.
		/// </summary>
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
		public float mass = 1, drag;
		public bool isKinematic, useGravity = true;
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
		/// <summary>
		/// The position is ignored, so no torque arises, unlike Unity, where a force off the center
		/// of mass also turns the body.
		/// </summary>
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
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		static IEnumerable<Collider> Solid(int mask)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !c.isTrigger && (mask & 1 << c.gameObject.layer) != 0);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { RaycastHit hit; return Raycast(origin, direction, out hit, maxDistance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		/// <summary>
		/// Triggers never stop a ray or fill a CheckCapsule here, since Solid leaves them out,
		/// while Unity's queries hit triggers by default unless queriesHitTriggers is turned off.
		/// </summary>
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
			// Any overlapping pair that includes a trigger counts, with or without a Rigidbody,
			// whereas Unity sends trigger messages only when one of the two has a Rigidbody or
			// character controller.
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

		// Each fixed step after FixedUpdate: a non-kinematic body gains gravity, slows by its drag and
		// moves one axis at a time. An axis move into a solid collider it does not already overlap is
		// not made and that axis's velocity stops; the first such stop sends OnCollisionEnter to both
		// objects, again only once they have parted.
		internal static void Bodies()
		{
			float dt = Time.fixedDeltaTime;
			List<Collider> solid = Solid(~0).ToList();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
			{
				if (r.useGravity)
					r.velocity += gravity * dt;
				r.velocity *= System.Math.Max(0, 1 - r.drag * dt);
				List<Collider> own = solid.Where(c => c.attachedRigidbody == r).ToList();
				for (int axis = 0; axis < 3; axis++)
				{
					Vector3 step = Vector3.zero;
					step[axis] = r.velocity[axis] * dt;
					var stop = own.SelectMany(o => solid.Where(c => !own.Contains(c) && !Overlap(o.bounds, c.bounds, Vector3.zero) && Overlap(o.bounds, c.bounds, step))
						.Select(c => new KeyValuePair<Collider, Collider>(o, c))).FirstOrDefault();
					if (stop.Key == null)
					{
						r.transform.position += step;
						continue;
					}
					Vector3 v = r.velocity;
					v[axis] = 0;
					r.velocity = v;
					// Only OnCollisionEnter is sent; Unity also sends OnCollisionStay and
					// OnCollisionExit.
					if (now.Add(stop) && !contacts.Contains(stop))
						Send(stop, "OnCollisionEnter", true);
				}
			}
			foreach (var p in contacts)
				if (p.Key && p.Value && p.Key.bounds.Intersects(p.Value.bounds))
					now.Add(p);
			contacts = now;
		}

		// Faces that only touch do not overlap.
		static bool Overlap(Bounds a, Bounds b, Vector3 move)
		{
			Vector3 lo = a.min + move, hi = a.max + move;
			return lo.x < b.max.x && hi.x > b.min.x && lo.y < b.max.y && hi.y > b.min.y && lo.z < b.max.z && hi.z > b.min.z;
		}

		static void Send(KeyValuePair<Collider, Collider> p, string message, bool collision = false)
		{
			foreach (Component c in p.Key.gameObject.components.ToList())
				EngineHost.Call(c, message, collision ? new Collision { collider = p.Value } : (object)p.Value);
			foreach (Component c in p.Value.gameObject.components.ToList())
				EngineHost.Call(c, message, collision ? new Collision { collider = p.Key } : (object)p.Key);
		}

		internal static void Reset()
		{
			touching.Clear();
			contacts.Clear();
		}
	}
}
