namespace JalveVex.Olap.Localization
{
	// SKELETON: the Localization helper writes this class.
	public class LocalizationBind
	{
		public LocalizationBind( string sectionName, string stringName, string propertyName, string defaultValue ) { }
	}
}
