// Stands in for the Unity engine's maths: LayerMask (the game only declares a field of it).
namespace UnityEngine {
	public struct LayerMask { }
}
