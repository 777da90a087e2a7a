// Stand-in for Unity's engine core (Object, GameObject, Component, MonoBehaviour, coroutines, Time) and for the
// player loop that Unity runs: a host builds a scene in EngineLoop.Load, then calls EngineLoop.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		public virtual string name { get; set; }

		// As in Unity, an object of a scene that is gone compares equal to null.
		public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T FindObjectOfType<T>() where T : Object
		{
			var all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (var c in EngineLoop.Components)
				if (c is T t && c.gameObject.activeInHierarchy)
					found.Add(t);
			return found.ToArray();
		}

		/// <summary>
		/// Empty here, so nothing is kept when EngineLoop.Load destroys every object; in Unity the
		/// target survives scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		bool _active = true;
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in its
		/// tag manager.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			_active = value;
			EngineLoop.Wake();
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			_components.Add(c);
			EngineLoop.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() where T : Component
		{
			foreach (var c in _components)
				if (c is T t)
					return t;
			return null;
		}

		// The component whose type, or a base type of it, has this name.
		public Component GetComponent(string type)
		{
			foreach (var c in _components)
				for (var t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type)
						return c;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			var found = GetComponent<T>();
			foreach (var child in transform._children)
				found ??= child.gameObject.GetComponentInChildren<T>();
			return found;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so changing it calls no OnEnable or OnDisable, as Unity's enabled
		/// property does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awake, _started;
		public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.Run(this, routine);
		public void StopCoroutine(IEnumerator routine) => EngineLoop.Coroutines.RemoveAll(c => c.Routine == routine);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal int WakeFrame;
		internal float WakeTime;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public static class EngineLoop
	{
		/// <summary>
		/// Every frame here lasts exactly 1/30 s before timeScale; Unity measures each frame's real
		/// length.
		/// </summary>
		public const float FrameTime = 1f / 30;
		internal static List<Component> Components = new List<Component>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> _sleeping = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		static bool _loading;
		static int _frame;

		// Starts the player anew with the scene that build makes; every Awake waits until the build ends.
		public static void Load(Action build)
		{
			foreach (var c in Components)
				c._destroyed = c.gameObject._destroyed = true;
			Components = new List<Component>();
			_sleeping.Clear();
			Coroutines.Clear();
			// Unlike Unity, where a scene load keeps PlayerPrefs, Time.time and timeScale, this
			// stub resets all three.
			PlayerPrefs.Ints.Clear();
			Input.touches = new Touch[0];
			Time.time = 0;
			Time.timeScale = 1;
			_loading = true;
			try
			{
				build();
			}
			finally
			{
				_loading = false;
			}
			Wake();
		}

		// One frame: Starts, Updates, coroutines; then time runs on, and with it sound and animations.
		public static void Frame()
		{
			var behaviours = new List<MonoBehaviour>();
			foreach (var c in Components)
				if (c is MonoBehaviour mb)
					behaviours.Add(mb);
			foreach (var mb in behaviours)
				if (!mb._started && Running(mb))
				{
					mb._started = true;
					Call(mb, "Start");
				}
			foreach (var mb in behaviours)
				if (mb._started && Running(mb))
					Call(mb, "Update");
			foreach (var co in Coroutines.ToArray())
				if (_frame >= co.WakeFrame && Time.time >= co.WakeTime && Coroutines.Contains(co))
					Step(co);
			_frame++;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += FrameTime;
			foreach (var c in Components.ToArray())
				if (c is AudioSource source)
					source.Tick();
				else if (c is Animation animation)
					animation.Tick();
		}

		static bool Running(MonoBehaviour mb) => mb._awake && mb.enabled && mb.gameObject.activeInHierarchy;

		internal static void Add(Component c)
		{
			Components.Add(c);
			if (c is MonoBehaviour mb)
			{
				_sleeping.Add(mb);
				Wake();
			}
		}

		// Awake, in creation order, for each behaviour whose GameObject is now active.
		internal static void Wake()
		{
			if (_loading)
				return;
			foreach (var mb in _sleeping.ToArray())
				if (mb.gameObject.activeInHierarchy && _sleeping.Remove(mb))
				{
					mb._awake = true;
					Call(mb, "Awake");
				}
		}

		static void Call(MonoBehaviour mb, string method)
		{
			var key = (mb.GetType(), method);
			if (!_methods.TryGetValue(key, out var m))
			{
				for (var t = key.Item1; m == null && t != null; t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				_methods[key] = m;
			}
			// Exceptions from Awake, Start or Update leave the frame unfinished here; Unity logs
			// them and carries on with the other scripts.
			m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { Owner = owner, Routine = routine };
			co.Stack.Push(routine);
			Coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine to its next yield: null waits a frame, WaitForSeconds that much game time,
		// an IEnumerator runs nested until it ends. It ends with its GameObject's going inactive.
		static void Step(Coroutine co)
		{
			while (co.Owner.gameObject.activeInHierarchy && co.Stack.Count > 0)
			{
				var e = co.Stack.Peek();
				if (!e.MoveNext())
					co.Stack.Pop();
				else if (e.Current is IEnumerator nested)
					co.Stack.Push(nested);
				else
				{
					co.WakeFrame = _frame + 1;
					co.WakeTime = e.Current is WaitForSeconds wait ? Time.time + wait.Seconds : 0;
					return;
				}
			}
			Coroutines.Remove(co);
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad => time;
		public static float realtimeSinceStartup { get; internal set; }
		public static float deltaTime => EngineLoop.FrameTime * timeScale;
		public static float smoothDeltaTime => deltaTime;
	}
}
