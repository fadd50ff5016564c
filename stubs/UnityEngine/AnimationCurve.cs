// Stands in for the Unity engine's maths: AnimationCurve, keys joined by cubic Hermite segments.
using System;

namespace UnityEngine {
	public struct Keyframe {
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) {
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve {
		Keyframe[] _keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Copies in and out, sorted by time.
		public Keyframe[] keys {
			get { return (Keyframe[])_keys.Clone(); }
			set { _keys = (Keyframe[])value.Clone(); Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time)); }
		}
		public int length => _keys.Length;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			// Equal times divide by zero here, giving an infinite or NaN slope on two keys, unlike
			// Unity, which returns a curve of only the first key in that case.
			float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		// Holds the first and last values outside the keys.
		public float Evaluate(float time) {
			if (_keys.Length == 0) return 0;
			if (time <= _keys[0].time) return _keys[0].value;
			int i = 1;
			while (i < _keys.Length && _keys[i].time < time) i++;
			if (i == _keys.Length) return _keys[i - 1].value;
			Keyframe k0 = _keys[i - 1], k1 = _keys[i];
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
			float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * k0.value + (s3 - 2 * s2 + s) * dt * k0.outTangent
				+ (3 * s2 - 2 * s3) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}
}
