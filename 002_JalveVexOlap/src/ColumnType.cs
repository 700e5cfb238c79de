namespace JalveVex.Olap
{
	// SKELETON: the Grid helper writes this enum.
	public enum ColumnType
	{
		Fact
	}
}
