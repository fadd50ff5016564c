namespace geometry {
	/// <summary>
	/// The way a mark is rounded, seen from above (the race's up axis pointing at the viewer).
	/// </summary>
	public enum Winding {
		Clockwise,
		CounterClockwise,
		Both,

		/// <summary>
		/// Rounding the mark on its port side (the boat passes left of it, the mark on its starboard):
		/// the same value as <c>Clockwise</c>, not a winding of its own.
		/// </summary>
		PORT = Clockwise
	}
}
