// Stand-in for the Unity engine, not the engine itself: the frame loop, scene loading, timers, key
// input and trigger checks. The host (the example) registers scenes and drives the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(float at, Component owner, Action run)> timers = new List<(float, Component, Action)>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
		internal static string pending;

		public static void Register(string scene, Action build) => scenes[scene] = build;

		/// <summary>An object outside the scene: it and its children get no messages.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name) { prefab = true };
			objects.Remove(prefab);
			return prefab;
		}

		/// <summary>Starts afresh: every object and timer goes, time is 0, and the scene is built.</summary>
		public static void Start(string scene)
		{
			objects.ToList().ForEach(g => g.Remove());
			timers.Clear();
			down.Clear();
			held.Clear();
			pending = null;
			Time.time = 0;
			Time.timeScale = 1;
			scenes[scene]();
		}

		/// <summary>Frames of 1/60 s for the given time, at least one.</summary>
		public static void Run(float seconds)
		{
			for (int i = Math.Max(1, (int)Math.Round(seconds * 60)); i > 0; i--)
				Frame();
		}

		/// <summary>The key goes down in the first frame and is held for the given time.</summary>
		public static void Hold(string key, float seconds)
		{
			KeyCode code = Input.Key(key);
			down.Add(code);
			held.Add(code);
			Run(seconds);
			held.Remove(code);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
				Call(behaviour, "OnApplicationQuit");
		}

		public static void Frame()
		{
			Time.deltaTime = Time.timeScale / 60;
			Time.time += Time.deltaTime;
			Send("FixedUpdate");
			List<Collider2D> colliders = Live<Collider2D>().ToList();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
					if (colliders[i].enabled && colliders[j].enabled && (colliders[i].centre - colliders[j].centre).magnitude <= colliders[i].size + colliders[j].size)
					{
						Touch(colliders[i], colliders[j]);
						Touch(colliders[j], colliders[i]);
					}
			Send("Update");
			var due = timers.Where(t => t.at <= Time.time).ToList();
			timers.RemoveAll(t => t.at <= Time.time);
			foreach (var timer in due)
				if (!timer.owner.destroyed)
					timer.run();
			down.Clear();
			if (pending == null)
				return;
			objects.Where(g => !g.kept && g.transform.parent == null).ToList().ForEach(g => g.Remove());
			string scene = pending;
			pending = null;
			scenes[scene]();
		}

		static IEnumerable<T> Live<T>() where T : Behaviour =>
			objects.SelectMany(g => g.components).OfType<T>().ToList().Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy);

		static void Send(string message)
		{
			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
			{
				if (!behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
				Call(behaviour, message);
			}
		}

		static void Touch(Collider2D collider, Collider2D other)
		{
			foreach (MonoBehaviour behaviour in collider.gameObject.GetComponents<MonoBehaviour>())
				if (behaviour.enabled)
					Call(behaviour, "OnTriggerStay2D", other);
		}

		internal static void Wake(GameObject g)
		{
			if (g.prefab || !g.activeInHierarchy)
				return;
			foreach (MonoBehaviour behaviour in g.GetComponents<MonoBehaviour>())
				if (!behaviour.awake)
				{
					behaviour.awake = true;
					Call(behaviour, "Awake");
				}
			g.transform.children.ToList().ForEach(t => Wake(t.gameObject));
		}

		internal static void Schedule(Component owner, float delay, Action run) => timers.Add((Time.time + delay, owner, run));

		internal static void Call(object target, string method, params object[] args) =>
			target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(target, args);
	}
}
