/*
 * Before each cull, sets the camera's viewport from a size and position measured in units of
 * referenceHeight.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MiniMapPosition : MonoBehaviour {
	public Vector2 size;
	public Vector2 position;
	public float referenceHeight;
	private Camera _camera;
	
	void Awake () {
		_camera = GetComponent<Camera>();
	}
	
	void OnPreCull () {
		// Horizontal values are scaled by height/width. For example, x = 100 with referenceHeight
		// = 1000 on 1920x1080 gives 0.1 * 0.5625 = 0.05625.
		float aspectRatio = (float)Screen.height / Screen.width;
		float x = position.x / referenceHeight * aspectRatio;
		float y = position.y / referenceHeight;
		float width = size.x / referenceHeight * aspectRatio;
		float height = size.y / referenceHeight;
		_camera.rect = new Rect(x, y, width, height);
	}
}
