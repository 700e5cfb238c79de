using System;
using System.Globalization;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// The base of every node of a parsed expression.
	/// </summary>
	[ExcludeDocumentation]
	public abstract class AtomExp : IExpression
	{
		#region Evaluate

		/// <summary>
		/// Evaluates the node, resolving names through the site.
		/// </summary>
		public abstract object Evaluate( IExpressionSite site );

		object IExpression.Evaluate( Type resultType, IExpressionSite site )
		{
			try
			{
				return CastType( Evaluate( site ), resultType );
			}
			catch ( ExpressionException )
			{
				throw;
			}
			catch ( Exception e )
			{
				// Casts, member reads and the site itself may throw anything, and the caller
				// catches only ExpressionException.
				throw new ExpressionException( e.Message, e );
			}
		}

		#endregion

		#region CastType

		/// <summary>
		/// Converts a value to the type, numbers and text by the invariant culture. A value that
		/// already has the type, and any value for <see cref="Object"/>, is returned as it is, so
		/// <c>typeof(double)</c> always gives a boxed double.
		/// </summary>
		/// <exception cref="ExpressionException">The text is not a number or is out of range.</exception>
		/// <exception cref="InvalidCastException">The value can not be converted to the type, null
		/// and <see cref="DBNull"/> included.</exception>
		public static object CastType( object value, Type type )
		{
			if ( type.IsInstanceOfType( value ) )
			{
				return value;
			}
			try
			{
				return Convert.ChangeType( value, type, CultureInfo.InvariantCulture );
			}
			catch ( FormatException e )
			{
				throw new ExpressionException( e.Message, e );
			}
			catch ( OverflowException e )
			{
				throw new ExpressionException( e.Message, e );
			}
		}

		#endregion
	}
}
