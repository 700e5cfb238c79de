using System;
using System.ComponentModel;

namespace JalveVex.Olap.Licensing
{
	/// <summary>
	/// The licence provider of <see cref="DataCube"/>: it grants a trial licence in every context.
	/// </summary>
	public class JalveVexLicenseProvider : LicenseProvider
	{
		#region Methods

		/// <summary>
		/// Returns a trial <see cref="JalveVexLicense"/>; no saved key is read, as none is accepted.
		/// </summary>
		public override License GetLicense( LicenseContext context, Type type, object instance, bool allowExceptions )
		{
			return new JalveVexLicense();
		}

		#endregion
	}
}
