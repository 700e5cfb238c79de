using System;

namespace JalveVex.Olap.Utilities
{
	// SKELETON: the Utilities helper writes this class.
	[AttributeUsage( AttributeTargets.Constructor )]
	public class DesignConstructorAttribute : Attribute
	{
	}
}
