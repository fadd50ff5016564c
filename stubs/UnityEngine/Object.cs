// Stands in for the Unity engine's base object (UnityEngine.Object): its name; Unity's null, where a
// destroyed object compares equal to null and is false; Destroy at the end of the frame; Instantiate;
// the searches of the scene and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		private string _name = "";
		internal bool _destroyed;

		public string name {
			get { return this is Component c ? c.gameObject._name : _name; }
			set { if (this is Component c) c.gameObject._name = value; else _name = value; }
		}

		private static bool Alive(Object o) {
			return !(o is null) && !o._destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return Alive(o);
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if (Alive(obj)) EngineHost._doomed.Add(new KeyValuePair<Object, double>(obj, EngineHost._time + t));
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject._keep = true;
		}

		// The components (or objects) of that type on objects active in the scene.
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in EngineHost._objects) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go._components) {
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		// A game object or component is cloned with its object's whole hierarchy (the clone is a root);
		// every component's fields are copied, references into the original hierarchy pointing at the
		// clone's counterparts. The clone wakes if it is active. Other objects are copied field by field.
		public static Object Instantiate(Object original) {
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go is null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(go, null, map);
			root.name = go.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
			}
			EngineHost.Refresh(root);
			return map[original];
		}

		private static GameObject CloneTree(GameObject go, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(go.name) { tag = go.tag };
			copy._activeSelf = go._activeSelf;
			Transform from = go.transform, to = copy.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			to._parent = parent;
			parent?._children.Add(to);
			map[go] = copy;
			map[from] = to;
			foreach (Component c in go._components) {
				if (!(c is Transform)) map[c] = copy.AddRaw(c.GetType());
			}
			foreach (Transform child in from._children) CloneTree(child.gameObject, to, map);
			return copy;
		}

		// Fields of every class up to Component, private ones included; delegates are left out.
		private static void CopyFields(object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		// Arrays, lists and [Serializable] classes are copied, as Unity's serialization does; other values
		// are shared.
		private static object CopyValue(object value, Dictionary<Object, Object> map) {
			Type type = value?.GetType();
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array && array.Rank == 1) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType) {
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (type != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) {
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
