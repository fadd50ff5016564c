// Stands in for the Unity engine's coroutine types: what a coroutine may yield (YieldInstruction,
// WaitForSeconds, Coroutine, AsyncOperation); MonoBehaviour.StartCoroutine and EngineHost.Step run them.
using System.Collections;

namespace UnityEngine {
	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) {
			_seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal object _wait;
		internal int _frame;
		internal double _until;
		internal bool _done;
	}

	// A level load: the level is built when its loader first asks whether it is done (the coroutine
	// yielding it, in a later frame), as Unity brings a loaded level in after the frame asking for it.
	public class AsyncOperation : YieldInstruction {
		internal System.Action _load;

		public bool isDone {
			get {
				System.Action load = _load;
				_load = null;
				if (load != null) load();
				return true;
			}
		}
	}
}
