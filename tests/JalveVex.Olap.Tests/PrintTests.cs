using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using JalveVex.Olap;
using Xunit;

namespace JalveVex.Olap.Tests
{
	/// <summary>
	/// Needs a printer, even for a preview: .ci/setup-printer.
	/// </summary>
	public class PrintTests
	{
		/// <summary>
		/// A dimension value that notes each time it is printed.
		/// </summary>
		public class Tag : IComparable
		{
			public static List<string> Page = new List<string>();
			readonly string text;
			public Tag( string text ) { this.text = text; }
			public int CompareTo( object other ) { return string.CompareOrdinal( text, ( (Tag) other ).text ); }
			public override string ToString() { Page.Add( text ); return text; }
		}

		public class Cell
		{
			public Tag Row { get; set; }
			public Tag Column { get; set; }
			public double Value { get; set; }
		}

		/// <summary>
		/// Previews 60 rows (or one, without the Y dimension) by 10 columns and returns the tags
		/// each page printed.
		/// </summary>
		static List<string>[] Preview( bool rows, DataCubePrintSettings settings )
		{
			ArrayList list = new ArrayList();
			Tag[] columns = Enumerable.Range( 0, 10 ).Select( c => new Tag( "C" + c ) ).ToArray();
			for ( int r = 0; r < 60; r++ )
			{
				Tag row = new Tag( "R" + r.ToString( "00" ) );
				foreach ( Tag column in columns )
				{
					list.Add( new Cell { Row = row, Column = column, Value = r } );
				}
			}
			DataCube cube = new DataCube();
			if ( rows )
			{
				cube.YDimensions.Add( new Field( "Row", "Row" ) );
			}
			cube.XDimensions.Add( new Field( "Column", "Column" ) );
			cube.Facts.Add( new Field( "Value", "Value" ) );
			cube.DataSource = list;

			List<List<string>> pages = new List<List<string>>();
			DataCubePrintDocument document = new DataCubePrintDocument { DataCube = cube, PrintSettings = settings };
			document.PrintPage += delegate { pages.Add( Tag.Page = new List<string>() ); };
			PreviewPrintController controller = new PreviewPrintController();
			document.PrintController = controller;
			document.Print();
			Assert.Equal( pages.Count, controller.GetPreviewPageInfo().Length );
			return pages.ToArray();
		}

		static bool Has( List<string> page, char kind )
		{
			return page.Any( t => t[ 0 ] == kind );
		}

		[Fact]
		public void PreviewPrintsEveryBandOnceWithTheHeadersTheSettingsAskFor()
		{
			// By default X headers print on the first row band and Y headers on the first column band.
			List<string>[] pages = Preview( true, new DataCubePrintSettings() );
			int columnBands = pages.Count( p => Has( p, 'C' ) ), rowBands = pages.Count( p => Has( p, 'R' ) );
			Assert.True( columnBands > 1 && rowBands > 1 );
			Assert.Equal( columnBands * rowBands, pages.Length );
			for ( int i = 0; i < pages.Length; i++ )
			{
				Assert.Equal( i < columnBands, Has( pages[ i ], 'C' ) );
				Assert.Equal( i % columnBands == 0, Has( pages[ i ], 'R' ) );
			}
			Assert.Equal( 70, pages.SelectMany( p => p ).Distinct().Count() );
			// A band repeats no more than the column or row the page before cut off.
			Assert.True( pages.Sum( p => p.Count ) <= 70 + columnBands - 1 + rowBands - 1 );

			// With DimensionsOnEveryPage both print on every page: each row band repeats the X
			// headers of the first.
			pages = Preview( true, new DataCubePrintSettings { DimensionsOnEveryPage = true } );
			columnBands = pages.Count( p => p.Contains( "R00" ) );
			Assert.All( pages, p => Assert.True( Has( p, 'R' ) ) );
			for ( int i = columnBands; i < pages.Length; i++ )
			{
				Assert.Equal( pages[ i - columnBands ].Where( t => t[ 0 ] == 'C' ), pages[ i ].Where( t => t[ 0 ] == 'C' ) );
			}
			Assert.Equal( 70, pages.SelectMany( p => p ).Distinct().Count() );

			// One data row wider than a page still prints every column band.
			pages = Preview( false, new DataCubePrintSettings() );
			Assert.True( pages.Length > 1 );
			Assert.Equal( 10, pages.SelectMany( p => p ).Distinct().Count() );
		}
	}
}
