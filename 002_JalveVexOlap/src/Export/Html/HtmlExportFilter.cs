/*
 * Renders the data cube as a single HTML page. The head holds the title, the generator and
 * content-type meta tags, and a CSS block; the body holds one table. Writing the CSS block returns
 * a map from cell style to class name, which the table uses so that cells with a known style get a
 * class instead of inline CSS. The table is built in two passes over one grid: a TableTracer first
 * measures rows, columns and widths, then HtmlTableBulder fills an HtmlTable whose cells the
 * tracer locates.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace JalveVex.Olap.Export.Html {
    internal class HtmlExportFilter : ExportFilter {
        public HtmlExportFilter(DataCube dataCube)
            : base(dataCube) {
        }

        /// <summary>
        ///     Writes dataCube's content to stream. 
        /// </summary>
        /// <param name="stream">Stream to export content.</param>
        public override void Export(Stream stream) {
            // Disposing the StreamWriter flushes the UTF-8 text and also closes the stream passed
            // in.
            using (var writer = new StreamWriter(stream, System.Text.Encoding.UTF8)) {
                var htmlWriter = new HtmlWriter(writer);
                htmlWriter.WriteOpenTag("html");
                Hashtable styles = WriteHeader(htmlWriter, this.DataCube.StyleSheet, this.DataCube.Caption,
                                               "JalveVex.Olap.DataCube");
                htmlWriter.WriteOpenTag("body");
                WriteTable(htmlWriter, styles);
                htmlWriter.WriteCloseTag("body");
                htmlWriter.WriteCloseTag("html");
            }
        }

        private void WriteStyle(HtmlWriter writer, Hashtable styles, CellStyle style, string name, CellBorder border) {
            string content = HtmlWriter.GetStyle(style, border);
            // Hashtable.Add throws on a duplicate key, so none of the eight styles registered
            // below may compare equal to another.
            styles.Add(style, name);
            writer.WriteStyle(name, content);
        }

        private Hashtable WriteStyles(HtmlWriter writer, StyleSheet styleSheet) {
            writer.WriteOpenTag("style");
            writer.WtiteAttribute("type", "text/css");
            var styles = new Hashtable();
            WriteStyle(writer, styles, styleSheet.XDimensionStyle, "XDimension", styleSheet.DimensionBorder);
            WriteStyle(writer, styles, styleSheet.YDimensionStyle, "YDimension", styleSheet.DimensionBorder);
            // Only the even-row fact style gets a class; HtmlTable writes any other style a cell
            // carries inline.
            WriteStyle(writer, styles, styleSheet.EvenRowFactStyle, "Fact", styleSheet.FactBorder);
            WriteStyle(writer, styles, styleSheet.TotalStyle, "Total", styleSheet.FactBorder);
            WriteStyle(writer, styles, styleSheet.GroupTotalStyle, "GroupTotal", styleSheet.FactBorder);
            WriteStyle(writer, styles, styleSheet.MainTotalStyle, "MainTotal", styleSheet.FactBorder);
            WriteStyle(writer, styles, styleSheet.TableCaptionStyle, "TableCaption", CellBorder.Black);
            WriteStyle(writer, styles, styleSheet.FieldCaptionStyle, "FieldCaption", styleSheet.DimensionBorder);
            writer.WriteCloseTag("style");
            return styles;
        }

        private Hashtable WriteHeader(HtmlWriter writer, StyleSheet StyleSheet, string title, string generator) {
            writer.WriteOpenTag("head");
            writer.WriteOpenTag("title");
            writer.WriteText(title);
            writer.WriteCloseTag("title");

            writer.WriteOpenTag("meta");
            writer.WtiteAttribute("name", "Generator");
            writer.WtiteAttribute("content", generator);
            writer.WriteCloseTag("meta");

            writer.WriteOpenTag("meta");
            writer.WtiteAttribute("http-equiv", "Content-Type");
            writer.WtiteAttribute("content", "text/html;");
            writer.WtiteAttribute("charset", "UTF-8");
            writer.WriteCloseTag("meta");

            Hashtable styles = WriteStyles(writer, StyleSheet);
            writer.WriteCloseTag("head");
            return styles;
        }

        private void WriteTable(HtmlWriter writer, Hashtable styles) {
            var grid = new Grid(this.DataCube);
            grid.Size = new Size(int.MaxValue, int.MaxValue);
            var tracer = new TableTracer();
            grid.Build(tracer, Point.Empty);
            // The HTML table has one column fewer than the tracer, and HTML column i takes the
            // width of tracer column i + 1.
            var htmlTable = new HtmlTable(tracer.RowCount, tracer.ColumnCount - 1);
            htmlTable.RowHeight = grid.RowHeight;
            for (int i = 0; i < tracer.ColumnCount - 1; i++) {
                htmlTable.SetColumnWidth(i, tracer.GetColumnWidth(i + 1));
            }
            var builder = new HtmlTableBulder(htmlTable, tracer);
            // This second Build runs on the same grid with the same size and origin, so the bounds
            // it reports match the bounds the tracer recorded in the first pass.
            grid.Build(builder, Point.Empty);
            htmlTable.Write(writer, styles);
        }
    }
}
