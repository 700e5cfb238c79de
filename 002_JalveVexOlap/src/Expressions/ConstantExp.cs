namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// A constant of the expression text: a double, a string or a boolean.
	/// </summary>
	[ExcludeDocumentation]
	public class ConstantExp : AtomExp
	{
		private object value;

		/// <summary>
		/// Creates the constant.
		/// </summary>
		public ConstantExp( object value )
		{
			this.value = value;
		}

		/// <summary>
		/// Returns the constant.
		/// </summary>
		public override object Evaluate( IExpressionSite site )
		{
			return value;
		}
	}
}
