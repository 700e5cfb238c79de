/*
 * Builds pivots from a small shared sales set and checks cells, subtotals and grand totals for
 * each aggregate. Sales gives the same five records either as a typed DataTable or as an ArrayList
 * of Sale objects, defines the cube over them, and offers helpers that walk a FieldItem's children
 * and read a cell through PivotTable.GetFactValue. A dimension's root item is passed as its grand
 * total, and '*' in Values marks the total child. StoreCube builds small Store/Category tables to
 * probe empty cells, DBNull facts, filters and build errors.
 */
using System;
using System.Collections;
using System.Data;
using JalveVex.Olap;
using Xunit;

namespace JalveVex.Olap.Tests
{
	/// <summary>
	/// The sales data the cube tests share, as a list of objects or as a DataTable.
	/// </summary>
	public static class Sales
	{
		/// <summary>
		/// Record shape for the list source; its property names match the DataTable columns, so the
		/// same field expressions read both sources.
		/// </summary>
		public class Sale
		{
			public string Region { get; set; }
			public string City { get; set; }
			public int Year { get; set; }
			public double Price { get; set; }
			public int Quantity { get; set; }
		}

		// Inserted out of order, so sorting has something to do.
		static readonly object[][] rows =
		{
			new object[] { "South", "Rome", 2020, 8.0, 3 },
			new object[] { "North", "Bergen", 2020, 5.0, 4 },
			new object[] { "North", "Oslo", 2020, 10.0, 1 },
			new object[] { "North", "Oslo", 2021, 20.0, 2 },
			new object[] { "South", "Rome", 2021, 2.0, 5 },
		};

		/// <summary>
		/// Returns the five rows either as a DataTable with typed columns (table true) or as an
		/// ArrayList of Sale objects, so a test run over both shows the cube treats them alike.
		/// </summary>
		public static object Source( bool table )
		{
			if ( table )
			{
				DataTable t = new DataTable( "Sales" );
				t.Columns.Add( "Region", typeof( string ) );
				t.Columns.Add( "City", typeof( string ) );
				t.Columns.Add( "Year", typeof( int ) );
				t.Columns.Add( "Price", typeof( double ) );
				t.Columns.Add( "Quantity", typeof( int ) );
				foreach ( object[] r in rows )
				{
					t.Rows.Add( r );
				}
				return t;
			}
			ArrayList list = new ArrayList();
			foreach ( object[] r in rows )
			{
				list.Add( new Sale { Region = (string) r[0], City = (string) r[1], Year = (int) r[2], Price = (double) r[3], Quantity = (int) r[4] } );
			}
			return list;
		}

		/// <summary>
		/// Y: Region, City (descending); X: Year (descending); facts: Price with each aggregate,
		/// the computed Revenue, and Revenue as a percentage (Share).
		/// </summary>
		public static DataCube Cube( object source )
		{
			DataCube cube = new DataCube();
			cube.Caption = "Sales";
			cube.YDimensions.Add( new Field( "Region", "Region" ) );
			cube.YDimensions.Add( new Field( "City", "City" ) { SortOrder = SortOrder.Descending } );
			cube.XDimensions.Add( new Field( "Year", "Year" ) { SortOrder = SortOrder.Descending } );
			cube.Facts.Add( new Field( "Price", "Price" ) );
			cube.Facts.Add( new Field( "Count", "Price" ) { Aggregate = new AggregateFunctionFactory.Count() } );
			cube.Facts.Add( new Field( "Min", "Price" ) { Aggregate = new AggregateFunctionFactory.Min() } );
			cube.Facts.Add( new Field( "Max", "Price" ) { Aggregate = new AggregateFunctionFactory.Max() } );
			cube.Facts.Add( new Field( "Avg", "Price" ) { Aggregate = new AggregateFunctionFactory.Avg() } );
			cube.Facts.Add( new Field( "Revenue", "Price * Quantity" ) );
			cube.Facts.Add( new Field( "Share", "Price * Quantity" ) { ShowPercent = true } );
			cube.DataSource = source;
			return cube;
		}

