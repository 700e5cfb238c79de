/*
 * A callable function; since its name is passed in, one implementation can serve several names.
 */
namespace JalveVex.Olap.Expressions
{
	[ ExcludeDocumentation ]
	public interface IFunction
	{
		object Evaluate( string name, params object[] parameters );
	}
}
