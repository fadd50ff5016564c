// Stands in for the Unity engine's physics (Physics, Rigidbody, Collider, BoxCollider, Collision).
// At each fixed step, after FixedUpdate, every non-kinematic rigidbody integrates the forces and
// torques added since the last step (mass, drag, inertia tensor, gravity), moving and turning its
// transform about its centre of mass. Then enabled colliders whose world bounds start to overlap send
// OnCollisionEnter(Collision) to both objects, or OnTriggerEnter(Collider) when either is a trigger
// (also to the rigidbody's object when the collider sits on a child of it). No collision response.
using System.Collections.Generic;

namespace UnityEngine {

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		internal static void Simulate(float step) {
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody))) {
				body.Integrate(step);
			}
			var colliders = new List<Collider>();
			var bounds = new List<Bounds>();
			foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider))) {
				if (collider.enabled) {
					colliders.Add(collider);
					bounds.Add(collider.bounds);
				}
			}
			var touching = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					if (!bounds[i].Intersects(bounds[j])) continue;
					var pair = (colliders[i], colliders[j]);
					touching.Add(pair);
					if (!_touching.Contains(pair)) entered.Add(pair);
				}
			}
			_touching = touching;
			foreach (var (a, b) in entered) {
				Enter(a, b);
				Enter(b, a);
			}
		}

		private static void Enter(Collider self, Collider other) {
			bool trigger = self.isTrigger || other.isTrigger;
			string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
			object argument = trigger ? (object)other : new Collision(other);
			self.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) {
				body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public class Rigidbody : Component {
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;

		private Vector3 _inertiaTensor;
		private bool _inertiaTensorSet;
		private Vector3 _force;
		private Vector3 _torque;

		// Diagonal inertia in local axes; until set, that of a solid box filling the colliders' bounds.
		public Vector3 inertiaTensor {
			get {
				if (_inertiaTensorSet) return _inertiaTensor;
				Collider[] colliders = GetComponentsInChildren<Collider>();
				if (colliders.Length == 0) return Vector3.one;
				Bounds bounds = colliders[0].bounds;
				for (int i = 1; i < colliders.Length; i++) bounds.Encapsulate(colliders[i].bounds);
				Vector3 s = bounds.size;
				return mass / 12f * new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y);
			}
			set {
				_inertiaTensor = value;
				_inertiaTensorSet = true;
			}
		}

		public Vector3 worldCenterOfMass {
			get { return transform.position; }
		}

		public void AddForce(Vector3 force) {
			_force += force;
		}

		public void AddTorque(Vector3 torque) {
			_torque += torque;
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) {
			_force += force;
			_torque += Vector3.Cross(position - worldCenterOfMass, force);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint) {
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		// Semi-implicit Euler: velocities first, then the pose from the new velocities.
		internal void Integrate(float step) {
			if (!isKinematic) {
				Vector3 acceleration = _force / mass + (useGravity ? Physics.gravity : Vector3.zero);
				velocity = (velocity + acceleration * step) * Mathf.Max(0f, 1f - drag * step);
				Quaternion rotation = transform.rotation;
				Vector3 localTorque = Quaternion.Inverse(rotation) * _torque;
				Vector3 inertia = inertiaTensor;
				Vector3 localAcceleration = new Vector3(Divide(localTorque.x, inertia.x), Divide(localTorque.y, inertia.y), Divide(localTorque.z, inertia.z));
				angularVelocity = (angularVelocity + rotation * localAcceleration * step) * Mathf.Max(0f, 1f - angularDrag * step);
				Vector3 center = worldCenterOfMass + velocity * step;
				float angle = angularVelocity.magnitude * step * Mathf.Rad2Deg;
				if (angle > 0f) {
					Quaternion q = Quaternion.AngleAxis(angle, angularVelocity.normalized) * rotation;
					float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
					rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
				}
				transform.rotation = rotation;
				transform.position = center;
			}
			_force = Vector3.zero;
			_torque = Vector3.zero;
		}

		// An axis without inertia does not turn.
		private static float Divide(float torque, float inertia) {
			return inertia > 0f ? torque / inertia : 0f;
		}
	}

	// A plain collider is a unit box around its transform's origin.
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds {
			get { return BoxBounds(Vector3.zero, Vector3.one); }
		}

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		// World bounds of the local box's eight corners.
		protected Bounds BoxBounds(Vector3 center, Vector3 size) {
			Bounds result = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				result.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
			}
			return result;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get { return BoxBounds(center, size); }
		}
	}

	// What a collision message tells about the other collider.
	public class Collision {
		public readonly Collider collider;

		internal Collision(Collider other) {
			collider = other;
		}
	}
}
