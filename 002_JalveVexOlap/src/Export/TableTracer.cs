using System;
using System.Collections;
using System.Drawing;

namespace JalveVex.Olap.Export
{
	/// <summary>
	/// The first pass of an export: records the bounds of every cell the grid builds and cuts the
	/// table at every cell edge, so each cell maps to a row, a column and its spans.
	/// </summary>
	/// <remarks>
	/// Columns are counted by edges: column 0 is the empty slot before the first edge, and column k
	/// lies between edges k - 1 and k. A cell whose left edge is edge k therefore starts in table
	/// column k. Rows are counted between edges, from 0.
	/// </remarks>
	internal class TableTracer : IPivotTableBuilder
	{
		#region Cell

		/// <summary>
		/// The table position and the spans of a recorded cell.
		/// </summary>
		public class Cell
		{
			private int row;
			private int column;
			private int rowSpan;
			private int columnSpan;

			public Cell( int row, int column, int rowSpan, int columnSpan )
			{
				this.row = row;
				this.column = column;
				this.rowSpan = rowSpan;
				this.columnSpan = columnSpan;
			}

			/// <summary>
			/// Gets the first row.
			/// </summary>
			public int Row
			{
				get
				{
					return row;
				}
			}

			/// <summary>
			/// Gets the first table column, which is the index of the cell's left edge.
			/// </summary>
			public int Column
			{
				get
				{
					return column;
				}
			}

			/// <summary>
			/// Gets the number of rows the cell covers.
			/// </summary>
			public int RowSpan
			{
				get
				{
					return rowSpan;
				}
			}

			/// <summary>
			/// Gets the number of columns the cell covers.
			/// </summary>
			public int ColumnSpan
			{
				get
				{
					return columnSpan;
				}
			}
		}

		#endregion

		#region Fields

		private ArrayList xEdges = new ArrayList();
		private ArrayList yEdges = new ArrayList();
		private Hashtable xKnown = new Hashtable();
		private Hashtable yKnown = new Hashtable();
		private bool sorted = true;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the number of rows.
		/// </summary>
		public int RowCount
		{
			get
			{
				return Math.Max( 0, yEdges.Count - 1 );
			}
		}

		/// <summary>
		/// Gets the number of column edges, one more than the number of columns between them.
		/// </summary>
		public int ColumnCount
		{
			get
			{
				return xEdges.Count;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the width of a column between two edges, column 1 being the first.
		/// </summary>
		public int GetColumnWidth( int column )
		{
			Sort();
			return (int) xEdges[ column ] - (int) xEdges[ column - 1 ];
		}

		/// <summary>
		/// Gets the position and spans of a cell recorded with these bounds.
		/// </summary>
		public Cell GetCell( Rectangle bounds )
		{
			Sort();
			int column = xEdges.BinarySearch( bounds.Left );
			int row = yEdges.BinarySearch( bounds.Top );
			return new Cell( row, column, yEdges.BinarySearch( bounds.Bottom ) - row, xEdges.BinarySearch( bounds.Right ) - column );
		}

		private void Add( Rectangle bounds )
		{
			AddEdge( xEdges, xKnown, bounds.Left );
			AddEdge( xEdges, xKnown, bounds.Right );
			AddEdge( yEdges, yKnown, bounds.Top );
			AddEdge( yEdges, yKnown, bounds.Bottom );
		}

		private void AddEdge( ArrayList edges, Hashtable known, int edge )
		{
			if ( !known.ContainsKey( edge ) )
			{
				known.Add( edge, null );
				edges.Add( edge );
				sorted = false;
			}
		}

		private void Sort()
		{
			if ( !sorted )
			{
				xEdges.Sort();
				yEdges.Sort();
				sorted = true;
			}
		}

		#endregion

		#region IPivotTableBuilder Members

		public void BuildFieldItem( PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift )
		{
			Add( param.Bounds );
		}

		public void BuildFieldCaption( PivotTableBuilderParameter param )
		{
			Add( param.Bounds );
		}

		public void BuildFact( PivotTableBuilderParameter param, double value )
		{
			Add( param.Bounds );
		}

		public void BuildCell( PivotTableBuilderParameter param, string caption )
		{
			Add( param.Bounds );
		}

		#endregion
	}
}
