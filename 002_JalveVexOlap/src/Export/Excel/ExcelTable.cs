using System.Collections;
using System.IO;

namespace JalveVex.Olap.Export.Excel
{
	/// <summary>
	/// A grid of cells written out as a BIFF8 workbook stream with one worksheet. Cells past the
	/// 65536 rows and 256 columns of a BIFF8 sheet are left out, and spans are cut at that edge.
	/// </summary>
	internal class ExcelTable
	{
		#region Cell

		private class Cell
		{
			public int RowSpan;
			public int ColSpan;
			public string Text;
			public int FormatIndex;

			public Cell( int rowSpan, int colSpan, string text, int formatIndex )
			{
				RowSpan = rowSpan;
				ColSpan = colSpan;
				Text = text;
				FormatIndex = formatIndex;
			}
		}

		#endregion

		#region Fields

		private const int MaxRowCount = 65536;
		private const int MaxColumnCount = 256;

		/// <summary>
		/// A MERGEDCELLS record holds at most 1027 ranges of 8 bytes within its 8224-byte body.
		/// </summary>
		private const int MaxMergedRanges = 1027;

		private Cell[,] table;
		private int[] columnsWidths;
		private int rowHeight = 0;
		private ExcelStyleTable styles = new ExcelStyleTable();

		#endregion

		/// <summary>
		/// Creates a table of the given size, cut to the size of a BIFF8 sheet.
		/// </summary>
		public ExcelTable( int rowCount, int colCount )
		{
			table = new Cell[ System.Math.Min( rowCount, MaxRowCount ), System.Math.Min( colCount, MaxColumnCount ) ];
			columnsWidths = new int[ table.GetLength( 1 ) ];
		}

		#region Properties

