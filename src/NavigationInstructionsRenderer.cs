using UnityEngine;

/// <summary>
/// Draws the navigation instructions of the checkpoint on its object every frame while the
/// checkpoint shows them (the Referee shows them on the player's targeted checkpoint).
/// </summary>
public abstract class NavigationInstructionsRenderer : MonoBehaviour {
	public Vector3 scale = Vector3.one;

	private CheckPoint _checkPoint;

	public abstract void Render(Vector3 scale, System.Action<Mesh, Matrix4x4, Material> renderMethod);

	void Awake() {
		_checkPoint = GetComponent<CheckPoint>();
	}

	void Update() {
		if (_checkPoint.showNavigationInstructions) {
			Render(scale, DrawMesh);
		}
	}

	void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material) {
		Graphics.DrawMesh(mesh, matrix, material, 0);
	}
}
