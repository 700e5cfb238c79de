namespace JalveVex.Olap.Licensing
{
	/// <summary>
	/// Reads and checks registration keys. The key scheme is not part of these sources, so every
	/// key is refused.
	/// </summary>
	public class LicensingUtilities
	{
		#region Methods

		/// <summary>
		/// Returns the key as given: with no key scheme there is nothing to decode, and
		/// <see cref="CheckRegKey"/> refuses the text.
		/// </summary>
		public static string DecodeLicenseKey( string key )
		{
			return key;
		}

		/// <summary>
		/// Returns the licence that follows from the registration key. Every key, and the empty key
		/// that clears one, gives a trial licence; <paramref name="current"/> may be null.
		/// </summary>
		public static JalveVexLicense CheckRegKey( JalveVexLicense current, string regKey )
		{
			return new JalveVexLicense();
		}

		#endregion
	}
}
