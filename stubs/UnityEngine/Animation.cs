// Stands in for the Unity engine's legacy animation (Animation, AnimationState, AnimationClip,
// AnimationEvent). Clips carry no curves here, only events; a clip lasts until its last event. Each
// frame the Animation advances its playing state by Time.deltaTime and sends the functionName of
// every event it passes to its object with SendMessage; a clip stops at its end.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class AnimationEvent {
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object {
		private List<AnimationEvent> _events = new List<AnimationEvent>();

		public AnimationEvent[] events {
			get { return _events.ToArray(); }
		}

		public float length {
			get { return _events.Count == 0 ? 0f : _events.Max(e => e.time); }
		}

		public void AddEvent(AnimationEvent evt) {
			_events.Add(evt);
		}
	}

	// Serializable so that a cloned Animation gets states of its own.
	[System.Serializable]
	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public float time;
		// Whether the state is playing.
		public bool enabled;

		public float length {
			get { return clip.length; }
		}

		internal void Advance(float deltaTime, GameObject target) {
			float from = time, to = time + deltaTime, end = length;
			if (to < end) {
				Send(target, from, to, false);
				time = to;
			} else {
				Send(target, from, end, true);
				enabled = false;
				time = 0f;
			}
		}

		// Sends the events in [from, to), or [from, to] at the clip's end.
		private void Send(GameObject target, float from, float to, bool toIncluded) {
			foreach (AnimationEvent e in clip.events) {
				if (e.time < from || e.time > to || e.time == to && !toIncluded) continue;
				target.SendMessage(e.functionName);
			}
		}
	}

	public class Animation : Behaviour {
		private List<AnimationState> _states = new List<AnimationState>();

		public AnimationState this[string name] {
			get { return _states.Find(state => state.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName) {
			AnimationState state = this[newName];
			if (state == null) _states.Add(state = new AnimationState { name = newName });
			state.clip = clip;
		}

		// Stops the other states; a state already playing goes on without rewinding.
		public bool Play(string animation) {
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState other in _states) {
				if (other != state) other.enabled = false;
			}
			if (!state.enabled) {
				state.time = 0f;
				state.enabled = true;
			}
			return true;
		}

		// No blending here: the new state simply takes over.
		public void CrossFade(string animation) {
			Play(animation);
		}

		void Update() {
			for (int i = 0; i < _states.Count; i++) {
				if (_states[i].enabled) _states[i].Advance(Time.deltaTime, gameObject);
			}
		}
	}
}
