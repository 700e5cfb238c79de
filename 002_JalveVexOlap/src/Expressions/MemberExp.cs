using System;
using System.ComponentModel;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// Member access <c>object.Member</c>: a property of the object's value, read through
	/// <see cref="TypeDescriptor"/> like the site reads a row.
	/// </summary>
	[ExcludeDocumentation]
	public class MemberExp : AtomExp
	{
		private AtomExp target;
		private string member;

		/// <summary>
		/// Creates the access to the member of the target.
		/// </summary>
		public MemberExp( AtomExp target, string member )
		{
			this.target = target;
			this.member = member;
		}

		/// <summary>
		/// Evaluates the target and returns the value of its member.
		/// </summary>
		/// <exception cref="ExpressionException">The value has no such property.</exception>
		public override object Evaluate( IExpressionSite site )
		{
			object value = target.Evaluate( site );
			PropertyDescriptor pd = TypeDescriptor.GetProperties( value )[ member ];
			if ( pd == null )
			{
				throw new ExpressionException( String.Format( Language.CurrentLanguage.GetString(
					"Expressions", "UnknownMember", "{0} has no member '{1}'." ), value.GetType().Name, member ) );
			}
			return pd.GetValue( value );
		}
	}
}
