namespace JalveVex.Olap.Localization
{
	// SKELETON: the Localization helper writes this class.
	public class LocalizationBindCollection
	{
		public LocalizationBindCollection( LocalizationProvider provider, LocalizationBind[] binds ) { }
	}
}
