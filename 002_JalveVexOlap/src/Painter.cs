/*
 * Defines the drawing contract for a grid's cells, captions, buttons and icons: subclasses
 * implement the abstract Draw members, and the protected static helpers give them shared building
 * blocks. Cell helpers first fill a background brush chosen from a CellStyle, then lay text out
 * with alignment taken from that style, and some then stroke a border from a CellBorder. Icon
 * helpers save the Graphics state, move the origin to the centre of the target rectangle, rotate
 * by an angle derived from a Direction, fill a shape built around that origin, and restore the
 * state so the caller's transform and smoothing are left as they were.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using JalveVex.Olap.Utilities;

namespace JalveVex.Olap
{
	[Editor(typeof(FactoryTypeEditor), typeof (UITypeEditor))]
	public abstract class Painter
	{
	    protected Painter()
		{
    	}
        public abstract void DrawFieldCaption(Graphics graphics, Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, Size clientSize);
        public abstract void DrawButton(Graphics graphics, Rectangle bounds, ButtonState state);
        public abstract void DrawDimensionCell(Graphics graphics, Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, Point startTextPosition);
        public abstract void DrawProgressCell(Graphics graphics,Rectangle bounds, CellStyle cellStyle, CellBorder border, string text, double value);
        public abstract void DrawTextCell(Graphics graphics, Rectangle bounds, CellStyle cellStyle, CellBorder border, string text);
        public abstract void DrawSortIcon(Graphics graphics, Rectangle bounds, bool isActive, Direction direct);
        public abstract void DrawShiftIcon(Graphics graphics, Rectangle bounds, Direction direct);
        public abstract void DrawDropIcon(Graphics graphics, Rectangle bounds, bool isActive, bool select);
        public abstract void DrawCollapseIcon(Graphics graphics, Rectangle bounds, bool isCollapse);
        public abstract void DrawSplitterLine(Graphics graphics, Rectangle bounds);
        public abstract void DrawTitle(Graphics graphics, Rectangle bounds, CellStyle cellStyle, string text);
        /// <summary>
        /// Measures on a screen-based Graphics with a fixed 10-point font and returns the width in
        /// floating-point pixels; the temporary Graphics and font are both disposed before
        /// returning.
        /// </summary>
        public virtual float GetCaptionStringWidth(Graphics graphics, string text)
        {
            using (Graphics fornGraphics = Graphics.FromHwnd(IntPtr.Zero))
            using (Font font = new Font("Arial", 10))
            {
                return fornGraphics.MeasureString(text, font ).Width;                
            }
        }

        /// <summary>
        /// Moves the top-left corner by shift while the right and bottom edges stay put, so the
        /// rectangle shrinks; bounds (10,10,100,20) with shift (15,2) gives (25,12,85,18).
        /// </summary>
        [ExcludeDocumentation]
        protected Rectangle GetShiftRectangle(Rectangle bounds, Point shift)
        {
            Point location = new Point(bounds.X + shift.X, bounds.Y + shift.Y);
            return new Rectangle(location, new Size(bounds.Right - location.X, bounds.Bottom - location.Y));
        }

        /// <summary>
        /// Scales around the centre: on each axis the origin moves in by half the lost length. For
        /// example, (0,0,20,10) at scale 0.6 gives location (4,2) and size 12x6, keeping the centre
        /// at (10,5).
        /// </summary>
        [ExcludeDocumentation]
        protected static RectangleF GetScaleRectangle(RectangleF rect, PointF scale)
        {
            PointF location = new PointF(rect.Location.X + rect.Width/2*(1 - scale.X),
                                    rect.Location.Y + rect.Height/2*(1 - scale.Y));
            SizeF size = new SizeF(rect.Width*scale.X, rect.Height*scale.Y);
            return new RectangleF(location, size);
            
        }

        [ExcludeDocumentation]
        protected static RectangleF GetScaleRectangle(RectangleF rect, float scale )
        {
            return GetScaleRectangle(rect, new PointF(scale, scale));
        }

        /// <summary>
        /// Angle in degrees for RotateTransform, applied to a triangle whose tip points up; with
        /// the y axis pointing down a positive angle turns clockwise, so 90 points the tip right,
        /// -90 left and 180 down. Any other value stays at 0, pointing up.
        /// </summary>
        private static float GetAngle( Direction direct )
        {
            float angle = 0;
            switch(direct) 
            {
                case Direction.LeftToRight :
                    angle = 90;
                    break;
                case Direction.RightToLeft :
                    angle = -90;
                    break;
                case Direction.BottomUp :
                    angle = 0;
                    break;
                case Direction.TopDown :
                    angle = 180;
                    break;
            }
            return angle;
        }

        /// <summary>
        /// Points are relative to the origin, with the tip at the top and the base at the bottom,
        /// so the shape must be drawn after translating to the target centre; width 8 and height 10
        /// give (0,-5), (-4,5) and (4,5).
        /// </summary>
        private static PointF[] GetTriangle( float width, float height )
        {
            PointF[] triangle = new PointF[3];
            triangle[0] = new PointF(0, - height/2);
            triangle[1] = new PointF(- width/2, height/2);
            triangle[2] = new PointF(width/2, height/2);
            return triangle;
        }

        private static PointF GetCenter( RectangleF bounds)
        {
            return new PointF(bounds.Location.X + bounds.Width/2, bounds.Location.Y + bounds.Height/2);            
        }

        private static void Rotate(Graphics graphics, Direction direct, RectangleF bounds )
        {
        }

        [ExcludeDocumentation]
        protected static void DrawTriangleArrow(Graphics graphics, RectangleF bounds, Brush brush, Direction direct )
        {
            GraphicsState preserve = graphics.Save ();
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            PointF center = GetCenter(bounds);
            graphics.TranslateTransform( center.X, center.Y );
            graphics.RotateTransform( GetAngle(direct));
            graphics.FillPolygon(brush, GetTriangle(bounds.Width, bounds.Height) );
            graphics.Restore(preserve);
        }

        /// <summary>
        /// Fills a 2-pixel shaft over the full height, then moves a third of the height toward the
        /// tip along the rotated axis and fills a head 0.6 times as tall. For height 10 the shaft
        /// spans -5 to 5 and the head spans about -6.33 to -0.33, so the tip stands just past the
        /// shaft end. Because the move happens after the rotation, the head follows the direction.
        /// </summary>
        [ExcludeDocumentation]
        protected static void DrawArrow(Graphics graphics, RectangleF bounds, Brush brush, Direction direct )
        {
            GraphicsState preserve = graphics.Save ();
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            PointF center = GetCenter(bounds);
            graphics.TranslateTransform( center.X, center.Y );
            graphics.RotateTransform( GetAngle(direct));
            graphics.FillRectangle( brush, new RectangleF(- 1, -bounds.Height/2, 2, bounds.Height) );
            graphics.TranslateTransform(0, -bounds.Height/3 );
            graphics.FillPolygon(brush, GetTriangle(bounds.Width, bounds.Height*0.6f) );
            graphics.Restore(preserve);
        }

        /// <summary>
        /// Both lines run edge to edge through the centre, so the cross fills the whole bounds.
        /// </summary>
        [ExcludeDocumentation]
        protected static void DrawPlus(Graphics graphics, RectangleF bounds, Pen pen )
        {
            float y = bounds.Location.Y + bounds.Height/2;
            float x = bounds.Location.X + bounds.Width/2;
            graphics.DrawLine( pen, bounds.Left, y, bounds.Right, y );
            graphics.DrawLine( pen, x, bounds.Top, x, bounds.Bottom );
        }

        [ExcludeDocumentation]
        protected static void DrawMinus(Graphics graphics, RectangleF bounds, Pen pen )
        {
            float y = bounds.Location.Y + bounds.Height/2;
            graphics.DrawLine( pen, bounds.Left, y, bounds.Right, y );
        }

        /// <summary>
        /// Vertical part of the alignment, for StringFormat.LineAlignment: top rows map to Near,
        /// bottom rows to Far, and middle rows fall to Center.
        /// </summary>
        private static StringAlignment GetVStringAligmen( ContentAlignment aligment )
        {
            switch( aligment )
            {
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomRight :
                    return StringAlignment.Far;
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopRight :
                    return StringAlignment.Near;
                default :
                    return StringAlignment.Center;
            }
        }

        /// <summary>
        /// Horizontal part of the alignment, for StringFormat.Alignment: right columns map to Far,
        /// left columns to Near, and centre columns fall to Center.
        /// </summary>
        private static StringAlignment GetHStringAligmen( ContentAlignment aligment )
        {
            switch( aligment )
            {
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight :
                    return StringAlignment.Far;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft :
                    return StringAlignment.Near;
                default :
                    return StringAlignment.Center;
            }
        }

        /// <summary>
        /// NoWrap keeps the text on one line; the brush and format are created for each call and
        /// disposed after drawing.
        /// </summary>
        [ExcludeDocumentation]
        protected static void DrawText(Graphics graphics, RectangleF bounds, string text, CellStyle style)
        {
            StringFormat format = new StringFormat();
            format.Alignment = GetHStringAligmen( style.ContentAlignment );
            format.LineAlignment = GetVStringAligmen( style.ContentAlignment );
            format.FormatFlags = StringFormatFlags.NoWrap;
            SolidBrush brush = new SolidBrush(style.ForeColor);
            graphics.DrawString(text, style.Font, brush, bounds, format );
            brush.Dispose();
            format.Dispose();


        }

        /// <summary>
        /// Returns a new brush that the caller must dispose. A gradient is used only when the style
        /// asks for one and both sides are at least 1 pixel, because a LinearGradientBrush cannot
        /// be built over an empty rectangle; any gradient value other than Horizontal becomes
        /// Vertical.
        /// </summary>
        private static Brush GetBackBrush( RectangleF bounds, CellStyle style )
        {
            if( style.Gradient == Gradient.None || bounds.Height < 1 || bounds.Width < 1 )
            {
                return new SolidBrush(style.BackColor);
            }
            LinearGradientMode mode = style.Gradient == Gradient.Horizontal ?
                                            LinearGradientMode.Horizontal :
                                            LinearGradientMode.Vertical;
            return new LinearGradientBrush( bounds, style.BackColor, style.GradientBackColor, mode);
            
        }

        /// <summary>
        /// Top and bottom take the horizontal-line colour, left and right the vertical one. The
        /// right and bottom lines sit at bounds.Right and bounds.Bottom, one pixel past the
        /// rectangle's last pixel, which is where a neighbouring cell's left or top line falls.
        /// </summary>
        [ExcludeDocumentation]
        protected static void DrawBorder(Graphics graphics, Rectangle bounds, CellBorder border)
        {
            Pen vPen = new Pen(border.VerticalLineColor);
            Pen hPen = new Pen(border.HorizontalLineColor);
            graphics.DrawLine(hPen, bounds.Left, bounds.Top, bounds.Right, bounds.Top);
            graphics.DrawLine(hPen, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
            graphics.DrawLine(vPen, bounds.Left, bounds.Top,  bounds.Left, bounds.Bottom);
            graphics.DrawLine(vPen, bounds.Right, bounds.Top,  bounds.Right, bounds.Bottom);
            vPen.Dispose();
            hPen.Dispose();
        }

        /// <summary>
        /// The background covers bounds while the text is laid out in textBounds, so callers can
        /// indent text without leaving an unfilled gap.
        /// </summary>
        [ExcludeDocumentation]
        protected static void DrawTextCell(Graphics graphics, Rectangle bounds, Rectangle textBounds, string text, CellStyle style)
        {
            using (Brush brush = GetBackBrush(bounds, style))
                graphics.FillRectangle( brush, bounds);
            DrawText(graphics, textBounds, text, style);
        }

        [ExcludeDocumentation]
        protected static void DrawTextCell(Graphics graphics, Rectangle bounds, string text, CellStyle style)
        {
            using (Brush brush = GetBackBrush(bounds, style))
                graphics.FillRectangle( brush, bounds);
            DrawText(graphics, bounds, text, style);
        }

        /// <summary>
        /// The background is filled over bounds moved one pixel right and down, with width and
        /// height unchanged. A positive value draws a bar from the left whose width is that
        /// percentage of the cell, rounded: width 80 and value 25 give 20 pixels. Zero or a
        /// negative value draws no bar. Text and border are then drawn over it using the unshifted
        /// bounds.
        /// </summary>
        [ExcludeDocumentation]
        protected static void DrawFact(Graphics graphics,Rectangle bounds, string text, double value, CellStyle style, CellBorder border)
		{
            Rectangle textBounds = new Rectangle(bounds.X + 1, bounds.Y + 1, bounds.Width, bounds.Height);
            using (Brush brush = GetBackBrush(textBounds, style))
                graphics.FillRectangle( brush, textBounds);
            if( value > 0)
            {
                using (SolidBrush brush = new SolidBrush(style.ProgressBarColor))
                    graphics.FillRectangle( brush, textBounds.X, textBounds.Y, (int)System.Math.Round(textBounds.Size.Width*value/100, 0), textBounds.Height);
            }
            DrawText(graphics, bounds, text, style);
            DrawBorder(graphics, bounds, border);
		
		}

    }
}
