/*
 * Checks that saved cube settings rebuild the same pivot in another cube and that each update mode
 * writes only its part. Total reads a fact's grand total cell from the root items of both axes.
 * One test parses the layout string out of the StyleSheetViewer source and builds a pivot from it
 * over a generated table.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using JalveVex.Olap;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class SettingsTests
	{
		static double Total( DataCube cube, string fact )
		{
			return Sales.Get( cube, cube.PivotTable.YRoot, cube.PivotTable.XRoot, fact );
		}

		[Fact]
		public void SavedFileLoadsIntoANewCubeWithTheSamePivot()
		{
			object source = Sales.Source( true );
			DataCube cube = Sales.Cube( source );
			cube.StyleSheet.TotalStyle.ForeColor = Color.Red;
			string path = Path.GetTempFileName();
			try
			{
				// Both saves layout and style sheet; the loaded cube gets the same source, so
				// every fact's grand total must match.
				cube.Save( path, DataCubeSettings.UpdateMode.Both );
				DataCube loaded = new DataCube();
				loaded.DataSource = source;
				loaded.Load( path );

				Assert.Equal( Color.Red, loaded.StyleSheet.TotalStyle.ForeColor );
				Assert.Equal( Sales.Values( cube.PivotTable.YRoot ), Sales.Values( loaded.PivotTable.YRoot ) );
				Assert.Equal( "Oslo Bergen *", Sales.Values( Sales.Item( loaded.PivotTable.YRoot, "North" ) ) );
				Assert.Equal( Sales.Values( cube.PivotTable.XRoot ), Sales.Values( loaded.PivotTable.XRoot ) );
				foreach ( Field fact in cube.Facts )
				{
					Assert.Equal( Total( cube, fact.Caption ), Total( loaded, fact.Caption ) );
				}
			}
			finally
			{
				File.Delete( path );
			}
		}

		[Fact]
		public void SampleLayoutOfTheStyleSheetViewerBuildsItsPivot()
		{
			// The layout string as the viewer's designer code holds it.
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binary's directory until one holding 002_JalveVexOlap
			// appears, to reach the source tree.
			while ( !Directory.Exists( Path.Combine( dir, "002_JalveVexOlap" ) ) )
			{
				dir = Path.GetDirectoryName( dir.TrimEnd( Path.DirectorySeparatorChar ) );
			}
			string code = File.ReadAllText( Path.Combine( dir, "002_JalveVexOlap/src/Windows/Forms/StyleSheetViewer.cs" ) );
			// Takes the verbatim string after 'Layout = @"', where a quote is written as two
			// quotes, and turns each pair back into one.
			string layout = Regex.Match( code, "Layout = @\"((?:[^\"]|\"\")*)\"" ).Groups[ 1 ].Value.Replace( "\"\"", "\"" );

			DataTable table = new DataTable();
			foreach ( string column in new string[] { "xDimension", "yDimension", "groupXDimension", "groupYDimension" } )
			{
				table.Columns.Add( column, typeof( string ) );
			}
			table.Columns.Add( "fact", typeof( double ) );
			// Eight rows of fact 1.0: each group pair gets an X1/Y1 row and an X2/Y2 row, so the
			// grand total is 8.
			foreach ( string g in new string[] { "XGroup1", "XGroup2" } )
			{
				foreach ( string h in new string[] { "YGroup1", "YGroup2" } )
				{
					table.Rows.Add( "X1", "Y1", g, h, 1.0 );
					table.Rows.Add( "X2", "Y2", g, h, 1.0 );
				}
			}
			DataCube cube = new DataCube();
			cube.DataSource = table;
			cube.Layout = layout;

			PivotTable pivot = cube.PivotTable;
			Assert.Equal( "XGroup1 XGroup2 *", Sales.Values( pivot.XRoot ) );
			Assert.Equal( "X1 X2 *", Sales.Values( Sales.Item( pivot.XRoot, "XGroup1" ) ) );
			Assert.Equal( "YGroup1 YGroup2 *", Sales.Values( pivot.YRoot ) );
			Assert.Equal( 8, Total( cube, "fact" ) );
			FieldItem x1 = Sales.Item( Sales.Item( pivot.XRoot, "XGroup1" ), "X1" );
			FieldItem yGroup1 = Sales.Item( pivot.YRoot, "YGroup1" );
			// YGroup1 by XGroup1 holds two rows; Y1 by X1 in that group holds one; Y2 never meets
			// X1, so that cell is 0.
			Assert.Equal( 2, pivot.GetFactValue( yGroup1, Sales.Item( pivot.XRoot, "XGroup1" ), cube.Facts[ "fact" ] ) );
			Assert.Equal( 1, pivot.GetFactValue( Sales.Item( yGroup1, "Y1" ), x1, cube.Facts[ "fact" ] ) );
			Assert.Equal( 0, pivot.GetFactValue( Sales.Item( yGroup1, "Y2" ), x1, cube.Facts[ "fact" ] ) );
		}

		[Fact]
		public void LayoutAndStyleSheetModesSaveOnlyTheirPart()
		{
			DataCube cube = Sales.Cube( Sales.Source( false ) );
			cube.StyleSheet.TotalStyle.ForeColor = Color.Red;
			string layoutPath = Path.GetTempFileName(), stylePath = Path.GetTempFileName();
			try
			{
				cube.Save( layoutPath, DataCubeSettings.UpdateMode.Layout );
				cube.Save( stylePath, DataCubeSettings.UpdateMode.StyleSheet );

				DataCube target = new DataCube();
				target.Facts.Add( new Field( "Own", "Price" ) );
				StyleSheet own = target.StyleSheet;
				// The style-only file replaces the StyleSheet object but leaves the target's
				// single fact alone.
				target.Load( stylePath );
				Assert.Equal( "Own", ( (Field) Assert.Single( target.Facts ) ).Caption );
				Assert.NotSame( own, target.StyleSheet );
				Assert.Equal( Color.Red, target.StyleSheet.TotalStyle.ForeColor );

				own = target.StyleSheet;
				// The layout-only file brings the seven Sales facts with their expressions and
				// sort orders and keeps the current StyleSheet object.
				target.Load( layoutPath );
				Assert.Same( own, target.StyleSheet );
				Assert.Equal( 7, target.Facts.Count );
				Assert.Equal( "Price * Quantity", target.Facts[ "Revenue" ].Expression );
				Assert.Equal( SortOrder.Descending, target.YDimensions[ "City" ].SortOrder );
			}
			finally
			{
				File.Delete( layoutPath );
				File.Delete( stylePath );
			}
		}
	}
}
