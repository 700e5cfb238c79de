namespace JalveVex.Olap.Serialization
{
	/// <summary>Serialization mode of an object.</summary>
	[ ExcludeDocumentation ]
	public enum ReferencePersistMode
	{
		/// <summary>Entity - serialized is the whole object.</summary>
		Entity,
		/// <summary>Reference - serialized is only an unique id of an object.</summary>
		Reference
	};
}
