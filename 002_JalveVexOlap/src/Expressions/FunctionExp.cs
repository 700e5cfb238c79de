using System;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// A call <c>name(a, b)</c> of a function found through <see
	/// cref="IExpressionSite.GetFunction"/>.
	/// </summary>
	[ExcludeDocumentation]
	public class FunctionExp : AtomExp
	{
		private string name;
		private AtomExp[] arguments;

		/// <summary>
		/// Creates the call.
		/// </summary>
		public FunctionExp( string name, AtomExp[] arguments )
		{
			this.name = name;
			this.arguments = arguments;
		}

		/// <summary>
		/// Looks the function up, evaluates the arguments from the left and calls it with the
		/// name and their values.
		/// </summary>
		/// <exception cref="ExpressionException">The site has no such function.</exception>
		public override object Evaluate( IExpressionSite site )
		{
			IFunction function = site.GetFunction( name );
			if ( function == null )
			{
				throw new ExpressionException( String.Format( Language.CurrentLanguage.GetString(
					"Expressions", "UnknownFunction", "Unknown function '{0}'." ), name ) );
			}
			object[] values = new object[ arguments.Length ];
			for ( int i = 0; i < arguments.Length; i ++ )
			{
				values[ i ] = arguments[ i ].Evaluate( site );
			}
			return function.Evaluate( name, values );
		}
	}
}
