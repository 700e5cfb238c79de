namespace JalveVex.Olap
{
	/// <summary>
	/// Each build call advances the layout position as its summary states; BuildFact needs a
	/// non-zero EndShift.
	/// </summary>
	[ ExcludeDocumentation ]
	public interface IPivotTableBuilder
	{
		/// <summary>
		/// Eq. to shift left
		/// </summary>
		void BuildFieldItem( PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift );

		/// <summary>
		/// Eq. to shift up
		/// </summary>
		void BuildFieldCaption( PivotTableBuilderParameter param );

		/// <summary>
		/// Eq. to shift left, <see cref="PivotTableBuilderParameter.EndShift"/> must be non zero
		/// </summary>
		void BuildFact( PivotTableBuilderParameter param, double value );

		/// <summary>
		/// Eq. to shift up.
		/// </summary>
		void BuildCell( PivotTableBuilderParameter param, string caption );
	}
}
