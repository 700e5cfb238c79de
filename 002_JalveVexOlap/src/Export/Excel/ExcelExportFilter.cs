using System.Drawing;
using System.IO;

namespace JalveVex.Olap.Export.Excel
{
	/// <summary>
	/// Exports the pivot table as an Excel 97 workbook: a BIFF8 "Workbook" stream in an OLE
	/// compound file, with the cell texts, merged spans, column widths and the style sheet's fonts,
	/// colours and borders.
	/// </summary>
	internal class ExcelExportFilter : ExportFilter
	{
		/// <summary>
		/// Creates a filter for the cube.
		/// </summary>
		public ExcelExportFilter( DataCube dataCube )
			: base( dataCube )
		{
		}

		/// <summary>
		/// Writes the cube's pivot table to the stream, which must be seekable and is left open.
		/// </summary>
		public override void Export( Stream stream )
		{
			// The grid is built twice, as in the HTML export: the tracer pass records rows, columns
			// and widths, and the builder pass looks each cell up in it. The table leaves out the
			// tracer's column 0, so table column i takes the width of tracer column i + 1.
			Grid grid = new Grid( this.DataCube );
			grid.Size = new Size( int.MaxValue, int.MaxValue );
			TableTracer tracer = new TableTracer();
			grid.Build( tracer, Point.Empty );
			ExcelTable table = new ExcelTable( tracer.RowCount, tracer.ColumnCount - 1 );
			table.RowHeight = grid.RowHeight;
			for ( int i = 0; i < tracer.ColumnCount - 1; i++ )
			{
				table.SetColumnWidth( i, tracer.GetColumnWidth( i + 1 ) );
			}
			grid.Build( new ExcelTableBuilder( table, tracer ), Point.Empty );

			// The workbook stream is built whole first: its BOUNDSHEET needs the sheet's offset,
			// and the OLE stream takes its data in one write.
			MemoryStream workbook = new MemoryStream();
			table.Write( workbook, this.DataCube.Caption );
			OleDocument document = new OleDocument( stream );
			OleStream oleStream = document.CreateStream( "Workbook" );
			oleStream.Write( workbook.GetBuffer(), 0, (int)workbook.Length );
			document.Flush();
		}
	}
}
