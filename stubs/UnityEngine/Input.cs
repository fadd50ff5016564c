// Stands in for the Unity engine's input: Input (keys, axes, touches) read from the device that the
// host feeds through EngineHost (SetKey, BindAxis, SetTouches), KeyCode, Touch, TouchPhase, and the
// GUI event (Event, EventType) that EngineHost.Step sets for OnGUI.
namespace UnityEngine {
	public enum KeyCode {
		None = 0,
		Escape = 27,
		C = 99,
		RightArrow = 275,
		LeftArrow = 276
	}

	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		public static bool multiTouchEnabled { get; set; } = true;

		public static bool GetKeyDown(KeyCode key) {
			return EngineHost._pressed.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key) {
			return EngineHost._released.Contains(key);
		}

		// -1 with the negative key held, 1 with the positive one, 0 with both or none (or no binding).
		public static float GetAxis(string axisName) {
			KeyCode[] keys;
			if (!EngineHost._axes.TryGetValue(axisName, out keys)) return 0f;
			return (EngineHost._held.Contains(keys[1]) ? 1f : 0f) - (EngineHost._held.Contains(keys[0]) ? 1f : 0f);
		}

		public static int touchCount {
			get { return EngineHost._touches.Length; }
		}

		public static Touch GetTouch(int index) {
			return EngineHost._touches[index];
		}
	}

	public enum EventType {
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7
	}

	public class Event {
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }

		// The event OnGUI is called for; null outside OnGUI.
		public static Event current { get; set; }
	}
}
