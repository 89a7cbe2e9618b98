// Stand-in for the Unity engine's objects, components and frame loop: only the members that the
// game's scripts and the host call. Engine below is the stand-in's own loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// An object destroyed by a scene load compares equal to null, as in the engine.
		public static bool operator == (Object a, Object b)
		{
			return ReferenceEquals (a, b) || (a is null || b is null) && (a is null || a.destroyed) && (b is null || b.destroyed);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return ReferenceEquals (this, o); }
		public override int GetHashCode () { return base.GetHashCode (); }

		/// <summary>
		/// Only a GameObject can be copied here: a component throws InvalidCastException. Unity
		/// instead copies the component's object and returns the copy's component.
		/// </summary>
		public static Object Instantiate (Object original)
		{
			GameObject copy = ((GameObject)original).Clone (null);
			copy.name += "(Clone)";
			return copy;
		}

		public static Object FindObjectOfType (Type type)
		{
			return Engine.Active ().SelectMany (g => g.components).FirstOrDefault (type.IsInstanceOfType);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		public Transform transform { get; private set; }
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject { get { return this; } }

		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			transform = (Transform)AddComponent (types.Contains (typeof (RectTransform)) ? typeof (RectTransform) : typeof (Transform));
			foreach (Type type in types.Where (t => t != typeof (RectTransform)))
				AddComponent (type);
			Engine.roots.Add (this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { activeSelf = value; }
		public T GetComponent<T> () where T : Component { return components.OfType<T> ().FirstOrDefault (); }

		public Component AddComponent (Type type)
		{
			Component component = (Component)Activator.CreateInstance (type);
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		// Sees only objects active in the hierarchy; a name with '/' is a path from a root object.
		public static GameObject Find (string name)
		{
			string[] path = name.Split ('/', 2);
			if (path.Length == 1)
				return Engine.Active ().FirstOrDefault (g => g.name == name);
			GameObject root = Engine.roots.FirstOrDefault (g => g.activeSelf && g.name == path [0]);
			Transform found = root == null ? null : root.transform.Find (path [1]);
			return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
		}

		internal GameObject Clone (Transform parent)
		{
			GameObject copy = (GameObject)MemberwiseClone ();
			copy.components = components.Select (c => c.Copy (copy)).ToList ();
			copy.transform = (Transform)copy.components [components.IndexOf (transform)];
			copy.transform.children = transform.children.Select (c => c.gameObject.Clone (copy.transform).transform).ToList ();
			copy.transform.parent = parent;
			if (parent == null)
				Engine.roots.Add (copy);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }

		internal Component Copy (GameObject owner)
		{
			Component copy = (Component)MemberwiseClone ();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform> ();
		public Transform parent { get; internal set; }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }

		// Sees inactive children too.
		public Transform Find (string path)
		{
			Transform found = this;
			foreach (string part in path.Split ('/')) {
				found = found.children.FirstOrDefault (c => c.gameObject.name == part);
				if (found == null)
					return null;
			}
			return found;
		}

		public Transform FindChild (string path) { return Find (path); }

		public void SetParent (Transform newParent, bool worldPositionStays)
		{
			if (parent == null)
				Engine.roots.Remove (gameObject);
			else
				parent.children.Remove (this);
			parent = newParent;
			if (parent == null)
				Engine.roots.Add (gameObject);
			else
				parent.children.Add (this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public class MonoBehaviour : Component
	{
		// Runs the routine at once to its first yield, then a step a frame.
		public void StartCoroutine (IEnumerator routine)
		{
			if (routine.MoveNext ())
				Engine.coroutines.Add (routine);
		}

		public void StartCoroutine (string methodName, object value)
		{
			StartCoroutine ((IEnumerator)GetType ().GetMethod (methodName, Engine.methods).Invoke (this, new [] { value }));
		}
	}

	/// <summary>
	/// The engine's frame loop and scene loading; the host registers the scenes and drives it.
	/// </summary>
	public static class Engine
	{
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		public static List<GameObject> roots = new List<GameObject> ();
		internal static List<IEnumerator> coroutines = new List<IEnumerator> ();
		internal static string nextLevel;
		internal const BindingFlags methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static HashSet<Component> started = new HashSet<Component> ();

		internal static IEnumerable<GameObject> Active ()
		{
			return roots.ToList ().Where (g => g.activeSelf).SelectMany (Tree);
		}

		static IEnumerable<GameObject> Tree (GameObject g)
		{
			yield return g;
			foreach (Transform child in g.transform.children.ToList ().Where (c => c.gameObject.activeSelf))
				foreach (GameObject o in Tree (child.gameObject))
					yield return o;
		}

		// One frame: Start on a component's first frame, else Update; a step of each coroutine;
		// then a pending scene load. Says whether anything is still going on.
		public static bool Frame ()
		{
			bool busy = false;
			List<IEnumerator> running = coroutines.ToList ();
			foreach (MonoBehaviour behaviour in Active ().SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ()) {
				bool first = started.Add (behaviour);
				busy |= first;
				Run (() => {
					// On a component's first frame, only Start is called, and Awake and OnEnable
					// are never called. Unity calls Awake on creation and also calls Update in the
					// frame that runs Start.
					behaviour.GetType ().GetMethod (first ? "Start" : "Update", methods)?.Invoke (behaviour, null);
					return true;
				});
			}
			foreach (IEnumerator routine in running)
				if (!Run (routine.MoveNext))
					coroutines.Remove (routine);
			if (nextLevel != null) {
				string level = nextLevel;
				nextLevel = null;
				if (!scenes.TryGetValue (level, out Action build)) {
					Debug.LogError ("Level '" + level + "' is not in the build");
				} else {
					roots.ForEach (Destroy);
					roots.Clear ();
					coroutines.Clear ();
					Application.loadedLevelName = level;
					build ();
					busy = true;
				}
			}
			return busy || coroutines.Count > 0;
		}

		public static void Settle ()
		{
			for (int i = 0; i < 100 && Frame (); i++) ;
		}

		static bool Run (Func<bool> step)
		{
			try {
				return step ();
			} catch (Exception e) {
				Debug.LogError (e.GetBaseException ());
				return false;
			}
		}

		static void Destroy (GameObject g)
		{
			g.destroyed = true;
			g.components.ForEach (c => c.destroyed = true);
			g.transform.children.ForEach (c => Destroy (c.gameObject));
		}
	}
}
