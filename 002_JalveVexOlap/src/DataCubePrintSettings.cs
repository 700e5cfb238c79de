/*
 * Four flags that DataCubePrintDocument reads on every page. Three say whether the title, the
 * dimension headers and the field captions repeat after the first page. The fourth says whether
 * colors are dropped.
 */
namespace JalveVex.Olap {
using System.ComponentModel;

	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintSettings"]/*' />
	public class DataCubePrintSettings {
		
		/// <summary>
		/// Takes effect on later pages only when DimensionsOnEveryPage is also true.
		/// </summary>
		private bool fieldCaptionsOnEveryPage = false;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintSettings.FieldCaptionsOnEveryPage"]/*' />
		[DefaultValue(false),
		Category("Behavior")]
		public bool FieldCaptionsOnEveryPage {
			get { return fieldCaptionsOnEveryPage; }
			set { fieldCaptionsOnEveryPage = value; }
		}

		private bool dimensionOnEveryPage = false;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintSettings.DimensionsOnEveryPage"]/*' />
		[DefaultValue(false),
		Category("Behavior")]
		public bool DimensionsOnEveryPage {
			get { return dimensionOnEveryPage; }
			set { dimensionOnEveryPage = value; }
		}

		private bool titleOnEveryPage = false;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintSettings.TitleOnEveryPage"]/*' />
		[DefaultValue(false),
		Category("Behavior")]
		public bool TitleOnEveryPage {
			get { return titleOnEveryPage; }
			set { titleOnEveryPage = value; }
		}

		/// <summary>
		/// Defaults to true, so printouts are monochrome unless this is turned off.
		/// </summary>
		private bool ignoreColors = true;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubePrintSettings.IgnoreColors"]/*' />
		[DefaultValue(true),
		Category("Behavior")]
		public bool IgnoreColors { 
			get { return ignoreColors;}
			set { ignoreColors = value; }
		}

	}
}
