namespace JalveVex.Olap.Expressions
{
	/// <summary>
	/// The base of unary operator expressions.
	/// </summary>
	[ExcludeDocumentation]
	public abstract class UnaryOperatorExp : AtomExp
	{
		private AtomExp arg;

		/// <summary>
		/// Creates an operator over one operand.
		/// </summary>
		protected UnaryOperatorExp( AtomExp arg )
		{
			this.arg = arg;
		}

		/// <summary>
		/// Gets the operand.
		/// </summary>
		public AtomExp Arg
		{
			get
			{
				return arg;
			}
		}
	}
}
