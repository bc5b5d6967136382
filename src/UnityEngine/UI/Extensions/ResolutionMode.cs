namespace UnityEngine.UI.Extensions {
	/// <summary>
	/// Resolution mode for lines
	/// </summary>
	public enum ResolutionMode {
		/// <summary>
		/// No intersection is resolved.
		/// </summary>
		None,
		/// <summary>
		/// Intersect on a per segment basis. Resolution must be greater than zero
		/// </summary>
		PerSegment,

		/// <summary>
		/// Intersect entire line without consideration of line segments
		/// </summary>
		PerLine
	}
}
