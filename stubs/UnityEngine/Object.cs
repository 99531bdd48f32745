// Stand-in for the Unity engine, not the engine itself: objects, components and the hierarchy, as
// the game's scripts use them. It draws nothing and plays no sound.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		// As in the engine, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => this == o as Object;
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, (Vector3?)position, rotation);

		static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
		{
			Component part = original as Component;
			GameObject source = part?.gameObject ?? original as GameObject;
			GameObject copy = source.Copy(null);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			Engine.Wake(copy);
			return (T)(part == null ? copy : (Object)copy.components[source.components.IndexOf(part)]);
		}

		/// <summary>
		/// Removes a GameObject and its children at once, and leaves any other object as it is;
		/// Unity destroys components too, and only after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) => (obj as GameObject)?.Remove();

		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab, kept;
		public bool activeSelf { get; private set; } = true;
		/// <summary>
		/// Any string is accepted; Unity throws when the tag is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		/// <summary>
		/// Only Awake is sent, to scripts that have not had it; Unity also sends OnEnable or
		/// OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.Wake(this);
			return component;
		}

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponent<T>() ?? transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		internal GameObject Copy(Transform parent)
		{
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.rotation = transform.rotation;
			foreach (Component component in components)
				copy.components.Add(component.CopyTo(copy));
			foreach (Transform child in transform.children)
				child.gameObject.Copy(copy.transform);
			return copy;
		}

		internal void Remove()
		{
			if (destroyed)
				return;
			destroyed = transform.destroyed = true;
			Engine.objects.Remove(this);
			components.ForEach(c => c.destroyed = true);
			transform.children.ToList().ForEach(t => t.gameObject.Remove());
			transform.parent?.children.Remove(transform);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awake, started;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

		// Field values are copied as they are; the copy has had no messages yet.
		internal Component CopyTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awake = copy.started = false;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Engine.Schedule(this, time, () => Engine.Call(this, methodName));

		// Runs the routine up to its next yield, then again once its WaitForSeconds has passed.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				Engine.Schedule(this, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine(routine));
		}
	}

	/// <summary>
	/// Position is kept relative to the parent, so children move with it; rotation is not inherited.
	/// </summary>
	public class Transform : Component
	{
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position
		{
			get => up == null ? localPosition : up.position + localPosition;
			set => localPosition = up == null ? value : value - up.position;
		}

		public Transform parent
		{
			get => up;
			set
			{
				Vector3 world = position;
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
				position = world;
				if (value != null && value.gameObject.prefab && !gameObject.prefab)
				{
					gameObject.prefab = true;
					Engine.objects.Remove(gameObject);
				}
			}
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 local = localPosition;
			parent = newParent;
			if (!worldPositionStays)
				localPosition = local;
		}

		public Transform FindChild(string name) => children.Find(c => c.name == name);
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
	}
}
