using System;

namespace JalveVex.Olap.Serialization
{
	/// <summary>
	/// Marks a property that <see cref="XSerializationManager"/> writes and reads.
	/// </summary>
	[ExcludeDocumentation]
	[AttributeUsage( AttributeTargets.Property )]
	public class XSerializableAttribute : Attribute
	{
		/// <summary>
		/// Creates a new attribute.
		/// </summary>
		public XSerializableAttribute()
		{
		}
	}
}
