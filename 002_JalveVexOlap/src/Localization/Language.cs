using System;

namespace JalveVex.Olap.Localization
{
	// SKELETON: the Localization helper writes this class.
	public class Language
	{
		private class DefaultLanguage : ILanguage
		{
			public string GetString( string sectionName, string stringName, string defaultValue ) { return defaultValue; }
		}
		private static ILanguage currentLanguage = new DefaultLanguage();
		public static ILanguage CurrentLanguage { get { return currentLanguage; } }
		public static event EventHandler CurrentLanguageChanged;
	}
}
