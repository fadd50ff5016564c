// Stands in for the Unity engine's Camera: the main and enabled cameras, the viewport rect in the
// screen, and the projection of world points to the viewport and the screen, perspective or
// orthographic, with z the distance along the camera's forward.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		// Normalized viewport rect in the screen.
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged "MainCamera".
		public static Camera main {
			get { return allCameras.FirstOrDefault(camera => camera.tag == "MainCamera"); }
		}

		// The enabled cameras on active objects, by depth.
		public static Camera[] allCameras {
			get {
				var cameras = new List<Camera>();
				foreach (Camera camera in FindObjectsOfType(typeof(Camera))) {
					if (camera.enabled) cameras.Add(camera);
				}
				return cameras.OrderBy(camera => camera.depth).ToArray();
			}
		}

		public bool isOrthoGraphic {
			get { return orthographic; }
		}

		public Rect pixelRect {
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float pixelWidth {
			get { return pixelRect.width; }
		}

		public float pixelHeight {
			get { return pixelRect.height; }
		}

		public float aspect {
			get { return pixelWidth / pixelHeight; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographic ? orthographicSize : local.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 viewport = WorldToViewportPoint(position);
			Rect pixels = pixelRect;
			return new Vector3(pixels.x + viewport.x * pixels.width, pixels.y + viewport.y * pixels.height, viewport.z);
		}
	}
}
