using System.Collections;
using System.ComponentModel;

namespace JalveVex.Olap.Localization
{
	/// <summary>
	/// Sets the bound properties of the components of a form or control to the texts of the
	/// current language.
	/// </summary>
	public class LocalizationProvider : Component
	{
		#region Fields

		/// <summary>
		/// The binds of each component, keyed by the component.
		/// </summary>
		private Hashtable localizations = new Hashtable();

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a provider and adds it to the container, which disposes it.
		/// </summary>
		public LocalizationProvider( IContainer container )
		{
			container.Add( this );
		}

		#endregion

		#region Methods

		/// <summary>
		/// Sets the binds of the component, replacing any it had.
		/// </summary>
		public void SetLocalization( object component, LocalizationBindCollection binds )
		{
			localizations[ component ] = binds;
		}

		/// <summary>
		/// Sets each bound property, found by its name, to the text of the current language.
		/// </summary>
		public void Localize()
		{
			foreach ( DictionaryEntry entry in localizations )
			{
				foreach ( LocalizationBind bind in (LocalizationBindCollection) entry.Value )
				{
					string text = Language.CurrentLanguage.GetString( bind.SectionName, bind.StringName, bind.DefaultValue );
					TypeDescriptor.GetProperties( entry.Key )[ bind.PropertyName ].SetValue( entry.Key, text );
				}
			}
		}

		#endregion
	}
}
