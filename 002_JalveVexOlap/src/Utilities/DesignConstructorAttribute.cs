using System;

namespace JalveVex.Olap.Utilities
{
	/// <summary>
	/// Marks the constructor the designer writes into the code to recreate an object;
	/// <see cref="GenericTypeConverter"/> looks for it.
	/// </summary>
	[AttributeUsage( AttributeTargets.Constructor )]
	public class DesignConstructorAttribute : Attribute
	{
	}
}
