/*
 * Prints a DataCube's pivot table through System.Drawing.Printing, cutting it into pages.
 * OnBeginPrint builds a Grid over the cube and a PrinterPainter. Each OnPrintPage fits the grid to
 * the page margins and clips it. It then calls grid.Build with this object as the
 * IPivotTableBuilder, so the grid calls back the Build methods, which draw each cell with the
 * painter on the page's Graphics. After each page the column shift moves across one band; when the
 * columns run out, the row shift moves down a band, until HasMorePages turns false. OnEndPrint
 * drops the grid and the painter.
 */
namespace JalveVex.Olap {
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;

	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintDocument"]/*' />
	[
	ToolboxBitmap(typeof(DataCubePrintDocument))
	]
	public class DataCubePrintDocument : PrintDocument, IPivotTableBuilder {
		/// <summary>
		/// Created for each print job in StartInit and set to null in OnEndPrint. Its RowShift and
		/// ColumnShift hold the paging position from one page to the next.
		/// </summary>
		private Grid grid;

		[Category("Data"),
		DefaultValue(null)]
		private DataCube dataCube = null;
		private DataCubePrintSettings printSettings = new DataCubePrintSettings();
		/// <summary>
		/// The number of columns the column bands must cover: the grid's column count minus what
		/// the grid reports for its Y dimensions. ColumnShift moves toward this value, and reaching
		/// it ends a row band.
		/// </summary>
		private int columnCount = 0;
		private int rowCount = 0;
		private PrinterPainter painter = null;
		/// <summary>
		/// Holds the current page's Graphics only while OnPrintPage runs, so the Build callbacks
		/// can draw on it. It is null outside a page.
		/// </summary>
		private Graphics graphics = null;

		/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintDocument.DataCube"]/*' />
		[Description("Indicates the data cube for the DataCubePrintDocument")]
		public DataCube DataCube {
			get { return dataCube; }
			set { dataCube = value; }
		}

		/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintDocument.PrintSettings"]/*' />
		[
		Browsable(false)
		]
		public DataCubePrintSettings PrintSettings {
			get { return printSettings; }
			set { 
				// Null is refused so that StartInit and SetVisible can read the settings without a
				// check.
				if (value == null)
					throw new ArgumentNullException("PrintSettings");
				printSettings = value; 
			}
		}

		#region initialize
		/// <summary>
		/// Runs at the start of every print job, so the counts follow the cube's layout at that
		/// moment. IsMultiColor is the inverse of IgnoreColors, so with the default (true) the
		/// cells print in monochrome.
		/// </summary>
		private void StartInit() {
			grid = new Grid(this.DataCube);
			columnCount = grid.GetColumnCount() - grid.GetColumnYDimension();
			rowCount = grid.GetRowCount() - grid.GetRowXDimension();
			painter = new PrinterPainter();
			painter.IsMultiColor = !PrintSettings.IgnoreColors;
		}

		private bool HasMorePages() {
			// Paging runs in row bands. OnPrintPage walks the column bands inside each row band
			// before it moves RowShift, and moves it to rowCount only once the last row has been
			// shown whole, so the last row band keeps its column bands.
			return grid.RowShift < rowCount;
		}

		/// <summary>
		/// The first row band shows the X dimensions, the title and the field captions, and the
		/// first column band shows the Y dimensions. Later bands show them only if the settings ask
		/// for it. Field captions on later row bands need both FieldCaptionsOnEveryPage and
		/// DimensionsOnEveryPage.
		/// </summary>
		private void SetVisible() {
			grid.XDimensionsVisible = grid.RowShift== 0 || PrintSettings.DimensionsOnEveryPage;
			grid.YDimensionsVisible = grid.ColumnShift == 0 || PrintSettings.DimensionsOnEveryPage;

			grid.TitleVisible = grid.RowShift == 0 || PrintSettings.TitleOnEveryPage;
			grid.FieldsCaptionVisible = grid.RowShift == 0 
				|| (PrintSettings.FieldCaptionsOnEveryPage && PrintSettings.DimensionsOnEveryPage);

		}

