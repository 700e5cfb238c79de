/*
 * Supplies the named objects and functions that expressions look up while evaluating.
 */
namespace JalveVex.Olap.Expressions
{
	[ ExcludeDocumentation ]
	public interface IExpressionSite
	{
		object GetObject( string name );
		IFunction GetFunction( string name );
	}
}
