using System;

namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// The base of binary operator expressions.
	/// </summary>
	[ExcludeDocumentation]
	public abstract class OperatorExp : AtomExp
	{
		private AtomExp arg1;
		private AtomExp arg2;

		/// <summary>
		/// Creates an operator over two operands.
		/// </summary>
		protected OperatorExp( AtomExp arg1, AtomExp arg2 )
		{
			this.arg1 = arg1;
			this.arg2 = arg2;
		}

		/// <summary>
		/// Gets the left operand.
		/// </summary>
		public AtomExp Arg1
		{
			get
			{
				return arg1;
			}
		}

		/// <summary>
		/// Gets the right operand.
		/// </summary>
		public AtomExp Arg2
		{
			get
			{
				return arg2;
			}
		}

		/// <summary>
		/// Compares two operand values. Values of one type that orders itself (strings, dates,
		/// numbers, booleans) are compared directly, strings by the current culture like the
		/// dimension sort; any other pair is compared as doubles.
		/// </summary>
		/// <returns>Less than zero, zero or more than zero as the first value is less than, equal
		/// to or greater than the second.</returns>
		protected static int Compare( object o1, object o2 )
		{
			if ( o1 is IComparable && o2 != null && o1.GetType() == o2.GetType() )
			{
				return ( (IComparable)o1 ).CompareTo( o2 );
			}
			double d1 = (double)AtomExp.CastType( o1, typeof(double) );
			double d2 = (double)AtomExp.CastType( o2, typeof(double) );
			return d1.CompareTo( d2 );
		}
	}
}
