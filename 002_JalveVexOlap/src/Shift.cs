using System;
using System.Windows.Forms;

namespace JalveVex.Olap
{
	/// <summary>
	/// Tells how much of a dimension item is scrolled out before the visible start of the table.
	/// </summary>
	[ExcludeDocumentation]
	public class Shift
	{
		private Orientation orientation;
		private int count;

		/// <summary>
		/// Creates a shift.
		/// </summary>
		/// <param name="orientation">Vertical for a Y item, Horizontal for an X item.</param>
		/// <param name="count">The number of the item's rows or fact columns that are hidden.</param>
		public Shift( Orientation orientation, int count )
		{
			this.orientation = orientation;
			this.count = count;
		}

		/// <summary>
		/// Gets the axis of the shift.
		/// </summary>
		public Orientation Orientation
		{
			get
			{
				return orientation;
			}
		}

		/// <summary>
		/// Gets the number of hidden rows or fact columns.
		/// </summary>
		public int Count
		{
			get
			{
				return count;
			}
		}
	}
}
