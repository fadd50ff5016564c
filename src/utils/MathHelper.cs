using UnityEngine;

namespace utils {

	public static class MathHelper {

		public static float DegToRad(float degrees) {
			return degrees * Mathf.Deg2Rad;
		}

		public static float KnotsToMetersPerSecond(float knots) {
			return knots * 1852f / 3600f;
		}

		/// <summary>
		/// Where the half-lines from start1 along direction1 and from start2 along direction2 cross, if they do.
		/// </summary>
		public static bool VectorsIntersect(Vector2 start1, Vector2 direction1, Vector2 start2, Vector2 direction2, out Vector2 point) {
			float t, u;
			return Intersect(start1, direction1, start2, direction2, out point, out t, out u) && t >= 0 && u >= 0;
		}

		/// <summary>
		/// Where the segments p..p+r and q..q+s cross, if they do.
		/// </summary>
		public static bool SegmentIntersec(Vector2 p, Vector2 r, Vector2 q, Vector2 s, out Vector2 point) {
			float t, u;
			return Intersect(p, r, q, s, out point, out t, out u) && t >= 0 && t <= 1 && u >= 0 && u <= 1;
		}

		// The point p + t r = q + u s of two lines that are not parallel
		private static bool Intersect(Vector2 p, Vector2 r, Vector2 q, Vector2 s, out Vector2 point, out float t, out float u) {
			var rCrossS = Cross(r, s);
			t = u = 0;
			point = Vector2.zero;
			if (Mathf.Approximately(rCrossS, 0)) {
				return false;
			}
			t = Cross(q - p, s) / rCrossS;
			u = Cross(q - p, r) / rCrossS;
			point = p + t * r;
			return true;
		}

		private static float Cross(Vector2 a, Vector2 b) {
			return a.x * b.y - a.y * b.x;
		}
	}
}