		#endregion

		#region print
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintDocument.BuildFieldItem/1"]/*' />
		[ExcludeDocumentation]
		void IPivotTableBuilder.BuildFieldItem(PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift) {
			Rectangle bounds = new Rectangle(
				param.Bounds.X,
				param.Bounds.Y,
				param.Bounds.Width, 
				param.Bounds.Height);
			// The second argument is fixed at true here, whereas BuildFact passes the cube's
			// ShowZeroValues.
			string text = (string)param.Field.ValueToString(fieldItem.Value, true);

			// Point.Empty as the start position draws the text from the cell's own origin, with no
			// shift.
			painter.DrawDimensionCell(graphics, bounds,
				param.CellStyle, param.Grid.DataCube.StyleSheet.DimensionBorder, text, Point.Empty);
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintDocument.BuildFieldCaption/1"]/*' />
		[ExcludeDocumentation]
		void IPivotTableBuilder.BuildFieldCaption(PivotTableBuilderParameter param) {
			Rectangle bounds = new Rectangle(
				param.Bounds.Left,
				param.Bounds.Top,
				param.Bounds.Width,
				param.Bounds.Height);
			// The client size equals the bounds, so the caption text may use the whole cell.
			painter.DrawFieldCaption(graphics, bounds,
				param.CellStyle, param.Grid.DataCube.StyleSheet.DimensionBorder, 
				param.Field.Caption,
				new Size(bounds.Width, bounds.Height));
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintDocument.BuildFact/2"]/*' />
		[ExcludeDocumentation]
		void IPivotTableBuilder.BuildFact(PivotTableBuilderParameter param, double value) {
			Rectangle bounds = new Rectangle(
				param.Bounds.Left, 
				param.Bounds.Top,
				param.Bounds.Width,
				param.Bounds.Height);
			string text = (string)param.Field.ValueToString(value, param.Grid.DataCube.ShowZeroValues);

			CellStyle style = param.CellStyle;

			// Only a percent field that also has ShowProgress gets a progress cell, and it gets
			// the raw value. Every other combination is drawn as plain text.
			if (param.Field.ShowPercent) {
				if (param.Field.ShowProgress) {
					painter.DrawProgressCell(graphics, bounds, 
						style, param.Grid.DataCube.StyleSheet.FactBorder, 
						text, value);
				}
				else {
					painter.DrawTextCell(graphics, bounds,
						style, param.Grid.DataCube.StyleSheet.FactBorder,
						text);
				}
			}
			else {
				painter.DrawTextCell(graphics, bounds,
					style, param.Grid.DataCube.StyleSheet.FactBorder,
					text);
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintDocument.BuildCell/2"]/*' />
		[ExcludeDocumentation]
		void IPivotTableBuilder.BuildCell(PivotTableBuilderParameter param, string caption) {
			// The caption is drawn as a title cell; PrinterPainter.DrawTitle also frames it in
			// black.
			painter.DrawTitle(graphics, param.Bounds, 
				param.CellStyle, caption);
		}
		#region print painter
		/// <summary>
		/// Painter for paper. When IsMultiColor is false it maps styles and borders to monochrome
		/// before drawing. It throws NotSupportedException for buttons, icons and the splitter, so
		/// the grid must not ask for these while printing.
		/// </summary>
		private class PrinterPainter : Painter {
			private bool isMultiColor = false;

			#region color handlers
			public bool IsMultiColor {
				get { return isMultiColor; }
				set { isMultiColor = value; }
			}

			/// <summary>
			/// Transparent, white and black pass through unchanged, and any other color becomes
			/// replaceColor. The test uses ToArgb, so a named color and an unnamed one with the
			/// same value match. Example: a light blue back color becomes White and a red fore
			/// color becomes Black.
			/// </summary>
			private Color GetMColor(Color color, Color replaceColor) {
				if (color.A == 0 || 
					color.ToArgb() == Color.White.ToArgb() ||
					color.ToArgb() == Color.Black.ToArgb())
					return color;
				return replaceColor;
			}

			/// <summary>
			/// In color mode the border is returned unchanged. Otherwise a new border is built with
			/// both line colors mapped toward black.
			/// </summary>
			private CellBorder GetMonochromeCellBorder (CellBorder border) {
				if (IsMultiColor)
					return border;
				return new CellBorder(
					GetMColor(border.HorizontalLineColor, Color.Black),
					GetMColor(border.VerticalLineColor, Color.Black)
					);
			}

			/// <summary>
			/// Builds a new CellStyle and leaves the caller's style as it is. Font, alignment and
			/// the Gradient setting carry over unchanged. Colored backgrounds turn white, text
			/// turns black, and the progress and gradient colors turn gray.
			/// </summary>
			private CellStyle GetMonochromeCellStyle(CellStyle style) {
				if (isMultiColor)
					return style;
				CellStyle cs = new CellStyle();
				cs.Font = style.Font;
				cs.ForeColor = GetMColor(style.ForeColor, Color.Black);
				cs.ContentAlignment = style.ContentAlignment;
				cs.BackColor = GetMColor(style.BackColor, Color.White);
				cs.ProgressBarColor = GetMColor(style.ProgressBarColor, Color.Gray);
				cs.Gradient = style.Gradient;
				cs.GradientBackColor = GetMColor(style.GradientBackColor, Color.Gray);
				return cs;
			}
			#endregion

			public override void DrawDimensionCell(Graphics graphics, 
				Rectangle bounds, CellStyle cellStyle, CellBorder border,
				string  text, Point startDrawPosition) {

				Rectangle displayRectangle = GetShiftRectangle(bounds, startDrawPosition);

				DrawTextCell(graphics, 
					bounds, displayRectangle,
					text,
					GetMonochromeCellStyle(cellStyle));
				DrawBorder(graphics, bounds, GetMonochromeCellBorder(border));
			}

			public override void DrawTextCell(Graphics graphics, 
				Rectangle bounds, CellStyle cellStyle, CellBorder border,
				string text) {
				// Text cells and progress cells both go through DrawFact and differ only in the
				// value argument, which is -1 here.
				DrawFact(graphics, bounds, text, -1, 
					GetMonochromeCellStyle(cellStyle), GetMonochromeCellBorder(border));
			}

			public override void DrawProgressCell(Graphics graphics, 
				Rectangle bounds, CellStyle cellStyle, CellBorder border,
				string text, double value) {
				DrawFact(graphics, bounds, text, value, 
					GetMonochromeCellStyle(cellStyle), GetMonochromeCellBorder(border));
			}

			public override void DrawFieldCaption(Graphics graphics, Rectangle bounds,
				CellStyle cellStyle, CellBorder border,
				string text, Size clientSize) {
				DrawTextCell(graphics, bounds, new Rectangle(bounds.Location, clientSize), 
					text, GetMonochromeCellStyle(cellStyle));
				DrawBorder(graphics, bounds, GetMonochromeCellBorder(border));
			}

			public override void DrawTitle(Graphics graphics, 
				Rectangle bounds, CellStyle cellStyle, string text) {
				DrawTextCell(graphics, bounds, text, 
					GetMonochromeCellStyle(cellStyle));
				// The black frame is drawn after the text, so it stays on top.
				graphics.DrawRectangle(Pens.Black, bounds);
			}

			public override void DrawButton(Graphics graphics, 
				Rectangle bounds, System.Windows.Forms.ButtonState state) {
				// Interactive elements have no printed form.
				throw new NotSupportedException();
			}

			public override void DrawCollapseIcon(Graphics graphics, 
				Rectangle bounds, bool isCollapse) {
				throw new NotSupportedException();
			}

			public override void DrawSortIcon(Graphics graphics, 
				Rectangle bounds, bool isActive, Direction direct) {
				throw new NotSupportedException();
			}

			public override void DrawDropIcon(Graphics graphics, 
				Rectangle bounds, bool isActive, bool select) {
				throw new NotSupportedException();
			}

			public override void DrawShiftIcon(Graphics graphics, 
				Rectangle bounds, Direction direct) {
				throw new NotSupportedException();
			}

			public override void DrawSplitterLine(Graphics graphics, Rectangle bounds) {
				throw new NotSupportedException();
			}
		}
		#endregion

		protected override void OnBeginPrint(PrintEventArgs e) {
			// The base call runs first; StartInit then gives each job a fresh grid.
			base.OnBeginPrint(e);
			StartInit();
		}

		protected override void OnEndPrint(PrintEventArgs e) {
			// Releases the job's objects. A later Print rebuilds them in OnBeginPrint.
			base.OnEndPrint(e);
			grid = null;
			painter = null;
		}

		protected override void OnPrintPage(PrintPageEventArgs e) {
			base.OnPrintPage(e);

			// Must be set before grid.Build, because the builder callbacks draw on it.
			graphics = e.Graphics;
			
			SetVisible();

			// Sizing the grid to the margin area makes the visible-column and visible-row counts
			// below refer to a single page.
			grid.Size = new Size(e.MarginBounds.Width, e.MarginBounds.Height);

			// The clip covers the fact table's offset plus its visible columns and rows, widened
			// by a pixel (one pixel left of the margin, +2 in width, +1 in height). Anything the
			// grid paints past the last visible cell is cut off.
			int x = grid.GetVisibleColumnsWidth() + grid.GetFactsTableBounds().Location.X;
			Size rectSize = new Size ( x + 2, 
				grid.GetVisibleRowHeight() + grid.GetFactsTableBounds().Location.Y + 1);

			// Saved so that Restore removes the clip before the page's Graphics goes back to the
			// print system.
			System.Drawing.Drawing2D.GraphicsState save = graphics.Save();
			using (Region clip = new Region(new Rectangle(
				e.MarginBounds.Location.X - 1, 
				e.MarginBounds.Location.Y, 
				rectSize.Width, rectSize.Height)))
				graphics.Clip = clip;

			grid.Build(this, new Point(
				e.MarginBounds.Location.X, 
				e.MarginBounds.Location.Y)
				);

			// The next band starts at the last visible column when the page cuts it off, so it is
			// printed again, and after it when it is shown whole. Max forces at least one column
			// of progress, so one very wide column cannot loop forever. Example: shift 0 with 5
			// visible columns, the last cut off, gives 4. Min caps the shift at columnCount.
			int columns = grid.GetVisibleColumnCount();
			// Each column's width comes from the facts in turn: column k of the band uses fact
			// (ColumnShift + k) modulo the fact count.
			int width = 0;
			for (int k = 0; k < columns; k++)
				width += DataCube.Facts[(grid.ColumnShift + k) % DataCube.Facts.Count].Width;
			if (width > grid.GetVisibleColumnsWidth())
				columns--;
			// When the page cuts off the last visible column, the next band starts at that column
			// and prints it again; when the column is shown whole, the band starts after it. Max
			// forces at least one column of progress, so one very wide column cannot loop forever.
			// Min caps the shift at columnCount. Example: shift 0 with 5 visible columns, the last
			// cut off, gives 4.
			grid.ColumnShift = Math.Min(
				Math.Max(grid.ColumnShift + columns, grid.ColumnShift + 1),
				columnCount);

			// Once the column bands of a row band are done, the column shift goes back to 0 and
			// the row shift advances the same way. Example: RowHeight 20 with 90 visible pixels
			// and 5 visible rows gives 100 > 90, so the row shift moves by 4.
			if (grid.ColumnShift >= columnCount) {
				grid.ColumnShift = 0;
				int rows = grid.GetVisibleRowCount();
				if (rows * grid.RowHeight > grid.GetVisibleRowHeight())
					rows--;
				grid.RowShift = Math.Min(
					Math.Max(grid.RowShift + rows, grid.RowShift + 1), 
					rowCount );
			}

			graphics.Restore(save);

			e.HasMorePages = HasMorePages();
			// Cleared so that no callback can reach a Graphics the print system has finished with.
			graphics = null;
		}

		#endregion
	}
}
