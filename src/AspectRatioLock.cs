/*
 * Keeps a UIWidget's scale at its main texture's height-to-width ratio, checking every frame (also
 * in the editor) and rescaling only when the ratio drifts.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class AspectRatioLock : MonoBehaviour {

	private UIWidget _widget;
	
	public enum LockedDimension {
		Width,
		Height
	}
	public LockedDimension lockedDimension = LockedDimension.Height;

	void Awake() {
		_widget = GetComponent<UIWidget>();
	}

	void Update() {
		float ratio = (float)_widget.mainTexture.height / _widget.mainTexture.width;
		Vector3 scale = transform.localScale;
		float scaleRatio = scale.y / scale.x;
		if(!Mathf.Approximately(ratio, scaleRatio)) {
			UpdateAspectRatio(ratio, scale);
		}
	}

	/// <summary>
	/// With Height locked, a scale height of 100 on a 200x100 texture (ratio 0.5) gets width 100 /
	/// 0.5 = 200.
	/// </summary>
	void UpdateAspectRatio(float ratio, Vector3 scale) {
		switch(lockedDimension) {
			case LockedDimension.Width:
				transform.localScale = new Vector3(scale.x, scale.x * ratio, scale.z);
				break;
			case LockedDimension.Height:
				transform.localScale = new Vector3(scale.y / ratio, scale.y, scale.z);
				break;
		}
	}
}
