using UnityEngine;

/// <summary>
/// Shows or hides every widget under its object through the widgets' alpha.
/// </summary>
public class AlphaPanel : MonoBehaviour {
	public void SetVisible(bool visible) {
		var widgets = GetComponentsInChildren<UIWidget>();
		for (var i = 0; i < widgets.Length; i++) {
			var color = widgets[i].color;
			color.a = visible ? 1f : 0f;
			widgets[i].color = color;
		}
	}
}
