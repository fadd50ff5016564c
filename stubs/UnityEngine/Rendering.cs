// Stands in for the Unity engine's rendering side: Renderer/MeshRenderer (materials, world bounds of
// the mesh), Material, Shader, Mesh, MeshFilter, Texture/Texture2D, Terrain, QualitySettings, and the
// immediate drawing of Graphics, GUI, GUIUtility and Gizmos, which draws nothing here: only GUI.matrix
// is kept.
using System.Collections.Generic;

namespace UnityEngine {

	public class Renderer : Component {
		public bool castShadows = true;
		public bool receiveShadows = true;
		public Material sharedMaterial;

		// Reading it gives this renderer its own copy of the shared material, once (a clone of the
		// renderer makes its own copy again).
		public Material material {
			get {
				if (sharedMaterial != null && sharedMaterial._owner != this) sharedMaterial = new Material(sharedMaterial) { _owner = this };
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		// World bounds of the object's mesh, or its position when it has none.
		public Bounds bounds {
			get {
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = filter.sharedMesh.bounds;
				Bounds result = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f);
					result.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(corner, local.extents)));
				}
				return result;
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class Shader : Object {
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		internal Renderer _owner;
		private Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Material(Shader shader) {
			this.shader = shader;
		}

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			_floats = new Dictionary<string, float>(source._floats);
		}

		public void SetFloat(string propertyName, float value) {
			_floats[propertyName] = value;
		}
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Bounds bounds;

		private int[] _triangles = new int[0];

		// Setting the triangles recalculates the bounds, as in Unity.
		public int[] triangles {
			get { return _triangles; }
			set {
				_triangles = value;
				RecalculateBounds();
			}
		}

		public void RecalculateBounds() {
			bounds = new Bounds(vertices.Length > 0 ? vertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 vertex in vertices) bounds.Encapsulate(vertex);
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;

		public Mesh mesh {
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Texture : Object {
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		// Compression changes no state the game reads.
		public void Compress(bool highQuality) {
		}
	}

	public class Terrain : Behaviour {
	}

	public static class QualitySettings {
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };

		private static int _level = 3;

		public static int GetQualityLevel() {
			return _level;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			_level = Mathf.Clamp(index, 0, names.Length - 1);
		}
	}

	public static class Graphics {
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) {
		}

		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) {
		}
	}

	public static class GUI {
		public static Matrix4x4 matrix = Matrix4x4.identity;
	}

	public static class GUIUtility {
		// Turns the following GUI drawing by angle degrees about a screen point.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
			Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0f, 0f, angle), Vector3.one)
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public static class Gizmos {
		public static Color color;

		public static void DrawSphere(Vector3 center, float radius) {
		}

		public static void DrawLine(Vector3 from, Vector3 to) {
		}

		public static void DrawIcon(Vector3 center, string name) {
		}

		public static void DrawIcon(Vector3 center, string name, bool allowScaling) {
		}
	}
}
