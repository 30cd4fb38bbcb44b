// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform) and for its player loop (Engine), so that the game's scripts run under .NET.
// Not the engine: one frame is one call of Engine.Step(), and the host builds the scene by hand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		public HideFlags hideFlags;
		internal bool destroyed;

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Takes only GameObjects and sends Awake to every MonoBehaviour in the copy, active or
		/// not; Unity copies any Object and gives Awake only to active ones.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject copy = Copy((GameObject)original, null);
			copy.name = original.name + "(Clone)";
			foreach (MonoBehaviour b in copy.transform.GetComponentsInChildren<MonoBehaviour>())
				Engine.Send(b, "Awake");
			return copy;
		}

		static GameObject Copy(GameObject from, Transform parent)
		{
			GameObject go = new GameObject(from.name);
			go.tag = from.tag;
			go.active = from.active;
			go.transform.parent = parent;
			go.transform.localPosition = from.transform.localPosition;
			go.transform.eulerAngles = from.transform.eulerAngles;
			// Components are copied field by field, so references to objects in the original
			// hierarchy still point at the original; Unity redirects them into the copy.
			foreach (Component c in from.components)
				go.components.Add(c.CopyTo(go));
			foreach (Transform child in from.transform.children)
				Copy(child.gameObject, go.transform);
			return go;
		}

		/// <summary>
		/// Takes effect at once and sends no OnDestroy; Unity destroys at the end of the frame and
		/// calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!Alive(obj))
				return;
			obj.destroyed = true;
			if (obj is Component c)
				c.gameObject.components.Remove(c);
			if (obj is GameObject go)
			{
				Engine.objects.Remove(go);
				foreach (Component k in go.components)
					k.destroyed = true;
				foreach (Transform child in go.transform.children.ToArray())
					Destroy(child.gameObject);
			}
		}

		public static void DestroyImmediate(Object obj) { Destroy(obj); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Engine.objects.Add(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			Engine.Send(c, "Awake");
			return c;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		// Only the scene's active objects, in the order they were made.
		public static GameObject Find(string name) { return Engine.Scene().FirstOrDefault(g => g.name == name); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Scene().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public virtual Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = gameObject.components.OfType<T>().ToList();
			foreach (Transform child in transform.children)
				found.AddRange(child.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		internal virtual Component CopyTo(GameObject go)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component
	{
		bool on = true;
		internal bool started;

		public bool enabled
		{
			get { return on; }
			set
			{
				// Turning off sends OnDisable, but turning on sends no OnEnable, unlike Unity.
				if (on && !value)
					Engine.Send(this, "OnDisable");
				on = value;
			}
		}

		internal override Component CopyTo(GameObject go)
		{
			Behaviour b = (Behaviour)base.CopyTo(go);
			b.started = false;
			return b;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) { Engine.Resume(new Engine.Routine { owner = this, steps = routine }); }
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		Vector3 local;
		Vector3 euler;
		Transform up;
		internal List<Transform> children = new List<Transform>();

		public override Transform transform { get { return this; } }

		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 world = position;
				if (up != null)
					up.children.Remove(this);
				up = value;
				if (up != null)
					up.children.Add(this);
				position = world;
			}
		}

		public Vector3 localPosition { get { return local; } set { local = value; } }
		public Vector3 position
		{
			// The parent's rotation and scale are ignored: world position is the parent's position
			// plus the local offset, where Unity rotates and scales that offset.
			get { return up == null ? local : up.position + local; }
			set { local = up == null ? value : value - up.position; }
		}

		// Rotations are kept as Euler angles, the same for local and world.
		public Vector3 eulerAngles { get { return euler; } set { euler = Quaternion.Euler(value.x, value.y, value.z).eulerAngles; } }
		public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }
		public Quaternion rotation { get { return Quaternion.Euler(euler.x, euler.y, euler.z); } set { euler = value.eulerAngles; } }

		public void Rotate(float x, float y, float z) { eulerAngles = euler + new Vector3(x, y, z); }
		public void Rotate(Vector3 angles, Space relativeTo) { Rotate(angles.x, angles.y, angles.z); }

		// A direct child, active or not.
		public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
	}

	public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }

	/// <summary>The player loop: the host builds a scene, then calls Step() once a frame.</summary>
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator steps;
			public int frame;
			public float time;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		internal static string scene = "", loading;

		internal static IEnumerable<GameObject> Scene() { return objects.Where(g => g.activeInHierarchy); }

		/// <summary>Empties the scene and its assets, and sets time back to 0.</summary>
		public static void Reset(string sceneName)
		{
			objects.Clear();
			routines.Clear();
			Resources.assets.Clear();
			pressed.Clear();
			scene = sceneName;
			loading = null;
			Time.frameCount = 0;
		}

		/// <summary>The key counts as down during the next frame.</summary>
		public static void Press(KeyCode key) { pressed.Add(key); }

		public static void Step()
		{
			down = pressed;
			pressed = new HashSet<KeyCode>();
			List<MonoBehaviour> live = Scene().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
			foreach (MonoBehaviour b in live.Where(b => !b.started).ToList())
			{
				b.started = true;
				Send(b, "Start");
			}
			Each(live, "FixedUpdate");
			float now = Time.time;
			foreach (Routine r in routines.ToList())
			{
				// Coroutines resume between FixedUpdate and Update and go on while the owner's
				// object is inactive; Unity resumes them after Update and stops them on
				// deactivation.
				if (r.owner && r.frame <= Time.frameCount && r.time <= now + 0.0001f)
					Resume(r);
			}
			Each(live, "Update");
			Each(live, "LateUpdate");
			down.Clear();
			if (loading != null)
			{
				foreach (GameObject g in objects.ToList())
					Object.Destroy(g);
				scene = loading;
				loading = null;
			}
			Time.frameCount++;
		}

		static void Each(List<MonoBehaviour> live, string message)
		{
			foreach (MonoBehaviour b in live)
			{
				if (b && b.enabled && b.gameObject.activeInHierarchy)
					Send(b, message);
			}
		}

		// Messages are private methods found by name; an exception ends that call only, as in Unity.
		internal static void Send(Component c, string message)
		{
			MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (m == null)
				return;
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { Print(c, message, e.InnerException); }
		}

		static void Print(Component c, string where, Exception e)
		{
			Console.WriteLine(e.GetType().Name + " in " + c.GetType().Name + "." + where + ": " + e.Message);
		}

		internal static void Resume(Routine r)
		{
			routines.Remove(r);
			try
			{
				if (!r.steps.MoveNext())
					return;
			}
			catch (Exception e)
			{
				Print(r.owner, "coroutine", e);
				return;
			}
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.frame = Time.frameCount + 1;
			r.time = Time.time + (wait == null ? 0 : wait.seconds);
			routines.Add(r);
		}
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
