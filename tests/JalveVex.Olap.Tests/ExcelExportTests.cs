using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using JalveVex.Olap.Export.Excel;
using Xunit;
using RecordList = System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, byte[]>>;

namespace JalveVex.Olap.Tests
{
	public class ExcelExportTests
	{
		// The table's workbook stream as (record type, body) pairs.
		private static RecordList Records( ExcelTable table, string sheetName )
		{
			MemoryStream stream = new MemoryStream();
			table.Write( stream, sheetName );
			BinaryReader reader = new BinaryReader( new MemoryStream( stream.ToArray() ) );
			RecordList records = new RecordList();
			while ( reader.BaseStream.Position < reader.BaseStream.Length )
			{
				int id = reader.ReadUInt16();
				records.Add( new KeyValuePair<int, byte[]>( id, reader.ReadBytes( reader.ReadUInt16() ) ) );
			}
			return records;
		}

		private static List<byte[]> Bodies( RecordList records, int id )
		{
			return records.FindAll( r => r.Key == id ).ConvertAll( r => r.Value );
		}

		// LABEL and BLANK cells as "Lrow,col" and "Brow,col", merged ranges as "MfirstRow-lastRow,firstCol-lastCol".
		private static string Layout( RecordList records )
		{
			StringBuilder text = new StringBuilder();
			foreach ( KeyValuePair<int, byte[]> r in records )
			{
				byte[] b = r.Value;
				if ( r.Key == 0x204 || r.Key == 0x201 )
				{
					text.AppendFormat( "{0}{1},{2} ", r.Key == 0x204 ? "L" : "B", BitConverter.ToUInt16( b, 0 ), BitConverter.ToUInt16( b, 2 ) );
				}
				for ( int i = 0; r.Key == 0xE5 && i < BitConverter.ToUInt16( b, 0 ); i++ )
				{
					text.AppendFormat( "M{0}-{1},{2}-{3} ", BitConverter.ToUInt16( b, 2 + i * 8 ), BitConverter.ToUInt16( b, 4 + i * 8 ),
						BitConverter.ToUInt16( b, 6 + i * 8 ), BitConverter.ToUInt16( b, 8 + i * 8 ) );
				}
			}
			return text.ToString().Trim();
		}

