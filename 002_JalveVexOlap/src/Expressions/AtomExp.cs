using System;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// The base of every node of a parsed expression.
	/// </summary>
	[ExcludeDocumentation]
	public abstract class AtomExp : IExpression
	{
		// SKELETON: the Expressions helper completes this class.
		public abstract object Evaluate( IExpressionSite site );

		object IExpression.Evaluate( Type resultType, IExpressionSite site )
		{
			return CastType( Evaluate( site ), resultType );
		}

		public static object CastType( object value, Type type )
		{
			throw new NotImplementedException();
		}
	}
}
