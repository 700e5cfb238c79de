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
	}
}
