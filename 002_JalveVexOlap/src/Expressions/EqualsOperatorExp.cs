namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Equals Operator Expression - representing ARG1 = ARG2, compared as <see
	/// cref="OperatorExp.Compare"/> does
	/// </summary>
	[ExcludeDocumentation]
	public class EqualsOperatorExp : OperatorExp
	{
		/// <summary>
		/// Creates the operator over two operands.
		/// </summary>
		public EqualsOperatorExp( AtomExp arg1, AtomExp arg2 )
			: base( arg1, arg2 )
		{
		}

		/// <summary>
		/// Evaluates both operands, left first, and returns whether ARG1 = ARG2.
		/// </summary>
		public override object Evaluate( IExpressionSite site )
		{
			object o1 = Arg1.Evaluate( site );
			object o2 = Arg2.Evaluate( site );
			return Compare( o1, o2 ) == 0;
		}
	}
}
