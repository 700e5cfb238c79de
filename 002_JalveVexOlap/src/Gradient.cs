namespace JalveVex.Olap
{
	/// <summary>Represents the gradient type of the cell's color.</summary>
	public enum Gradient
	{
		/// <summary>No gradient.</summary>
		None,
		/// <summary>Vertical gradient - top to bottom.</summary>
		Vertical,
		/// <summary>Horizontal gradient - left to right.</summary>
		Horizontal
	};
}
