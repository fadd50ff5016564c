using System.Collections.Generic;
using UnityEngine;
using geometry.vector;

namespace utils {

	/// <summary>
	/// Builds the flat shapes drawn on the water: squares, arrows along a line or an arc, dashed lines.
	/// Arrow heads are as long as they are wide, twice the stroke's width, and stand beyond the stroke's ends.
	/// </summary>
	public static class GeometryHelper {

		/// <summary>
		/// A square with a corner at <paramref name="origin"/> and the opposite one at origin + vector, across up.
		/// </summary>
		public static Geometry CreateSquare(Vector3 origin, Vector3 vector, Vector3 up) {
			return new Rectangle(origin, vector, Quaternion.AngleAxis(-45, up) * vector);
		}

		/// <summary>
		/// An arc from localStart to localEnd turning by arcAngle (radians, positive counterclockwise about
		/// worldAxisOfRotation), with heads at arrowLocation; radius is the stroke's width.
		/// </summary>
		public static Geometry CreateArcArrow(float radius, Vector3 localStart, Vector3 localEnd, float arcAngle,
			Vector3 worldAxisOfRotation, Arrow.Location arrowLocation) {
			var arc = new Arc(localStart, localEnd, arcAngle, worldAxisOfRotation, radius);
			return CreateArrow(arc, radius, localStart, -arc.getTangent(localStart), localEnd, arc.getTangent(localEnd),
				worldAxisOfRotation, arrowLocation);
		}

		public static Geometry CreateLineArrow(float width, Vector3 start, Vector3 end, Vector3 up, Arrow.Location arrowLocation) {
			var direction = (end - start).normalized;
			return CreateArrow(new Line(start, end, up, width), width, start, -direction, end, direction, up, arrowLocation);
		}

		/// <summary>
		/// Dashes dashSize apart from start to end, each covering lengthRatio of that space.
		/// </summary>
		public static Geometry CreateDashedLine(float width, float dashSize, float lengthRatio, Vector3 start, Vector3 end, Vector3 up) {
			var length = (end - start).magnitude;
			var direction = (end - start).normalized;
			var dashes = new List<Geometry>();
			for (var distance = 0f; distance < length; distance += dashSize) {
				var dashEnd = Mathf.Min(distance + dashSize * lengthRatio, length);
				dashes.Add(new Line(start + distance * direction, start + dashEnd * direction, up, width));
			}
			return new CompoundGeometry(dashes);
		}

		private static Geometry CreateArrow(Geometry body, float width, Vector3 start, Vector3 startOutward,
			Vector3 end, Vector3 endOutward, Vector3 up, Arrow.Location arrowLocation) {
			var headLength = 2 * width;
			var geometries = new List<Geometry>();
			if (arrowLocation != Arrow.Location.End) {
				geometries.Add(new Arrow(start, start + headLength * startOutward, up, width));
			}
			geometries.Add(body);
			if (arrowLocation != Arrow.Location.Start) {
				geometries.Add(new Arrow(end, end + headLength * endOutward, up, width));
			}
			return new CompoundGeometry(geometries);
		}
	}
}
