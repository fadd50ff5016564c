// Stands in for the Unity engine's GameObject: a named, tagged node of the scene holding a Transform
// and components; activity (active, SetActive, activeInHierarchy), AddComponent with [RequireComponent],
// component searches, the scene searches by name and tag, and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _keep, _prefab;

		/// <summary>
		/// Any string may be assigned here, unlike Unity, which throws when the tag is not defined
		/// in its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public Transform transform { get; }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			transform = (Transform)AddRaw(typeof(Transform));
			EngineHost._objects.Add(this);
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public bool activeInHierarchy {
			get { return _activeSelf && (transform._parent is null ? !_prefab : transform._parent.gameObject.activeInHierarchy); }
		}

		public bool active {
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		// Waking (Awake, OnEnable) or disabling (OnDisable) the components as the hierarchy's activity changes.
		public void SetActive(bool value) {
			_activeSelf = value;
			EngineHost.Refresh(this);
		}

		public void SetActiveRecursively(bool state) {
			foreach (Transform t in GetComponentsInChildren<Transform>(true)) t.gameObject._activeSelf = state;
			EngineHost.Refresh(this);
		}

		internal Component AddRaw(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			_components.Add(c);
			return c;
		}

		public Component AddComponent(Type componentType) {
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type type in r._types) {
					if (!type.IsAbstract && GetComponent(type) == null) AddComponent(type);
				}
			}
			Component c = AddRaw(componentType);
			EngineHost.Sync(c);
			return c;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return _components.Find(type.IsInstanceOfType);
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component {
			var found = new List<T>();
			foreach (Component c in _components) {
				if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component {
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		// This object's and its descendants', depth first; only on active objects unless includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		private void Collect<T>(List<T> found, bool includeInactive) where T : Component {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in _components) {
				if (c is T t) found.Add(t);
			}
			foreach (Transform child in transform._children) child.gameObject.Collect(found, includeInactive);
		}

		/// <summary>
		/// A name containing '/' is compared as a whole here, unlike Unity, which reads it as a
		/// path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			return EngineHost._objects.Find(go => go.activeInHierarchy && go.name == name);
		}

		public static GameObject FindWithTag(string tag) {
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// A tag that no active object carries gives null here, whatever its string, unlike Unity,
		/// which throws for a tag not defined in its tag manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			return EngineHost._objects.Find(go => go.activeInHierarchy && go.tag == tag);
		}

		// Messages reach every component of the object (or objects), if it is active.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			EngineHost.Send(new List<GameObject> { this }, methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			var targets = new List<GameObject>();
			foreach (Transform t in GetComponentsInChildren<Transform>()) targets.Add(t.gameObject);
			EngineHost.Send(targets, methodName, parameter, options);
		}
	}
}
