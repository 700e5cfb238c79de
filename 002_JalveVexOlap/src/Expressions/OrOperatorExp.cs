namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Or Operator Expression - representing ARG1 | ARG2 (both ARGx should be bool or convertable
	/// into that type)
	/// </summary>
	[ExcludeDocumentation]
	public class OrOperatorExp : OperatorExp
	{
		/// <summary>
		/// Creates the operator over two operands.
		/// </summary>
		public OrOperatorExp( AtomExp arg1, AtomExp arg2 )
			: base( arg1, arg2 )
		{
		}

		/// <summary>
		/// Evaluates both operands, left first, and returns ARG1 | ARG2.
		/// </summary>
		public override object Evaluate( IExpressionSite site )
		{
			object o1 = Arg1.Evaluate( site );
			object o2 = Arg2.Evaluate( site );
			bool b1 = (bool)AtomExp.CastType( o1, typeof(bool) );
			bool b2 = (bool)AtomExp.CastType( o2, typeof(bool) );
			return b1 | b2;
		}
	}
}