		/// <summary>
		/// Finds the child whose Value equals value, compared with Equals on boxed values, so the
		/// int 2020 matches an int Year item; throws ArgumentException when no child matches.
		/// </summary>
		public static FieldItem Item( FieldItem parent, object value )
		{
			foreach ( FieldItem item in parent.ChildItems )
			{
				if ( item.Value.Equals( value ) )
				{
					return item;
				}
			}
			throw new ArgumentException( "no item " + value );
		}

		public static string Values( FieldItem parent )
		{
			string s = "";
			foreach ( FieldItem item in parent.ChildItems )
			{
				s += ( item.IsTotal ? "*" : item.Value.ToString() ) + " ";
			}
			return s.Trim();
		}

		public static double Get( DataCube cube, FieldItem y, FieldItem x, string fact )
		{
			// Looks up the fact by caption, so fact must be one of the captions set in Cube or
			// StoreCube.
			return cube.PivotTable.GetFactValue( y, x, cube.Facts[ fact ] );
		}
	}

	public class PivotTests
	{
		/// <summary>
		/// IsFiltered returns true for a value equal to Value, which removes its records, or throws
		/// when Throws is set so the build error path can be checked.
		/// </summary>
		class Exclude : IFilter
		{
			public object Value;
			public bool Throws;

			public bool IsFiltered( object value )
			{
				if ( Throws )
				{
					throw new FilterException( "no filter for " + value );
				}
				return value.Equals( Value );
			}
		}

		[Theory]
		[InlineData( true )]
		[InlineData( false )]
		public void PivotAggregatesEveryFactIntoCellsSubtotalsAndGrandTotals( bool table )
		{
			DataCube cube = Sales.Cube( Sales.Source( table ) );
			PivotTable pivot = cube.PivotTable;
			Assert.Null( pivot.Error );

			// Both sort orders, with the total item kept last on every level.
			Assert.Equal( "North South *", Sales.Values( pivot.YRoot ) );
			FieldItem north = Sales.Item( pivot.YRoot, "North" );
			Assert.Equal( "Oslo Bergen *", Sales.Values( north ) );
			Assert.Equal( "2021 2020 *", Sales.Values( pivot.XRoot ) );

			FieldItem oslo = Sales.Item( north, "Oslo" ), y2020 = Sales.Item( pivot.XRoot, 2020 );
			FieldItem yTotal = pivot.YRoot, xTotal = pivot.XRoot;
			// Oslo 2020 is one record, 10; North 2020 adds Bergen's 5 for 15; North over both
			// years is 5+10+20 = 35; all regions in 2020 are 8+5+10 = 23.
			Assert.Equal( 10, Sales.Get( cube, oslo, y2020, "Price" ) );
			Assert.Equal( 15, Sales.Get( cube, north, y2020, "Price" ) );
			Assert.Equal( 35, Sales.Get( cube, north, xTotal, "Price" ) );
			Assert.Equal( 23, Sales.Get( cube, yTotal, y2020, "Price" ) );

			// Grand totals over the prices 8, 5, 10, 20, 2: sum 45, count 5, min 2, max 20,
			// average 45/5 = 9.
			Assert.Equal( 45, Sales.Get( cube, yTotal, xTotal, "Price" ) );
			Assert.Equal( 5, Sales.Get( cube, yTotal, xTotal, "Count" ) );
			Assert.Equal( 2, Sales.Get( cube, yTotal, xTotal, "Min" ) );
			Assert.Equal( 20, Sales.Get( cube, yTotal, xTotal, "Max" ) );
			Assert.Equal( 9, Sales.Get( cube, yTotal, xTotal, "Avg" ) );
			Assert.Equal( 3, Sales.Get( cube, north, xTotal, "Count" ) );
			Assert.Equal( 5, Sales.Get( cube, north, xTotal, "Min" ) );
			Assert.Equal( 35.0 / 3, Sales.Get( cube, north, xTotal, "Avg" ), 10 );

			// Price * Quantity per record, then summed; Share is its percentage of the grand total.
			Assert.Equal( 30, Sales.Get( cube, north, y2020, "Revenue" ) );
			// Grand revenue is 8*3 + 5*4 + 10*1 + 20*2 + 2*5 = 104.
			Assert.Equal( 104, Sales.Get( cube, yTotal, xTotal, "Revenue" ) );
			// North revenue is 20+10+40 = 70, so its Share is 70/104 of 100, and the grand total
			// cell is 100.
			Assert.Equal( 100.0 * 70 / 104, Sales.Get( cube, north, xTotal, "Share" ), 10 );
			Assert.Equal( 100, Sales.Get( cube, yTotal, xTotal, "Share" ) );
		}

