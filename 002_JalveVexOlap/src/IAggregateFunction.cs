namespace JalveVex.Olap
{
	/// <summary>Represents default interface of the aggregate function.</summary>
	public interface IAggregateFunction
	{
		/// <summary>Method requires to add any numeric value.</summary>
		/// <param name="value">Value to add.</param>
		void AddValue( double value );

		/// <summary>Returns a result of an aggregate function algorithm.</summary>
		/// <returns>Result of an aggregate function.</returns>
		double GetResult();
	}
}
