using System;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Parses expression text into a tree of <see cref="AtomExp"/> nodes.
	/// </summary>
	[ExcludeDocumentation]
	public class ExpressionParser
	{
		// SKELETON: the Expressions helper completes this class.
		public static AtomExp Parse( string text )
		{
			throw new ExpressionException( "not implemented" );
		}
	}
}
