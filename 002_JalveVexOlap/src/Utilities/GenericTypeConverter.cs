using System.ComponentModel;

namespace JalveVex.Olap.Utilities
{
	// SKELETON: the Utilities helper writes this class.
	public class GenericTypeConverter : TypeConverter
	{
	}
}
