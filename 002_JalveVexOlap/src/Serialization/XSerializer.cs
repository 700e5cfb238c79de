namespace JalveVex.Olap.Serialization
{
	// SKELETON: the Serialization helper writes this class.
	public class XSerializer
	{
	}
}
