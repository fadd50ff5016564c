/*
 * Runs in LateUpdate, after Update and animation for the frame, and overwrites each checked axis
 * of world position, world Euler rotation and local scale with the stored value, leaving unchecked
 * axes as they are.
 */
using UnityEngine;

public class TransformConstraint : MonoBehaviour {
	public Vector3 constrainedPosition;
	public Vector3 constrainedEulerAngles;
	public Vector3 constrainedLocalScale;
	public bool constrainXPosition;
	public bool constrainYPosition;
	public bool constrainZPosition;
	public bool constrainXRotation;
	public bool constrainYRotation;
	public bool constrainZRotation;
	public bool constrainLocalXScale;
	public bool constrainLocalYScale;
	public bool constrainLocalZScale;

	void LateUpdate() {
		Vector3 currentPosition = transform.position;
		transform.position = new Vector3(
			constrainXPosition ? constrainedPosition.x : currentPosition.x,
			constrainYPosition ? constrainedPosition.y : currentPosition.y,
			constrainZPosition ? constrainedPosition.z : currentPosition.z
			);
		// The rotation goes through Euler angles, so any unchecked axis keeps the value Unity
		// reports for the current rotation, which lies in 0 to 360 and can differ from the angles
		// in the inspector.
		Vector3 currentEulerAngles = transform.rotation.eulerAngles;
		transform.rotation = Quaternion.Euler(
			constrainXRotation ? constrainedEulerAngles.x : currentEulerAngles.x,
			constrainYRotation ? constrainedEulerAngles.y : currentEulerAngles.y,
			constrainZRotation ? constrainedEulerAngles.z : currentEulerAngles.z
			);
		Vector3 currentLocalScale = transform.localScale;
		transform.localScale = new Vector3(
			constrainLocalXScale ? constrainedLocalScale.x : currentLocalScale.x,
			constrainLocalYScale ? constrainedLocalScale.y : currentLocalScale.y,
			constrainLocalZScale ? constrainedLocalScale.z : currentLocalScale.z
			);
	}
}
