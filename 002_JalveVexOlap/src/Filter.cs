using System;
using System.Collections;

namespace JalveVex.Olap
{
	/// <summary>
	/// Filters out the listed values of a field. The filter dialog of a field caption sets it as
	/// the field's <see cref="Field.Filter"/>, with the values the user unchecked.
	/// </summary>
	public class Filter : IFilter
	{
		#region Fields

		private ArrayList values;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a filter.
		/// </summary>
		/// <param name="values">The values to filter out, as the field's expression gives them.</param>
		public Filter( ICollection values )
		{
			this.values = new ArrayList( values );
		}

		#endregion

		#region Methods

		/// <summary>
		/// Checks if the value is one of the values to filter out. Values are compared with Equals,
		/// as the DataCube compares the values of its items.
		/// </summary>
		/// <param name="value">Value to check.</param>
		/// <returns>True if the value is filtered out, false otherwise.</returns>
		public bool IsFiltered( object value )
		{
			return values.Contains( value );
		}

		#endregion
	}
}
