// Stands in for the Unity engine's Transform: the hierarchy (parent, children, root, Find) and the
// local position, rotation and scale, with their world values derived through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent {
			get { return _parent; }
			set {
				if (ReferenceEquals(value, _parent)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				_parent?._children.Remove(this);
				_parent = value;
				value?._children.Add(this);
				position = p;
				rotation = r;
				Vector3 q = value is null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(q.x == 0f ? 0f : s.x / q.x, q.y == 0f ? 0f : s.y / q.y, q.z == 0f ? 0f : s.z / q.z);
				EngineHost.Refresh(gameObject);
			}
		}

		public Transform root {
			get { return _parent is null ? this : _parent.root; }
		}

		public Vector3 position {
			get { return _parent is null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale {
			get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return _parent is null ? p : _parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = Quaternion.Inverse(localRotation) * ((_parent is null ? point : _parent.InverseTransformPoint(point)) - localPosition);
			Vector3 s = localScale;
			return new Vector3(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y, s.z == 0f ? 0f : p.z / s.z);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}

		public int childCount {
			get { return _children.Count; }
		}

		public int GetChildCount() {
			return _children.Count;
		}

		public Transform GetChild(int index) {
			// An index out of range throws the list's ArgumentOutOfRangeException here, where
			// Unity throws a UnityException.
			return _children[index];
		}

		// A child by name, or a descendant by a path of names separated by '/'.
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t._children.Find(child => child.name == part);
				if (t is null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() {
			return _children.ToArray().GetEnumerator();
		}
	}
}
