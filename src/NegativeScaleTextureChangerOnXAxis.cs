/*
 * Mirrors the material's texture horizontally whenever the object's world scale gains or loses a
 * mirror (an odd number of negative axes), tracking the last state so it flips only on a change.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class NegativeScaleTextureChangerOnXAxis : MonoBehaviour {
	private bool _hasNegativeScaleComponent;
	private Material _meshRendererMaterial;
	
	void Awake() {
		_hasNegativeScaleComponent = HasNegativeScaleComponent();
		// Reading material gives this renderer its own material copy, so the flip doesn't reach
		// other objects that share it.
		_meshRendererMaterial = GetComponent<MeshRenderer>().material;
	}
	
	void LateUpdate () {
		bool hasNegativeScaleComponent = HasNegativeScaleComponent();
		if(_hasNegativeScaleComponent != hasNegativeScaleComponent) {
			Vector2 mainTextureScale = _meshRendererMaterial.mainTextureScale;
			_meshRendererMaterial.mainTextureScale = new Vector2(-mainTextureScale.x, mainTextureScale.y);
			_hasNegativeScaleComponent = hasNegativeScaleComponent;
		}
	}
	
	private bool HasNegativeScaleComponent() {
		Vector3 lossyScale = transform.lossyScale;
		// Two negative axes make a turn, not a mirror.
		return lossyScale.x * lossyScale.y * lossyScale.z < 0f;
	}
}
