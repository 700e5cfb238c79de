using System.ComponentModel.Design;

namespace JalveVex.Olap.Design
{
	// SKELETON: the Design helper writes this class.
	public class DataCubeDesigner : ComponentDesigner
	{
	}
}
