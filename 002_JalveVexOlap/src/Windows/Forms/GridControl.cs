using System;
using System.Drawing;

namespace JalveVex.Olap.Windows.Forms
{
	/// <summary>
	/// A light control that the DataCubeGrid paints and clicks itself, on its own panel: a field
	/// caption, a caption button or a collapse button. It has no window of its own.
	/// </summary>
	internal abstract class GridControl
	{
		#region Fields

		private DataCubeGrid grid;
		private Point location = Point.Empty;
		private Size size = Size.Empty;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a control of the grid.
		/// </summary>
		/// <param name="grid">The grid that paints and clicks the control.</param>
		protected GridControl( DataCubeGrid grid )
		{
			this.grid = grid;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the grid that owns the control.
		/// </summary>
		public DataCubeGrid Grid
		{
			get
			{
				return grid;
			}
		}

		/// <summary>
		/// Gets or sets the location in the owner's coordinates: the grid panel for a caption, the
		/// caption for its buttons and the cell for the collapse button.
		/// </summary>
		public Point Location
		{
			get
			{
				return location;
			}
			set
			{
				location = value;
			}
		}

		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		public virtual Size Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Paints the control at its location.
		/// </summary>
		/// <param name="graphics">The surface to paint on.</param>
		/// <param name="painter">The painter of the grid.</param>
		public abstract void OnPaint( Graphics graphics, Painter painter );

		/// <summary>
		/// Handles a click.
		/// </summary>
		/// <param name="mousePosition">The click point, in the same coordinates as Location.</param>
		public abstract void OnClick( Point mousePosition );

		/// <summary>
		/// Tells whether the point lies on the control.
		/// </summary>
		/// <param name="point">The point, in the same coordinates as Location.</param>
		/// <returns>True if the point is inside the control's bounds.</returns>
		public bool GetHitTest( Point point )
		{
			return new Rectangle( location, Size ).Contains( point );
		}

		#endregion
	}
}
