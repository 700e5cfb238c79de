using System;
using System.Drawing;

namespace JalveVex.Olap
{
	// SKELETON: the Grid helper writes this class. The member list is the one the callers use.
	public class Grid
	{
		public struct Cell
		{
			public int Row { get { return -1; } }
			public int Column { get { return -1; } }
		}
		public Grid( DataCube dataCube ) { }
		public DataCube DataCube { get { return null; } }
		public Size Size { get { return Size.Empty; } set { } }
		public int RowHeight { get { return 20; } }
		public int RowShift { get { return 0; } set { } }
		public int ColumnShift { get { return 0; } set { } }
		public int XFieldCaptionShift { get { return 0; } set { } }
		public bool TitleVisible { get { return true; } set { } }
		public bool FieldsCaptionVisible { get { return true; } set { } }
		public bool XDimensionsVisible { get { return true; } set { } }
		public bool YDimensionsVisible { get { return true; } set { } }
		public void Build( IPivotTableBuilder builder, Point location ) { }
		public int GetRowCount() { return 0; }
		public int GetRowXDimension() { return 0; }
		public int GetColumnCount() { return 0; }
		public int GetColumnYDimension() { return 0; }
		public int GetVisibleRowCount() { return 0; }
		public int GetVisibleColumnCount() { return 0; }
		public int GetVisibleColumnsWidth() { return 0; }
		public int GetVisibleRowHeight() { return 0; }
		public Rectangle GetFactsTableBounds() { return Rectangle.Empty; }
		public Rectangle GetTableBounds() { return Rectangle.Empty; }
		public int GetXDimensionHeight() { return 0; }
		public int GetYDimensionWidth() { return 0; }
		public int GetFieldsWidth( FieldsCollection fields ) { return 0; }
		public int GetFieldsWidth( FieldsCollection fields, int count ) { return 0; }
		public int GetFactRow() { return 0; }
		public int GetColumnNumber( int x ) { return -1; }
		public Cell GetCell( Point p ) { return new Cell(); }
		public Rectangle GetCellBounds( Cell cell ) { return Rectangle.Empty; }
		public FieldItem GetFieldItem( Cell cell ) { return null; }
		public Field GetField( Point p, ColumnType type ) { return null; }
	}
}
