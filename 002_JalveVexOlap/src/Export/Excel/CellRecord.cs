using System.IO;

namespace JalveVex.Olap.Export.Excel
{
	/// <summary>
	/// A cell record of a BIFF8 worksheet. The body written here (row, column, XF index) is a
	/// complete BLANK record, so a subclass that only overrides IdRecord writes an empty formatted
	/// cell; subclasses with a value append it through DataLength and WriteData.
	/// </summary>
	internal abstract class CellRecord
	{
		#region Fields

		private int row;
		private int col;
		private int formatIndex;

		#endregion

		/// <summary>
		/// Creates the record of a cell.
		/// </summary>
		/// <param name="row">The zero-based row.</param>
		/// <param name="col">The zero-based column.</param>
		/// <param name="formatIndex">The index of the cell's XF record.</param>
		protected CellRecord( int row, int col, int formatIndex )
		{
			this.row = row;
			this.col = col;
			this.formatIndex = formatIndex;
		}

		#region Properties

		/// <summary>
		/// Gets the BIFF record type.
		/// </summary>
		public abstract int IdRecord { get; }

		/// <summary>
		/// Gets the number of bytes WriteData appends after row, column and XF index.
		/// </summary>
		protected virtual int DataLength
		{
			get
			{
				return 0;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Appends the cell's value to the record body.
		/// </summary>
		protected virtual void WriteData( BinaryWriter writer )
		{
		}

		/// <summary>
		/// Writes the whole record: type, body length, row, column, XF index and the value.
		/// </summary>
		public void Write( BinaryWriter writer )
		{
			writer.Write( (ushort)IdRecord );
			writer.Write( (ushort)( 6 + DataLength ) );
			writer.Write( (ushort)row );
			writer.Write( (ushort)col );
			writer.Write( (ushort)formatIndex );
			WriteData( writer );
		}

		#endregion
	}
}
