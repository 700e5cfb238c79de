namespace JalveVex.Olap.Export.Excel
{
	// SKELETON: the Excel helper writes this class.
	internal abstract class CellRecord
	{
		protected CellRecord( int row, int col, int formatIndex ) { }
		public abstract int IdRecord { get; }
	}
}
