/*
 * Evaluates an expression to a requested result type, resolving names through a site.
 */
using System;

namespace JalveVex.Olap.Expressions
{
	[ ExcludeDocumentation ]
	public interface IExpression
	{
		object Evaluate( System.Type resultType, IExpressionSite site );
	};
}
