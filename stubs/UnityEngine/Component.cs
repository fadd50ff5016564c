// Stands in for the Unity engine's components: Component (its object, transform, tag, the shortcuts to
// the object's rigidbody, collider, renderer and animation, component searches and messages),
// Behaviour (enabled) and MonoBehaviour (coroutines, print).
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal bool _awoken, _onEnabled, _started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component {
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component {
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Behaviour : Component {
		private bool _enabled = true;

		// Enabling calls OnEnable, disabling OnDisable, when the object is active.
		public bool enabled {
			get { return _enabled; }
			set {
				_enabled = value;
				EngineHost.Sync(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		// Runs the routine to its first yield now, then resumes it in the frames after: yield null the next
		// frame, WaitForSeconds once Time.time reaches its end, an AsyncOperation, a WWW or a Coroutine
		// once done. It stops when the behaviour is destroyed or its object deactivated.
		public Coroutine StartCoroutine(IEnumerator routine) {
			var co = new Coroutine { _owner = this, _routine = routine };
			EngineHost.Advance(co);
			if (!co._done) EngineHost._coroutines.Add(co);
			return co;
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
