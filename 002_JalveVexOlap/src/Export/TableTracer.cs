using System.Drawing;

namespace JalveVex.Olap.Export
{
	// SKELETON: the Grid/Export helper writes this class.
	internal class TableTracer : IPivotTableBuilder
	{
		public class Cell
		{
			public int Row { get { return 0; } }
			public int Column { get { return 0; } }
			public int RowSpan { get { return 0; } }
			public int ColumnSpan { get { return 0; } }
		}
		public int RowCount { get { return 0; } }
		public int ColumnCount { get { return 0; } }
		public int GetColumnWidth( int column ) { return 0; }
		public Cell GetCell( Rectangle bounds ) { return null; }
		public void BuildFieldItem( PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift ) { }
		public void BuildFieldCaption( PivotTableBuilderParameter param ) { }
		public void BuildFact( PivotTableBuilderParameter param, double value ) { }
		public void BuildCell( PivotTableBuilderParameter param, string caption ) { }
	}
}
