using System;
using System.Globalization;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Concatenation Operator Expression - representing ARG1 # ARG2: the text of both ARGx joined
	/// </summary>
	[ExcludeDocumentation]
	public class ConcatenationOperatorExp : OperatorExp
	{
		/// <summary>
		/// Creates the operator over two operands.
		/// </summary>
		public ConcatenationOperatorExp( AtomExp arg1, AtomExp arg2 )
			: base( arg1, arg2 )
		{
		}

		/// <summary>
		/// Evaluates both operands, left first, and returns their text joined: numbers by the
		/// invariant culture, null as empty.
		/// </summary>
		public override object Evaluate( IExpressionSite site )
		{
			object o1 = Arg1.Evaluate( site );
			object o2 = Arg2.Evaluate( site );
			return Convert.ToString( o1, CultureInfo.InvariantCulture ) + Convert.ToString( o2, CultureInfo.InvariantCulture );
		}
	}
}
