using UnityEngine;
using geometry.vector;

namespace utils {

	public static class MeshHelper {

		/// <summary>
		/// A mesh of the geometry's triangle strip and texture coordinates, every triangle facing the same way.
		/// </summary>
		public static Mesh CreateMesh(Geometry geometry) {
			var strip = geometry.CreateTriangleStrip();
			var triangles = new int[3 * Mathf.Max(0, strip.Length - 2)];
			for (var i = 0; i < strip.Length - 2; i++) {
				// Every second triangle of a strip is listed the other way round
				triangles[3 * i] = (i % 2 == 0) ? i : i + 1;
				triangles[3 * i + 1] = (i % 2 == 0) ? i + 1 : i;
				triangles[3 * i + 2] = i + 2;
			}

			var mesh = new Mesh();
			mesh.vertices = strip;
			mesh.uv = geometry.CreateUVs();
			mesh.triangles = triangles;
			return mesh;
		}
	}
}
