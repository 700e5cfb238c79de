namespace JalveVex.Olap
{
	/// <summary>Type of the sort order.</summary>
	public enum SortOrder
	{
		/// <summary>Ascending order.</summary>
		Ascending,
		/// <summary>Descending order.</summary>
		Descending
	};
}
