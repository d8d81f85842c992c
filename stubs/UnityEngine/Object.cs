// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour) and the yield instructions. The lifecycle lives in PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static void Destroy(Object obj) { PlayerLoop.ScheduleDestroy(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// A child marks its whole root here, while Unity's DontDestroyOnLoad works only on
			// root objects and ignores a child with a warning.
			if (go != null) go.transform.root.gameObject.dontDestroy = true;
		}
		public static Object Instantiate(Object original) { return PlayerLoop.Instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)PlayerLoop.Instantiate(original); }
		public static Object Instantiate(Object original, Transform parent) { return PlayerLoop.Instantiate(original, parent); }
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T t in FindObjectsOfType<T>()) return t;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return PlayerLoop.FindAll<T>(true).ToArray(); }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			if (IsNull(x) || IsNull(y)) return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the bare name, while Unity's ToString adds the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool dontDestroy, destroying;
		internal PlayerLoop.Description description;
		readonly Transform ownTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool live)
		{
			this.name = name;
			// Every object gets a RectTransform, while Unity gives objects outside a UI a plain
			// Transform.
			ownTransform = new RectTransform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			if (live) PlayerLoop.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) PlayerLoop.ActivityChanged(this, !was);
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		/// <summary>
		/// When nothing matches, Unity returns null rather than adding a component.
		/// </summary>
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// An engine component the missing scene would have held is added on first use.
			if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(GameObject).Assembly && !type.IsAbstract && type != typeof(Component))
				return PlayerLoop.AddComponent(this, type, true);
			return null;
		}
		/// <summary>The components of that type the object holds (none is added).</summary>
		public T[] GetComponents<T>() where T : class { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed) return c as T;
			foreach (Transform child in transform.children)
			{
				if (!child.gameObject.activeInHierarchy) continue;
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			// Through GetComponent this can add an engine component to this object, where Unity
			// returns null.
			if (typeof(T).Assembly == typeof(GameObject).Assembly) return GetComponent<T>();
			return null;
		}
		public T GetComponentInParent<T>() where T : class
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (Component c in t.gameObject.components)
					if (c is T && !c.destroyed) return c as T;
			return null;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return PlayerLoop.AddComponent(this, type, true); }

		/// <summary>
		/// Matches the whole name only, while Unity also accepts a slash-separated path.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.objects)
				if (go.name == name && go.activeInHierarchy && !go.destroyed) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner == null) base.name = value; else owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : class { return owner.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() where T : class { return owner.GetComponentInParent<T>(); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Vector3 position
		{
			// Adds only the parent's position and ignores its rotation and scale, which Unity
			// applies.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}
		/// <summary>Setting the parent keeps the world position, as in Unity.</summary>
		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTransform) return;
			Vector3 world = position;
			bool was = gameObject.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) position = world;
			if (was != gameObject.activeInHierarchy) PlayerLoop.ActivityChanged(gameObject, !was);
		}
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public bool IsChildOf(Transform p) { return this == p || (parentTransform != null && parentTransform.IsChildOf(p)); }
		/// <summary>
		/// Looks only at direct children by name, while Unity also follows a slash-separated path.
		/// </summary>
		public Transform Find(string childName)
		{
			foreach (Transform c in children) if (c.name == childName) return c;
			return null;
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 offsetMin, offsetMax;
		/// <summary>
		/// The same as localPosition here, while Unity measures it from the anchors.
		/// </summary>
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour) PlayerLoop.EnabledChanged((MonoBehaviour)this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enableCalled, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) PlayerLoop.StopCoroutines(this, routine.root); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, null); }
		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }
		public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour behaviour;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal float waitUntil;
		internal int waitFrame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
