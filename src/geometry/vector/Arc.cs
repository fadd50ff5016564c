/*
 * Builds a flat band of a given width along a circular arc from start to end, turning by angle
 * radians about the up axis. The constructor finds the centre from the chord and the angle.
 * CreateTriangleStrip and CreateUVs split the arc into the same number of small arcs through
 * GetSmallArcsCount, so the vertex and UV arrays always have the same length, 2·(count + 1).
 */
using System;
using UnityEngine;

namespace geometry.vector {
	public class Arc : Geometry, PrimitiveGeometry {
		private const float DEFAULT_WIDTH = 1;
		private const float DEFAULT_MAX_ANGLE_ERROR = (float) (5 * Math.PI / 180);

		public readonly Vector3 center;
		public readonly Vector3 start;
		public readonly Vector3 end;
		public readonly float angle;
		public readonly Vector3 up;
		public readonly float width;
		public readonly float maxAngleError;

		private Vector2 _minUV;
		private Vector2 _maxUV;

		public Arc(Vector3 start, Vector3 end, float angle, Vector3 up) :
			this(start, end, angle, up, DEFAULT_WIDTH, DEFAULT_MAX_ANGLE_ERROR) {}

		public Arc(Vector3 start, Vector3 end, float angle, Vector3 up, float width) :
			this(start, end, angle, up, width, DEFAULT_MAX_ANGLE_ERROR) {}

		public Arc(Vector3 start, Vector3 end, float angle, Vector3 up, float width, float maxAngleError) {
			// For example, start (0,0,0), end (2,0,0), angle π/2 and up (0,1,0) give mid (1,0,0),
			// a distance of 1/tan(π/4) = 1 and centre (1,0,1); a negative angle makes the distance
			// negative, which puts the centre on the other side of the chord.
			var mid = (end - start) / 2f;
			var halfAngle = angle / 2f;
			// The distance from mid to center
			var distance = Mathf.Cos(halfAngle) * mid.magnitude / Mathf.Sin(halfAngle);
			// The center is half the distance between start and end + distance * direction
			center = start + mid + distance * Vector3.Cross(mid, up).normalized;

			this.start = start;
			this.end = end;
			this.angle = angle;
			this.up = up;
			this.width = width;
			this.maxAngleError = maxAngleError;
			_minUV = Vector2.zero;
			_maxUV = Vector2.one;
		}

		public void SetUVsRange(Vector2 minUV, Vector2 maxUV) {
			_minUV = minUV;
			_maxUV = maxUV;
		}

		public Vector3[] CreateTriangleStrip() {
			var smallArcsCount = GetSmallArcsCount(angle);
			var strip = new Vector3[2 * (smallArcsCount + 1)];

			var radius = (start - center).magnitude;
			var remainingAngle = angle;
			var angleSign = Mathf.Sign(angle);
			var halfPi = angleSign * (float) (Math.PI / 2);
			var lastEndpoint = start;
			var stripIndex = 0;

			// Each full quarter turn ends at the previous endpoint rotated 90° about up in the
			// arc's direction; the last call covers what is left and ends exactly at end.
			while (Mathf.Abs(remainingAngle) > (float) (Math.PI / 2)) {
				var nextEndpoint = center + angleSign * radius * Vector3.Cross(lastEndpoint - center, up).normalized;
				EmitSmallArc(strip, ref stripIndex, lastEndpoint, nextEndpoint, halfPi, false);
				lastEndpoint = nextEndpoint;
				remainingAngle -= halfPi;
			}

			EmitSmallArc(strip, ref stripIndex, lastEndpoint, end, remainingAngle, true);

			return strip;
		}

		public Vector2[] CreateUVs() {
			var smallArcsCount = GetSmallArcsCount(angle);
			// V rises evenly per small arc; for example, π radians with the default 5° error gives
			// 18 + 18 = 36 arcs, 74 vertices and a step of 1/36 over a 0 to 1 range.
			var valuesPerStep = (_maxUV.y - _minUV.y) / smallArcsCount;

			var uv = new Vector2[2 * (smallArcsCount + 1)];

			for (int index = 0; index <= smallArcsCount; ++index) {
				var y = _minUV.y + index * valuesPerStep;
				uv[2 * index] = new Vector2(_minUV.x, y);
				uv[2 * index + 1] = new Vector2(_maxUV.x, y);
			}

			return uv;
		}

		// An arc over a quarter turn counts the small arcs of its quarter turns and of the rest, as CreateTriangleStrip emits them;
		// a float error above a whole number of small arcs adds none
		private int GetSmallArcsCount(float arcAngle) {
			if (Mathf.Abs(arcAngle) > (float) (Math.PI / 2)) return GetSmallArcsCount((float) (Math.PI / 2)) + GetSmallArcsCount(Mathf.Abs(arcAngle) - (float) (Math.PI / 2));
			return Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(arcAngle) / maxAngleError - 1e-4f));
		}

		public Vector3 getTangent(Vector3 location) {
			return Mathf.Sign(angle) * Vector3.Cross(location - center, up).normalized;
		}

		private void EmitSmallArc(Vector3[] strip, ref int vertexIndex,
			Vector3 start, Vector3 end, float angleCourse, bool emitLast
		) {
			var smallArcsCount = GetSmallArcsCount(angleCourse);

			var angleStep = Mathf.Abs(angleCourse / smallArcsCount);
			var angleSign = Mathf.Sign(angleCourse);
			var currentAngle = 0f;

			var startCenterRelative = start - center;
			var endCenterRelative = end - center;

			// A quarter turn that is not the last skips its final vertex pair, because the next
			// call starts on that same point; RotateTowards stops at the target, so the last step
			// lands on end.
			for (int smallArcIndex = emitLast ? smallArcsCount : (smallArcsCount - 1);
				 smallArcIndex >= 0;
				 smallArcIndex--
			) {
				var nextCourse = center + Vector3.RotateTowards(startCenterRelative, endCenterRelative, currentAngle, 0);
				// Offset at angle pi/2 left therefore minus sign
				var sideOffset = -(width / 2) * angleSign * (center - nextCourse).normalized;
				strip[vertexIndex++] = nextCourse + sideOffset;
				strip[vertexIndex++] = nextCourse - sideOffset;
				currentAngle += angleStep;
			}
		}
	}
}
