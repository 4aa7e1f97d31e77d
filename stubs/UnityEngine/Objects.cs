// Stand-in for the Unity engine: objects, components, behaviours and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool m_destroyed;

		public virtual string name { get => m_name; set => m_name = value; }

		/// <summary>As in Unity, a destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.m_destroyed, bNull = b is null || b.m_destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o is null && m_destroyed;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (!(obj is null)) Host.s_toDestroy.Add(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// The root of the object's hierarchy is kept, silently. Unity keeps only root objects;
			// for a child it warns and keeps nothing.
			go.transform.root.gameObject.m_keepOnLoad = true;
		}

		/// <summary>The first component of that type on an active object.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.s_objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		/// <summary>Clones the object with its children and components; references inside the original point at the clone's own parts.</summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
		{
			var map = new Dictionary<Object, Object>();
			bool wasLoading = Host.s_loading;
			Host.s_loading = true;
			GameObject clone = original.CloneTree(parent, map);
			Host.s_loading = wasLoading;
			foreach (Object o in map.Values)
				if (o is Component c) c.Remap(map);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.name = original.name + "(Clone)";
			if (!Host.s_loading) Host.AwakeTree(clone);
			return clone;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true, m_keepOnLoad;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		/// <summary>A UI object asks for RectTransform among its types, as in Unity.</summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.gameObject = this;
			m_components.Add(transform);
			Host.s_objects.Add(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform)) AddComponent(t);
		}

		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_activeSelf && !m_destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			if (value && !Host.s_loading) Host.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			m_components.Add(c);
			c.OnAdded();
			if (!Host.s_loading && c is MonoBehaviour mb && activeInHierarchy) Host.Awake(mb);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t;
			return default;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (c.GetType().Name == type && !c.m_destroyed) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(found);
			return found.ToArray();
		}
		void Collect<T>(List<T> found)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in m_components) if (c is T t) found.Add(t);
			foreach (Transform child in transform.m_children) child.gameObject.Collect(found);
		}

		/// <summary>Calls the named method on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb) Host.Call(mb, methodName, value);
		}

		public static GameObject Find(string name)
		{
			// The name is compared whole, so a path with '/' matches only an object with that
			// literal name. Unity reads such a string as a hierarchy path.
			foreach (GameObject go in Host.s_objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			// A tag that is not defined gives an empty array in this stub, unlike Unity, which
			// throws.
			foreach (GameObject go in Host.s_objects) if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			clone.tag = tag;
			clone.m_activeSelf = m_activeSelf;
			clone.transform.SetParent(parent, false);
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			map[this] = clone;
			map[transform] = clone.transform;
			foreach (Component c in m_components)
			{
				if (c is Transform) continue;
				Component copy = c.Copy();
				copy.gameObject = clone;
				clone.m_components.Add(copy);
				copy.OnAdded();
				map[c] = copy;
			}
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.CloneTree(clone.transform, map);
			return clone;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

		internal virtual void OnAdded() { }
		/// <summary>
		/// MemberwiseClone copies every field, private and unserialized ones included, and leaves
		/// lists and other reference fields shared with the original. Unity's Instantiate copies
		/// only serialized data.
		/// </summary>
		internal Component Copy() { var c = (Component)MemberwiseClone(); c.OnCopied(); return c; }
		internal virtual void OnCopied() { }

		/// <summary>Points the copy's fields that named parts of the original at the clone's parts.</summary>
		internal void Remap(Dictionary<Object, Object> map)
		{
			for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(this) is Object o && map.TryGetValue(o, out Object to))
						f.SetValue(this, to);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal object m_wait;
		internal double m_until;
		internal int m_frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;

		internal override void OnAdded() { Host.s_behaviours.Add(this); }
		internal override void OnCopied() { m_awoken = m_started = false; }

		public static void print(object message) { Debug.Log(message); }

		/// <summary>Runs at once up to its first yield, then resumes in the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				// Unity reports this as an error; here it is a plain log message.
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_owner = this, m_routine = routine };
			Host.s_coroutines.Add(co);
			Host.Resume(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)Host.FindMethod(GetType(), methodName).Invoke(this, null));

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.s_invokes.Add(new Host.Invocation { owner = this, method = Host.FindMethod(GetType(), methodName), due = Time.time + time, repeat = repeatRate });
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		internal readonly List<Transform> m_children = new List<Transform>();
		Transform m_parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => m_parent; set => SetParent(value, true); }
		public Transform root => m_parent is null ? this : m_parent.root;
		public int childCount => m_children.Count;
		public Transform GetChild(int index) => m_children[index];

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = newParent;
			newParent?.m_children.Add(this);
			// Only position and rotation are kept. localScale stays as it was, whereas Unity also
			// adjusts it to keep the world scale.
			if (worldPositionStays) { position = pos; rotation = rot; }
		}

		public Vector3 position
		{
			// The parent's scale is not applied to localPosition here, unlike Unity, so children
			// of a scaled parent sit in different places.
			get => m_parent is null ? localPosition : m_parent.position + m_parent.rotation * localPosition;
			set => localPosition = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
		}
		public Quaternion rotation
		{
			get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
			set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}
		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position, Vector3.up); }

		/// <summary>A direct child by name, inactive ones included.</summary>
		public Transform Find(string n)
		{
			// Only an exact name among direct children matches. Unity also accepts a '/' path into
			// deeper children.
			foreach (Transform child in m_children) if (child.name == n) return child;
			return null;
		}
		public void SetAsFirstSibling()
		{
			// A root object keeps its place here. Unity moves it first among the scene's root
			// objects.
			if (m_parent is null) return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(0, this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public readonly float height;
		public SpaceAttribute(float height) { this.height = height; }
	}
}
