// Stands in for the Unity engine's maths: Random, drawn from one generator that the host can reseed.
namespace UnityEngine {
	public static class Random {
		static System.Random _generator = new System.Random(0);

		internal static void Seed(int seed) { _generator = new System.Random(seed); }

		// 0..1, both ends included.
		public static float value => (float)(_generator.Next(int.MaxValue) / (double)(int.MaxValue - 1));

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 insideUnitSphere {
			get {
				Vector3 p;
				do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (p.sqrMagnitude > 1);
				return p;
			}
		}
	}
}
