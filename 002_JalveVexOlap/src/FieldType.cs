namespace JalveVex.Olap
{
	/// <summary>Type of the field allowed in the operation.</summary>
	public enum FieldType
	{
		/// <summary>Both dimensions or facts.</summary>
		Both,
		/// <summary>Only facts.</summary>
		FactOnly,
		/// <summary>Only Dimensions.</summary>
		DimensionOnly
	};
}
