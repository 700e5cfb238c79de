/*
 * Tests how Grid lays out a small summed cube. Each test lets a Grid build into an
 * IPivotTableBuilder that records every cell, then checks the cells' positions, texts and styles.
 * Recorder stores the calls as Built entries and finds items by field and shown text, and facts by
 * where an item's row crosses an item's column. Whole gives the grid an unbounded size so nothing
 * scrolls out, while the scrolling test sets a small size and shifts. AssertNoHoles builds twice,
 * once into a TableTracer to get the table shape and once into a Recorder to count how often each
 * position is covered.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalveVex.Olap;
using JalveVex.Olap.Export;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class GridTests
	{
		#region Helpers

		/// <summary>
		/// One recorded builder call: Kind is "item", "caption", "fact" or "cell" as set by
		/// Recorder, and Item and Shift are null except for item cells.
		/// </summary>
		internal class Built
		{
			public string Kind;
			public Rectangle Bounds;
			public string Text;
			public CellStyle Style;
			public Field Field;
			public FieldItem Item;
			public Shift Shift;
		}

		/// <summary>
		/// Records every cell a Grid builds.
		/// </summary>
		internal class Recorder : IPivotTableBuilder
		{
			/// <summary>
			/// Filled in the order the grid calls the builder.
			/// </summary>
			public List<Built> Cells = new List<Built>();

			private void Add( string kind, PivotTableBuilderParameter p, string text, FieldItem item, Shift shift )
			{
				Cells.Add( new Built { Kind = kind, Bounds = p.Bounds, Text = text, Style = p.CellStyle, Field = p.Field, Item = item, Shift = shift } );
			}

			/// <summary>
			/// Item text comes from the field's ValueToString, so group headers and totals are
			/// found by the text they show, such as "Total".
			/// </summary>
			public void BuildFieldItem( PivotTableBuilderParameter p, FieldItem item, Shift shift ) { Add( "item", p, p.Field.ValueToString( item.Value, true ), item, shift ); }
			public void BuildFieldCaption( PivotTableBuilderParameter p ) { Add( "caption", p, p.Field.Caption, null, null ); }
			public void BuildFact( PivotTableBuilderParameter p, double value ) { Add( "fact", p, value.ToString(), null, null ); }
			/// <summary>
			/// Plain cells such as the title, blank fillers and the pivot error message are
			/// recorded here with their caption as text.
			/// </summary>
			public void BuildCell( PivotTableBuilderParameter p, string caption ) { Add( "cell", p, caption, null, null ); }

			/// <summary>
			/// Sorted top to bottom, then left to right, so a band of items reads in the order a
			/// reader sees it.
			/// </summary>
			public IEnumerable<Built> Of( string kind ) { return Cells.Where( c => c.Kind == kind ).OrderBy( c => c.Bounds.Y ).ThenBy( c => c.Bounds.X ); }
			/// <summary>
			/// Single throws when two items of one field show the same text, so per-group totals
			/// such as P/Total are looked up with First instead.
			/// </summary>
			public Built Item( Field field, string text ) { return Cells.Single( c => c.Kind == "item" && c.Field == field && c.Text == text ); }
			/// <summary>The fact cell in the row of one item and the column of another.</summary>
			public Built Fact( Built yItem, Built xItem ) { return Cells.Single( c => c.Kind == "fact" && c.Bounds.Y == yItem.Bounds.Y && c.Bounds.X == xItem.Bounds.X ); }
		}

		/// <summary>
		/// Builds at the origin into a fresh Recorder; each call rebuilds, so tests call it again
		/// after changing the grid or cube.
		/// </summary>
		internal static Recorder Build( Grid grid )
		{
			Recorder recorder = new Recorder();
			grid.Build( recorder, Point.Empty );
			return recorder;
		}

		/// <summary>
		/// X = [XG, X], Y = [YG, Y], fact F summed. X slots: A/a1, A/a2, A/Total, B/b1, B/Total,
		/// Total; Y slots: P/p1, P/p2, P/Total, Q/q1, Q/Total, Total. The grand total is 31.
		/// </summary>
		internal static DataCube Cube()
		{
			// Five rows whose values are distinct powers of two, so each sum shows which rows went
			// into it: P/Total is 1+2+4 = 7, A within P is 1+2 = 3, and the grand total is 31.
			DataTable table = new DataTable();
			foreach ( string column in new string[] { "xg", "x", "yg", "y" } )
			{
				table.Columns.Add( column, typeof( string ) );
			}
			table.Columns.Add( "f", typeof( double ) );
			table.Rows.Add( "A", "a1", "P", "p1", 1.0 );
			table.Rows.Add( "A", "a2", "P", "p2", 2.0 );
			table.Rows.Add( "B", "b1", "P", "p1", 4.0 );
			table.Rows.Add( "A", "a1", "Q", "q1", 8.0 );
			table.Rows.Add( "B", "b1", "Q", "q1", 16.0 );
			DataCube cube = new DataCube();
			cube.Caption = "Sales";
			cube.XDimensions.Add( new Field( "XG", "xg" ) );
			cube.XDimensions.Add( new Field( "X", "x" ) );
			cube.YDimensions.Add( new Field( "YG", "yg" ) );
			cube.YDimensions.Add( new Field( "Y", "y" ) );
			cube.Facts.Add( new Field( "F", "f" ) );
			cube.DataSource = table;
			return cube;
		}

		internal static Grid Whole( DataCube cube )
		{
			Grid grid = new Grid( cube );
			// With int.MaxValue in both directions every slot is visible and no item is clipped or
			// shifted.
			grid.Size = new Size( int.MaxValue, int.MaxValue );
			return grid;
		}

		/// <summary>
		/// Traces the grid and checks that the cells cover every table position exactly once.
		/// </summary>
		private static void AssertNoHoles( Grid grid )
		{
			TableTracer tracer = new TableTracer();
			grid.Build( tracer, Point.Empty );
			int[,] covered = new int[ tracer.RowCount, tracer.ColumnCount - 1 ];
			// This second build records the same cells, and each cell's bounds are mapped through
			// the tracer to a row and column span whose positions are counted.
			foreach ( Built cell in Build( grid ).Cells )
			{
				// Every cell must have a positive size and a top that is a multiple of RowHeight.
				Assert.True( cell.Bounds.Width > 0 && cell.Bounds.Height > 0 && cell.Bounds.Top % grid.RowHeight == 0 );
				TableTracer.Cell position = tracer.GetCell( cell.Bounds );
				for ( int r = 0; r < position.RowSpan; r++ )
				{
					for ( int c = 0; c < position.ColumnSpan; c++ )
					{
						covered[ position.Row + r, position.Column + c ]++;
					}
				}
			}
			// A count of zero marks a hole and two or more an overlap; either fails the test.
			Assert.True( covered.Cast<int>().All( n => n == 1 ) );
		}

		#endregion

		[Fact]
		public void TotalsFollowTheirGroupsAndTheGrandTotalComesLast()
		{
			DataCube cube = Cube();
			Grid grid = Whole( cube );
			Recorder built = Build( grid );
			Field yg = cube.YDimensions[ 0 ], y = cube.YDimensions[ 1 ], xg = cube.XDimensions[ 0 ], x = cube.XDimensions[ 1 ];
			StyleSheet styles = cube.StyleSheet;

			// Y items in reading order: each group header, then its items, then its subtotal, with
			// the grand total last; X items read row by row, the group row first.
			Assert.Equal( new[] { "P", "p1", "p2", "Total", "Q", "q1", "Total", "Total" },
				built.Of( "item" ).Where( c => c.Style == styles.YDimensionStyle ).Select( c => c.Text ) );
			Assert.Equal( new[] { "A", "B", "Total", "a1", "a2", "Total", "b1", "Total" },
				built.Of( "item" ).Where( c => c.Style == styles.XDimensionStyle ).Select( c => c.Text ) );
			// A group header covers its items and its subtotal; the grand totals span the other levels.
			Built p = built.Item( yg, "P" ), q = built.Item( yg, "Q" ), a = built.Item( xg, "A" );
			// P spans p1, p2 and P/Total, so it is three rows high; the Y grand total starts right
			// under Q's block and spans both Y dimension columns.
			Assert.Equal( 3 * grid.RowHeight, p.Bounds.Height );
			Assert.Equal( q.Bounds.Bottom, built.Item( yg, "Total" ).Bounds.Top );
			Assert.Equal( cube.YDimensions[ 0 ].Width + cube.YDimensions[ 1 ].Width, built.Item( yg, "Total" ).Bounds.Width );
			// The X grand total spans both X item rows, and A is as wide as its three slots a1, a2
			// and A/Total.
			Assert.Equal( 2 * a.Bounds.Height, built.Item( xg, "Total" ).Bounds.Height );
			Assert.Equal( 3 * cube.Facts[ 0 ].Width, a.Bounds.Width );

			Built p1 = built.Item( y, "p1" ), p2 = built.Item( y, "p2" ), a1 = built.Item( x, "a1" ), a2 = built.Item( x, "a2" );
			Built pTotal = built.Of( "item" ).First( c => c.Field == y && c.Text == "Total" );
			Built aTotal = built.Of( "item" ).First( c => c.Field == x && c.Text == "Total" );
			Built yTotal = built.Item( yg, "Total" ), xTotal = built.Item( xg, "Total" );
			// Traced values: p1 with a1 is 1, P/Total with A/Total is 1+2 = 3, P/Total with the X
			// grand total is 7, and the two grand totals give 31. Data rows alternate Even and Odd
			// styles starting at p1, a subtotal in either direction takes GroupTotalStyle, a grand
			// total row or column takes TotalStyle, and their crossing takes MainTotalStyle.
			Assert.Equal( "1", built.Fact( p1, a1 ).Text );
			Assert.Same( styles.EvenRowFactStyle, built.Fact( p1, a1 ).Style );
			Assert.Same( styles.OddRowFactStyle, built.Fact( p2, a2 ).Style );
			Assert.Equal( "3", built.Fact( pTotal, aTotal ).Text );
			Assert.Same( styles.GroupTotalStyle, built.Fact( pTotal, aTotal ).Style );
			Assert.Same( styles.GroupTotalStyle, built.Fact( p1, aTotal ).Style );
			Assert.Equal( "7", built.Fact( pTotal, xTotal ).Text );
			Assert.Same( styles.TotalStyle, built.Fact( pTotal, xTotal ).Style );
			Assert.Equal( "31", built.Fact( yTotal, xTotal ).Text );
			Assert.Same( styles.MainTotalStyle, built.Fact( yTotal, xTotal ).Style );
			// Fact cells carry their fact field, here the cube's only one.
			Assert.Same( cube.Facts[ 0 ], built.Fact( yTotal, xTotal ).Field );
		}

		[Fact]
		public void CollapsedItemIsOneSlotShowingItsSubtotal()
		{
			DataCube cube = Cube();
			Grid grid = Whole( cube );
			// Columns are the two Y dimension columns plus six X slots; rows are five header rows
			// plus six Y slots.
			Assert.Equal( 2 + 6, grid.GetColumnCount() );
			Assert.Equal( 5 + 6, grid.GetRowCount() );

			FieldItem a = cube.PivotTable.XRoot.ChildItems[ 0 ];
			FieldItem p = cube.PivotTable.YRoot.ChildItems[ 0 ];
			// Collapsing A replaces a1, a2 and A/Total with one slot, leaving A, B/b1, B/Total and
			// Total, so there are four slots; P works the same way on the Y side.
			a.Collapsed = true;
			p.Collapsed = true;
			// With a wider fact column, the collapsed A is shown to be exactly one fact column
			// wide while still two header rows high.
			cube.Facts[ 0 ].Width = 70;
			Assert.Equal( 2 + 4, grid.GetColumnCount() );
			Assert.Equal( 5 + 4, grid.GetRowCount() );

			Recorder built = Build( grid );
			Built aCell = built.Item( cube.XDimensions[ 0 ], "A" ), pCell = built.Item( cube.YDimensions[ 0 ], "P" );
			Assert.Same( a, aCell.Item );
			Assert.Equal( new Rectangle( aCell.Bounds.X, aCell.Bounds.Y, 70, 2 * grid.RowHeight ), aCell.Bounds );
			// Collapsed P is one row high and spans both Y dimension columns from the left edge.
			Assert.Equal( new Rectangle( 0, pCell.Bounds.Y, cube.YDimensions[ 0 ].Width + cube.YDimensions[ 1 ].Width, grid.RowHeight ), pCell.Bounds );
			Assert.DoesNotContain( built.Cells, c => c.Text == "a1" || c.Text == "p1" );
			Built value = built.Fact( pCell, aCell );
			// Its value is the A-within-P subtotal, 1+2 = 3, styled as a group total.
			Assert.Equal( "3", value.Text );
			Assert.Same( cube.StyleSheet.GroupTotalStyle, value.Style );
		}

		[Fact]
		public void ScrolledItemsAreClippedAndCarryTheirHiddenCount()
		{
			DataCube cube = Cube();
			Field fact = cube.Facts[ 0 ];
			Grid grid = new Grid( cube );
			int rowHeight = grid.RowHeight;
			// top is the five header rows above the data, and left is the combined width of the
			// two Y dimension columns.
			int top = 5 * rowHeight, left = cube.YDimensions[ 0 ].Width + cube.YDimensions[ 1 ].Width;
			// Two and a half data rows from P/p2, one and a half fact columns from B/Total.
			grid.Size = new Size( left + fact.Width + fact.Width / 2, top + 2 * rowHeight + rowHeight / 2 );
			// RowShift 1 hides p1, so the data starts at P/p2; ColumnShift 4 hides A/a1, A/a2,
			// A/Total and B/b1, so the facts start at B/Total.
			grid.RowShift = 1;
			grid.ColumnShift = 4;

			// Partly shown rows and columns count as visible (2.5 rows give 3 and 1.5 columns give
			// 2), while the pixel sizes keep the fractions.
			Assert.Equal( 3, grid.GetVisibleRowCount() );
			Assert.Equal( 2, grid.GetVisibleColumnCount() );
			Assert.Equal( 2 * rowHeight + rowHeight / 2, grid.GetVisibleRowHeight() );
			Assert.Equal( fact.Width + fact.Width / 2, grid.GetVisibleColumnsWidth() );
			Assert.Equal( new Rectangle( left, top, grid.GetVisibleColumnsWidth(), grid.GetVisibleRowHeight() ), grid.GetFactsTableBounds() );

			Recorder built = Build( grid );
			Built p = built.Item( cube.YDimensions[ 0 ], "P" ), b = built.Item( cube.XDimensions[ 0 ], "B" );
			// P keeps its place in the first column but is cut down to p2 and P/Total, and its
			// vertical Shift counts the one hidden row; B is cut to B/Total and counts its hidden
			// b1.
			Assert.Equal( new Rectangle( 0, top, cube.YDimensions[ 0 ].Width, 2 * rowHeight ), p.Bounds );
			Assert.Equal( Orientation.Vertical, p.Shift.Orientation );
			Assert.Equal( 1, p.Shift.Count );
			Assert.Equal( new Rectangle( left, 2 * rowHeight, fact.Width, rowHeight ), b.Bounds );
			Assert.Equal( Orientation.Horizontal, b.Shift.Orientation );
			Assert.Equal( 1, b.Shift.Count );
			// Q starts in view, so it has no Shift even though its Q/Total row lies below the
			// visible area.
			Assert.Null( built.Item( cube.YDimensions[ 0 ], "Q" ).Shift );
			// Items scrolled wholly out of view are not built, including A, all of whose slots are
			// hidden.
			Assert.DoesNotContain( built.Cells, c => c.Text == "p1" || c.Text == "b1" || c.Text == "A" );
			// Three visible rows times two visible columns.
			Assert.Equal( 3 * 2, built.Of( "fact" ).Count() );

			// Hit testing finds the item rectangle as it was built, from any of its rows.
			Grid.Cell cell = grid.GetCell( new Point( 2, top + rowHeight + 2 ) );
			// The point lies in P's second visible row, yet the cell resolves to P's whole clipped
			// rectangle.
			Assert.Same( p.Item, grid.GetFieldItem( cell ) );
			Assert.Equal( p.Bounds, grid.GetCellBounds( cell ) );
			// Only a fact column's right border answers, and only beside the data.
			Assert.Same( fact, grid.GetField( new Point( left + fact.Width + 1, top + 2 ), ColumnType.Fact ) );
			// The middle of the column, and the same border up in the header rows at y = 2, both
			// miss.
			Assert.Null( grid.GetField( new Point( left + fact.Width / 2, top + 2 ), ColumnType.Fact ) );
			Assert.Null( grid.GetField( new Point( left + fact.Width, 2 ), ColumnType.Fact ) );
		}

		[Fact]
		public void VisibilityFlagsRemoveTheirBands()
		{
			DataCube cube = Cube();
			Grid grid = Whole( cube );
			int rowHeight = grid.RowHeight;
			// Hiding the title and the captions row removes one row from the X header and leaves
			// the facts directly under the two X item rows.
			Assert.Equal( 3 * rowHeight, grid.GetXDimensionHeight() );
			grid.TitleVisible = false;
			grid.FieldsCaptionVisible = false;
			Recorder built = Build( grid );
			Assert.DoesNotContain( built.Cells, c => c.Kind == "caption" || c.Text == "Sales" );
			Assert.Equal( 2 * rowHeight, grid.GetXDimensionHeight() );
			Assert.Equal( 2 * rowHeight, grid.GetFactsTableBounds().Y );

			// With both dimension bands hidden, only facts are built, starting at the origin, and
			// the column count drops to the six X slots.
			grid.XDimensionsVisible = false;
			grid.YDimensionsVisible = false;
			built = Build( grid );
			Assert.DoesNotContain( built.Cells, c => c.Kind != "fact" );
			Assert.Equal( new Point( 0, 0 ), built.Of( "fact" ).First().Bounds.Location );
			Assert.Equal( 0, grid.GetYDimensionWidth() );
			Assert.Equal( 0, grid.GetXDimensionHeight() );
			Assert.Equal( 0, grid.GetColumnYDimension() );
			Assert.Equal( 6, grid.GetColumnCount() );
		}

		[Fact]
		public void BandsWithoutCellsAreFilledSoTheTableHasNoHoles()
		{
			DataCube cube = Cube();
			Grid grid = Whole( cube );
			// A single fact without its caption, and X captions reaching past narrow fact columns.
			cube.Facts[ 0 ].Width = 20;
			AssertNoHoles( grid );
			// ShowSingleFact moves the fact row from 0 to 1, and the table must still have no
			// holes.
			Assert.Equal( 0, grid.GetFactRow() );
			cube.ShowSingleFact = true;
			Assert.Equal( 1, grid.GetFactRow() );
			AssertNoHoles( grid );

			// No X dimensions: no X item rows and a blank X captions row.
			cube.XDimensions.RemoveAt( 0 );
			cube.XDimensions.RemoveAt( 0 );
			// The pivot is recalculated and a new Grid is built for the changed dimensions.
			cube.Recalculate();
			grid = Whole( cube );
			Recorder built = Build( grid );
			Assert.DoesNotContain( built.Cells, c => c.Kind == "item" && c.Style == cube.StyleSheet.XDimensionStyle );
			// The only X slot is no total: only the grand total row is.
			Assert.Equal( new[] { "31" }, built.Of( "fact" ).Where( c => c.Style == cube.StyleSheet.TotalStyle ).Select( c => c.Text ) );
			// The single X column still gets the alternating row styles.
			Assert.Contains( built.Cells, c => c.Style == cube.StyleSheet.EvenRowFactStyle );
			AssertNoHoles( grid );
		}

		[Fact]
		public void PivotErrorIsShownInsteadOfTheFacts()
		{
			DataCube cube = Cube();
			// A fact whose source is "(" leaves the pivot with an error message instead of values.
			cube.Facts.Add( new Field( "G", "(" ) );
			Grid grid = Whole( cube );
			string error = cube.PivotTable.Error;
			Assert.NotNull( error );

			Recorder built = Build( grid );
			Assert.DoesNotContain( built.Cells, c => c.Kind == "fact" );
			Built cell = built.Cells.Single( c => c.Text == error );
			// The message is one cell filling the whole facts area, and the filler cells around it
			// still leave no holes.
			Assert.Equal( grid.GetFactsTableBounds(), cell.Bounds );
			AssertNoHoles( grid );
		}
	}
}
