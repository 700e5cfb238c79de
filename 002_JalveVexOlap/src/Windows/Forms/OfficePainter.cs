/*
 * Implements the painter with fixed named colours and routes each cell kind through the base
 * helpers. Dimension cells and captions fill their whole bounds but lay text out in a shifted or
 * resized rectangle, while plain text and progress cells both go through DrawFact; plain cells
 * pass -1, so no bar is drawn. Icons are drawn at 60% of their bounds around the same centre.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Olap.Utilities;

namespace JalveVex.Olap.Windows.Forms
{
    [TypeConverter(typeof(GenericTypeConverter))]
    public class OfficePainter : Painter
    {
        [DesignConstructor]
        public OfficePainter() : base()
        {
        }

        public override void DrawButton( Graphics graphics, Rectangle bounds, ButtonState state)
        {
            // Black outline for every state except Inactive, which is dark gray.
            graphics.DrawRectangle(state != ButtonState.Inactive ? Pens.Black : Pens.DarkGray, bounds );
        }

        public override void DrawDimensionCell( Graphics graphics, Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, Point startDrawPosition)
        {
            // Text starts at startDrawPosition inside the cell but still ends at the cell's right
            // and bottom edges.
            Rectangle textBounds = GetShiftRectangle(bounds, startDrawPosition);
			DrawTextCell( graphics, bounds, textBounds,  text,  cellStyle );
            DrawBorder(graphics, bounds, border);
        }

        public override void DrawTextCell( Graphics graphics, Rectangle bounds, CellStyle cellStyle, CellBorder border, string text)
        {
			DrawFact( graphics, bounds, text, - 1, cellStyle, border );
        }

        public override void DrawProgressCell(Graphics graphics, Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, double value)
        {
            DrawFact( graphics, bounds, text, value, cellStyle, border );
        }

        public override void DrawFieldCaption(Graphics graphics, Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, Size clientSize)
        {
            // The background fills bounds, while the text is laid out in a rectangle of clientSize
            // anchored at the same top-left corner.
            DrawTextCell( graphics, bounds, new Rectangle(bounds.Location, clientSize ),  text,  cellStyle );
            DrawBorder(graphics, bounds, border);
        }

        public override void DrawCollapseIcon(Graphics graphics, Rectangle bounds, bool isCollapse)
        {
            // Shrinks one pixel on each side so the frame sits inside the cell; a plus marks the
            // collapsed state and a minus the expanded one.
            bounds = new Rectangle(bounds.X+1, bounds.Y+1, bounds.Width-2, bounds.Height-2);
            graphics.FillRectangle( Brushes.White, bounds );
            graphics.DrawRectangle(Pens.DarkGray, bounds);
            Pen pen = new Pen(Color.Black, 1);
            RectangleF iconBounds = GetScaleRectangle(bounds, 0.6f );
            if( isCollapse)
            {
                DrawPlus(graphics, iconBounds, pen );
            } else {
                DrawMinus(graphics, iconBounds, pen);
            }
            pen.Dispose();
        }

        public override void DrawSortIcon(Graphics graphics, Rectangle bounds, bool isActive, Direction direct)
        {
            Brush brush = isActive ? Brushes.Black : Brushes.DarkGray;
            DrawArrow( graphics, GetScaleRectangle(bounds, 0.6f), brush, direct);
        }

        public override void DrawDropIcon( Graphics graphics, Rectangle bounds, bool isActive, bool select )
        {
            // Brushes members are shared and are not disposed here; the icon is blue when active
            // and selected, black when only active, dark gray otherwise, and it always points
            // down.
            Brush brush = isActive ? select ? Brushes.Blue : Brushes.Black : Brushes.DarkGray;
            DrawTriangleArrow( graphics, GetScaleRectangle( bounds, 0.6f), brush, Direction.TopDown );
        }

        public override void DrawShiftIcon(Graphics graphics, Rectangle bounds, Direction direct)
        {
            DrawTriangleArrow( graphics, GetScaleRectangle( bounds, 0.6f), Brushes.Black, direct );
        }

        public override void DrawSplitterLine(Graphics graphics, Rectangle bounds)
        {
            // The line runs from the top-left to the bottom-right corner, so bounds of zero width
            // or height give a straight vertical or horizontal 3-pixel dashed line.
            Pen pen = new Pen(Brushes.Gray, 3);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
            graphics.DrawLine(pen, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom );
            pen.Dispose();
        }

        public override void DrawTitle(Graphics graphics, Rectangle bounds, CellStyle cellStyle, string text)
        {
            DrawTextCell( graphics, bounds, text, cellStyle );
            graphics.DrawRectangle( Pens.Black, bounds );
        }
    }
}
