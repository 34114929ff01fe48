// Stand-in for Unity's GameObject (engine stand-in, see README).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		// Every live GameObject, scene objects and prefabs, in creation order.
		internal static readonly List<GameObject> all = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool isPrefab, dontDestroyOnLoad;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(new Transform());
			all.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => m_Active;
		public bool activeInHierarchy => m_Active && !isPrefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		// Active by its own flag and its parents', prefab or not (what GetComponentInChildren looks at).
		bool ActiveChain => m_Active && (transform.parent == null || transform.parent.gameObject.ActiveChain);

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			bool now = activeInHierarchy;
			if (now && !was) ActivateTree();
			else if (was && !now) DeactivateTree();
		}

		public bool CompareTag(string tag) => this.tag == tag;

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (T t in InChildren<T>(includeInactive)) return t;
			return default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => new List<T>(InChildren<T>(includeInactive)).ToArray();

		// Depth first: this object's components, then each child's subtree.
		IEnumerable<T> InChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !ActiveChain) yield break;
			foreach (Component c in components.ToArray()) if (c is T t) yield return t;
			foreach (Transform child in transform.children.ToArray())
				foreach (T t in child.gameObject.InChildren<T>(includeInactive)) yield return t;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// A Transform subclass (RectTransform) replaces the Transform. A MonoBehaviour on an active object
		// gets Awake and OnEnable at once.
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform t) {
				if (transform.GetType() == type) return transform;
				t.m_GameObject = this;
				t.TakeOver(transform);
				components[0] = t;
				return t;
			}
			Attach(c);
			if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
			return c;
		}

		internal Component Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			return c;
		}

		// Calls the method on every MonoBehaviour of this object, with the value when it takes a parameter.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray())
					if (c is MonoBehaviour mb && mb.IsAlive) received |= Messages.Call(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in all) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		// This object just became active in the hierarchy: Awake (first time) and OnEnable, parents first.
		internal void ActivateTree()
		{
			foreach (Component c in components.ToArray()) {
				if (!activeInHierarchy) return;
				if (c is MonoBehaviour mb && mb.IsAlive) mb.Activate();
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) child.gameObject.ActivateTree();
		}

		// This object just stopped being active: OnDisable and its coroutines stop, children too.
		internal void DeactivateTree()
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) mb.Deactivate(true);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DeactivateTree();
		}

		internal void DestroyTree()
		{
			if (activeInHierarchy) DeactivateTree();
			SendDestroy();
			transform.Reparent(null, false, false);
			MarkDestroyed();
		}

		void SendDestroy()
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) mb.SendOnDestroy();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SendDestroy();
		}

		internal void MarkDestroyed()
		{
			foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			all.Remove(this);
		}

		internal void SetPrefab()
		{
			isPrefab = true;
			foreach (Transform child in transform.children) child.gameObject.SetPrefab();
		}
	}
}
