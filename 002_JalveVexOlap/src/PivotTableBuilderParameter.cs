using System;
using System.Drawing;

namespace JalveVex.Olap
{
	/// <summary>
	/// Describes the cell that a <see cref="Grid"/> hands to an <see cref="IPivotTableBuilder"/>.
	/// </summary>
	[ExcludeDocumentation]
	public class PivotTableBuilderParameter
	{
		private Rectangle bounds;
		private Field field;
		private CellStyle cellStyle;
		private Grid grid;
		private int endShift;

		/// <summary>
		/// Creates a parameter for the grid.
		/// </summary>
		internal PivotTableBuilderParameter( Grid grid )
		{
			this.grid = grid;
		}

		/// <summary>
		/// Gets the bounds of the cell, with the build location added.
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}

		/// <summary>
		/// Gets the dimension of an item, the field of a caption or the fact of a value.
		/// </summary>
		public Field Field
		{
			get
			{
				return field;
			}
			set
			{
				field = value;
			}
		}

		/// <summary>
		/// Gets the style sheet's style of the cell.
		/// </summary>
		public CellStyle CellStyle
		{
			get
			{
				return cellStyle;
			}
			set
			{
				cellStyle = value;
			}
		}

		/// <summary>
		/// Gets the grid being built.
		/// </summary>
		public Grid Grid
		{
			get
			{
				return grid;
			}
		}

		/// <summary>
		/// Gets the extent of the cell in grid units along the direction the build advances: columns
		/// for items and facts, rows for captions and cells.
		/// </summary>
		public int EndShift
		{
			get
			{
				return endShift;
			}
			set
			{
				endShift = value;
			}
		}
	}
}