		/// <summary>Y: Store; X: Category; facts over Amount, plus the sum of Quantity.</summary>
		static DataCube StoreCube( object[][] rows, params Field[] facts )
		{
			// Amount and Quantity are typed double so DBNull can sit in Amount; the caller
			// supplies the facts, so each test names only the aggregates it checks.
			DataTable table = new DataTable();
			table.Columns.Add( "Store", typeof( string ) );
			table.Columns.Add( "Category", typeof( string ) );
			table.Columns.Add( "Amount", typeof( double ) );
			table.Columns.Add( "Quantity", typeof( double ) );
			foreach ( object[] row in rows )
			{
				table.Rows.Add( row );
			}
			DataCube cube = new DataCube();
			cube.YDimensions.Add( new Field( "Store", "Store" ) );
			cube.XDimensions.Add( new Field( "Category", "Category" ) );
			foreach ( Field fact in facts )
			{
				cube.Facts.Add( fact );
			}
			cube.DataSource = table;
			return cube;
		}

		[Fact]
		public void MinAndMaxOfAnEmptyCellAreZeroAndShownBlank()
		{
			// Both Fruit amounts under A are negative, so Max must be -3 rather than a zero start;
			// B has no Fruit record, leaving an empty cell.
			DataCube cube = StoreCube( new object[][] {
				new object[] { "A", "Fruit", -3.0, 1.0 }, new object[] { "A", "Fruit", -5.0, 1.0 },
				new object[] { "A", "Veg", 2.0, 1.0 }, new object[] { "B", "Veg", 4.0, 1.0 } },
				new Field( "Min", "Amount" ) { Aggregate = new AggregateFunctionFactory.Min() },
				new Field( "Max", "Amount" ) { Aggregate = new AggregateFunctionFactory.Max() } );
			PivotTable pivot = cube.PivotTable;
			FieldItem a = Sales.Item( pivot.YRoot, "A" ), b = Sales.Item( pivot.YRoot, "B" );
			FieldItem fruit = Sales.Item( pivot.XRoot, "Fruit" ), veg = Sales.Item( pivot.XRoot, "Veg" );

			Assert.Equal( -5, Sales.Get( cube, a, fruit, "Min" ) );
			Assert.Equal( -3, Sales.Get( cube, a, fruit, "Max" ) );
			Assert.Equal( 2, Sales.Get( cube, a, veg, "Min" ) );
			Assert.Equal( 4, Sales.Get( cube, pivot.YRoot, veg, "Max" ) );
			foreach ( string fact in new string[] { "Min", "Max" } )
			{
				// The empty B/Fruit cell reads as 0 for both aggregates, and ValueToString turns
				// that 0 into an empty string with ShowZeroValues as a new cube has it.
				double empty = Sales.Get( cube, b, fruit, fact );
				Assert.Equal( 0, empty );
				Assert.Equal( "", cube.Facts[ fact ].ValueToString( empty, cube.ShowZeroValues ) );
			}
		}

