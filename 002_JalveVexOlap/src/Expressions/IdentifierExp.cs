using System;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// A name, resolved through <see cref="IExpressionSite.GetObject"/> each time it is evaluated.
	/// </summary>
	[ExcludeDocumentation]
	public class IdentifierExp : AtomExp
	{
		private string name;

		/// <summary>
		/// Creates the name.
		/// </summary>
		public IdentifierExp( string name )
		{
			this.name = name;
		}

		/// <summary>
		/// Returns the site's object for the name.
		/// </summary>
		/// <exception cref="ExpressionException">The site knows no such name: it returns null.
		/// <see cref="DBNull"/> is a value.</exception>
		public override object Evaluate( IExpressionSite site )
		{
			object value = site.GetObject( name );
			if ( value == null )
			{
				throw new ExpressionException( String.Format( Language.CurrentLanguage.GetString(
					"Expressions", "UnknownName", "Unknown name '{0}'." ), name ) );
			}
			return value;
		}
	}
}
