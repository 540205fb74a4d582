// Stand-in for the Unity engine (objects, components, messages, coroutines, frames and levels); the
// real engine can't run here. Engine is the stand-in's own entry for the host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) { return IsNull (a) ? IsNull (b) : !IsNull (b) && ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return base.Equals (o); }
		public override int GetHashCode () { return base.GetHashCode (); }

		/// <summary>Copies a GameObject with its children and components; references inside the copy point into it.</summary>
		public static T Instantiate<T> (T original) where T : Object
		{
			var map = new Dictionary<Object, Object> ();
			GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = Copy (root, map);
			foreach (Object o in map.Values) {
				for (Type t = o.GetType (); t != typeof (Object); t = t.BaseType) {
					// Every field is remapped, private and unserialized ones too, since
					// MemberwiseClone copied them all, where Unity copies only serialized fields;
					// and only fields holding an Object or an Object array are remapped, so a List
					// of references still points at the original, where Unity remaps serialized
					// lists.
					foreach (FieldInfo f in t.GetFields (BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
						object v = f.GetValue (o);
						if (v is Object && map.ContainsKey ((Object)v)) {
							f.SetValue (o, map [(Object)v]);
						} else if (v is Object[]) {
							var a = (Object[])((Array)v).Clone ();
							for (int i = 0; i < a.Length; i++) {
								if (!ReferenceEquals (a [i], null) && map.ContainsKey (a [i])) a [i] = map [a [i]];
							}
							f.SetValue (o, a);
						}
					}
				}
			}
			copy.transform.p = null;
			copy.name = root.name + "(Clone)";
			Engine.Wake (copy);
			return (T)map [original];
		}

		static GameObject Copy (GameObject source, Dictionary<Object, Object> map)
		{
			var go = (GameObject)source.MemberwiseClone ();
			go.components = new List<Component> ();
			map [source] = go;
			foreach (Component c in source.components) {
				var k = (Component)c.MemberwiseClone ();
				k.gameObject = go;
				k.awoken = k.live = k.started = false;
				go.components.Add (k);
				map [c] = k;
			}
			go.transform.children = source.transform.children.Select (child => Copy (child.gameObject, map).transform).ToList ();
			Engine.objects.Add (go);
			return go;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy (Object o)
		{
			// No OnDestroy message is sent for anything destroyed here or by a level load, unlike
			// Unity, which sends it to each destroyed behaviour.
			if (o is Transform) {
				Debug.LogError ("Can't destroy Transform component of '" + o.name + "'. Destroying the transform component is not allowed.");
			} else if (!IsNull (o)) {
				Engine.destroying.Add (o);
			}
		}

		public static void DontDestroyOnLoad (Object o)
		{
			(o as GameObject ?? ((Component)o).gameObject).kept = true;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return Engine.objects.Where (go => go.activeInHierarchy).SelectMany (go => go.components).OfType<T> ().FirstOrDefault ();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool kept;
		public bool activeSelf { get; private set; }

		public GameObject (string name)
		{
			this.name = name;
			activeSelf = true;
			// Every GameObject gets a RectTransform here, where Unity gives a new GameObject a
			// plain Transform.
			AddComponent<RectTransform> ();
			Engine.objects.Add (this);
		}

		public Transform transform { get { return (Transform)components [0]; } }

		public bool activeInHierarchy {
			get { return activeSelf && (transform.p == null || transform.p.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) {
				if (value) Engine.Wake (this); else Engine.Sleep (this);
			}
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var c = new T ();
			c.gameObject = this;
			components.Add (c);
			c.Added ();
			return c;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		/// <summary>Active objects only, as the engine does by default.</summary>
		public T[] GetComponentsInChildren<T> ()
		{
			if (!activeInHierarchy) return new T[0];
			return components.OfType<T> ().Concat (transform.children.SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray ();
		}

		public static GameObject Find (string name)
		{
			// Matches the bare name only, unlike Unity, which also takes a path with '/' through
			// the hierarchy.
			return Engine.objects.FirstOrDefault (go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken, live, started;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T[] GetComponentsInChildren<T> () { return gameObject.GetComponentsInChildren<T> (); }
		internal virtual void Added () { }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: setting it sends no OnEnable or OnDisable, unlike Unity's property;
		/// Behaviours() still checks it before sending Update and LateUpdate.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add (c);
			Engine.Resume (c);
			return c;
		}

		public void StopCoroutine (IEnumerator routine)
		{
			foreach (Coroutine c in Engine.coroutines.Where (c => c.routine == routine)) c.done = true;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform p;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return p; } }
		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		public Vector3 position {
			// Adds the parents' positions only and ignores their rotation and scale, which Unity
			// applies.
			get { return p == null ? localPosition : p.position + localPosition; }
			set { localPosition = p == null ? value : value - p.position; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public void SetParent (Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (p != null) p.children.Remove (this);
			p = newParent;
			if (p != null) p.children.Add (this);
			if (worldPositionStays) position = world;
		}

		public void SetSiblingIndex (int index)
		{
			// Throws for a root object, which has no parent here, unlike Unity, which reorders the
			// roots.
			p.children.Remove (this);
			p.children.Insert (Math.Min (index, p.children.Count), this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta, anchorMin, anchorMax, pivot = new Vector2 (.5f, .5f);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal int frame;
		internal float until;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The device's network state; the host sets it.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Loads at the end of the frame, as the engine does.</summary>
		public static void LoadLevel (int index) { Engine.pendingLevel = index; }
	}

	public static class Time
	{
		public const float step = 1f / 60f;
		/// <summary>
		/// Every frame lasts exactly 1/60 s, unlike Unity, where deltaTime is measured for each
		/// frame.
		/// </summary>
		public static float deltaTime { get { return step; } }
		public static float time { get; internal set; }
	}

	/// <summary>The stand-in's own entry: the host registers levels, starts afresh and steps frames.</summary>
	public static class Engine
	{
		public static readonly List<Action> levels = new List<Action> ();
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static List<Object> destroying = new List<Object> ();
		internal static List<Action> later = new List<Action> ();
		internal static int pendingLevel = -1, frame;
		static bool loading;
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo> ();

		/// <summary>Destroys everything, persistent objects too, clears the stand-ins and builds the first level.</summary>
		public static void Start ()
		{
			foreach (GameObject go in Roots ()) Unload (go);
			coroutines.Clear ();
			destroying.Clear ();
			later.Clear ();
			pendingLevel = -1;
			frame = 0;
			Time.time = 0;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			ChartboostSDK.Chartboost.Clear ();
			Facebook.Unity.FB.Clear ();
			Build (0);
		}

		/// <summary>Keeps a built object out of the scene, as a prefab: it is never woken or updated.</summary>
		public static GameObject Prefab (GameObject go)
		{
			objects.Remove (go);
			foreach (Transform child in go.transform) Prefab (child.gameObject);
			return go;
		}

		public static void Step (int frames = 1)
		{
			for (int n = 0; n < frames; n++) {
				frame++;
				Time.time += Time.step;
				List<Action> now = later;
				later = new List<Action> ();
				now.ForEach (a => a ());
				foreach (GameObject go in Roots ()) Wake (go);
				foreach (MonoBehaviour b in Behaviours ().Where (b => !b.started).ToList ()) {
					b.started = true;
					Send (b, "Start");
				}
				foreach (MonoBehaviour b in Behaviours ().Where (b => b.started)) Send (b, "Update");
				RunCoroutines (false);
				foreach (MonoBehaviour b in Behaviours ().Where (b => b.started)) Send (b, "LateUpdate");
				RunCoroutines (true);
				EndFrame ();
			}
		}

		/// <summary>Runs an action on the next frame, as the outside services answer.</summary>
		internal static void Later (Action action) { later.Add (action); }

		static IEnumerable<GameObject> Roots () { return objects.Where (go => go.transform.p == null).ToList (); }

		static List<MonoBehaviour> Behaviours ()
		{
			return objects.Where (go => go.activeInHierarchy).SelectMany (go => go.components).OfType<MonoBehaviour> ().Where (b => b.enabled && b.awoken).ToList ();
		}

		static void EndFrame ()
		{
			while (destroying.Count > 0) {
				Object o = destroying [0];
				destroying.RemoveAt (0);
				if (o.destroyed) continue;
				if (o is GameObject) {
					Unload ((GameObject)o);
				} else {
					var c = (Component)o;
					Sleep (c);
					c.destroyed = true;
					c.gameObject.components.Remove (c);
				}
			}
			coroutines.ForEach (c => c.done |= c.owner.destroyed || !c.owner.gameObject.activeInHierarchy);
			coroutines.RemoveAll (c => c.done);
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (GameObject go in Roots ().Where (go => !go.kept)) Unload (go);
				Build (level);
				foreach (MonoBehaviour b in Behaviours ()) Send (b, "OnLevelWasLoaded", level);
			}
		}

		static void Build (int level)
		{
			loading = true;
			levels [level] ();
			loading = false;
			foreach (GameObject go in Roots ()) Wake (go);
		}

		static void Unload (GameObject go)
		{
			if (go.activeInHierarchy) Sleep (go);
			if (go.transform.p != null) go.transform.p.children.Remove (go.transform);
			go.transform.p = null;
			foreach (GameObject o in Tree (go)) {
				o.destroyed = true;
				o.components.ForEach (c => c.destroyed = true);
				objects.Remove (o);
			}
			coroutines.ForEach (c => c.done |= c.owner.destroyed);
		}

		static IEnumerable<GameObject> Tree (GameObject go)
		{
			return new[] { go }.Concat (go.transform.children.ToList ().SelectMany (c => Tree (c.gameObject)));
		}

		/// <summary>Awake and OnEnable for the active part of an object that came alive.</summary>
		internal static void Wake (GameObject go)
		{
			if (loading || !go.activeInHierarchy || !objects.Contains (go)) return;
			foreach (Component c in go.components.ToList ()) {
				if (!c.awoken) {
					c.awoken = true;
					Send (c, "Awake");
				}
				if (c is Behaviour && ((Behaviour)c).enabled && !c.live) {
					c.live = true;
					Send (c, "OnEnable");
				}
			}
			foreach (Transform child in go.transform) {
				if (child.gameObject.activeSelf) Wake (child.gameObject);
			}
		}

		/// <summary>OnDisable for an object that went inactive; its coroutines stop.</summary>
		internal static void Sleep (GameObject go)
		{
			go.components.ForEach (Sleep);
			foreach (Transform child in go.transform) {
				if (child.gameObject.activeSelf) Sleep (child.gameObject);
			}
			coroutines.ForEach (c => c.done |= !c.owner.gameObject.activeInHierarchy);
		}

		static void Sleep (Component c)
		{
			if (c.live) {
				c.live = false;
				Send (c, "OnDisable");
			}
		}

		/// <summary>Calls a message by name; the class's own method hides its base's, private ones too.</summary>
		static void Send (Component c, string message, params object[] args)
		{
			if (c.destroyed) return;
			MethodInfo m;
			if (!messages.TryGetValue ((c.GetType (), message), out m)) {
				for (Type t = c.GetType (); m == null && t != typeof (MonoBehaviour) && t != null; t = t.BaseType) {
					m = t.GetMethod (message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				messages [(c.GetType (), message)] = m;
			}
			if (m == null) return;
			try {
				object result = m.Invoke (c, args);
				if (result is IEnumerator) ((MonoBehaviour)c).StartCoroutine ((IEnumerator)result);
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException);
			}
		}

		static void RunCoroutines (bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList ()) {
				if (c.done) continue;
				object wait = c.routine.Current;
				bool ready = wait is WaitForEndOfFrame ? endOfFrame
					: !endOfFrame && c.frame < frame && (wait is Coroutine ? ((Coroutine)wait).done : Time.time >= c.until);
				if (ready) Resume (c);
			}
		}

		internal static void Resume (Coroutine c)
		{
			c.frame = frame;
			try {
				c.done |= !c.routine.MoveNext ();
			} catch (Exception e) {
				c.done = true;
				Debug.LogError (e);
			}
			if (!c.done && c.routine.Current is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)c.routine.Current).seconds;
		}
	}
}
