/*
 * After each frame, and in the editor too, moves the water under the main camera's horizontal
 * position at height zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RepositionWater : MonoBehaviour {
	private Transform _transform;
	
	void Start () {
		_transform = transform;
	}
	
	void LateUpdate() {
		
		if(Camera.main != null) {
			var cameraTransform = Camera.main.transform;
			if(cameraTransform != null) {
				var pos = cameraTransform.position;
				pos.y = 0f;
				if(_transform.position != pos) {
					_transform.position = pos;
                }
			}
		}
	}
}
