/*
 * Builds a band of the given width centred on the segment from start to end, as a Rectangle.
 */
using UnityEngine;

namespace geometry.vector {
	public class Line : Geometry, PrimitiveGeometry {
		private const float DEFAULT_WIDTH = 1;

		public readonly Vector3 start;
		public readonly Vector3 end;
		public readonly Vector3 up;
		public readonly float width;

		private readonly Rectangle _rectangle;

		public Line(Vector3 start, Vector3 end, Vector3 up) : this(start, end, up, DEFAULT_WIDTH) {}
		public Line(Vector3 start, Vector3 end, Vector3 up, float width) {
			this.start = start;
			this.end = end;
			this.up = up;
			this.width = width;

			var diagonal = end - start;
			// For example, start (0,0,0), end (4,0,0), up (0,1,0) and width 1 give a side of
			// (0,0,1), so the corners are (0,0,0.5), (4,0,0.5), (0,0,-0.5) and (4,0,-0.5) in strip
			// order.
			var heightDirection = width * Vector3.Cross(diagonal, up).normalized;
			var origin = start + heightDirection / 2;
			var vertDiag = diagonal - heightDirection;
			_rectangle = new Rectangle(origin, vertDiag, diagonal);
		}

		public void SetUVsRange(Vector2 minUV, Vector2 maxUV) {
			_rectangle.SetUVsRange(minUV, maxUV);
		}

		public Vector3[] CreateTriangleStrip() {
			return _rectangle.CreateTriangleStrip();
		}

		public Vector2[] CreateUVs() {
			return _rectangle.CreateUVs();
		}
	}
}
