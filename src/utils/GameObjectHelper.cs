/*
 * Extension methods on GameObject and Component. They add a child that renders a mesh built from a
 * Geometry, search the parent chain for a component, and set the active state across a whole
 * hierarchy. They also compute the combined world-space bounds of all renderers or colliders on an
 * object and its children. The two bounds variants differ only in the array that their index
 * delegate reads, and GetDeepBounds merges whatever the delegate returns.
 */
using UnityEngine;
using geometry.vector;

namespace utils {
	
	public static class GameObjectHelper {
		
		public static GameObject AddChild(this GameObject parent, string name, Geometry geometry, Material material) {
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			MeshRenderer meshRenderer = child.AddComponent<MeshRenderer>();
			// The generated child neither casts nor receives shadows.
			meshRenderer.castShadows = false;
			meshRenderer.receiveShadows = false;
			meshRenderer.material = material;
			MeshFilter meshFilter = child.AddComponent<MeshFilter>();
			meshFilter.mesh = MeshHelper.CreateMesh(geometry);
			return child;
		}
		
		public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component {
			// The search starts at the parent, so a component on the object itself is never
			// returned.
			Transform currentObject = gameObject.transform.parent;
		
			while (currentObject != null) {
				T component = currentObject.GetComponent<T>();
				if (component != null) {
					return component;
				}
				currentObject = currentObject.transform.parent;
			}
			
			return null;
		}
		
		public static void SetActiveRecursive (this GameObject gameObject, bool active)
		{
			// Setting active affects only this object, which is why the method recurses into every
			// child transform.
			gameObject.active = active;
			var enumerator = gameObject.transform.GetEnumerator ();
			while (enumerator.MoveNext ()) {
				var child = (Transform)enumerator.Current;
				child.gameObject.SetActiveRecursive (active);
			}
		}
		
		private delegate Bounds BoundsRetrieverDelegate(int boundsIndex);
		
		public static Bounds GetDeepRendererBounds(this Component component) {
			return GetDeepRendererBounds(component.gameObject);
		}
		
		public static Bounds GetDeepRendererBounds(this GameObject gameObject) {
			// GetComponentsInChildren also returns renderers on the object itself, not only those
			// on its descendants.
			Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
			BoundsRetrieverDelegate boundsRetrieverDelegate = (int boundsIndex) => renderers[boundsIndex].bounds;
			return GetDeepBounds(gameObject.transform.position, renderers.Length, boundsRetrieverDelegate);
		}
		
		public static Bounds GetDeepColliderBounds(this Component component) {
			return GetDeepColliderBounds(component.gameObject);
		}
		
		public static Bounds GetDeepColliderBounds(this GameObject gameObject) {
			Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
			BoundsRetrieverDelegate boundsRetrieverDelegate = (int boundsIndex) => colliders[boundsIndex].bounds;
			return GetDeepBounds(gameObject.transform.position, colliders.Length, boundsRetrieverDelegate);
		}
		
		private static Bounds GetDeepBounds(Vector3 objectPosition, int boundsCount, BoundsRetrieverDelegate boundsRetrieverDelegate) {
			if (boundsCount > 0) {
				// The first box seeds the result. Starting from a default Bounds would pull the
				// world origin into the union.
				Bounds bounds = boundsRetrieverDelegate(0);
				
				for (int i=1 ; i<boundsCount ; ++i) {
					bounds.Encapsulate(boundsRetrieverDelegate(i));
				}

				return bounds;
			} else {
        		// With no renderers or colliders, the result is a zero-size box at the object's
        		// position.
        		return new Bounds(objectPosition, Vector3.zero);
			}
		}		
	}
}
