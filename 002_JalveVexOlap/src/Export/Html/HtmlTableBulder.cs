/*
 * Receives the grid's callbacks for field items, field captions, facts and plain cells, and turns
 * each one into an HtmlTable cell. The TableTracer filled by an earlier pass over the same grid
 * maps each callback's bounds to a row, a column and spans. The text is passed on unescaped;
 * HtmlWriter escapes it when it writes the table.
 */
using System.Drawing;

namespace JalveVex.Olap.Export.Html {
    internal class HtmlTableBulder : IPivotTableBuilder {
        private HtmlTable table;
        private TableTracer tracer;

        public HtmlTableBulder(HtmlTable table, TableTracer tracer) {
            this.table = table;
            this.tracer = tracer;
        }

        private void AddCell(Rectangle bounds, string text, CellStyle style, CellBorder border) {
            TableTracer.Cell tracerCell = tracer.GetCell(bounds);
            table.AddCell(tracerCell.Row, tracerCell.Column, tracerCell.RowSpan, tracerCell.ColumnSpan,
                          text, style, border);
        }

        #region IPivotTableBuilder Members

        void IPivotTableBuilder.BuildFieldItem(PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift) {
            // Field item values are always formatted with the flag set to true, while facts follow
            // the cube's ShowZeroValues.
            string text = param.Field.ValueToString(fieldItem.Value, true);
            AddCell(param.Bounds, text, param.CellStyle, param.Grid.DataCube.StyleSheet.DimensionBorder);
        }

        void IPivotTableBuilder.BuildFieldCaption(PivotTableBuilderParameter param) {
            AddCell(param.Bounds, param.Field.Caption, param.CellStyle, param.Grid.DataCube.StyleSheet.DimensionBorder);
        }

        void IPivotTableBuilder.BuildFact(PivotTableBuilderParameter param, double value) {
            string text = param.Field.ValueToString(value, param.Grid.DataCube.ShowZeroValues);
            AddCell(param.Bounds, text, param.CellStyle, param.Grid.DataCube.StyleSheet.FactBorder);
        }

        void IPivotTableBuilder.BuildCell(PivotTableBuilderParameter param, string caption) {
            // Plain cells always get a black border rather than a border from the style sheet.
            AddCell(param.Bounds, caption, param.CellStyle, CellBorder.Black);
        }

        #endregion
    }
}
