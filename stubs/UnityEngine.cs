// Stand-in for the Unity engine (UnityEngine namespace): not the engine, only the members the
// game's scripts call, plus EngineHost, the frame loop that a host program drives in place of
// the player loop. Nothing is rendered and animations are only recorded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>
		/// Unity's Component.name gives its GameObject's name; in this stub a component has its own
		/// name field, which starts as null.
		/// </summary>
		public string name;

		public static Object Instantiate(Object original)
		{
			// Only a GameObject can be copied here, and the copy keeps the original's name, unlike
			// Unity, which appends "(Clone)" and copies any Object.
			return ((GameObject)original).Clone(null);
		}

		// Carried out at the end of the frame; children go with their parent.
		public static void Destroy(Object obj)
		{
			// Passing a component fails the cast in this stub, unlike Unity, which can destroy a
			// single component.
			EngineHost.toDestroy.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		public Transform transform;
		public bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			EngineHost.objects.Add(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// Unity calls Awake and OnEnable on a newly added script at once; this stub calls neither,
		/// and Start waits for the next EngineHost.Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.Find(c => c is T);
		}

		// The Unity 4 shortcut property.
		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		// Calls the named method, with no arguments, of each script on this object.
		public void SendMessage(string methodName)
		{
			// With no script that has the method, nothing happens here, unlike Unity, which by
			// default logs an error when a message has no receiver.
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour)
				{
					((MonoBehaviour)c).Call(methodName);
				}
			}
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.activeSelf = activeSelf;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.parent = parent;
			foreach (Component c in components)
			{
				Component cc = c.Copy();
				cc.gameObject = copy;
				copy.components.Add(cc);
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Clone(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		internal List<Transform> children = new List<Transform>();
		Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			// Unity's parent setter keeps the world position and so changes localPosition; this
			// stub leaves localPosition as it was.
			set
			{
				if (_parent != null)
				{
					_parent.children.Remove(this);
				}
				_parent = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}
	}

	public class Animation : Component
	{
		// The clips asked for, in order; nothing is animated.
		public List<string> played = new List<string>();

		public void Play(string clip)
		{
			played.Add(clip);
		}

		public void PlayQueued(string clip)
		{
			played.Add(clip);
		}

		internal override Component Copy()
		{
			Animation copy = (Animation)base.Copy();
			copy.played = new List<string>();
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine)
		{
			EngineHost.Step(new EngineHost.Coroutine { owner = this, routine = routine });
		}

		internal void Call(string methodName)
		{
			for (Type t = GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// The frame loop of the player, driven by the host: not a Unity API.
	public static class EngineHost
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float resumeAt;
			public int yieldedInFrame;
		}

		static int frameCount;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> toDestroy = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();

		// Runs a coroutine up to its next yield and keeps it while it has more to do.
		internal static void Step(Coroutine co)
		{
			if (!co.routine.MoveNext())
			{
				return;
			}
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.resumeAt = Time.realtimeSinceStartup + (wait == null ? 0 : wait.seconds);
			co.yieldedInFrame = frameCount;
			coroutines.Add(co);
		}

		public static void Frame(float deltaTime)
		{
			frameCount++;
			Time.realtimeSinceStartup += deltaTime;
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components)
					{
						if (c is MonoBehaviour)
						{
							scripts.Add((MonoBehaviour)c);
						}
					}
				}
			}
			foreach (MonoBehaviour s in scripts)
			{
				if (!s.started)
				{
					s.started = true;
					s.Call("Start");
				}
			}
			foreach (MonoBehaviour s in scripts)
			{
				s.Call("Update");
			}
			List<Coroutine> due = coroutines.FindAll(co => co.yieldedInFrame < frameCount && co.resumeAt <= Time.realtimeSinceStartup);
			coroutines.RemoveAll(co => due.Contains(co));
			foreach (Coroutine co in due)
			{
				Step(co);
			}
			foreach (GameObject go in toDestroy)
			{
				DestroyNow(go);
			}
			toDestroy.Clear();
			coroutines.RemoveAll(co => co.owner.gameObject.destroyed);
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += 1 / 60f)
			{
				Frame(1 / 60f);
			}
		}

		static void DestroyNow(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyNow(child.gameObject);
			}
			go.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
		}

		// Drops every live object, coroutine, asset and input state, for tests.
		public static void Reset()
		{
			objects.Clear();
			toDestroy.Clear();
			coroutines.Clear();
			Resources.assets.Clear();
			Time.realtimeSinceStartup = 0;
			Input.mouseHeld = false;
			Input.touchCount = 0;
			Input.mousePosition = Vector3.zero;
		}
	}

	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Host side: what the project's Resources folder would hold under that path.
		public static void Add(string path, Object asset)
		{
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			Object asset;
			assets.TryGetValue(path, out asset);
			return asset;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Unity's value follows the wall clock; here it only grows by the deltaTime given to
		/// EngineHost.Frame.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Input
	{
		// Set by the host in place of the mouse and the touch screen.
		public static bool mouseHeld;
		public static int touchCount;
		public static Vector3 mousePosition;

		public static bool GetMouseButton(int button)
		{
			return button == 0 && mouseHeld;
		}
	}

	public enum SystemLanguage { English, Chinese }

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			get
			{
				// The language comes from the LANG environment variable, unlike Unity, which asks
				// the operating system, and any other language gives English.
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				return lang.StartsWith("zh") ? SystemLanguage.Chinese : SystemLanguage.English;
			}
		}

		public static string persistentDataPath
		{
			// The current directory, unlike Unity, which gives a per-application data folder.
			get { return Directory.GetCurrentDirectory(); }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		// The upper bound is excluded.
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		/// <summary>
		/// Math.Clamp throws when min is above max, unlike Unity's Mathf.Clamp, which does not.
		/// </summary>
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return a + (b - a) * t;
		}

		public override string ToString()
		{
			return FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1;
		}
	}
}
