/*
 * Selects one of the two view axes, X or Y.
 */
namespace JalveVex.Olap
{
	public enum ViewDimension
	{
		X,
		Y
	};
}
