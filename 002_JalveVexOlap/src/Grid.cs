using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.Olap
{
	/// <summary>
	/// Lays out the pivot table of a <see cref="DataCube"/> and hands its visible cells to an
	/// <see cref="IPivotTableBuilder"/>.
	/// </summary>
	/// <remarks>
	/// From the top the table has the title, the X field captions, one header row per X dimension,
	/// the row of the Y field captions and the fact captions, and then the data rows. The Y item
	/// headers take the columns on the left; each visible X slot takes one column per fact. A slot
	/// is a deepest item, a total item or a collapsed item, and every group ends with its total.
	/// Nothing is cached: every call reads the cube, its fields and its items as they are, so
	/// collapsing an item or changing a field width shows at the next call. Coordinates are relative
	/// to the top left corner of the title, except the bounds passed by <see cref="Build"/>. When
	/// <see cref="PivotTable.Error"/> is set no fact value is read: the data area shows the error
	/// text in one cell instead.
	/// </remarks>
	public class Grid
	{
		#region Cell

		/// <summary>
		/// A position on the grid: a row of the table and a column of the visible columns.
		/// </summary>
		public struct Cell
		{
			private int row;
			private int column;

			internal Cell( int row, int column )
			{
				this.row = row;
				this.column = column;
			}

			/// <summary>
			/// Gets the row counted from the top of the table, or -1 outside it.
			/// </summary>
			public int Row
			{
				get
				{
					return row;
				}
			}

			/// <summary>
			/// Gets the visible column: the Y columns first, then the visible fact columns; -1
			/// outside them.
			/// </summary>
			public int Column
			{
				get
				{
					return column;
				}
			}
		}

		#endregion

		#region Axis

		/// <summary>
		/// The slots and item headers of one axis, read from its item tree.
		/// </summary>
		private class Axis
		{
			/// <summary>
			/// The item whose values each slot shows.
			/// </summary>
			public ArrayList Slots = new ArrayList();
			/// <summary>
			/// The <see cref="Header"/> of every shown item; none on an axis without dimensions.
			/// </summary>
			public ArrayList Headers = new ArrayList();

			public Axis( FieldItem root, int depth )
			{
				Walk( root.ChildItems, 0, depth );
			}

			/// <summary>
			/// A leaf, a total or a collapsed item is one slot, and its header reaches down to the
			/// last level. An expanded item covers the slots of its children.
			/// </summary>
			private void Walk( FieldItemCollection items, int level, int depth )
			{
				foreach ( FieldItem item in items )
				{
					int first = Slots.Count;
					bool isSlot = item.ChildItems == null || item.ChildItems.Count == 0 || item.Collapsed;
					if ( isSlot )
					{
						Slots.Add( item );
					}
					else
					{
						Walk( item.ChildItems, level + 1, depth );
					}
					if ( depth > 0 )
					{
						Headers.Add( new Header( item, level, first, Slots.Count - 1, isSlot ? depth - level : 1 ) );
					}
				}
			}
		}

		/// <summary>
		/// An item header: its level, its first and last slot, and the number of levels it spans.
		/// </summary>
		private class Header
		{
			public FieldItem Item;
			public int Level;
			public int First;
			public int Last;
			public int Span;

			public Header( FieldItem item, int level, int first, int last, int span )
			{
				Item = item;
				Level = level;
				First = first;
				Last = last;
				Span = span;
			}
		}

		#endregion

		#region Plan

		/// <summary>
		/// The layout of one call, computed from the live state of the cube and the grid.
		/// </summary>
		private class Plan
		{
			private Grid grid;
			private DataCube cube;
			private PivotTable pivot;
			private StyleSheet styles;
			private FieldsCollection facts;
			private Axis x;
			private Axis y;

			public int RowHeight;
			public int YColumns;
			/// <summary>
			/// The left edge of every Y column and, last, the right edge of the Y columns.
			/// </summary>
			public int[] YLeft;
			public int TitleTop = -1;
			public int XCaptionTop = -1;
			public int XItemTop = -1;
			public int CaptionTop = -1;
			public int DataTop;
			public int XDepth;
			public int FactColumns;
			public int FirstColumn;
			/// <summary>
			/// The left edge of every visible fact column and, last, the full right edge of the
			/// last one.
			/// </summary>
			public ArrayList ColumnLeft = new ArrayList();
			public int FirstRow;
			public int Rows;
			public int RowCount;
			/// <summary>
			/// The number of X field captions that start inside the width.
			/// </summary>
			public int XCaptions;

			public Plan( Grid grid )
			{
				this.grid = grid;
				cube = grid.DataCube;
				// Reading the pivot table may build it and raise DataCubeChanged; everything below
				// uses this one instance.
				pivot = cube.PivotTable;
				styles = cube.StyleSheet;
				facts = cube.Facts;
				RowHeight = grid.RowHeight;
				YColumns = grid.GetColumnYDimension();
				YLeft = new int[ YColumns + 1 ];
				for ( int i = 0; i < YColumns; i++ )
				{
					YLeft[ i + 1 ] = YLeft[ i ] + cube.YDimensions[ i ].Width;
				}
				x = new Axis( pivot.XRoot, cube.XDimensions.Count );
				y = new Axis( pivot.YRoot, cube.YDimensions.Count );

				int top = 0;
				if ( grid.TitleVisible )
				{
					TitleTop = top;
					top += RowHeight;
				}
				if ( grid.FieldsCaptionVisible )
				{
					XCaptionTop = top;
					top += RowHeight;
				}
				if ( grid.XDimensionsVisible )
				{
					XDepth = cube.XDimensions.Count;
					XItemTop = top;
					top += XDepth * RowHeight;
				}
				if ( grid.FieldsCaptionVisible )
				{
					CaptionTop = top;
					top += RowHeight;
				}
				DataTop = top;

				Size size = grid.Size;
				FactColumns = x.Slots.Count * facts.Count;
				FirstColumn = grid.ColumnShift;
				int left = YWidth;
				ColumnLeft.Add( left );
				for ( int c = FirstColumn; c < FactColumns && left < size.Width; c++ )
				{
					left += facts[ c % facts.Count ].Width;
					ColumnLeft.Add( left );
				}
				RowCount = y.Slots.Count;
				FirstRow = grid.RowShift;
				for ( int r = FirstRow; r < RowCount && DataTop + Rows * RowHeight < size.Height; r++ )
				{
					Rows++;
				}
				if ( XCaptionTop >= 0 )
				{
					for ( int i = grid.XFieldCaptionShift; i < cube.XDimensions.Count && YWidth + XCaptions * FieldCaptionWidth < size.Width; i++ )
					{
						XCaptions++;
					}
				}
			}

			#region Measures

			public int YWidth
			{
				get
				{
					return YLeft[ YColumns ];
				}
			}

			public int Columns
			{
				get
				{
					return ColumnLeft.Count - 1;
				}
			}

			public int ColumnsRight
			{
				get
				{
					return (int) ColumnLeft[ Columns ];
				}
			}

			public int DataBottom
			{
				get
				{
					return DataTop + Rows * RowHeight;
				}
			}

			public int XCaptionsRight
			{
				get
				{
					return YWidth + XCaptions * FieldCaptionWidth;
				}
			}

			public int Width
			{
				get
				{
					return Math.Max( ColumnsRight, XCaptionsRight );
				}
			}

			public bool FactCaptionsShown
			{
				get
				{
					return CaptionTop >= 0 && ( facts.Count > 1 || cube.ShowSingleFact );
				}
			}

			/// <summary>
			/// The visible width of the fact columns; the last one is cut at the grid's width.
			/// </summary>
			public int VisibleColumnsWidth
			{
				get
				{
					int width = 0;
					for ( int k = 0; k < Columns; k++ )
					{
						int left = (int) ColumnLeft[ k ];
						width += Math.Min( (int) ColumnLeft[ k + 1 ] - left, grid.Size.Width - left );
					}
					return width;
				}
			}

			/// <summary>
			/// The visible height of the data rows; the last one is cut at the grid's height.
			/// </summary>
			public int VisibleRowHeight
			{
				get
				{
					int height = 0;
					for ( int r = 0; r < Rows; r++ )
					{
						height += Math.Min( RowHeight, grid.Size.Height - DataTop - r * RowHeight );
					}
					return height;
				}
			}

			/// <summary>
			/// The visible column at x: a Y column, a visible fact column after them, or -1.
			/// </summary>
			public int GetColumn( int xPosition )
			{
				for ( int i = 0; i < YColumns; i++ )
				{
					if ( xPosition >= YLeft[ i ] && xPosition < YLeft[ i + 1 ] )
					{
						return i;
					}
				}
				for ( int k = 0; k < Columns; k++ )
				{
					if ( xPosition >= (int) ColumnLeft[ k ] && xPosition < (int) ColumnLeft[ k + 1 ] )
					{
						return YColumns + k;
					}
				}
				return -1;
			}

			/// <summary>
			/// The fact of a visible fact column whose right border lies within a few pixels of the
			/// point, in the captions row or the data rows.
			/// </summary>
			public Field GetFactAtBorder( Point p )
			{
				int top = CaptionTop >= 0 ? CaptionTop : DataTop;
				if ( p.Y < top || p.Y >= DataBottom )
				{
					return null;
				}
				for ( int k = 0; k < Columns; k++ )
				{
					if ( Math.Abs( p.X - (int) ColumnLeft[ k + 1 ] ) <= BorderHitWidth )
					{
						return facts[ ( FirstColumn + k ) % facts.Count ];
					}
				}
				return null;
			}

			/// <summary>
			/// The bounds of a grid position, without the spans of item headers.
			/// </summary>
			public Rectangle GetGridCellBounds( Cell cell )
			{
				if ( cell.Row < 0 || cell.Column < 0 )
				{
					return Rectangle.Empty;
				}
				int left;
				int right;
				if ( cell.Column < YColumns )
				{
					left = YLeft[ cell.Column ];
					right = YLeft[ cell.Column + 1 ];
				}
				else
				{
					left = (int) ColumnLeft[ cell.Column - YColumns ];
					right = (int) ColumnLeft[ cell.Column - YColumns + 1 ];
				}
				return new Rectangle( left, cell.Row * RowHeight, right - left, RowHeight );
			}

			#endregion

			#region Building

			/// <summary>
			/// Builds the title, the captions, the item headers and the blank cells that fill the
			/// parts of the header bands no other cell covers.
			/// </summary>
			public void BuildHeaders( IPivotTableBuilder builder, Point location )
			{
				PivotTableBuilderParameter param = new PivotTableBuilderParameter( grid );
				int width = Width;
				if ( TitleTop >= 0 )
				{
					BuildCell( builder, param, location, new Rectangle( 0, TitleTop, width, RowHeight ), cube.Caption );
				}
				if ( XCaptionTop >= 0 )
				{
					for ( int i = 0; i < XCaptions; i++ )
					{
						Rectangle bounds = new Rectangle( YWidth + i * FieldCaptionWidth, XCaptionTop, FieldCaptionWidth, RowHeight );
						BuildCaption( builder, param, location, bounds, cube.XDimensions[ grid.XFieldCaptionShift + i ] );
					}
					BuildCell( builder, param, location, new Rectangle( XCaptionsRight, XCaptionTop, width - XCaptionsRight, RowHeight ), "" );
					// Right of the fact columns, under the X captions that reach further.
					BuildCell( builder, param, location, new Rectangle( ColumnsRight, XCaptionTop + RowHeight, width - ColumnsRight, DataBottom - XCaptionTop - RowHeight ), "" );
				}
				// Left of the X captions and the X items, above the Y captions.
				int cornerTop = XCaptionTop >= 0 ? XCaptionTop : XItemTop;
				if ( cornerTop >= 0 )
				{
					BuildCell( builder, param, location, new Rectangle( 0, cornerTop, YWidth, ( CaptionTop >= 0 ? CaptionTop : DataTop ) - cornerTop ), "" );
				}
				if ( XItemTop >= 0 )
				{
					BuildXItems( builder, param, location );
				}
				if ( CaptionTop >= 0 )
				{
					for ( int i = 0; i < YColumns; i++ )
					{
						Rectangle bounds = new Rectangle( YLeft[ i ], CaptionTop, YLeft[ i + 1 ] - YLeft[ i ], RowHeight );
						BuildCaption( builder, param, location, bounds, cube.YDimensions[ i ] );
					}
					if ( FactCaptionsShown )
					{
						for ( int k = 0; k < Columns; k++ )
						{
							int left = (int) ColumnLeft[ k ];
							Rectangle bounds = new Rectangle( left, CaptionTop, (int) ColumnLeft[ k + 1 ] - left, RowHeight );
							BuildCaption( builder, param, location, bounds, facts[ ( FirstColumn + k ) % facts.Count ] );
						}
					}
					else
					{
						BuildCell( builder, param, location, new Rectangle( YWidth, CaptionTop, ColumnsRight - YWidth, RowHeight ), "" );
					}
				}
				BuildYItems( builder, param, location );
			}

			/// <summary>
			/// Builds one cell per visible data row and fact column, or the error text over the
			/// whole data area when the pivot table failed.
			/// </summary>
			public void BuildData( IPivotTableBuilder builder, Point location )
			{
				PivotTableBuilderParameter param = new PivotTableBuilderParameter( grid );
				if ( pivot.Error != null )
				{
					BuildCell( builder, param, location, new Rectangle( YWidth, DataTop, ColumnsRight - YWidth, DataBottom - DataTop ), pivot.Error );
					return;
				}
				// The only slot of an axis without dimensions is the root's total too, but it is no
				// total against the other axis's items, so that axis has no totals here.
				bool xTotals = cube.XDimensions.Count > 0;
				bool yTotals = cube.YDimensions.Count > 0;
				FieldItem xTotal = xTotals ? pivot.XRoot.ChildItems[ pivot.XRoot.ChildItems.Count - 1 ] : null;
				FieldItem yTotal = yTotals ? pivot.YRoot.ChildItems[ pivot.YRoot.ChildItems.Count - 1 ] : null;
				for ( int r = 0; r < Rows; r++ )
				{
					FieldItem yItem = (FieldItem) y.Slots[ FirstRow + r ];
					for ( int k = 0; k < Columns; k++ )
					{
						int column = FirstColumn + k;
						FieldItem xItem = (FieldItem) x.Slots[ column / facts.Count ];
						Field fact = facts[ column % facts.Count ];
						CellStyle style;
						if ( xItem == xTotal && yItem == yTotal )
						{
							style = styles.MainTotalStyle;
						}
						else if ( xItem == xTotal || yItem == yTotal )
						{
							style = styles.TotalStyle;
						}
						else if ( ( xTotals && IsGroupTotal( xItem ) ) || ( yTotals && IsGroupTotal( yItem ) ) )
						{
							style = styles.GroupTotalStyle;
						}
						else
						{
							style = ( FirstRow + r ) % 2 == 0 ? styles.EvenRowFactStyle : styles.OddRowFactStyle;
						}
						int left = (int) ColumnLeft[ k ];
						param.Bounds = Offset( new Rectangle( left, DataTop + r * RowHeight, (int) ColumnLeft[ k + 1 ] - left, RowHeight ), location );
						param.Field = fact;
						param.CellStyle = style;
						param.EndShift = 1;
						builder.BuildFact( param, pivot.GetFactValue( yItem, xItem, fact ) );
					}
				}
			}

			/// <summary>
			/// A subtotal, or a collapsed item, which shows its subtotal.
			/// </summary>
			private static bool IsGroupTotal( FieldItem item )
			{
				return item.IsTotal || item.ChildItems != null;
			}

			private void BuildXItems( IPivotTableBuilder builder, PivotTableBuilderParameter param, Point location )
			{
				int lastColumn = FirstColumn + Columns - 1;
				foreach ( Header header in x.Headers )
				{
					int first = header.First * facts.Count;
					int last = ( header.Last + 1 ) * facts.Count - 1;
					if ( last < FirstColumn || first > lastColumn )
					{
						continue;
					}
					int from = Math.Max( first, FirstColumn ) - FirstColumn;
					int to = Math.Min( last, lastColumn ) - FirstColumn + 1;
					int left = (int) ColumnLeft[ from ];
					Rectangle bounds = new Rectangle( left, XItemTop + header.Level * RowHeight, (int) ColumnLeft[ to ] - left, header.Span * RowHeight );
					param.Bounds = Offset( bounds, location );
					param.Field = cube.XDimensions[ header.Level ];
					param.CellStyle = styles.XDimensionStyle;
					param.EndShift = to - from;
					builder.BuildFieldItem( param, header.Item, first < FirstColumn ? new Shift( Orientation.Horizontal, FirstColumn - first ) : null );
				}
			}

			private void BuildYItems( IPivotTableBuilder builder, PivotTableBuilderParameter param, Point location )
			{
				int lastRow = FirstRow + Rows - 1;
				foreach ( Header header in y.Headers )
				{
					if ( header.Level >= YColumns || header.Last < FirstRow || header.First > lastRow )
					{
						continue;
					}
					int from = Math.Max( header.First, FirstRow ) - FirstRow;
					int to = Math.Min( header.Last, lastRow ) - FirstRow + 1;
					int left = YLeft[ header.Level ];
					Rectangle bounds = new Rectangle( left, DataTop + from * RowHeight, YLeft[ header.Level + header.Span ] - left, ( to - from ) * RowHeight );
					param.Bounds = Offset( bounds, location );
					param.Field = cube.YDimensions[ header.Level ];
					param.CellStyle = styles.YDimensionStyle;
					param.EndShift = header.Span;
					builder.BuildFieldItem( param, header.Item, header.First < FirstRow ? new Shift( Orientation.Vertical, FirstRow - header.First ) : null );
				}
			}

			private void BuildCaption( IPivotTableBuilder builder, PivotTableBuilderParameter param, Point location, Rectangle bounds, Field field )
			{
				param.Bounds = Offset( bounds, location );
				param.Field = field;
				param.CellStyle = styles.FieldCaptionStyle;
				param.EndShift = 1;
				builder.BuildFieldCaption( param );
			}

			/// <summary>
			/// Builds the title or a blank cell in the table caption style; an empty rectangle is
			/// skipped.
			/// </summary>
			private void BuildCell( IPivotTableBuilder builder, PivotTableBuilderParameter param, Point location, Rectangle bounds, string caption )
			{
				if ( bounds.Width <= 0 || bounds.Height <= 0 )
				{
					return;
				}
				param.Bounds = Offset( bounds, location );
				param.Field = null;
				param.CellStyle = styles.TableCaptionStyle;
				param.EndShift = bounds.Height / RowHeight;
				builder.BuildCell( param, caption );
			}

			private static Rectangle Offset( Rectangle bounds, Point location )
			{
				bounds.Offset( location );
				return bounds;
			}

			#endregion
		}

		#endregion

		#region ItemFinder

		/// <summary>
		/// Finds the item header built over a point.
		/// </summary>
		private class ItemFinder : IPivotTableBuilder
		{
			private Point point;
			public FieldItem Item = null;
			public Rectangle Bounds = Rectangle.Empty;

			public ItemFinder( Point point )
			{
				this.point = point;
			}

			public void BuildFieldItem( PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift )
			{
				if ( param.Bounds.Contains( point ) )
				{
					Item = fieldItem;
					Bounds = param.Bounds;
				}
			}

			public void BuildFieldCaption( PivotTableBuilderParameter param )
			{
			}

			public void BuildFact( PivotTableBuilderParameter param, double value )
			{
			}

			public void BuildCell( PivotTableBuilderParameter param, string caption )
			{
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// The width of every X field caption, which does not follow the field's width.
		/// </summary>
		private const int FieldCaptionWidth = 120;
		/// <summary>
		/// The smallest row height; the 14 px caption buttons must fit in a row.
		/// </summary>
		private const int MinRowHeight = 16;
		private const int RowPadding = 4;
		/// <summary>
		/// How far from a fact column's right border a point still hits the border.
		/// </summary>
		private const int BorderHitWidth = 2;

		private DataCube dataCube;
		private Size size = Size.Empty;
		private int rowShift = 0;
		private int columnShift = 0;
		private int xFieldCaptionShift = 0;
		private bool titleVisible = true;
		private bool fieldsCaptionVisible = true;
		private bool xDimensionsVisible = true;
		private bool yDimensionsVisible = true;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the layout of a cube's pivot table.
		/// </summary>
		public Grid( DataCube dataCube )
		{
			this.dataCube = dataCube;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the laid out cube.
		/// </summary>
		public DataCube DataCube
		{
			get
			{
				return dataCube;
			}
		}

		/// <summary>
		/// Gets or sets the room for the whole table; it decides how many rows and columns are
		/// visible.
		/// </summary>
		public Size Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		/// <summary>
		/// Gets the height of every row: the tallest font of the style sheet plus a padding.
		/// </summary>
		public int RowHeight
		{
			get
			{
				StyleSheet styles = dataCube.StyleSheet;
				CellStyle[] all = new CellStyle[] { styles.XDimensionStyle, styles.YDimensionStyle, styles.EvenRowFactStyle,
					styles.OddRowFactStyle, styles.GroupTotalStyle, styles.TotalStyle, styles.MainTotalStyle,
					styles.FieldCaptionStyle, styles.TableCaptionStyle };
				int height = 0;
				foreach ( CellStyle style in all )
				{
					height = Math.Max( height, style.Font.Height );
				}
				return Math.Max( MinRowHeight, height + RowPadding );
			}
		}

		/// <summary>
		/// Gets or sets the first visible data row.
		/// </summary>
		public int RowShift
		{
			get
			{
				return rowShift;
			}
			set
			{
				rowShift = value;
			}
		}

		/// <summary>
		/// Gets or sets the first visible fact column, counted over the fact columns of every X slot.
		/// </summary>
		public int ColumnShift
		{
			get
			{
				return columnShift;
			}
			set
			{
				columnShift = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of X field captions scrolled out on the left.
		/// </summary>
		public int XFieldCaptionShift
		{
			get
			{
				return xFieldCaptionShift;
			}
			set
			{
				xFieldCaptionShift = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the title row is shown.
		/// </summary>
		public bool TitleVisible
		{
			get
			{
				return titleVisible;
			}
			set
			{
				titleVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the X field captions row and the row of the Y
		/// and fact captions are shown.
		/// </summary>
		public bool FieldsCaptionVisible
		{
			get
			{
				return fieldsCaptionVisible;
			}
			set
			{
				fieldsCaptionVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the X item header rows are shown.
		/// </summary>
		public bool XDimensionsVisible
		{
			get
			{
				return xDimensionsVisible;
			}
			set
			{
				xDimensionsVisible = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Y item columns are shown.
		/// </summary>
		public bool YDimensionsVisible
		{
			get
			{
				return yDimensionsVisible;
			}
			set
			{
				yDimensionsVisible = value;
			}
		}

		#endregion

		#region Build

		/// <summary>
		/// Calls the builder once for every visible cell, spans included, with bounds moved by
		/// location.
		/// </summary>
		/// <param name="builder">The builder that draws or records the cells.</param>
		/// <param name="location">The position of the table's top left corner.</param>
		public void Build( IPivotTableBuilder builder, Point location )
		{
			Plan plan = new Plan( this );
			plan.BuildHeaders( builder, location );
			plan.BuildData( builder, location );
		}

		#endregion

		#region Counts and sizes

		/// <summary>
		/// Gets the number of rows: the header rows and every data row.
		/// </summary>
		public int GetRowCount()
		{
			return GetRowXDimension() + new Plan( this ).RowCount;
		}

		/// <summary>
		/// Gets the number of header rows above the data rows.
		/// </summary>
		public int GetRowXDimension()
		{
			int rows = 0;
			if ( titleVisible )
			{
				rows++;
			}
			if ( fieldsCaptionVisible )
			{
				rows += 2;
			}
			if ( xDimensionsVisible )
			{
				rows += dataCube.XDimensions.Count;
			}
			return rows;
		}

		/// <summary>
		/// Gets the number of columns: the Y columns and every fact column.
		/// </summary>
		public int GetColumnCount()
		{
			return GetColumnYDimension() + new Plan( this ).FactColumns;
		}

		/// <summary>
		/// Gets the number of Y columns.
		/// </summary>
		public int GetColumnYDimension()
		{
			return yDimensionsVisible ? dataCube.YDimensions.Count : 0;
		}

		/// <summary>
		/// Gets the number of data rows from RowShift that start inside the height.
		/// </summary>
		public int GetVisibleRowCount()
		{
			return new Plan( this ).Rows;
		}

		/// <summary>
		/// Gets the number of fact columns from ColumnShift that start inside the width.
		/// </summary>
		public int GetVisibleColumnCount()
		{
			return new Plan( this ).Columns;
		}

		/// <summary>
		/// Gets the width of the visible fact columns, the last one cut at the width.
		/// </summary>
		public int GetVisibleColumnsWidth()
		{
			return new Plan( this ).VisibleColumnsWidth;
		}

		/// <summary>
		/// Gets the height of the visible data rows, the last one cut at the height.
		/// </summary>
		public int GetVisibleRowHeight()
		{
			return new Plan( this ).VisibleRowHeight;
		}

		/// <summary>
		/// Gets the visible part of the data area.
		/// </summary>
		public Rectangle GetFactsTableBounds()
		{
			Plan plan = new Plan( this );
			return new Rectangle( plan.YWidth, plan.DataTop, plan.VisibleColumnsWidth, plan.VisibleRowHeight );
		}

		/// <summary>
		/// Gets the visible table below the title.
		/// </summary>
		public Rectangle GetTableBounds()
		{
			Plan plan = new Plan( this );
			int top = plan.TitleTop >= 0 ? plan.RowHeight : 0;
			return new Rectangle( 0, top, plan.Width, plan.DataBottom - top );
		}

		/// <summary>
		/// Gets the height of the X field captions row and the X item rows.
		/// </summary>
		public int GetXDimensionHeight()
		{
			int rows = xDimensionsVisible ? dataCube.XDimensions.Count : 0;
			if ( fieldsCaptionVisible )
			{
				rows++;
			}
			return rows * RowHeight;
		}

		/// <summary>
		/// Gets the width of the Y columns; 0 without Y dimensions.
		/// </summary>
		public int GetYDimensionWidth()
		{
			return GetFieldsWidth( dataCube.YDimensions, GetColumnYDimension() );
		}

		/// <summary>
		/// Gets the summed width of the fields.
		/// </summary>
		public int GetFieldsWidth( FieldsCollection fields )
		{
			return GetFieldsWidth( fields, fields.Count );
		}

		/// <summary>
		/// Gets the summed width of the first count fields.
		/// </summary>
		public int GetFieldsWidth( FieldsCollection fields, int count )
		{
			int width = 0;
			for ( int i = 0; i < count; i++ )
			{
				width += fields[ i ].Width;
			}
			return width;
		}

		/// <summary>
		/// Gets the number of fact caption rows: 1 when the fact captions are shown, else 0.
		/// </summary>
		public int GetFactRow()
		{
			return fieldsCaptionVisible && ( dataCube.Facts.Count > 1 || dataCube.ShowSingleFact ) ? 1 : 0;
		}

		#endregion

		#region Hit testing

		/// <summary>
		/// Gets the visible column at x: the Y columns, then the visible fact columns; -1 outside.
		/// </summary>
		public int GetColumnNumber( int x )
		{
			return new Plan( this ).GetColumn( x );
		}

		/// <summary>
		/// Gets the grid position at a point; Row or Column is -1 outside the table.
		/// </summary>
		public Cell GetCell( Point p )
		{
			Plan plan = new Plan( this );
			int row = p.Y >= 0 && p.Y < plan.DataBottom ? p.Y / plan.RowHeight : -1;
			return new Cell( row, plan.GetColumn( p.X ) );
		}

		/// <summary>
		/// Gets the bounds of the cell at a grid position: for an item header the whole visible
		/// header as it is built.
		/// </summary>
		public Rectangle GetCellBounds( Cell cell )
		{
			Rectangle bounds;
			FindItem( cell, out bounds );
			return bounds;
		}

		/// <summary>
		/// Gets the X or Y item shown at a grid position; null elsewhere.
		/// </summary>
		public FieldItem GetFieldItem( Cell cell )
		{
			Rectangle bounds;
			return FindItem( cell, out bounds );
		}

		/// <summary>
		/// Lays the item headers out again and finds the one over the grid position, with its
		/// bounds; without one the bounds are those of the position.
		/// </summary>
		private FieldItem FindItem( Cell cell, out Rectangle bounds )
		{
			Plan plan = new Plan( this );
			bounds = plan.GetGridCellBounds( cell );
			if ( bounds.IsEmpty )
			{
				return null;
			}
			ItemFinder finder = new ItemFinder( bounds.Location );
			plan.BuildHeaders( finder, Point.Empty );
			if ( finder.Item != null )
			{
				bounds = finder.Bounds;
			}
			return finder.Item;
		}

		/// <summary>
		/// Gets the fact whose column's right border is at the point, in the captions row or the
		/// data rows; null elsewhere.
		/// </summary>
		/// <param name="p">The point, relative to the table.</param>
		/// <param name="type">The kind of column; facts are the only kind.</param>
		public Field GetField( Point p, ColumnType type )
		{
			return new Plan( this ).GetFactAtBorder( p );
		}

		#endregion
	}
}
