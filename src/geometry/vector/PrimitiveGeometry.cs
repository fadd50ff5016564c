using UnityEngine;

namespace geometry.vector {
	/// <summary>
	/// A single shape whose texture coordinates can be mapped into a part of the texture.
	/// </summary>
	public interface PrimitiveGeometry : Geometry {
		void SetUVsRange(Vector2 minUV, Vector2 maxUV);
	}
}
