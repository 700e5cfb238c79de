/*
 * Checks that a registration key set in design mode leaves DataCube on a trial licence. DesignSite
 * reports design mode, after which the key reads back empty, and both LicenseManager.Validate and
 * CheckRegKey return a trial JalveVexLicense.
 */
using System;
using System.ComponentModel;
using JalveVex.Olap.Licensing;
using Xunit;

namespace JalveVex.Olap.Tests
{
	public class LicensingTests
	{
		/// <summary>
		/// Puts a component in design mode, where DataCube applies a registration key.
		/// </summary>
		private class DesignSite : ISite
		{
			private IComponent component;

			public DesignSite( IComponent component )
			{
				this.component = component;
			}

			public IComponent Component
			{
				get { return component; }
			}

			public IContainer Container
			{
				get { return null; }
			}

			public bool DesignMode
			{
				get { return true; }
			}

			public string Name { get; set; }

			public object GetService( Type serviceType )
			{
				// No services are offered; the site only reports design mode and its component.
				return null;
			}
		}

		[Fact]
		public void EveryRegKeyIsRefusedSoTheCubeStaysTrial()
		{
			DataCube cube = new DataCube();
			Assert.True( cube.IsTrialLicence );

			cube.Site = new DesignSite( cube );
			// The key is cleared rather than kept, and the cube stays on trial.
			cube.StringRegKey = "ABCD-EFGH-1234-5678";
			Assert.True( cube.IsTrialLicence );
			Assert.Equal( "", cube.StringRegKey );

			cube.StringRegKey = "";
			Assert.True( cube.IsTrialLicence );

			JalveVexLicense license = (JalveVexLicense) LicenseManager.Validate( typeof( DataCube ), cube );
			Assert.True( license.IsTrial );
			Assert.True( LicensingUtilities.CheckRegKey( license, LicensingUtilities.DecodeLicenseKey( "ABCD" ) ).IsTrial );
		}
	}
}
