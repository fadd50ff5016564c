// Stands in for NGUI's panel, grid and root (UIPanel, UIGrid, UIRoot): the values the game reads.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	// Clipping window: centre x, y and size x, y.
	public Vector4 clipRange;

	public Transform cachedTransform {
		get { return transform; }
	}
}

public class UIGrid : MonoBehaviour {
	public float cellHeight = 200f;
}

public class UIRoot : MonoBehaviour {
	// Automatic: the UI is as many units high as the screen has pixels; otherwise manualHeight.
	public bool automatic = true;
	public int manualHeight = 720;

	public int activeHeight {
		get { return automatic ? Screen.height : manualHeight; }
	}
}
