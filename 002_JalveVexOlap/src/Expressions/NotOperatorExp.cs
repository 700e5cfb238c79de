namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Not Operator Expression - representing !ARG (ARG should be bool or convertable into that
	/// type)
	/// </summary>
	[ExcludeDocumentation]
	public class NotOperatorExp : UnaryOperatorExp
	{
		/// <summary>
		/// Creates the operator over its operand.
		/// </summary>
		public NotOperatorExp( AtomExp arg )
			: base( arg )
		{
		}

		/// <summary>
		/// Evaluates the operand and returns !ARG.
		/// </summary>
		public override object Evaluate( IExpressionSite site )
		{
			object o = Arg.Evaluate( site );
			bool b = (bool)AtomExp.CastType( o, typeof(bool) );
			return !b;
		}
	}
}
