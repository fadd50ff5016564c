/*
 * Each frame, turns the object to match the reference camera's forward and up directions, so it
 * faces the same way as that camera.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	public Camera referenceCamera;
	private Transform _referenceCameraTransform;
	
	void Reset () {
		referenceCamera = Camera.main;
	}
	
	void Awake () {
		_referenceCameraTransform = referenceCamera.transform;
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(transform.position + _referenceCameraTransform.forward, _referenceCameraTransform.up);
	}
}
