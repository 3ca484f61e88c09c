// Stand-in for the Unity player loop. The host registers scene builders by name, keeps prefabs out
// of the scene and runs frames; everything else here is the engine's own work: waking, the message
// methods in their order, coroutines, Invokes, delayed destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float at, rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		internal static string pendingScene, sceneName = "";
		static bool building;
		static float fixedTime;

		// Host entry points.
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// The object and its children leave the scene: never found or updated, only copied.
		public static void KeepAsPrefab(GameObject go)
		{
			foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(true))
				objects.Remove(t.gameObject);
		}

		// Ends the running game: every object goes, time and input start over.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToList())
				DestroyNow(g);
			objects.Clear();
			destroys.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingScene = null;
			sceneName = "";
			fixedTime = Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.Set(new KeyCode[0], new Touch[0]);
			Physics.Reset();
		}

		public static void Frame(float seconds = 1f / 60)
		{
			if (pendingScene != null)
				LoadScene();
			Time.frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (Behaviour b in Behaviours())
				if (!b.awake && b.gameObject.activeInHierarchy)
					Wake(b);
			foreach (Behaviour b in Behaviours())
				if (!b.started && b.awake && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					Call(b, "Start");
				}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				Send("FixedUpdate");
				Physics.Bodies();
				Physics.Triggers();
			}
			Send("Update");
			foreach (Coroutine c in coroutines.ToList())
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
					c.done = true;
				else if (c.frame != Time.frameCount && Time.time >= c.resumeAt)
					Step(c);
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation i in invokes.ToList())
				if (i.owner == null)
					invokes.Remove(i);
				else if (Time.time >= i.at)
				{
					if (i.rate > 0)
						i.at += i.rate;
					else
						invokes.Remove(i);
					Call(i.owner, i.method);
				}
			foreach (Animator a in Behaviours().OfType<Animator>())
				if (a.isActiveAndEnabled)
				{
					a.Step(Time.deltaTime);
					foreach (Component c in a.gameObject.components.ToList())
						Call(c, "OnAnimatorIK", 0);
				}
			Send("LateUpdate");
			// OnGUI runs once per frame in this stub; Unity calls it several times per frame, once
			// for each GUI event such as layout and repaint.
			Send("OnGUI");
			foreach (var d in destroys.Where(d => Time.time >= d.Value).ToList())
			{
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			Input.Set(new KeyCode[0], Input.touches);
			if (pendingScene != null)
				LoadScene();
		}

		// Every object not kept by DontDestroyOnLoad goes, then the scene's builder makes the new
		// ones; they wake on the next frame.
		static void LoadScene()
		{
			string name = pendingScene;
			pendingScene = null;
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' is not registered");
				return;
			}
			foreach (GameObject g in objects.ToList())
				if (!g.transform.root.gameObject.keptOnLoad)
					DestroyNow(g);
			sceneName = name;
			// The new scene's first fixed step comes after its first Update.
			fixedTime = 0;
			building = true;
			try
			{
				scenes[name]();
			}
			finally
			{
				building = false;
			}
		}

		internal static List<GameObject> Active() { return objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList(); }
		static Behaviour[] Behaviours() { return Object.FindObjectsOfType<Behaviour>(); }

		static void Send(string message)
		{
			foreach (Behaviour b in Behaviours())
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Call(b, message);
		}

		internal static void Wake(Behaviour b)
		{
			if (building || b.awake)
				return;
			b.awake = true;
			Call(b, "Awake");
			if (b.isActiveAndEnabled)
				Call(b, "OnEnable");
		}

		// A message method by name, private or public, inherited ones included.
		internal static void Call(Component c, string name, object arg = null)
		{
			if (c == null)
				return;
			var key = new KeyValuePair<Type, string>(c.GetType(), name);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[key] = m;
			}
			if (m == null)
				return;
			try
			{
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Step(Coroutine c)
		{
			c.frame = Time.frameCount;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			// Any yielded value other than WaitForSeconds, a nested Coroutine included, resumes on
			// the next frame here, while Unity waits for a yielded Coroutine to finish.
			WaitForSeconds w = more ? c.routine.Current as WaitForSeconds : null;
			c.done = !more;
			c.resumeAt = w != null ? Time.time + w.seconds : 0;
		}

		internal static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			if (o.destroyed)
				return;
			if (ReferenceEquals(go, null))
			{
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.destroyed = true;
				foreach (Component c in t.gameObject.components)
					c.destroyed = true;
				objects.Remove(t.gameObject);
			}
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
		}

		// Instantiate: copies the object, its children and its components' fields; references into
		// the copied tree point at the copies.
		internal static Object Copy(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, map);
			root.name += "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (var pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			g.tag = source.tag;
			g.layer = source.layer;
			g.SetActive(source.activeSelf);
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map[c] = g.AddComponent(c.GetType());
			foreach (Transform child in source.transform.children.ToList())
				CopyTree(child.gameObject, map).transform.parent = g.transform;
			return g;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour)
				((Behaviour)to).enabled = ((Behaviour)from).enabled;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every instance field is carried over, private unserialized ones too, while
					// Unity's Instantiate copies only serialized fields and leaves the others at
					// their initial values.
					object v = f.GetValue(from);
					if (v is Object && map.ContainsKey((Object)v))
						v = map[(Object)v];
					else if (v is Array)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
							if (a.GetValue(i) is Object && map.ContainsKey((Object)a.GetValue(i)))
								a.SetValue(map[(Object)a.GetValue(i)], i);
						v = a;
					}
					else if (v is IEnumerable && !(v is string) && v.GetType().IsGenericType)
						v = Activator.CreateInstance(v.GetType(), v);
					// A copied List keeps its original elements, so references inside it are not
					// redirected to the copies, unlike Unity, which redirects them in serialized
					// lists as it does in arrays.
					f.SetValue(to, v);
				}
		}
	}
}
