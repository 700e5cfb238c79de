namespace JalveVex.Olap.Serialization
{
	/// <summary>Serialization mode of an entity.</summary>
	[ ExcludeDocumentation ]
	public enum XSerializeMode
	{
		/// <summary>An whole entity will be serialized as an element of a parent entity.</summary>
		Element,

		/// <summary>Only primitive part of an entity will be serialized as an attribute of a parent entity.</summary>
		Attribute
	};
}
