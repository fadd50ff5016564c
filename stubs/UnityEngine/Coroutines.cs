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

	// A level load; levels are built at once here, so it is done when returned.
	public class AsyncOperation : YieldInstruction {
		public bool isDone {
			get { return true; }
		}
	}
}
