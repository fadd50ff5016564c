/*
 * Holds the camera that renders the HUD, notifies a single delegate field whenever that camera is
 * assigned, and loads the HUD scene additively through LoadLevelService.
 */
using UnityEngine;

namespace game.services
{
    public class HUDService : Service
    {
        public HUDCameraChangedDelegate onHUDCameraChanged;

        private Camera _hudCamera;

        public Camera hudCamera
        {
            get { return _hudCamera; }

            set
            {
                _hudCamera = value;
                // Fires on every assignment, including null or the same camera again.
                if (onHUDCameraChanged != null)
                {
                    onHUDCameraChanged(_hudCamera);
                }
            }
        }

        public void LoadHUD()
        {
            ServiceRepository.GetService<LoadLevelService>().LoadLevelAdditive("HUD");
        }

        public delegate void HUDCameraChangedDelegate(Camera camera);
    }
}
