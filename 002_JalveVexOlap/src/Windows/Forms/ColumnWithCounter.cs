using System;
using System.Collections;
using System.Drawing;
using JalveVex.Olap.Windows.Forms;

#if WindowsCE
	using JalveVex.Olap.WindowsCompactFramework;
#endif

namespace JalveVex.Olap.Windows.Forms {
	class ColumnWithCounter : IPivotTableBuilder {
		Grid grid;
		int captionButtonsWidth;
		public ColumnWithCounter(Grid grid, int captionButtonsWidth) {
			this.grid = grid;
			this.captionButtonsWidth = captionButtonsWidth;
		}

		Hashtable fieldWidth = null;
		Graphics graphics = null;

		public Hashtable GetColumnWidth() {
			Hashtable width = new Hashtable();
			this.fieldWidth = width;
			Graphics g = this.graphics = Graphics.FromHwnd(IntPtr.Zero);
			try {
				grid.Build(this, new Point(0, 0));
			} finally {
				if(g != null) {
					g.Dispose();
				}
			}
			this.fieldWidth = null;
			return width;
		}

		private void SetWidths(Field field, CellStyle style, object value, int buttonsWidth, bool showZeroValues) {
			int width = (int)style.GetStringWidth(graphics, field.ValueToString(value, showZeroValues)) + buttonsWidth;
			if(!fieldWidth.ContainsKey(field)) {
				fieldWidth.Add(field, width);
			}
			else {
				fieldWidth[field] = Math.Max((int)fieldWidth[field], width);
			}
		}
		void IPivotTableBuilder.BuildFieldItem(PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift) {
			SetWidths(param.Field, param.CellStyle, fieldItem.Value, 0, true);
		}

		void IPivotTableBuilder.BuildFieldCaption(PivotTableBuilderParameter param) {
			SetWidths(param.Field, param.CellStyle, param.Field.Caption, captionButtonsWidth, param.Grid.DataCube.ShowZeroValues);
		}

		void IPivotTableBuilder.BuildFact(PivotTableBuilderParameter param, double value) {
			SetWidths(param.Field, param.CellStyle, value, 0, param.Grid.DataCube.ShowZeroValues);
		}

		void IPivotTableBuilder.BuildCell(PivotTableBuilderParameter param, string caption) {
		}
	}
}
