namespace JalveVex.Olap
{
	/// <summary>Represents default interface of the filter used in a <see cref="Filter"/> class.</summary>
	public interface IFilter
	{
		/// <summary>Checks if specified value should be filtered.</summary>
		/// <param name="value">Value to check.</param>
		/// <returns>True if e component should be filtered, false otherwise.</returns>
		bool IsFiltered( object value );
	}
}
