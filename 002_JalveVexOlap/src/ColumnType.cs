namespace JalveVex.Olap
{
	/// <summary>
	/// The kind of grid column that <see cref="Grid.GetField"/> looks for.
	/// </summary>
	public enum ColumnType
	{
		/// <summary>
		/// A fact column.
		/// </summary>
		Fact
	}
}
