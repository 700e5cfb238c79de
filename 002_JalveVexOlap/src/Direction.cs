namespace JalveVex.Olap
{
	/// <summary>Represents the paint direction. The direction is used to paint a cell and paging a cell in <see cref="PivotTable"/>.</summary>
	public enum Direction
	{
		/// <summary>A cell is painted from the right to the left. A fact cell is paged by column.</summary>
		RightToLeft,
		/// <summary>A cell is painted from the left to the right. A fact cell is paged by column.</summary>
		LeftToRight,
		/// <summary>A cell is painted from the top to the bottom. A fact cell is paged by row.</summary>
		TopDown,
		/// <summary>A cell is painted from the bottom to the top. A fact cell is paged by row.</summary>
		BottomUp
	};
}
