namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Multiply Operator Expression - representing ARG1 * ARG2 (both ARGx should be double or
	/// convertable into that type)
	/// </summary>
	[ExcludeDocumentation]
	public class MultiplyOperatorExp : OperatorExp
	{
		/// <summary>
		/// Creates the operator over two operands.
		/// </summary>
		public MultiplyOperatorExp( AtomExp arg1, AtomExp arg2 )
			: base( arg1, arg2 )
		{
		}

		/// <summary>
		/// Evaluates both operands, left first, and returns ARG1 * ARG2 as a double.
		/// </summary>
		public override object Evaluate( IExpressionSite site )
		{
			object o1 = Arg1.Evaluate( site );
			object o2 = Arg2.Evaluate( site );
			double d1 = (double)AtomExp.CastType( o1, typeof(double) );
			double d2 = (double)AtomExp.CastType( o2, typeof(double) );
			return d1 * d2;
		}
	}
}
