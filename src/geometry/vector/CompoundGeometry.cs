/*
 * Joins the triangle strips of several geometries into one strip, and joins their UVs in the same
 * way. The list is kept by reference, so later changes to the caller's list are used. The UV array
 * lines up with the vertex array only when every geometry returns strip and UV arrays of equal
 * length.
 */
using System.Collections.Generic;
using UnityEngine;

namespace geometry.vector {
	public class CompoundGeometry : Geometry {
		private readonly List<Geometry> _geometries;

		public CompoundGeometry(List<Geometry> geometries) {
			_geometries = geometries;
		}

		public Vector3[] CreateTriangleStrip() {
			return CreateGeometriesElements(geom => geom.CreateTriangleStrip()).ToArray();
		}

		public Vector2[] CreateUVs() {
			return CreateGeometriesElements(geom => geom.CreateUVs()).ToArray();
		}

		private delegate T[] ElementsCreator<T>(Geometry geometry);
		private List<T> CreateGeometriesElements<T>(ElementsCreator<T> elementsCreator) {
			var elements = new List<T>();
			if (_geometries.Count == 0) {
				return elements;
			}

			elements.AddRange(elementsCreator(_geometries[0]));

			for (var index = 1; index < _geometries.Count; index++) {
				var geomCreationResult = elementsCreator(_geometries[index]);
				if (geomCreationResult.Length > 0) {
					// Repeating the last element and the next first element makes zero-area
					// joining triangles; the extra pad keeps each new strip starting at an even
					// index, so its winding is kept, for example: 5 elements, repeat to 6, pad to
					// 7, next strip begins at 8.
					elements.Add(elements[elements.Count - 1]);
					// Make the triangle strip oriented the same direction
					if (elements.Count % 2 == 0) {
						elements.Add(elements[elements.Count - 1]);
					}
					elements.Add(geomCreationResult[0]);
					elements.AddRange(geomCreationResult);
				}
			}

			return elements;
		}
	}
}
