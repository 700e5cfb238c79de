/*
 * Paints grid headers, buttons, icons and splitters with Windows visual styles. When the
 * application is not themed it falls back to plain gray outlines, with plus or minus marks for
 * tree icons. Themed parts go through DrawThemedElement, which opens theme data against a shared
 * window handle, borrows the Graphics device context and draws the requested part and state
 * clipped to the current clip bounds. Fact cells and arrow icons are drawn by the shared Painter
 * helpers instead of the theme.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.Olap.Windows.Forms
{
    [System.ComponentModel.TypeConverter(typeof(Utilities.GenericTypeConverter))]
    public class XPPainter:Painter
    {
        private static readonly IntPtr handle;
        private static readonly TextBox _textBox;
        /// <summary>
        /// Reading Handle forces the hidden TextBox to create its window once per type, giving
        /// OpenThemeData a window handle that every instance shares.
        /// </summary>
        static XPPainter()
        {
            _textBox = new TextBox();
            handle = _textBox.Handle;
        }

        [JalveVex.Olap.Utilities.DesignConstructor]
        public XPPainter()
        {
        }
        /// <summary>
        /// Builds a new default CellStyle on each call (Arial 10, black on white, centered), so
        /// header and caption text is drawn with those defaults.
        /// </summary>
        private CellStyle GetCellStyle()
        {
            CellStyle result = new CellStyle();
            return result;
        }
        public override void DrawButton(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, System.Windows.Forms.ButtonState state)
        {
            int part = 1;
            int stateId = 1;
            // Normal, Flat, Pushed and Inactive map to theme states 1 to 4; any other ButtonState,
            // such as Checked, keeps state 1.
            switch (state)
            {
                case ButtonState.Normal:
                    stateId = 1;
                    break;
                case ButtonState.Flat:
                    stateId = 2;
                    break;
                case ButtonState.Pushed:
                    stateId = 3;
                    break;
                case ButtonState.Inactive:
                    stateId = 4;
                    break;
            }

            // Grows the rectangle by one pixel on every side; for example, (10, 10, 20, 20)
            // becomes (9, 9, 22, 22).
            bounds = new Rectangle(bounds.X - 1, bounds.Y - 1, bounds.Width + 2, bounds.Height + 2);

            this.DrawThemedElement(graphics, "BUTTON", bounds, part, stateId);
        }

        public override void DrawDimensionCell(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, System.Drawing.Point startDrawPosition)
        {
            this.DrawThemedElement(graphics, "HEADER", bounds, 1, 1);
            Painter.DrawText(graphics, this.GetShiftRectangle(bounds, startDrawPosition), text, GetCellStyle());
        }
        public override void DrawTextCell(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, CellStyle cellStyle, CellBorder border, string text)
        {
            Painter.DrawFact(graphics, bounds, text, -1, cellStyle, border);
        }
        public override void DrawProgressCell(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, double value)
        {
            Painter.DrawFact(graphics, bounds, text, value, cellStyle, border);
        }
        public override void DrawFieldCaption(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, System.Drawing.Size clientSize)
        {
            this.DrawThemedElement(graphics, "HEADER", bounds, 1, 1);
            // The text rectangle keeps the cell's origin but takes its size from clientSize rather
            // than from bounds.
            Painter.DrawText(graphics, new Rectangle(bounds.X, bounds.Y, clientSize.Width, clientSize.Height), text, GetCellStyle());
        }
        public override void DrawCollapseIcon(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool isCollapse)
        {
            // When isCollapse is true this selects state 1, which the unthemed fallback draws as a
            // plus; when false it selects state 2, drawn as a minus.
            this.DrawThemedElement(graphics, "TREEVIEW", bounds, 2, isCollapse ? 1 : 2);
        }
        public override void DrawSortIcon(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool isActive, Direction direct)
        {
            Brush brush = isActive ? Brushes.Black : Brushes.DarkGray;
            Painter.DrawArrow(graphics, Painter.GetScaleRectangle(bounds, 0.5f), brush, direct);
        }
        public override void DrawDropIcon(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, bool isActive, bool select)
        {
            // Inactive icons are dark gray; active ones are blue when selected and black
            // otherwise. The arrow is drawn in the bounds scaled by 0.5 through GetScaleRectangle.
            Brush brush = isActive ? (select ? Brushes.Blue : Brushes.Black) : Brushes.DarkGray;
            Painter.DrawTriangleArrow(graphics, Painter.GetScaleRectangle(bounds, 0.5f), brush, Direction.TopDown);
        }
        public override void DrawShiftIcon(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, Direction direct)
        {
            Painter.DrawTriangleArrow(graphics, Painter.GetScaleRectangle(bounds, 0.5f), Brushes.Black, direct);
        }
        public override void DrawSplitterLine(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds)
        {
            // A zero width or height is widened to 4 pixels so the themed button has area to draw
            // in; when both are zero, only the width changes.
            if (bounds.Width == 0)
                bounds.Width = 4;
            else
                if (bounds.Height == 0)
                bounds.Height = 4;
            this.DrawThemedElement(graphics, "BUTTON", bounds, 1, 1);
        }
        public override void DrawTitle(System.Drawing.Graphics graphics, System.Drawing.Rectangle bounds, CellStyle cellStyle, string text)
        {
            this.DrawThemedElement(graphics, "HEADER", bounds, 1, 1);
            Painter.DrawTextCell(graphics, bounds, text, cellStyle);
        }

        private Theme.RECT GetClip(Graphics graphics)
        {
            RectangleF rclip = graphics.ClipBounds;
            Rectangle rect = new Rectangle((int)rclip.X, (int)rclip.Y, (int)rclip.Width, (int)rclip.Height);
            // An empty clip falls back to a rectangle from the origin spanning Int32.MaxValue in
            // each direction, which leaves drawing effectively unclipped.
            if (rect != Rectangle.Empty)
            {
                return new Theme.RECT(rect);
            }
            return new Theme.RECT(new Rectangle(0, 0, Int32.MaxValue, Int32.MaxValue));
        }

        private void DrawThemedElement(Graphics graphics, string className, Rectangle bounds, int partId, int stateId)
        {
            // On the unthemed path a gray outline is drawn, plus, for TREEVIEW only, a plus or
            // minus inset by 2 pixels; for example, bounds (0, 0, 12, 12) give (2, 2, 8, 8). The
            // method then returns without touching the theme API.
            if (Theme.IsApplicationThemed == false)
            {
                graphics.DrawRectangle(Pens.Gray, bounds);
                if (className == "TREEVIEW")
                {
                    Rectangle rect = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);
                    switch (stateId)
                    {
                        case 1:
                            Painter.DrawPlus(graphics, rect, Pens.Black);
                            break;
                        default:
                            Painter.DrawMinus(graphics, rect, Pens.Black);
                            break;
                    }
                }
                return;
            }

            Theme.RECT rectClip = GetClip(graphics);
            // The theme handle is opened on every call and closed in finally, so no theme state is
            // kept between draws.
            IntPtr hTheme = Theme.OpenThemeData(handle, className);
            // While the HDC is held the Graphics object cannot draw on its own, so the HDC is
            // released in finally even if DrawThemeBackground throws.
            IntPtr hdc = graphics.GetHdc();
            try
            {
                // If OpenThemeData returns no handle for the class, nothing is drawn for this
                // element.
                if (hTheme != IntPtr.Zero)
                {
                    Theme.RECT rect = new Theme.RECT(bounds);
                    Theme.DrawThemeBackground(hTheme, hdc, partId, stateId, ref rect, ref rectClip);
                }
            }
            finally
            {
                graphics.ReleaseHdc(hdc);
                Theme.CloseThemeData(hTheme);
            }
        }
    }
}
