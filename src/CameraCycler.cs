/*
 * Cycles the InGameRaceCamera on the same object to its next camera mode each time the C key is
 * released, wrapping from the last mode back to the first.
 */
using game.services;
using utils;
using UnityEngine;

[RequireComponent (typeof (InGameRaceCamera))]
public class CameraCycler : MonoBehaviour {

	void OnGUI() {
		if(Event.current.type.Equals(EventType.KeyUp) && Event.current.keyCode.Equals(KeyCode.C)) {
			CycleCameraMode();
		}
	}

	private void CycleCameraMode() {
		InGameRaceCamera raceCamera = GetComponent<InGameRaceCamera>();
		int currentCameraModeIndex = (int) raceCamera.cameraMode;
		// For example, FollowSailingAxis (2) becomes (2 + 1) % 3 = 0, which is FollowBoat.
		int nextCameraModeIndex = (currentCameraModeIndex + 1) % EnumHelper.GetEnumLength(typeof(InGameRaceCamera.CameraMode));
		raceCamera.cameraMode = (InGameRaceCamera.CameraMode) nextCameraModeIndex;
	}

}
