// Stands in for NGUI's helpers (NGUITools) and its on-screen debug log (NGUIDebug).
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools {
	public static bool GetActive(GameObject go) {
		return go != null && go.activeInHierarchy;
	}

	// Widgets snap to whole units (sprites take their atlas pixel size); other nodes pass it on to
	// their children.
	public static void MakePixelPerfect(Transform t) {
		UIWidget widget = t.GetComponent<UIWidget>();
		if (widget != null) {
			widget.MakePixelPerfect();
			return;
		}
		Vector3 p = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		for (int i = 0; i < t.childCount; i++) {
			MakePixelPerfect(t.GetChild(i));
		}
	}
}

public static class NGUIDebug {
	// The lines the on-screen log shows, the newest ten, the newest last.
	public static readonly List<string> lines = new List<string>();

	public static void Log(string text) {
		lines.Add(text);
		if (lines.Count > 10) {
			lines.RemoveAt(0);
		}
	}
}
