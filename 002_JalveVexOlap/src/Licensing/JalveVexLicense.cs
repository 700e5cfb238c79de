using System;
using System.ComponentModel;

namespace JalveVex.Olap.Licensing
{
	// SKELETON: the Licensing helper writes this class.
	public class JalveVexLicense : License
	{
		public bool IsTrial { get { return true; } }
		public string RegKey { get { return String.Empty; } }
		public override string LicenseKey { get { return String.Empty; } }
		public override void Dispose() { }
	}
}
