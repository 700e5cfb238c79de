namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Negate Operator Expression - representing -ARG (ARG should be double or convertable into
	/// that type)
	/// </summary>
	[ExcludeDocumentation]
	public class NegateOperatorExp : UnaryOperatorExp
	{
		/// <summary>
		/// Creates the operator over its operand.
		/// </summary>
		public NegateOperatorExp( AtomExp arg )
			: base( arg )
		{
		}

		/// <summary>
		/// Evaluates the operand and returns -ARG as a double.
		/// </summary>
		public override object Evaluate( IExpressionSite site )
		{
			object o = Arg.Evaluate( site );
			double d = (double)AtomExp.CastType( o, typeof(double) );
			return -d;
		}
	}
}
