/*
 * Collects pivot cells in a row-by-column array and writes them out as an HTML table. Each cell is
 * stored at its top-left position along with its row and column spans. Positions a span covers
 * stay null and are skipped on output, so a spanned cell appears once. The output is a header row
 * of empty th elements carrying the column widths, then one tr per row at the common RowHeight;
 * both values are converted from pixels to points.
 */
using System.Collections;

namespace JalveVex.Olap.Export.Html {
    internal class HtmlTable {
        #region Cell

        private class Cell {
            private CellStyle style;
            private CellBorder border;
            private int rowSpan;
            private int colSpan;
            private string text;

            #region Properties

            public CellStyle Style {
                get { return style; }
            }

            public CellBorder Border {
                get { return border; }
            }

            public int RowSpan {
                get { return rowSpan; }
            }

            public int ColSpan {
                get { return colSpan; }
            }

            public string Text {
                get { return text; }
            }

            #endregion

            public Cell(int rowSpan, int colSpan, string text, CellStyle style, CellBorder border) {
                this.rowSpan = rowSpan;
                this.colSpan = colSpan;
                this.text = text;
                this.style = style;
                this.border = border;
            }

            public void Write(HtmlWriter writer, Hashtable styles) {
                writer.WriteOpenTag("td");
                // A span of 1 is the HTML default, so the attribute is written only for larger
                // spans.
                if (RowSpan > 1) {
                    writer.WtiteAttribute("rowspan", RowSpan.ToString());
                }
                if (ColSpan > 1) {
                    writer.WtiteAttribute("colspan", ColSpan.ToString());
                }
                if (Style != null) {
                    // A style registered in the head's CSS block is referenced by its class name;
                    // an unregistered one is written as an inline style built from the cell's
                    // style and border. A null style writes neither.
                    string styleName = styles[Style] as string;
                    if (null != styleName) {
                        writer.WtiteAttribute("class", styleName);
                    } else {
                        writer.WtiteAttribute("style", HtmlWriter.GetStyle(Style, Border));
                    }
                }

                if (Text != null) {
                    // Empty text becomes a space, which WriteText turns into &nbsp; so the cell
                    // still renders. Null text leaves the cell empty.
                    writer.WriteText(Text.Length > 0 ? Text : " ");
                }
                writer.WriteCloseTag("td");
            }
        }

        #endregion

        private Cell[,] table;
        private int[] columnsWidths;

        public int RowHeight {
            get { return rowHeight; }
            set { rowHeight = value; }
        }

        private int rowHeight = 0;

        /// <summary>
        /// rowCount and colCount fix the table size, and AddCell and SetColumnWidth need indexes
        /// inside it.
        /// </summary>
        public HtmlTable(int rowCount, int colCount) {
            table = new Cell[rowCount, colCount];
            columnsWidths = new int[colCount];
        }


        public void AddCell(int rowNumber, int colNumber, int rowSpan, int colSpan, string text, CellStyle style,
                            CellBorder border) {
            // A second cell at the same position replaces the first.
            table[rowNumber, colNumber] = new Cell(rowSpan, colSpan, text, style, border);
        }

        public void SetColumnWidth(int colNumber, int width) {
            columnsWidths[colNumber] = width;
        }

        private void WriteHeader(HtmlWriter writer) {
            writer.WriteOpenTag("thead");
            writer.WriteOpenTag("tr");
            // Column widths appear only here, on one th per column; body cells carry no width of
            // their own.
            for (int i = 0; i < columnsWidths.Length; i++) {
                writer.WriteOpenTag("th");
                writer.WtiteAttribute("width", HtmlWriter.ConvertToPunct(columnsWidths[i]));
                writer.WriteCloseTag("th");
            }
            writer.WriteCloseTag("tr");
            writer.WriteCloseTag("thead");
        }

        private void WriteBody(HtmlWriter writer, Hashtable styles) {
            // GetUpperBound(n) + 1 is the length of that dimension; with zero rows the loop writes
            // an empty tbody.
            int rowCount = table.GetUpperBound(0) + 1;
            int colCount = table.GetUpperBound(1) + 1;
            writer.WriteOpenTag("tbody");
            // Converted once, since every row gets the same height.
            string rowHeight = HtmlWriter.ConvertToPunct(RowHeight);
            for (int i = 0; i < rowCount; i++) {
                writer.WriteOpenTag("tr");
                writer.WtiteAttribute("height", rowHeight);
                for (int j = 0; j < colCount; j++) {
                    // Null marks a position covered by another cell's span, or one the builder
                    // never filled.
                    if (null != table[i, j]) {
                        table[i, j].Write(writer, styles);
                    }
                }
                writer.WriteCloseTag("tr");
            }
            writer.WriteCloseTag("tbody");
        }

        public void Write(HtmlWriter writer, Hashtable styles) {
            writer.WriteOpenTag("table");
            // With zero border, spacing and padding, all lines come from each cell's CSS border.
            writer.WtiteAttribute("border", "0");
            writer.WtiteAttribute("cellspacing", "0");
            writer.WtiteAttribute("cellpadding", "0");
            WriteHeader(writer);
            WriteBody(writer, styles);
            writer.WriteCloseTag("table");
        }
    }
}
