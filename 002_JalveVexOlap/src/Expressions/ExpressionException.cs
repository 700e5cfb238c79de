using System;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// The exception thrown when an expression can not be parsed or evaluated.
	/// </summary>
	[ExcludeDocumentation]
	public class ExpressionException : Exception
	{
		/// <summary>
		/// Creates a new exception with the message.
		/// </summary>
		public ExpressionException( string message ) : base( message )
		{
		}

		/// <summary>
		/// Creates a new exception with the message and the exception that caused it.
		/// </summary>
		public ExpressionException( string message, Exception innerException ) : base( message, innerException )
		{
		}
	}
}
