using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace JalveVex.Olap.Export.Excel
{
	/// <summary>
	/// The formats of a BIFF8 workbook: one cell XF (with its own FONT) for each distinct pair of
	/// CellStyle and CellBorder, and a PALETTE holding their colours.
	/// </summary>
	internal class ExcelStyleTable
	{
		#region Fields

		/// <summary>
		/// XFs 0-14 are the style XFs and 15 the default cell XF that BIFF8 readers expect, so the
		/// first cell XF of a style is 16.
		/// </summary>
		private const int FirstFormatIndex = 16;

		/// <summary>
		/// Colour indexes 0-7 are fixed; the PALETTE record defines the 56 colours from index 8.
		/// </summary>
		private const int FirstColorIndex = 8;
		private const int PaletteSize = 56;

		private ArrayList styles = new ArrayList();
		private ArrayList borders = new ArrayList();
		private ArrayList colors = new ArrayList();

		#endregion

		#region Methods

		/// <summary>
		/// Gets the XF index of a style and border, adding an XF for a pair not seen before. Styles
		/// are told apart by reference and borders by their colours.
		/// </summary>
		public int GetFormatIndex( CellStyle style, CellBorder border )
		{
			for ( int i = 0; i < styles.Count; i++ )
			{
				if ( styles[ i ] == style && borders[ i ].Equals( border ) )
				{
					return FirstFormatIndex + i;
				}
			}
			styles.Add( style );
			borders.Add( border );
			return FirstFormatIndex + styles.Count - 1;
		}

		/// <summary>
		/// Writes the FONT, XF, STYLE and PALETTE records of the workbook globals.
		/// </summary>
		public void Write( BinaryWriter writer )
		{
			// Font 0 is the workbook's default font, Arial 10 in the automatic colour (0x7FFF).
			WriteFont( writer, "Arial", 200, 0, 0x7FFF, 400, 0 );
			foreach ( CellStyle style in styles )
			{
				Font font = style.Font;
				WriteFont( writer, font.Name, (int)Math.Round( font.SizeInPoints * 20 ),
					( font.Italic ? 0x02 : 0 ) | ( font.Strikeout ? 0x08 : 0 ), GetColorIndex( style.ForeColor ),
					font.Bold ? 700 : 400, font.Underline ? 1 : 0 );
			}

			// 0xFFF5: locked, a style XF, no parent style. Both defaults align to the bottom (0x20)
			// and use the automatic pattern colours 0x40 and 0x41.
			for ( int i = 0; i < FirstFormatIndex - 1; i++ )
			{
				WriteXF( writer, 0, 0xFFF5, 0x20, 0, 0, 0, 0x20C0 );
			}
			WriteXF( writer, 0, 0x0001, 0x20, 0, 0, 0, 0x20C0 );
			for ( int i = 0; i < styles.Count; i++ )
			{
				WriteCellXF( writer, i, (CellStyle)styles[ i ], (CellBorder)borders[ i ] );
			}

			// STYLE: the built-in "Normal" style on XF 0.
			ExcelTable.WriteRecordHeader( writer, 0x0293, 4 );
			writer.Write( (ushort)0x8000 );
			writer.Write( (byte)0 );
			writer.Write( (byte)0xFF );

			ExcelTable.WriteRecordHeader( writer, 0x0092, 2 + PaletteSize * 4 );
			writer.Write( (ushort)PaletteSize );
			for ( int i = 0; i < PaletteSize; i++ )
			{
				int rgb = i < colors.Count ? (int)colors[ i ] : 0;
				writer.Write( (byte)( rgb >> 16 ) );
				writer.Write( (byte)( rgb >> 8 ) );
				writer.Write( (byte)rgb );
				writer.Write( (byte)0 );
			}
		}

		/// <summary>
		/// Gets the palette index of a colour, adding the colour to the palette when it is new.
		/// </summary>
		private int GetColorIndex( Color color )
		{
			int rgb = color.ToArgb() & 0xFFFFFF;
			int index = colors.IndexOf( rgb );
			if ( index < 0 )
			{
				index = colors.Add( rgb );
			}
			return FirstColorIndex + index;
		}

		/// <summary>
		/// Gets the XF border style of a line: none for a transparent colour, as the HTML export
		/// draws it, and a thin solid line otherwise.
		/// </summary>
		private static int GetLineStyle( Color color )
		{
			return (int)( color.A == 0 ? LineStyle.None : LineStyle.Solid );
		}

		private int GetLineColorIndex( Color color )
		{
			return color.A == 0 ? 0 : GetColorIndex( color );
		}

		private static void WriteFont( BinaryWriter writer, string name, int height, int flags, int colorIndex,
			int weight, int underline )
		{
			ExcelTable.WriteRecordHeader( writer, 0x0031, 16 + name.Length * 2 );
			writer.Write( (ushort)height );
			writer.Write( (ushort)flags );
			writer.Write( (ushort)colorIndex );
			writer.Write( (ushort)weight );
			// Neither superscript nor subscript.
			writer.Write( (ushort)0 );
			writer.Write( (byte)underline );
			// Font family, character set and a reserved byte.
			writer.Write( (byte)0 );
			writer.Write( (byte)0 );
			writer.Write( (byte)0 );
			ExcelTable.WriteString( writer, name, false );
		}

		private static void WriteXF( BinaryWriter writer, int font, int flags, int alignment, int usedAttributes,
			int border1, int border2, int patternColors )
		{
			ExcelTable.WriteRecordHeader( writer, 0x00E0, 20 );
			writer.Write( (ushort)font );
			// Number format 0 is General.
			writer.Write( (ushort)0 );
			writer.Write( (ushort)flags );
			writer.Write( (byte)alignment );
			// No rotation, no indent.
			writer.Write( (byte)0 );
			writer.Write( (byte)0 );
			writer.Write( (byte)usedAttributes );
			writer.Write( border1 );
			writer.Write( border2 );
			writer.Write( (ushort)patternColors );
		}

		/// <summary>
		/// Writes the cell XF of style number i, whose font is the FONT record written for it.
		/// </summary>
		private void WriteCellXF( BinaryWriter writer, int i, CellStyle style, CellBorder border )
		{
			// Font records are numbered from 0 but skip index 4, and font 0 is the default font.
			int font = i + 1 < 4 ? i + 1 : i + 2;

			// ContentAlignment takes one bit per cell of a 3x3 grid, four bits per row from the top.
			// The XF has horizontal 1, 2, 3 = left, centre, right and vertical 0, 1, 2 = top,
			// middle, bottom.
			int align = (int)style.ContentAlignment;
			int vertical = align >= 0x100 ? 2 : align >= 0x10 ? 1 : 0;
			int horizontal = align >> ( 4 * vertical );
			if ( horizontal == 4 )
			{
				horizontal = 3;
			}

			Color vertLine = border.VerticalLineColor;
			Color horzLine = border.HorizontalLineColor;
			int border1 = GetLineStyle( vertLine ) | GetLineStyle( vertLine ) << 4 |
				GetLineStyle( horzLine ) << 8 | GetLineStyle( horzLine ) << 12 |
				GetLineColorIndex( vertLine ) << 16 | GetLineColorIndex( vertLine ) << 23;
			int border2 = GetLineColorIndex( horzLine ) | GetLineColorIndex( horzLine ) << 7;

			// A transparent background gets no fill; any other one a solid pattern (1) in its colour.
			// 0x41 is the automatic pattern background.
			int patternColors = 0x40 | 0x41 << 7;
			if ( style.BackColor.A != 0 )
			{
				border2 |= 1 << 26;
				patternColors = GetColorIndex( style.BackColor ) | 0x41 << 7;
			}

			// 0x0001: locked, parent style XF 0. 0xF8: font, alignment, border, pattern and
			// protection are set here rather than taken from the parent.
			WriteXF( writer, font, 0x0001, horizontal | vertical << 4, 0xF8, border1, border2, patternColors );
		}

		#endregion
	}
}