		[Fact]
		public void ExportToExcelOpensInLibreOfficeWithTheTextsOfTheHtmlExport()
		{
			DataCube cube = GridTests.Cube();

			string dir = Path.Combine( Path.GetTempPath(), "xls" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( dir );
			try
			{
				cube.ExportToExcel( Path.Combine( dir, "cube.xls" ) );
				Process office = Process.Start( new ProcessStartInfo( "libreoffice", "-env:UserInstallation=file://" + dir +
					"/profile --headless --convert-to \"csv:Text - txt - csv (StarCalc):44,34,76\" --outdir " + dir + " " + dir + "/cube.xls" )
					{ UseShellExecute = false } );
				Assert.True( office.WaitForExit( 120000 ) );
				List<string> cells = new List<string>( File.ReadAllText( Path.Combine( dir, "cube.csv" ) ).Split( ',', '\n' ) )
					.ConvertAll( c => c.Trim( '\r', '"' ) ).FindAll( c => c.Length > 0 );

				MemoryStream html = new MemoryStream();
				cube.ExportToHtml( html );
				List<string> texts = new List<string>();
				foreach ( Match m in Regex.Matches( Encoding.UTF8.GetString( html.ToArray() ), "<td[^>]*>([^<]*)</td>" ) )
				{
					string text = m.Groups[ 1 ].Value.Replace( "&nbsp;", " " ).Replace( "&lt;", "<" ).Replace( "&amp;", "&" ).Trim();
					if ( text.Length > 0 )
					{
						texts.Add( text );
					}
				}
				Assert.Equal( texts, cells );
				Assert.Contains( "p1", cells );
				Assert.Contains( "31", cells );
			}
			finally
			{
				Directory.Delete( dir, true );
			}
		}

		[Fact]
		public void CellsAndSpansPastTheSheetEdgeAreCut()
		{
			CellStyle style = new CellStyle();
			ExcelTable wide = new ExcelTable( 2, 300 );
			wide.AddCell( 0, 250, 1, 10, "a", style, CellBorder.Black );
			wide.AddCell( 1, 255, 1, 3, "b", style, CellBorder.Black );
			wide.AddCell( 1, 256, 1, 1, "c", style, CellBorder.Black );
			RecordList records = Records( wide, "" );
			Assert.Equal( "L0,250 B0,251 B0,252 B0,253 B0,254 B0,255 L1,255 M0-0,250-255", Layout( records ) );
			Assert.Equal( 256, BitConverter.ToUInt16( Bodies( records, 0x200 )[ 0 ], 10 ) );

			ExcelTable tall = new ExcelTable( 70000, 1 );
			tall.AddCell( 65535, 0, 3, 1, "d", style, CellBorder.Black );
			tall.AddCell( 65536, 0, 1, 1, "e", style, CellBorder.Black );
			records = Records( tall, "" );
			Assert.Equal( "L65535,0", Layout( records ) );
			Assert.Equal( 65536, BitConverter.ToInt32( Bodies( records, 0x200 )[ 0 ], 4 ) );
		}

		[Fact]
		public void MergedRangesAreSplitIntoRecordsOf1027()
		{
			ExcelTable table = new ExcelTable( 1028, 2 );
			for ( int i = 0; i < 1028; i++ )
			{
				table.AddCell( i, 0, 1, 2, "", new CellStyle(), CellBorder.Black );
			}
			List<byte[]> merged = Bodies( Records( table, "" ), 0xE5 );
			Assert.Equal( new int[] { 1027, 1 }, merged.ConvertAll( b => (int)b[ 0 ] + b[ 1 ] * 256 ).ToArray() );
		}

		[Fact]
		public void StylesBecomeFontsXFsAndPaletteColours()
		{
			ExcelTable table = new ExcelTable( 1, 6 );
			CellStyle plain = new CellStyle();
			CellStyle dark = new CellStyle();
			dark.ForeColor = Color.FromArgb( 1, 2, 3 );
			dark.ContentAlignment = ContentAlignment.BottomRight;
			CellStyle bare = new CellStyle();
			bare.BackColor = Color.Transparent;
			bare.ContentAlignment = ContentAlignment.TopLeft;
			table.AddCell( 0, 0, 1, 1, "x", plain, CellBorder.Black );
			table.AddCell( 0, 1, 1, 1, "x", plain, new CellBorder( Color.Black, Color.Black ) );
			table.AddCell( 0, 2, 1, 1, "x", plain, new CellBorder( Color.Red, Color.Black ) );
			table.AddCell( 0, 3, 1, 1, "x", new CellStyle(), CellBorder.Black );
			table.AddCell( 0, 4, 1, 1, "x", dark, CellBorder.Black );
			table.AddCell( 0, 5, 1, 1, "x", bare, new CellBorder( Color.Transparent, Color.Black ) );
			RecordList records = Records( table, "a[b]:c*d?e/f\\g and more than 31 chars" );

			// Same style and equal border share an XF; the XFs of styles 16-20 take fonts 1, 2, 3, 5, 6.
			List<int> xfs = Bodies( records, 0x204 ).ConvertAll( b => (int)BitConverter.ToUInt16( b, 4 ) );
			Assert.Equal( new int[] { 16, 16, 17, 18, 19, 20 }, xfs.ToArray() );
			List<byte[]> xf = Bodies( records, 0xE0 );
			Assert.Equal( new int[] { 1, 2, 3, 5, 6 }, xf.GetRange( 16, 5 ).ConvertAll( b => (int)BitConverter.ToUInt16( b, 0 ) ).ToArray() );
			List<byte[]> fonts = Bodies( records, 0x31 );

			// Alignment: middle centre, bottom right, top left.
			Assert.Equal( new int[] { 0x12, 0x23, 0x01 }, new int[] { xf[ 16 ][ 6 ], xf[ 19 ][ 6 ], xf[ 20 ][ 6 ] } );
			// A transparent line has no border, a transparent background no fill.
			Assert.Equal( 0x1111, BitConverter.ToInt32( xf[ 16 ], 10 ) & 0xFFFF );
			Assert.Equal( 0x0011, BitConverter.ToInt32( xf[ 20 ], 10 ) & 0xFFFF );
			Assert.Equal( 1, BitConverter.ToInt32( xf[ 16 ], 14 ) >> 26 );
			Assert.Equal( 0, BitConverter.ToInt32( xf[ 20 ], 14 ) >> 26 );

			// The font colour of a style points at its RGB in the palette.
			byte[] palette = Bodies( records, 0x92 )[ 0 ];
			int colour = BitConverter.ToUInt16( fonts[ 4 ], 4 ) - 8;
			Assert.Equal( new byte[] { 1, 2, 3 }, new byte[] { palette[ 2 + colour * 4 ], palette[ 3 + colour * 4 ], palette[ 4 + colour * 4 ] } );

			byte[] sheet = Bodies( records, 0x85 )[ 0 ];
			Assert.Equal( "a_b__c_d_e_f_g and more than 31", Encoding.Unicode.GetString( sheet, 8, sheet[ 6 ] * 2 ) );
		}

		[Fact]
		public void CreateStreamRejectsAnEmptyNameWithItsMessage()
		{
			OleDocument document = new OleDocument( new MemoryStream() );
			ArgumentException e = Assert.Throws<ArgumentException>( () => document.CreateStream( "" ) );
			Assert.Equal( "name argument value can not be \"\"", e.Message );
		}
	}
}
