using System;

namespace JalveVex.Olap.Localization
{
	/// <summary>
	/// Holds the language every text of the library is looked up in.
	/// </summary>
	public static class Language
	{
		#region DefaultLanguage

		/// <summary>
		/// The language in use until another is set: it has no entries, so each lookup returns
		/// the default text the caller passes.
		/// </summary>
		private class DefaultLanguage : ILanguage
		{
			public string GetString( string sectionName, string stringName, string defaultValue )
			{
				return defaultValue;
			}
		}

		#endregion

		#region Fields

		private static readonly ILanguage defaultLanguage = new DefaultLanguage();
		private static ILanguage currentLanguage = defaultLanguage;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the current language. It is never null: setting null restores the default
		/// language. Each set raises <see cref="CurrentLanguageChanged"/>.
		/// </summary>
		public static ILanguage CurrentLanguage
		{
			get
			{
				return currentLanguage;
			}
			set
			{
				currentLanguage = value != null ? value : defaultLanguage;
				if ( CurrentLanguageChanged != null )
				{
					CurrentLanguageChanged( null, EventArgs.Empty );
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when <see cref="CurrentLanguage"/> is set.
		/// </summary>
		public static event EventHandler CurrentLanguageChanged;

		#endregion
	}
}
