using System;

namespace JalveVex.Olap
{
	/// <summary>
	/// The exception a filter throws when it can not check a value.
	/// </summary>
	public class FilterException : Exception
	{
		/// <summary>
		/// Creates a new exception with the message.
		/// </summary>
		public FilterException( string message ) : base( message )
		{
		}
	}
}
