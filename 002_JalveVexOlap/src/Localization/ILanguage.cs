/*
 * Looks up a localized string by section and string name, given a default value.
 */
namespace JalveVex.Olap.Localization
{
	[ExcludeDocumentation]
	public interface ILanguage
	{
		string GetString( string sectionName, string stringName, string defaultValue );
	}
}
