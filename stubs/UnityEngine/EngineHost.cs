// Stands in for the Unity engine's player (its main loop), and holds the host hooks: the only API of
// this stand-in that is not Unity's. A host (host/ or a test) builds objects, fills the tables, feeds
// the input device and steps frames:
//
//   Step()                     one frame: Start for behaviours not started yet; for each fixed step due,
//                              FixedUpdate then Physics.Simulate(Time.fixedDeltaTime); Update; coroutines;
//                              LateUpdate; OnPreCull to the scripts on each enabled camera's object, by
//                              depth; OnGUI once per key event of the frame and once for Repaint;
//                              then the destructions due. An exception in a message is logged (Debug.LogException)
//                              and the frame goes on, as in Unity.
//   Run(float seconds)         steps frames for that long (stops early once Application.Quit was called).
//   Reset()                    destroys every object; time and frame count back to 0; clears input, coroutines,
//                              quitRequested, openedUrls and the PlayerPrefs read from the file; reseeds Random; platform,
//                              screen size, frameStep and Time.fixedDeltaTime back to their defaults. The
//                              levels, resources and axis tables are kept.
//   frameStep                  seconds per frame (default 0.02); Time.fixedDeltaTime is the fixed step (0.02).
//   levels                     level name -> code that builds the level (Application.LoadLevel...).
//   resources                  name -> object that Resources.Load returns.
//   SetKey(KeyCode, bool down) presses or releases a key; GetKeyDown/GetKeyUp answer true, and OnGUI gets its
//                              KeyDown/KeyUp event, until the end of the next frame only.
//   BindAxis(axis, negative, positive)  Input.GetAxis(axis) is -1, 0 or 1 from the keys held.
//   SetTouches(params Touch[]) the fingers on the screen (Touch has settable position and phase); after a
//                              frame Began and Moved fingers become Stationary, Ended and Canceled ones are lifted.
//   platform                   Application.platform (default WindowsPlayer).
//   screenWidth, screenHeight  Screen.width and Screen.height (default 1024 x 768).
//   quitRequested, openedUrls  what Application.Quit and Application.OpenURL asked for.
//   MakePrefab(GameObject)     takes a hierarchy (built inactive) out of the scene as a prefab asset: it is
//                              never woken, updated or found, and survives LoadLevel; its root is made active
//                              so that Object.Instantiate gives active clones, which wake as Unity's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class EngineHost {
		public static float frameStep = 0.02f;
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int screenWidth = 1024, screenHeight = 768;
		public static bool quitRequested;
		public static List<string> openedUrls = new List<string>();

		internal const double Eps = 1e-5;
		internal static readonly List<GameObject> _objects = new List<GameObject>();
		internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> _doomed = new List<KeyValuePair<Object, double>>();
		internal static double _time, _fixedTime, _levelTime;
		internal static float _deltaTime;
		internal static int _frame;
		internal static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _pressed = new HashSet<KeyCode>(), _released = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, KeyCode[]> _axes = new Dictionary<string, KeyCode[]>();
		internal static Touch[] _touches = new Touch[0];
		private static readonly Dictionary<(Type, string), MethodInfo[]> _methods = new Dictionary<(Type, string), MethodInfo[]>();

		public static void Step() {
			_frame++;
			_time += frameStep;
			_deltaTime = frameStep;
			for (bool again = true; again; ) {
				again = false;
				foreach (Behaviour b in Live()) {
					if (b._onEnabled && !b._started) {
						b._started = again = true;
						Invoke(b, "Start", null, true);
					}
				}
			}
			while (_fixedTime + Time.fixedDeltaTime <= _time + Eps) {
				_fixedTime += Time.fixedDeltaTime;
				_deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			_deltaTime = frameStep;
			Broadcast("Update");
			foreach (Coroutine co in _coroutines.ToArray()) {
				if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy) co._done = true;
				else if (!co._done && Due(co)) Advance(co);
			}
			_coroutines.RemoveAll(co => co._done);
			Broadcast("LateUpdate");
			foreach (Camera camera in Camera.allCameras) {
				foreach (Component c in camera.gameObject._components.ToArray()) {
					if (c is Behaviour b && b._onEnabled && b._started) Invoke(b, "OnPreCull", null, true);
				}
			}
			foreach (KeyCode key in new List<KeyCode>(_pressed)) Gui(EventType.KeyDown, key);
			foreach (KeyCode key in new List<KeyCode>(_released)) Gui(EventType.KeyUp, key);
			Gui(EventType.Repaint, KeyCode.None);
			Event.current = null;
			for (int i = 0; i < _doomed.Count; i++) {
				if (_doomed[i].Value <= _time + Eps) {
					Object doomed = _doomed[i].Key;
					_doomed.RemoveAt(i--);
					Kill(doomed);
				}
			}
			_pressed.Clear();
			_released.Clear();
			var touches = new List<Touch>();
			foreach (Touch touch in _touches) {
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
					touches.Add(new Touch { position = touch.position, phase = TouchPhase.Stationary });
				}
			}
			_touches = touches.ToArray();
		}

		public static void Run(float seconds) {
			for (int n = (int)Math.Round(seconds / frameStep); n > 0 && !quitRequested; n--) Step();
		}

		public static void Reset() {
			foreach (GameObject go in _objects.ToArray()) {
				if (go.transform._parent is null) Kill(go);
			}
			_objects.Clear();
			_coroutines.Clear();
			_doomed.Clear();
			_time = _fixedTime = _levelTime = 0;
			_deltaTime = 0f;
			_frame = 0;
			_held.Clear();
			_pressed.Clear();
			_released.Clear();
			_touches = new Touch[0];
			Event.current = null;
			quitRequested = false;
			openedUrls.Clear();
			platform = RuntimePlatform.WindowsPlayer;
			screenWidth = 1024;
			screenHeight = 768;
			frameStep = 0.02f;
			Time.fixedDeltaTime = 0.02f;
			Application.loadedLevelName = "";
			PlayerPrefs._values = null;
			Random.Seed(0);
		}

		public static void SetKey(KeyCode key, bool down) {
			if (down ? _held.Add(key) : _held.Remove(key)) (down ? _pressed : _released).Add(key);
		}

		public static void BindAxis(string axis, KeyCode negative, KeyCode positive) {
			_axes[axis] = new[] { negative, positive };
		}

		public static void SetTouches(params Touch[] touches) {
			_touches = touches;
		}

		public static GameObject MakePrefab(GameObject root) {
			root._prefab = true;
			root._activeSelf = true;
			Refresh(root);
			return root;
		}

		// The behaviours that are enabled on active objects (their OnEnable ran).
		private static List<Behaviour> Live() {
			var live = new List<Behaviour>();
			foreach (GameObject go in _objects) {
				foreach (Component c in go._components) {
					if (c is Behaviour b && b._onEnabled) live.Add(b);
				}
			}
			return live;
		}

		private static void Broadcast(string message) {
			foreach (Behaviour b in Live()) {
				if (b._onEnabled && b._started) Invoke(b, message, null, true);
			}
		}

		private static void Gui(EventType type, KeyCode key) {
			Event.current = new Event { type = type, keyCode = key };
			Broadcast("OnGUI");
		}

		// Awake once the object is active in the hierarchy, then OnEnable or OnDisable as the component's
		// enabled state and the object's activity say.
		internal static void Sync(Component c) {
			if (!(c is Behaviour b) || b._destroyed) return;
			bool active = b.gameObject.activeInHierarchy;
			if (active && !b._awoken) {
				b._awoken = true;
				Invoke(b, "Awake", null, true);
			}
			bool on = active && b.enabled && !b._destroyed;
			if (on != b._onEnabled) {
				b._onEnabled = on;
				Invoke(b, on ? "OnEnable" : "OnDisable", null, true);
			}
		}

		internal static void Refresh(GameObject go) {
			foreach (Component c in go._components.ToArray()) Sync(c);
			foreach (Transform child in go.transform._children.ToArray()) Refresh(child.gameObject);
		}

		// Destroys at once: children first, then OnDisable and OnDestroy of each behaviour.
		internal static void Kill(Object obj) {
			if (obj is null || obj._destroyed) return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform._children.ToArray()) Kill(child.gameObject);
				// OnDisable and OnDestroy of every component first, while they can still find each other.
				Component[] components = go._components.ToArray();
				foreach (Component c in components) {
					if (c is Behaviour b) Farewell(b);
				}
				foreach (Component c in components) {
					if (!(c is Transform)) Kill(c);
				}
				go.transform._parent?._children.Remove(go.transform);
				go.transform._destroyed = true;
				_objects.Remove(go);
			} else if (obj is Component c) {
				if (c is Transform) return;
				if (c is Behaviour b) Farewell(b);
				c.gameObject._components.Remove(c);
			}
			obj._destroyed = true;
		}

		private static void Farewell(Behaviour b) {
			if (b._onEnabled) {
				b._onEnabled = false;
				Invoke(b, "OnDisable", null, true);
			}
			if (b._awoken) {
				b._awoken = false;
				Invoke(b, "OnDestroy", null, true);
			}
		}

		// Calls the message method of that name declared on the component's class or a base class, public
		// or not: a loop message takes no parameter; otherwise one taking the value is preferred when a
		// value is given, one taking none when not. A method returning IEnumerator runs as a coroutine.
		internal static bool Invoke(Component c, string name, object value, bool loop) {
			if (!_methods.TryGetValue((c.GetType(), name), out MethodInfo[] found)) {
				var list = new List<MethodInfo>();
				for (Type t = c.GetType(); t != null; t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == name && m.GetParameters().Length <= 1) list.Add(m);
					}
				}
				_methods[(c.GetType(), name)] = found = list.ToArray();
			}
			MethodInfo none = Array.Find(found, m => m.GetParameters().Length == 0);
			MethodInfo one = loop ? null : Array.Find(found, m => m.GetParameters().Length == 1 && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			MethodInfo method = value != null ? one ?? none : none ?? one;
			if (method == null) return false;
			try {
				object result = method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static void Send(List<GameObject> targets, string name, object value, SendMessageOptions options) {
			bool received = false;
			foreach (GameObject go in targets) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go._components.ToArray()) received |= Invoke(c, name, value, false);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Advance(Coroutine co) {
			try {
				co._done = !co._routine.MoveNext();
			} catch (Exception e) {
				Debug.LogException(e);
				co._done = true;
			}
			if (co._done) return;
			co._frame = _frame;
			co._wait = co._routine.Current;
			if (co._wait is WaitForSeconds w) co._until = _time + w._seconds;
		}

		private static bool Due(Coroutine co) {
			if (co._frame >= _frame) return false;
			switch (co._wait) {
				case WaitForSeconds _: return _time + Eps >= co._until;
				case AsyncOperation op: return op.isDone;
				case WWW www: return www.isDone;
				case Coroutine other: return other._done;
				default: return true;
			}
		}
	}
}