		/// <summary>
		/// Gets or sets the height of every row in pixels.
		/// </summary>
		public int RowHeight
		{
			get
			{
				return rowHeight;
			}
			set
			{
				rowHeight = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a cell at a position. A later call for the same position replaces the earlier cell.
		/// </summary>
		public void AddCell( int rowNumber, int colNumber, int rowSpan, int colSpan, string text, CellStyle style,
			CellBorder border )
		{
			if ( rowNumber < table.GetLength( 0 ) && colNumber < table.GetLength( 1 ) )
			{
				table[ rowNumber, colNumber ] = new Cell( rowSpan, colSpan, text, styles.GetFormatIndex( style, border ) );
			}
		}

		/// <summary>
		/// Sets the width of a column in pixels.
		/// </summary>
		public void SetColumnWidth( int colNumber, int width )
		{
			if ( colNumber < columnsWidths.Length )
			{
				columnsWidths[ colNumber ] = width;
			}
		}

		/// <summary>
		/// Writes the record type and the body length that the caller's body must then fill.
		/// </summary>
		internal static void WriteRecordHeader( BinaryWriter writer, int id, int length )
		{
			writer.Write( (ushort)id );
			writer.Write( (ushort)length );
		}

		/// <summary>
		/// Writes a BIFF8 Unicode string: the character count (two bytes when wideCount is set,
		/// else one), the flag 1 for uncompressed UTF-16, and the characters.
		/// </summary>
		internal static void WriteString( BinaryWriter writer, string text, bool wideCount )
		{
			if ( wideCount )
			{
				writer.Write( (ushort)text.Length );
			}
			else
			{
				writer.Write( (byte)text.Length );
			}
			writer.Write( (byte)1 );
			writer.Write( System.Text.Encoding.Unicode.GetBytes( text ) );
		}

		private static void WriteBof( BinaryWriter writer, TypeBOF type )
		{
			// BIFF8 (0x0600), build and year of Excel 97, no history flags, lowest BIFF version 6.
			WriteRecordHeader( writer, 0x0809, 16 );
			writer.Write( (ushort)0x0600 );
			writer.Write( (ushort)type );
			writer.Write( (ushort)0x0DBB );
			writer.Write( (ushort)0x07CC );
			writer.Write( 0 );
			writer.Write( 6 );
		}

		/// <summary>
		/// Gives the sheet the name, with the characters a sheet name may not hold replaced, cut to 31
		/// characters, and "Sheet1" when it is empty.
		/// </summary>
		private static string GetSheetName( string name )
		{
			foreach ( char c in "[]:*?/\\" )
			{
				name = name.Replace( c, '_' );
			}
			if ( name.Length > 31 )
			{
				name = name.Substring( 0, 31 );
			}
			return name.Length > 0 ? name : "Sheet1";
		}

		/// <summary>
		/// Writes the workbook stream: the globals, then the worksheet with the cells.
		/// </summary>
		public void Write( Stream stream, string sheetName )
		{
			BinaryWriter writer = new BinaryWriter( stream );
			int rowCount = table.GetLength( 0 );
			int colCount = table.GetLength( 1 );

			// The workbook globals.
			WriteBof( writer, TypeBOF.Workbookglobals );
			// CODEPAGE 1200: strings are UTF-16.
			WriteRecordHeader( writer, 0x0042, 2 );
			writer.Write( (ushort)1200 );
			// WINDOW1: position and size in twips, scroll bars and sheet tabs shown, sheet 0 active
			// and selected, tab bar ratio 600 of 1000.
			WriteRecordHeader( writer, 0x003D, 18 );
			writer.Write( (ushort)0 );
			writer.Write( (ushort)0 );
			writer.Write( (ushort)0x3000 );
			writer.Write( (ushort)0x2000 );
			writer.Write( (ushort)0x0038 );
			writer.Write( (ushort)0 );
			writer.Write( (ushort)0 );
			writer.Write( (ushort)1 );
			writer.Write( (ushort)600 );
			styles.Write( writer );
			// BOUNDSHEET: a visible worksheet; the offset of its BOF is filled in below.
			sheetName = GetSheetName( sheetName );
			WriteRecordHeader( writer, 0x0085, 8 + sheetName.Length * 2 );
			long sheetOffsetPosition = stream.Position;
			writer.Write( 0 );
			writer.Write( (ushort)0 );
			WriteString( writer, sheetName, false );
			WriteRecordHeader( writer, 0x000A, 0 );

			// The worksheet, whose offset goes into BOUNDSHEET.
			long sheetOffset = stream.Position;
			stream.Position = sheetOffsetPosition;
			writer.Write( (int)sheetOffset );
			stream.Position = sheetOffset;

			WriteBof( writer, TypeBOF.Worksheet );
			// DEFAULTROWHEIGHT: every row is the grid's row height, in twips at 96 pixels per inch;
			// flag 1 marks it as set rather than taken from the font.
			WriteRecordHeader( writer, 0x0225, 4 );
			writer.Write( (ushort)1 );
			writer.Write( (ushort)( rowHeight * 15 ) );
			// COLINFO: widths in 1/256 of the width of a character, about 7 pixels in Arial 10.
			for ( int i = 0; i < colCount; i++ )
			{
				WriteRecordHeader( writer, 0x007D, 12 );
				writer.Write( (ushort)i );
				writer.Write( (ushort)i );
				writer.Write( (ushort)( columnsWidths[ i ] * 256 / 7 ) );
				writer.Write( (ushort)15 );
				writer.Write( (ushort)0 );
				writer.Write( (ushort)0 );
			}
			// DIMENSIONS: first row, last row + 1, first column, last column + 1.
			WriteRecordHeader( writer, 0x0200, 14 );
			writer.Write( 0 );
			writer.Write( rowCount );
			writer.Write( (ushort)0 );
			writer.Write( (ushort)colCount );
			writer.Write( (ushort)0 );

			// The positions a span covers get BLANK cells in the span's format, so its borders and
			// fill are drawn across the merged range. Cells are written in row order.
			CellRecord[,] records = new CellRecord[ rowCount, colCount ];
			ArrayList merged = new ArrayList();
			for ( int i = 0; i < rowCount; i++ )
			{
				for ( int j = 0; j < colCount; j++ )
				{
					Cell cell = table[ i, j ];
					if ( cell == null )
					{
						continue;
					}
					int lastRow = System.Math.Min( i + cell.RowSpan, rowCount ) - 1;
					int lastCol = System.Math.Min( j + cell.ColSpan, colCount ) - 1;
					for ( int row = i; row <= lastRow; row++ )
					{
						for ( int col = j; col <= lastCol; col++ )
						{
							if ( records[ row, col ] == null )
							{
								records[ row, col ] = new BlankCellRecord( row, col, cell.FormatIndex );
							}
						}
					}
					if ( lastRow > i || lastCol > j )
					{
						merged.Add( new int[] { i, lastRow, j, lastCol } );
					}
				}
			}
			for ( int i = 0; i < rowCount; i++ )
			{
				for ( int j = 0; j < colCount; j++ )
				{
					Cell cell = table[ i, j ];
					if ( cell != null && cell.Text != null && cell.Text.Length > 0 )
					{
						records[ i, j ] = new LabelCellRecord( i, j, cell.FormatIndex, cell.Text );
					}
					if ( records[ i, j ] != null )
					{
						records[ i, j ].Write( writer );
					}
				}
			}

			// WINDOW2: grid lines, headers, zeros and outline symbols shown; the sheet is selected
			// and active. Grid line colour 0x40 is automatic.
			WriteRecordHeader( writer, 0x023E, 18 );
			writer.Write( (ushort)0x06B6 );
			writer.Write( (ushort)0 );
			writer.Write( (ushort)0 );
			writer.Write( 0x40 );
			writer.Write( (ushort)0 );
			writer.Write( (ushort)0 );
			writer.Write( 0 );

			for ( int first = 0; first < merged.Count; first += MaxMergedRanges )
			{
				int count = System.Math.Min( merged.Count - first, MaxMergedRanges );
				WriteRecordHeader( writer, 0x00E5, 2 + count * 8 );
				writer.Write( (ushort)count );
				for ( int k = first; k < first + count; k++ )
				{
					foreach ( int value in (int[])merged[ k ] )
					{
						writer.Write( (ushort)value );
					}
				}
			}
			WriteRecordHeader( writer, 0x000A, 0 );
			writer.Flush();
		}

		#endregion
	}
}
