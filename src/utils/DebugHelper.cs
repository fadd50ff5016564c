/*
 * Draws lines, rays, circles and arrows in the scene view through Debug.DrawLine, all in the
 * shared static color. Circles and arrows are built from DrawLine and DrawRay.
 */
using UnityEngine;

namespace utils {
	
	public static class DebugHelper {
		
		/// <summary>
		/// Callers set this before drawing. Until it is set, it holds the default Color, with every
		/// channel zero.
		/// </summary>
		public static Color color;
		
		public static void DrawLine(Vector3 start, Vector3 end) {
			Debug.DrawLine(start, end, color);
		}
		
		public static void DrawRay(Vector3 start, Vector3 direction) {
			DrawLine(start, start + direction);
		}
		
		public static void DrawCircle(Vector3 center, float radius) {
			DrawCircle(center, radius, Vector3.up);
		}
		
		public static void DrawCircle(Vector3 center, float radius, Vector3 up) {
			// The start direction is perpendicular to both forward and up, so it lies in the plane
			// of the circle.
			Vector3 tangent = Vector3.Cross(Vector3.forward, up).normalized;
	        Vector3 currentPoint = tangent * radius;
	        // There are 90 segments of 4 degrees each, which together close the full 360 degrees.
	        Quaternion rot = Quaternion.AngleAxis(360f / 90f, up);
	        for (int i = 0; i < 90; ++i)
	        {
	            // rotate the last end point around the origin to get our next end point
	            Vector3 nextPoint = rot * currentPoint;
	            DrawLine(center + currentPoint, center + nextPoint);
	            currentPoint = nextPoint;
	        }
        }
		
		public static void DrawArrow(Vector3 start, Vector3 end) {
			DrawArrow(start, end, Vector3.up);
		}
		
		public static void DrawArrow(Vector3 start, Vector3 end, Vector3 up) {
			Vector3 direction = (end - start).normalized;
			Vector3 perp = Vector3.Cross(direction, up).normalized;
			
			DrawLine(start, end);
			// Each barb points back along the arrow and out to one side, with fixed one-unit
			// components. For a forward arrow with up as the normal, the barbs end at end +
			// (-1,0,-1) and end + (1,0,-1).
			DrawRay(end, perp - direction);
			DrawRay(end, -perp - direction);		
		}
    }
}
