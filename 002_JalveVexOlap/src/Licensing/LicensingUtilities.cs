namespace JalveVex.Olap.Licensing
{
	// SKELETON: the Licensing helper writes this class.
	public class LicensingUtilities
	{
		public static string DecodeLicenseKey( string key ) { return key; }
		public static JalveVexLicense CheckRegKey( JalveVexLicense current, string regKey ) { return null; }
	}
}
