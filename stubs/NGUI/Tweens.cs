// Stands in for NGUI's tweens (UITweener, TweenColor, TweenAlpha, TweenScale). An enabled tween moves
// its factor from 0 to 1 (or back, when played backward) over duration in Update, applies its value
// each frame, and at the end disables itself, then calls onFinished and sends callWhenFinished to
// eventReceiver, once.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public delegate void OnFinished(UITweener tween);

	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	private float _factor;
	private float _direction = 1f;

	protected abstract void OnUpdate(float factor);

	public void Play(bool forward) {
		_direction = forward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the current direction, applied at once.
	public void Reset() {
		_factor = _direction > 0f ? 0f : 1f;
		OnUpdate(_factor);
	}

	private void Update() {
		_factor += (duration > 0f ? Time.deltaTime / duration : 1f) * _direction;
		bool finished = _direction > 0f ? _factor >= 1f : _factor <= 0f;
		_factor = Mathf.Clamp01(_factor);
		OnUpdate(_factor);
		if (finished) {
			enabled = false;
			if (onFinished != null) {
				onFinished(this);
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) {
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	// Adds the tween to the object or restarts the one there, forward from the start, with no
	// listeners left from an earlier use.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T tween = go.GetComponent<T>();
		if (tween == null) {
			tween = go.AddComponent<T>();
		}
		tween.duration = duration;
		tween.onFinished = null;
		tween.eventReceiver = null;
		tween.callWhenFinished = null;
		tween._factor = 0f;
		tween.Play(true);
		return tween;
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white;
	public Color to = Color.white;

	// The widget's colour.
	public Color color {
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float factor) {
		color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.from = tween.color;
		tween.to = color;
		return tween;
	}
}

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	// The widget's colour alpha.
	public float alpha {
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color.a : 1f; }
		set {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) {
				Color c = w.color;
				c.a = value;
				w.color = c;
			}
		}
	}

	protected override void OnUpdate(float factor) {
		alpha = Mathf.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor) {
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}
