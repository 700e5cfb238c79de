using System;
using System.ComponentModel;

namespace JalveVex.Olap.Localization
{
	// SKELETON: the Localization helper writes this class.
	public class LocalizationProvider : Component
	{
		public LocalizationProvider( IContainer container ) { container.Add( this ); }
		public void SetLocalization( object component, LocalizationBindCollection binds ) { }
		public void Localize() { }
	}
}
