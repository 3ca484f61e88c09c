// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform, with Unity's null semantics for destroyed objects and the message methods found by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : false; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineHost.Copy(original, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineHost.Active().SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		bool active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent(t);
			EngineHost.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (value == active)
				return;
			// Only the objects whose activeInHierarchy changes get OnEnable or OnDisable.
			List<GameObject> tree = transform.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
			List<bool> before = tree.Select(g => g.activeInHierarchy).ToList();
			active = value;
			for (int i = 0; i < tree.Count; i++)
				if (tree[i].activeInHierarchy != before[i])
					foreach (Behaviour b in tree[i].components.OfType<Behaviour>().ToList())
						if (b.enabled)
							b.ActiveChanged(value);
		}

		public Component AddComponent(Type type)
		{
			// Awake and OnEnable wait for the next EngineHost.Frame in this stub, while Unity runs
			// them inside AddComponent when the object is active; RequireComponent is not honoured
			// either, whereas Unity adds the required component.
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public T GetComponent<T>()
		{
			// As in the engine, only a component or an interface can be looked up.
			if (!typeof(T).IsInterface && !typeof(Component).IsAssignableFrom(typeof(T)))
				throw new ArgumentException(typeof(T).Name + " is neither a Component nor an interface.");
			return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		}
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }

		/// <summary>
		/// Only a whole name matches in this stub; Unity also takes a path such as Parent/Child
		/// when the name contains a slash.
		/// </summary>
		public static GameObject Find(string name) { return EngineHost.Active().FirstOrDefault(g => g.name == name); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws; the same
		/// holds for FindGameObjectsWithTag, which returns an empty array here.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return EngineHost.Active().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.Active().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(false); }

		// Calls the method on every script of this object and of each parent.
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored: with RequireReceiver Unity reports an error when no
			// script has the method, while here nothing happens.
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components.ToList())
					EngineHost.Call(c, methodName, value);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		internal bool awake, started;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled)
					return;
				isEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy)
					ActiveChanged(value);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }

		// Awake comes once, at the first activation; then OnEnable or OnDisable at each change.
		internal void ActiveChanged(bool on)
		{
			if (!on)
			{
				if (awake)
					EngineHost.Call(this, "OnDisable");
			}
			else if (!awake)
				EngineHost.Wake(this);
			else
				EngineHost.Call(this, "OnEnable");
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int frame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			EngineHost.Step(c);
			if (!c.done)
				EngineHost.coroutines.Add(c);
			return c;
		}

		public void StopAllCoroutines() { EngineHost.coroutines.RemoveAll(c => c.owner == this); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				// World position and rotation are kept, but localScale is left as it was, while
				// Unity also adjusts it so the world scale stays the same.
				position = p;
				rotation = r;
			}
		}
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 position
		{
			get
			{
				if (destroyed)
					throw new MissingReferenceException("The Transform of '" + name + "' has been destroyed but you are still trying to access it.");
				return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
			}
			set
			{
				if (parentTransform == null)
					localPosition = value;
				else
				{
					Vector3 s = parentTransform.lossyScale, l = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
					localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
				}
			}
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value.normalized : (Quaternion.Inverse(parentTransform.rotation) * value).normalized; }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 point)
		{
			if (point != position)
				rotation = Quaternion.LookRotation(point - position);
		}
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		// A path of child names, as "Canvas/BG/Button".
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			if (includeInactive || gameObject.activeInHierarchy)
				found.AddRange(gameObject.components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform c in children)
				found.AddRange(c.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}
	}

	// A Transform with a size and pivot, for UI elements.
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public void GetLocalCorners(Vector3[] corners)
		{
			float x0 = -pivot.x * sizeDelta.x, y0 = -pivot.y * sizeDelta.y, x1 = x0 + sizeDelta.x, y1 = y0 + sizeDelta.y;
			corners[0] = new Vector3(x0, y0, 0);
			corners[1] = new Vector3(x0, y1, 0);
			corners[2] = new Vector3(x1, y1, 0);
			corners[3] = new Vector3(x1, y0, 0);
		}
	}

	public static class Time
	{
		public static float deltaTime, time, timeScale = 1, fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		// Takes effect at the end of the frame, as in the engine.
		public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }
		public static Scene GetActiveScene() { return new Scene { name = EngineHost.sceneName }; }
	}
}