		[Fact]
		public void DBNullFactValueIsLeftOutOfThatFactsAggregates()
		{
			DataCube cube = StoreCube( new object[][] {
				new object[] { "A", "Fruit", 5.0, 1.0 }, new object[] { "A", "Fruit", DBNull.Value, 2.0 },
				new object[] { "B", "Fruit", 3.0, 4.0 } },
				new Field( "Sum", "Amount" ),
				new Field( "Count", "Amount" ) { Aggregate = new AggregateFunctionFactory.Count() },
				new Field( "Quantity", "Quantity" ) );
			PivotTable pivot = cube.PivotTable;
			FieldItem a = Sales.Item( pivot.YRoot, "A" );

			Assert.Null( pivot.Error );
			// For A the DBNull record is skipped by Sum and Count (5 and 1), grand Count is 2, yet
			// Quantity sums both A records, 1+2 = 3: only the fact whose value is DBNull leaves it
			// out.
			Assert.Equal( 5, Sales.Get( cube, a, pivot.XRoot, "Sum" ) );
			Assert.Equal( 1, Sales.Get( cube, a, pivot.XRoot, "Count" ) );
			Assert.Equal( 2, Sales.Get( cube, pivot.YRoot, pivot.XRoot, "Count" ) );
			Assert.Equal( 3, Sales.Get( cube, a, pivot.XRoot, "Quantity" ) );
		}

		[Fact]
		public void FilterDropsRecordsFromItsAxisAndFromEveryTotal()
		{
			DataCube cube = Sales.Cube( Sales.Source( false ) );
			// The filter takes effect on Recalculate; every 2021 record is excluded.
			cube.XDimensions[ "Year" ].Filter = new Exclude { Value = 2021 };
			cube.Recalculate();
			PivotTable pivot = cube.PivotTable;

			Assert.Equal( "2020 *", Sales.Values( pivot.XRoot ) );
			// South is kept on Y, since the Y tree sees only Y filters, but holds only 2020 values.
			Assert.Equal( 8, Sales.Get( cube, Sales.Item( pivot.YRoot, "South" ), pivot.XRoot, "Price" ) );
			// Grand total with 2021 gone: 8+5+10 = 23, down from 45.
			Assert.Equal( 23, Sales.Get( cube, pivot.YRoot, pivot.XRoot, "Price" ) );
		}

		[Fact]
		public void BuildErrorsEndInPivotTableErrorAndNoFactsThrows()
		{
			DataCube cube = Sales.Cube( Sales.Source( false ) );
			// 'City *' is not a valid expression; the build reports it through PivotTable.Error
			// instead of throwing.
			cube.YDimensions.Add( new Field( "Bad", "City *" ) );
			Assert.StartsWith( "'Bad' field has error in expresion.\r\n           Error message: ", cube.PivotTable.Error );

			cube = Sales.Cube( Sales.Source( false ) );
			cube.Facts.Add( new Field( "MinShare", "Price" ) { Aggregate = new AggregateFunctionFactory.Min(), ShowPercent = true } );
			Assert.Equal( "'MinShare' field has error in expresion.\r\n           Error message: fact 'MinShare' can not get percent.\r\n", cube.PivotTable.Error );

			cube = Sales.Cube( Sales.Source( false ) );
			// A throwing filter is caught, and its message appears in Error under the field's
			// caption.
			cube.XDimensions[ "Year" ].Filter = new Exclude { Throws = true };
			Assert.Equal( "'Year' field has wrong filter.\r\n           Error message: no filter for 2020\r\n", cube.PivotTable.Error );

			// Unlike the errors above, an empty Facts collection makes the PivotTable getter
			// itself throw.
			cube.Facts.Clear();
			cube.Recalculate();
			InvalidOperationException e = Assert.Throws<InvalidOperationException>( () => cube.PivotTable );
			Assert.Equal( "Pivot table can not be builded, because Facts collection is empty.", e.Message );
		}
	}
}
