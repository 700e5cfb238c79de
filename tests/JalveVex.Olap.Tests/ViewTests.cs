/*
 * Tests that a sales cube can be read through standard .NET data binding and exported to ADO.NET.
 * A DataCubeView over the cube acts as a typed bindable list: its columns come from ITypedList and
 * its rows from IList, and each row's Child column holds a similar list for the next level down.
 * DataCube.Fill writes one DataTable per dimension level into a DataSet, links the levels with
 * relations, and rejects a depth or column type it cannot use. The fill test mutates its cube's
 * dimensions in place, so its second pass depends on the first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using JalveVex.Olap;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class ViewTests
	{
		/// <summary>
		/// Joins the names with single spaces and trims the trailing one, so an empty collection
		/// gives an empty string.
		/// </summary>
		static string Names( PropertyDescriptorCollection properties )
		{
			string s = "";
			foreach ( PropertyDescriptor p in properties )
			{
				s += p.Name + " ";
			}
			return s.Trim();
		}

		[Fact]
		public void ViewBindsRowsWithCaptionFactsAndChildViewsOneLevelDeeper()
		{
			DataCube cube = Sales.Cube( Sales.Source( true ) );
			DataCubeView view = new DataCubeView { DataCube = cube, PrimaryDimension = ViewDimension.Y };

			// What a bound grid reads: the columns through ITypedList, the rows through IList.
			PropertyDescriptorCollection properties = ( (ITypedList) view ).GetItemProperties( null );
			// The caption column comes first, then the fact columns, then Child.
			Assert.Equal( "Region Price Count Min Max Avg Revenue Share Child", Names( properties ) );
			Assert.Equal( 2, ( (IList) view ).Count );
			object north = ( (IList) view )[ 0 ];
			Assert.Equal( "North", properties[ "Region" ].GetValue( north ) );
			Assert.Equal( 35.0, properties[ "Price" ].GetValue( north ) );
			Assert.Equal( 3.0, properties[ "Count" ].GetValue( north ) );

			// Child holds another bound list whose rows are the next level down, here the cities
			// of one region.
			IBindingList cities = (IBindingList) properties[ "Child" ].GetValue( north );
			PropertyDescriptorCollection cityProperties = ( (ITypedList) cities ).GetItemProperties( null );
			Assert.Equal( "City Price Count Min Max Avg Revenue Share Child", Names( cityProperties ) );
			Assert.Equal( 2, cities.Count );
			Assert.Equal( "Oslo", cityProperties[ "City" ].GetValue( cities[ 0 ] ) );
			Assert.Equal( 30.0, cityProperties[ "Price" ].GetValue( cities[ 0 ] ) );
			Assert.Equal( "Bergen", cityProperties[ "City" ].GetValue( cities[ 1 ] ) );
			// City is the deepest level, so its Child list is empty.
			Assert.Empty( (IList) cityProperties[ "Child" ].GetValue( cities[ 0 ] ) );

			// The X axis lists the years against the Y grand total.
			view.PrimaryDimension = ViewDimension.X;
			// Switching the axis rebuilds the rows from the other dimension, one row per year.
			Assert.Equal( 2, view.Count );
			Assert.Equal( "2021", view[ 0 ].Caption );
			Assert.Equal( 22, view[ 0 ].GetFactValue( "Price" ) );
			Assert.Equal( 23, view[ 1 ].GetFactValue( "Price" ) );

			// Without a cube the view lists no rows and no columns.
			view.DataCube = null;
			Assert.Equal( 0, view.Count );
			Assert.Empty( ( (ITypedList) view ).GetItemProperties( null ) );
		}

		[Fact]
		public void DataSiteNamesTheColumnsOfAnEmptyTypedListAndOfAFilledArrayList()
		{
			string[] sale = { "Region", "City", "Year", "Price", "Quantity" };
			// An empty list and a filled source give the same five names, so the names do not
			// depend on having rows.
			Assert.Equal( sale, Sales.Cube( new System.Collections.Generic.List<Sales.Sale>() ).GetDataSite().GetNames() );
			Assert.Equal( sale, Sales.Cube( Sales.Source( false ) ).GetDataSite().GetNames() );
		}

		[Fact]
		public void FillWritesATablePerLevelWithRelationsOnBothAxes()
		{
			DataCube cube = Sales.Cube( Sales.Source( false ) );
			// Both passes check the same values, because the second pass first moves the Y
			// dimensions to X.
			foreach ( ViewDimension axis in new ViewDimension[] { ViewDimension.Y, ViewDimension.X } )
			{
				if ( axis == ViewDimension.X )
				{
					// Region and City move to X, Year to Y.
					FieldsCollection y = new FieldsCollection();
					// The Y dimensions are copied out before clearing, so the swap does not lose
					// them.
					y.AddRange( cube.YDimensions );
					cube.YDimensions.Clear();
					cube.YDimensions.AddRange( cube.XDimensions );
					cube.XDimensions.Clear();
					cube.XDimensions.AddRange( y );
					// Rebuilds the cube on the swapped dimensions before it is filled.
					cube.Recalculate();
				}
				DataSet dataSet = new DataSet();
				// A depth of 2 gives one table for Region and one for City.
				cube.Fill( axis, dataSet, 2 );

				DataTable regions = dataSet.Tables[ "Region" ];
				Assert.Equal( 2, regions.Rows.Count );
				DataRow north = regions.Rows[ 0 ];
				Assert.Equal( "North", north[ "Region" ] );
				Assert.Equal( 35.0, north[ "Price" ] );
				Assert.Equal( 2.0, regions.Rows[ 1 ][ "Min" ] );

				// Relation1 links each region row to its city rows.
				DataRelation relation = dataSet.Relations[ "Relation1" ];
				Assert.Same( dataSet.Tables[ "City" ], relation.ChildTable );
				Assert.Equal( 3, relation.ChildTable.Rows.Count );
				DataRow[] cities = north.GetChildRows( relation );
				Assert.Equal( 2, cities.Length );
				Assert.Equal( "Oslo", cities[ 0 ][ "City" ] );
				Assert.Equal( 30.0, cities[ 0 ][ "Price" ] );
				// Share is a percentage of a total; with 20 out of 104 it is 100 * 20 / 104, about
				// 19.23.
				Assert.Equal( 100.0 * 20 / 104, cities[ 1 ][ "Share" ] );
			}

			// After the swap X has only two dimensions, so a depth of 3 fails.
			ArgumentException e = Assert.Throws<ArgumentException>( () => cube.Fill( ViewDimension.X, new DataSet(), 3 ) );
			Assert.Equal( "Depth = 3 is too large for primary dimension 'X'", e.Message );
			DataTable text = new DataTable();
			text.Columns.Add( "Price", typeof( string ) );
			// A supplied table may already hold a fact column, but only if its type is double.
			e = Assert.Throws<ArgumentException>( () => cube.Fill( ViewDimension.X, text ) );
			Assert.Equal( "Column 'Price' should have the double type", e.Message );
		}
	}
}
