// Stand-in for the Unity engine (UnityEngine): objects, scenes, the frame loop, time and saved prefs.
// It is not Unity: it holds only what the game's scripts, the example and the tests call (../shared/PLAN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// A destroyed object equals null and is false, as in the engine.
		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b) { return ReferenceEquals (a, b) || (!a && !b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }

		public static void Destroy (Object obj, float t = 0) {
			Engine.destroys.Add (Tuple.Create (obj, Engine.time + t));
		}

		public static T FindObjectOfType<T> () where T : Component {
			return Engine.objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).OfType<T> ().FirstOrDefault ();
		}

		// Copies the whole tree; references inside it point at the copies, outside ones stay shared.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object> ();
			GameObject copy = Engine.Copy ((GameObject)original, null, map);
			foreach (Component c in map.Values.OfType<Component> ())
				for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue (c) is Object v && map.TryGetValue (v, out Object m))
							f.SetValue (c, m);
			copy.transform.position = position;
			copy.transform.localEulerAngles = rotation.eulerAngles;
			Engine.Wake (copy.Tree ());
			return copy;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			// A prefab is an asset, outside the scene.
			if (!Engine.assets)
				Engine.objects.Add (this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Switching an object off sends it no message here, where Unity calls OnDisable on its
		/// active scripts.
		/// </summary>
		public void SetActive (bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy)
				Engine.Wake (Tree ());
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }

		/// <summary>
		/// The new component gets no Awake or OnEnable here until Wake runs for its object, where
		/// Unity calls them at once on an active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T c = new T ();
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}

		internal IEnumerable<GameObject> Tree () {
			return new[] { this }.Concat (transform.children.SelectMany (c => c.gameObject.Tree ()));
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool awoken, started;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }

		internal Component Clone () { return (Component)MemberwiseClone (); }
		// One physics step of a body or joint.
		internal virtual void Step (float dt) { }
	}

	public class Transform : Component {
		public Vector3 localPosition;
		Vector3 angles;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value)
					value.children.Add (this);
			}
		}

		public Vector3 position {
			// Only the parent's position is added, leaving out its rotation and scale, which
			// Unity's transform applies.
			get { return parent ? parent.position + localPosition : localPosition; }
			set { localPosition = parent ? value - parent.position : value; }
		}

		public Vector3 localEulerAngles {
			get { return new Vector3 (Repeat (angles.x), Repeat (angles.y), Repeat (angles.z)); }
			set { angles = value; }
		}

		static float Repeat (float a) { return (a % 360 + 360) % 360; }
	}

	public class MonoBehaviour : Component {

		public void Invoke (string methodName, float time) { InvokeRepeating (methodName, time, 0); }

		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Engine.timers.Add (new Engine.Timer { owner = this, due = Engine.time + time, method = methodName, repeat = repeatRate });
		}

		public void StartCoroutine (IEnumerator routine) { Engine.Resume (this, routine); }

		// Messages are called by name, private ones too; an error is logged and the frame goes on.
		internal void Send (string message, params object[] args) {
			MethodInfo m = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				m?.Invoke (this, m.GetParameters ().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Debug.Log (GetType ().Name + "." + message + ": " + e.InnerException);
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation {
		public float progress;
		public bool isDone;
		public bool allowSceneActivation;
		internal int level;
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	// The engine's own loop, which the example runs: scenes in build order, frames, contacts from the host.
	public static class Engine {
		public static List<string> sceneNames = new List<string> ();
		public static List<Action> scenes = new List<Action> ();
		public static List<GameObject> objects = new List<GameObject> ();
		public static bool assets;

		internal class Timer {
			public MonoBehaviour owner;
			public double due;
			public string method;
			public float repeat;
			public IEnumerator routine;
		}

		internal static double time, fixedTime;
		internal static bool loading;
		internal static int pendingLevel = -1;
		internal static List<Timer> timers = new List<Timer> ();
		internal static List<Tuple<Object, double>> destroys = new List<Tuple<Object, double>> ();
		internal static List<AsyncOperation> loads = new List<AsyncOperation> ();
		static List<GameObject[]> contacts = new List<GameObject[]> ();

		public static void Frame () {
			// Each frame is a fixed sixtieth of a second times timeScale, where Unity measures the
			// real time between frames.
			Time.deltaTime = Time.timeScale / 60f;
			time += Time.deltaTime;
			Call (null);
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-9) {
				fixedTime += Time.fixedDeltaTime;
				Call ("FixedUpdate");
				foreach (Component c in objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).ToList ())
					c.Step (Time.fixedDeltaTime);
				foreach (GameObject[] p in contacts.Where (p => p[0] && p[1]).ToList ())
					Contact ("Stay", p[0], p[1]);
			}
			Call ("Update");
			foreach (Timer t in timers.Where (t => t.due <= time).ToList ()) {
				timers.Remove (t);
				if (!t.owner)
					continue;
				if (t.routine != null) {
					Resume (t.owner, t.routine);
				} else {
					t.owner.Send (t.method);
					if (t.repeat > 0) {
						t.due += t.repeat;
						timers.Add (t);
					}
				}
			}
			foreach (AsyncOperation op in loads.ToList ()) {
				if (op.progress < 0.9f) {
					op.progress = Math.Min (0.9f, op.progress + 0.1f);
				} else if (op.allowSceneActivation) {
					loads.Remove (op);
					op.progress = 1;
					op.isDone = true;
					pendingLevel = op.level;
				}
			}
			EndFrame ();
		}

		// Destroys what is due, then loads a scene that was asked for.
		public static void EndFrame () {
			foreach (var d in destroys.Where (d => d.Item2 <= time).ToList ()) {
				destroys.Remove (d);
				Kill (d.Item1);
			}
			if (pendingLevel < 0)
				return;
			foreach (GameObject o in objects.ToList ())
				Kill (o);
			contacts.Clear ();
			Application.loadedLevel = pendingLevel;
			pendingLevel = -1;
			loading = true;
			scenes[Application.loadedLevel] ();
			loading = false;
			Wake (objects.ToList ());
		}

		public static void Touch (GameObject a, GameObject b) {
			foreach (GameObject o in new[] { a, b })
				if (!o.GetComponent<Collider2D> ())
					throw new InvalidOperationException (o.name + " has no collider");
			contacts.Add (new[] { a, b });
			Contact ("Enter", a, b);
			// Both a collision message and a trigger message go out for each touch, where Unity
			// sends one or the other depending on whether a collider is a trigger.
			Send (a, "OnTriggerEnter2D", b.GetComponent<Collider2D> ());
			Send (b, "OnTriggerEnter2D", a.GetComponent<Collider2D> ());
		}

		public static void Part (GameObject a, GameObject b) {
			contacts.RemoveAll (p => p.Contains (a) && p.Contains (b));
			Contact ("Exit", a, b);
		}

		static void Contact (string kind, GameObject a, GameObject b) {
			Send (a, "OnCollision" + kind + "2D", new Collision2D { gameObject = b, contacts = new ContactPoint2D[1] });
			Send (b, "OnCollision" + kind + "2D", new Collision2D { gameObject = a, contacts = new ContactPoint2D[1] });
		}

		static void Send (GameObject o, string message, object arg) {
			if (o.activeInHierarchy)
				foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour> ())
					b.Send (message, arg);
		}

		static void Call (string message) {
			foreach (MonoBehaviour b in objects.SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ()) {
				if (!b || !b.gameObject.activeInHierarchy)
					continue;
				if (!b.started) {
					b.started = true;
					b.Send ("Start");
				}
				if (message != null)
					b.Send (message);
			}
		}

		internal static void Wake (IEnumerable<GameObject> tree) {
			if (loading)
				return;
			foreach (MonoBehaviour b in tree.Where (o => o.activeInHierarchy && objects.Contains (o)).SelectMany (o => o.components).OfType<MonoBehaviour> ().ToList ()) {
				if (!b.awoken) {
					b.awoken = true;
					b.Send ("Awake");
				}
				b.Send ("OnEnable");
			}
		}

		internal static void Resume (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ())
				timers.Add (new Timer { owner = owner, routine = routine, due = time + ((routine.Current as WaitForSeconds)?.seconds ?? 0) });
		}

		internal static GameObject Copy (GameObject o, Transform parent, Dictionary<Object, Object> map) {
			var c = new GameObject (o.name) { tag = o.tag, activeSelf = o.activeSelf };
			c.transform.parent = parent;
			c.transform.localPosition = o.transform.localPosition;
			c.transform.localEulerAngles = o.transform.localEulerAngles;
			map[o] = c;
			map[o.transform] = c.transform;
			foreach (Component k in o.components.Where (k => !(k is Transform))) {
				Component n = k.Clone ();
				n.gameObject = c;
				c.components.Add (n);
				map[k] = n;
			}
			foreach (Transform t in o.transform.children)
				Copy (t.gameObject, c.transform, map);
			return c;
		}

		static void Kill (Object obj) {
			if (obj is GameObject g) {
				foreach (GameObject o in g.Tree ().ToList ()) {
					o.destroyed = true;
					o.components.ForEach (c => c.destroyed = true);
					objects.Remove (o);
				}
				g.transform.parent = null;
			} else if (obj is Component c) {
				c.gameObject.components.Remove (c);
			}
			obj.destroyed = true;
		}
	}
}
