/*
 * Moves a value from 0 to 1 along an ease-in-out curve over a set duration. Call Start, then call
 * Update with each frame's delta, and read GetValue and IsFinished.
 */
using UnityEngine;

namespace utils {
	
	public class EaseInOutAnimation {
		
		private float _currentAnimationTime;
		private float _currentValue;
		private float _duration;
		private bool _finished;
		
		private AnimationCurve _curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		
		public EaseInOutAnimation() {
		}
		
		public void Start(float duration) {
			_currentAnimationTime = 0;
			_duration = duration;
			_finished = false;
		}
		
		public void Update(float dt) {
			_currentAnimationTime += dt;
			
			// A zero duration jumps straight to the end, finishing on the first Update. With a
			// duration of 2, a total elapsed time of 1 gives a normalized time of 0.5.
			float normalizedTime = (_duration == 0) ? 1f : _currentAnimationTime / _duration;
			_currentValue = _curve.Evaluate(normalizedTime);
			
			if (normalizedTime >= 1.0f) {
				_finished = true;
			}
		}
		
        public float GetValue() {
			return _currentValue;
		}

		public bool IsFinished() {
			return _finished;
		}		
    }
}
