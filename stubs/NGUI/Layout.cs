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
	// The UI is as many units high as the screen has pixels.
	public int activeHeight {
		get { return Screen.height; }
	}
}
