using System.Drawing;

namespace JalveVex.Olap.Export.Excel
{
	/// <summary>
	/// The second-pass builder maps each grid rectangle to a table position through the tracer, as
	/// the HTML export does, and gives each cell the text the HTML export writes.
	/// </summary>
	internal class ExcelTableBuilder : IPivotTableBuilder
	{
		private ExcelTable table;
		private TableTracer tracer;

		/// <summary>
		/// Creates a builder that fills the table; the tracer must have recorded the same layout.
		/// </summary>
		public ExcelTableBuilder( ExcelTable table, TableTracer tracer )
		{
			this.table = table;
			this.tracer = tracer;
		}

		private void AddCell( Rectangle bounds, string text, CellStyle style, CellBorder border )
		{
			TableTracer.Cell tracerCell = tracer.GetCell( bounds );
			table.AddCell( tracerCell.Row, tracerCell.Column, tracerCell.RowSpan, tracerCell.ColumnSpan,
				text, style, border );
		}

		#region IPivotTableBuilder Members

		void IPivotTableBuilder.BuildFieldItem( PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift )
		{
			string text = param.Field.ValueToString( fieldItem.Value, true );
			AddCell( param.Bounds, text, param.CellStyle, param.Grid.DataCube.StyleSheet.DimensionBorder );
		}

		void IPivotTableBuilder.BuildFieldCaption( PivotTableBuilderParameter param )
		{
			AddCell( param.Bounds, param.Field.Caption, param.CellStyle, param.Grid.DataCube.StyleSheet.DimensionBorder );
		}

		void IPivotTableBuilder.BuildFact( PivotTableBuilderParameter param, double value )
		{
			string text = param.Field.ValueToString( value, param.Grid.DataCube.ShowZeroValues );
			AddCell( param.Bounds, text, param.CellStyle, param.Grid.DataCube.StyleSheet.FactBorder );
		}

		void IPivotTableBuilder.BuildCell( PivotTableBuilderParameter param, string caption )
		{
			AddCell( param.Bounds, caption, param.CellStyle, CellBorder.Black );
		}

		#endregion
	}
}
