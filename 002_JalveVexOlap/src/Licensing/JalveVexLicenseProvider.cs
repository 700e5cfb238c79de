using System;
using System.ComponentModel;

namespace JalveVex.Olap.Licensing
{
	// SKELETON: the Licensing helper writes this class.
	public class JalveVexLicenseProvider : LicenseProvider
	{
		public override License GetLicense( LicenseContext context, Type type, object instance, bool allowExceptions ) { return null; }
	}
}
