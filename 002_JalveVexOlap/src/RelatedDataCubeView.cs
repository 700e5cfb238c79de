namespace JalveVex.Olap
{
	/// <summary>
	/// The child view of a <see cref="DataCubeRowView"/>: it lists the items below the row's item,
	/// one dimension level deeper on the same axis, which allows drill-down binding.
	/// </summary>
	public class RelatedDataCubeView : DataCubeView
	{
		#region Fields

		private DataCubeRowView row;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the child view of a row.
		/// </summary>
		/// <param name="row">The row whose item's children become the rows of this view.</param>
		public RelatedDataCubeView( DataCubeRowView row )
		{
			this.row = row;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the row's item, so its children are listed instead of the axis root's.
		/// </summary>
		protected override FieldItem GetRootItem()
		{
			return row.Item;
		}

		#endregion
	}
}
