// Stands in for the Unity engine's maths: LayerMask, a bit set of layers that converts to and from int.
namespace UnityEngine {
	public struct LayerMask {
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
	}
}
