using System.ComponentModel.Design;

namespace JalveVex.Olap.Design
{
	/// <summary>
	/// The designer of <see cref="DataCube"/>: the standard component designer.
	/// </summary>
	public class DataCubeDesigner : ComponentDesigner
	{
	}
}
