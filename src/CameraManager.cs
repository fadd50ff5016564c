/*
 * Tracks which camera is the main one. SwitchMainCameraTo disables and untags the previous camera,
 * then enables the given one and tags it MainCamera, so Camera.main resolves to it. The manager is
 * found by the GameObject name CameraManager. Update falls back to the vista camera whenever no
 * current camera is set or the current one has been destroyed.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
    
    public Camera vistaCamera = null;

    private Camera _currentCamera = null;

    public void Awake()
    {
        if (GetInstance() == null)
        {
            print("The camera manager is not located on a right place.");
        }

        if (vistaCamera == null)
        {
            print("No vista camera setted.");
        }

        _currentCamera = vistaCamera;
    }


    public static CameraManager GetInstance()
    {
        GameObject cameraManagerObject = GameObject.Find("CameraManager");

        if (cameraManagerObject != null)
        {
            return cameraManagerObject.GetComponent<CameraManager>();
        }

        return null;
    }

    public void SwitchMainCameraTo(Camera camera)
    {
        if (_currentCamera != null)
        {
            _currentCamera.enabled = false;
            _currentCamera.tag = "Untagged";
        }
        
        _currentCamera = camera;
        _currentCamera.enabled = true;
        _currentCamera.tag = "MainCamera";
    }

    void Update()
    {
        if (_currentCamera == null)
        {
            SwitchMainCameraTo(vistaCamera);
        }
    }
}
