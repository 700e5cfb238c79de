namespace JalveVex.Olap.Localization
{
	/// <summary>
	/// Binds one property of a component to a text of the current language.
	/// </summary>
	public class LocalizationBind
	{
		#region Fields

		private string sectionName;
		private string stringName;
		private string propertyName;
		private string defaultValue;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a bind of the property named <paramref name="propertyName"/> to the text
		/// <paramref name="stringName"/> of the section <paramref name="sectionName"/>;
		/// <paramref name="defaultValue"/> is used when the language has no such text.
		/// </summary>
		public LocalizationBind( string sectionName, string stringName, string propertyName, string defaultValue )
		{
			this.sectionName = sectionName;
			this.stringName = stringName;
			this.propertyName = propertyName;
			this.defaultValue = defaultValue;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the section of the text.
		/// </summary>
		public string SectionName
		{
			get
			{
				return sectionName;
			}
		}

		/// <summary>
		/// Gets the name of the text in its section.
		/// </summary>
		public string StringName
		{
			get
			{
				return stringName;
			}
		}

		/// <summary>
		/// Gets the name of the bound property, e.g. Text, ToolTipText, Caption or Filter.
		/// </summary>
		public string PropertyName
		{
			get
			{
				return propertyName;
			}
		}

		/// <summary>
		/// Gets the text used when the language has none.
		/// </summary>
		public string DefaultValue
		{
			get
			{
				return defaultValue;
			}
		}

		#endregion
	}
}
