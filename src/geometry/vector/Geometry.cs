using UnityEngine;

namespace geometry.vector {
	/// <summary>
	/// A flat shape made of one triangle strip, with a texture coordinate for each of its vertices.
	/// </summary>
	public interface Geometry {
		Vector3[] CreateTriangleStrip();
		Vector2[] CreateUVs();
	}
}
