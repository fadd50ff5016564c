/*
 * Builds a four-vertex strip for a parallelogram from one corner, the diagonal to the opposite
 * corner and a side direction.
 */
using UnityEngine;

namespace geometry.vector {
	public class Rectangle : Geometry, PrimitiveGeometry {
		public readonly Vector3 p1;
		public readonly Vector3 p2;
		public readonly Vector3 p3;
		public readonly Vector3 p4;

		private Vector2 _minUV;
		private Vector2 _maxUV;

		public Rectangle(Vector3 origin, Vector3 diagonal, Vector3 heightDirection) {
			heightDirection.Normalize();
			// The side length is the diagonal's projection onto the normalized direction, so p2 =
			// p1 + side, p4 is the opposite corner and p3 = p4 - side, which gives the zigzag
			// order p1, p2, p3, p4.
			var height = Mathf.Abs(Vector3.Dot(heightDirection, diagonal));

			p1 = origin;
			p2 = p1 + heightDirection * height;
			p4 = p1 + diagonal;
			p3 = p4 + (p1 - p2);

			_minUV = Vector2.zero;
			_maxUV = Vector2.one;
		}

		public void SetUVsRange(Vector2 minUV, Vector2 maxUV) {
			_minUV = minUV;
			_maxUV = maxUV;
		}

		public Vector3[] CreateTriangleStrip() {
			return new [] { p1, p2, p3, p4 };
		}

		public Vector2[] CreateUVs() {
			return new [] {
				_minUV,
				new Vector2(_minUV.x, _maxUV.y),
				new Vector2(_maxUV.x, _minUV.y),
				_maxUV
			};
		}
	}
}
