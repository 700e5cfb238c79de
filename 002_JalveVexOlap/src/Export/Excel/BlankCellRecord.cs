/*
 * Defines a cell record that reports a fixed record id and passes only its row, column and format
 * index to CellRecord.
 */
namespace JalveVex.Olap.Export.Excel
{
    internal class BlankCellRecord : CellRecord
    {
        public override int IdRecord
        {
            get { return 0x201; }
        }

        public BlankCellRecord( int row, int col, int formatIndex )
            : base( row, col, formatIndex )
        {
        }
    }
}
