using UnityEngine;
using geometry.vector;

namespace utils {

	public static class GizmoHelper {

		/// <summary>
		/// The top of the object's renderers, where its editor icon is drawn.
		/// </summary>
		public static Vector3 GetGizmoLocation(this GameObject gameObject) {
			var bounds = gameObject.GetDeepRendererBounds();
			return bounds.center + bounds.extents.y * Vector3.up;
		}

		/// <summary>
		/// Draws the edges of the geometry's triangles.
		/// </summary>
		public static void DrawGeometry(Geometry geometry, Color color) {
			Gizmos.color = color;
			var strip = geometry.CreateTriangleStrip();
			for (var i = 1; i < strip.Length; i++) {
				Gizmos.DrawLine(strip[i - 1], strip[i]);
				if (i > 1) {
					Gizmos.DrawLine(strip[i - 2], strip[i]);
				}
			}
		}
	}
}
