using System.Drawing.Design;

namespace JalveVex.Olap.Utilities
{
	// SKELETON: the Utilities helper writes this class.
	public class FactoryTypeEditor : UITypeEditor
	{
	}
}
