using System.IO;

namespace JalveVex.Olap.Export.Excel
{
	/// <summary>
	/// A text cell: the BLANK body of CellRecord followed by the text as a UTF-16 string.
	/// </summary>
	internal class LabelCellRecord : CellRecord
	{
		private string text;

		public override int IdRecord
		{
			// 0x204 is the LABEL record type in the BIFF format.
			get { return 0x204; }
		}

		/// <summary>
		/// Creates a text cell. BIFF8 allows at most 255 characters in a LABEL record, so a longer
		/// text is cut there.
		/// </summary>
		public LabelCellRecord( int row, int col, int formatIndex, string text )
			: base( row, col, formatIndex )
		{
			this.text = text.Length > 255 ? text.Substring( 0, 255 ) : text;
		}

		protected override int DataLength
		{
			get
			{
				return 3 + text.Length * 2;
			}
		}

		protected override void WriteData( BinaryWriter writer )
		{
			ExcelTable.WriteString( writer, text, true );
		}
	}
}
