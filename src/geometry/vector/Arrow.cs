/*
 * Builds a five-vertex triangle strip for an arrow whose tip lies at end, with the base corners at
 * start and wider head corners at start pushed along the arrow by headOffset. Without a given head
 * width, the head is twice the base width.
 */
using UnityEngine;

namespace geometry.vector {
	public class Arrow : Geometry, PrimitiveGeometry {
		public enum Location {
			Start,
			End,
			Both
		}

		private const float DEFAULT_HEAD_OFFSET = 0;

		public readonly Vector3 p1;
		public readonly Vector3 p2;
		public readonly Vector3 p3;
		public readonly Vector3 p4;
		public readonly Vector3 p5;

		private Vector2 _minUV;
		private Vector2 _maxUV;

		public Arrow(Vector3 start, Vector3 end, Vector3 up, float baseWidth) :
			this (start, end, up, baseWidth, 2 * baseWidth, DEFAULT_HEAD_OFFSET) {}
		public Arrow(Vector3 start, Vector3 end, Vector3 up, float baseWidth, float headWidth) :
			this (start, end, up, baseWidth, headWidth, DEFAULT_HEAD_OFFSET) {}
		public Arrow(Vector3 start, Vector3 end, Vector3 up, float baseWidth, float headWidth, float headOffset) {
			var dir = (end - start).normalized;
			var side = Vector3.Cross(dir, up).normalized;
			var halfBaseSide = (baseWidth / 2) * side;
			var halfWideSide = (headWidth / 2) * side;
			var sideOffset = headOffset * dir;

			// The order wide, base, tip, base, wide makes the strip form the triangles p1-p2-p3,
			// p2-p3-p4 and p3-p4-p5.
			p1 = start - halfWideSide + sideOffset;
			p2 = start - halfBaseSide;
			p3 = end;
			p4 = start + halfBaseSide;
			p5 = start + halfWideSide + sideOffset;

			_minUV = Vector2.zero;
			_maxUV = Vector2.one;
		}

		public void SetUVsRange(Vector2 minUV, Vector2 maxUV) {
			_minUV = minUV;
			_maxUV = maxUV;
		}

		public Vector3[] CreateTriangleStrip() {
			return new [] { p1, p2, p3, p4, p5 };
		}

		public Vector2[] CreateUVs() {
			var middleX = (_minUV.x + _maxUV.x) / 2;
			var sideMaxOffset = ((p4 - p2).magnitude / (2 * (p5 - p1).magnitude));
			// This is the tip's distance to the head's midpoint divided by its distance to the
			// base's midpoint, subtracted from 1; with headOffset 0 both midpoints are start, so
			// this is 0 and the inner vertices sit on the bottom V edge.
			var middleOffset = 1 - (p3 - (p1 + p5)/2).magnitude / (p3 - (p2 + p4) / 2).magnitude;

			return new[] {
				new Vector2(_maxUV.x, _minUV.y),
				new Vector2(middleX + sideMaxOffset, _minUV.y + middleOffset),
				new Vector2(middleX, _maxUV.y),
				new Vector2(middleX - sideMaxOffset, _minUV.y + middleOffset),
				_minUV
			};
		}

	}
}
