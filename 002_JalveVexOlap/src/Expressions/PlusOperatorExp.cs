namespace JalveVex.Olap.Expressions
{
	/* Operator Expressions */

	/// <summary>
	/// Plus Operator Expression - representing ARG1 + ARG2 (both ARGx should be double
	/// or convertable into that type)
	/// </summary>
    [ExcludeDocumentation]
    public class PlusOperatorExp : OperatorExp
    {
        public PlusOperatorExp(AtomExp arg1, AtomExp arg2)
            : base(arg1, arg2)
        {
        }
        public override object Evaluate(IExpressionSite site)
        {
            // Both operands are evaluated, left first, before either is converted.
            object o1 = Arg1.Evaluate(site);
            object o2 = Arg2.Evaluate(site);
            // The unboxing cast only succeeds if CastType returns a boxed double; any other type
            // throws InvalidCastException.
            double d1 = (double)AtomExp.CastType(o1, typeof(double));
            double d2 = (double)AtomExp.CastType(o2, typeof(double));
            return d1 + d2;
        }
    }
}
