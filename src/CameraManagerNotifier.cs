/*
 * On Awake, makes this object's camera the main camera through the CameraManager, if one exists.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraManagerNotifier : MonoBehaviour
{
    void Awake()
    {
        CameraManager cameraManager = CameraManager.GetInstance();

        if (cameraManager != null)
        {
            cameraManager.SwitchMainCameraTo(GetComponent<Camera>());
        }
    }
}
