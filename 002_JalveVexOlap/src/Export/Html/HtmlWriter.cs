/*
 * Writes HTML and CSS text to a TextWriter one piece at a time. WriteOpenTag leaves the start tag
 * open, as "<td" with no ">", so that WtiteAttribute can append attributes; the next tag, text or
 * style rule closes it. The static helpers turn a CellStyle and a CellBorder into a CSS
 * declaration string, which is used both for class rules and for inline styles.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace JalveVex.Olap.Export.Html {
    internal class HtmlWriter {
        private TextWriter writer;
        /// <summary>
        /// True from WriteOpenTag until the next write that must follow a finished start tag.
        /// </summary>
        private bool isOpenOpeningTag = false;

        public HtmlWriter(TextWriter writer) {
            this.writer = writer;
        }

        private void CloseOpeningTag() {
            if (isOpenOpeningTag) {
                writer.Write(">");
            }
            isOpenOpeningTag = false;
        }

        public void WriteOpenTag(string tagName) {
            CloseOpeningTag();
            isOpenOpeningTag = true;
            writer.Write("<" + tagName);
        }

        /// <summary>
        /// The end tag is always written in full, so an element opened and closed at once gives
        /// "&lt;meta ...&gt;&lt;/meta&gt;".
        /// </summary>
        public void WriteCloseTag(string tagName) {
            CloseOpeningTag();
            writer.Write("</" + tagName + ">");
        }

        /// <summary>
        /// This does not close the start tag or escape the value, so it must come directly after
        /// WriteOpenTag or another attribute, and the value must contain no quote.
        /// </summary>
        public void WtiteAttribute(string attributeName, string value) {
            writer.Write(" " + attributeName + "=\"" + value + "\"");
        }

        public void WriteText(string text) {
            CloseOpeningTag();
            // "&" is replaced first so that the entities added next are not escaped again. Spaces
            // become &nbsp; so runs of spaces are kept.
            text = text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(" ", "&nbsp;");
            writer.Write(text);
        }

        public void WriteStyle(string name, string style) {
            CloseOpeningTag();
            // Emits a CSS class rule such as ".Fact {border-left:...;}".
            writer.Write("." + name + " ");
            writer.Write("{" + style + "}");
        }

        public static string ConvertToPunct(int value) {
            // Converts pixels at 96 per inch to points at 72 per inch: 100 gives "75.00pt" and 37
            // gives "27.75pt". The invariant culture keeps the decimal separator a dot.
            float dest = value*72f/96;
            return dest.ToString("0.00", CultureInfo.InvariantCulture) + "pt";
        }

        #region Auxiliary

        public static string GetStyle(CellStyle style, CellBorder border) {
            var sb = new StringBuilder();
            sb.Append(GetBorder(border));
            sb.Append(GetFont(style.Font));
            sb.Append(GetTextColor(style.ForeColor));
            sb.Append(GetBackgroundColor(style.BackColor));
            sb.Append(GetHAlign(style.ContentAlignment));
            sb.Append(GetVAlign(style.ContentAlignment));
            return sb.ToString();
        }

        private static string GetBorderLine(string sideName, Color color) {
            // A transparent colour gets a zero-width line. ColorTranslator.ToHtml writes a known
            // colour by name and any other colour as #RRGGBB.
            string borderWidth = (color.A == 0) ? "0" : "1";
            return "border-" + sideName + ":" + borderWidth + " solid " + ColorTranslator.ToHtml(color) + ";";
        }

        private static string GetBorder(CellBorder border) {
            // The vertical line colour serves left and right, the horizontal one top and bottom.
            return GetBorderLine("left", border.VerticalLineColor) +
                   GetBorderLine("right", border.VerticalLineColor) +
                   GetBorderLine("top", border.HorizontalLineColor) +
                   GetBorderLine("bottom", border.HorizontalLineColor);
        }

        private static string GetFont(Font font) {
            string res = "font:";
            if (font.Bold) {
                res += "bold ";
            }
            if (font.Italic) {
                res += "italic ";
            }
            // The size is truncated to whole points, so 8.25 becomes 8, and GetName(0) takes the
            // family name in the neutral language, giving e.g. "font:bold italic 8pt <family>;".
            res +=
                ((int) font.SizeInPoints).ToString() + "pt " +
                font.FontFamily.GetName(0) + ";";
            return res;
        }

        private static string GetTextColor(Color color) {
            return "color:" + ColorTranslator.ToHtml(color) + ";";
        }

        private static string GetBackgroundColor(Color color) {
            return "background-color:" + ColorTranslator.ToHtml(color) + ";";
        }

        private static string GetVAlign(ContentAlignment align) {
            // The top row of alignments maps to top and the bottom row to bottom; the middle row
            // and anything else map to middle.
            switch (align) {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return "vertical-align:top;";
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return "vertical-align:bottom;";
                default:
                    return "vertical-align:middle;";
            }
        }

        private static string GetHAlign(ContentAlignment align) {
            // The right column maps to right and the centre column to center; the left column and
            // anything else map to left.
            switch (align) {
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    return "text-align:right;";
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    return "text-align:center;";
                default:
                    return "text-align:left;";
            }
        }

        #endregion
    }
}
