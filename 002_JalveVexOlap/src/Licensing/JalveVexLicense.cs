using System;
using System.ComponentModel;

namespace JalveVex.Olap.Licensing
{
	/// <summary>
	/// The licence of a <see cref="DataCube"/>. No licence key is accepted, so every licence is a
	/// trial licence and holds no key.
	/// </summary>
	public class JalveVexLicense : License
	{
		#region Constructors

		/// <summary>
		/// Creates a trial licence.
		/// </summary>
		internal JalveVexLicense()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether this is a trial licence: always true.
		/// </summary>
		public bool IsTrial
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets the registration key of the licence: always empty.
		/// </summary>
		public string RegKey
		{
			get
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Gets the licence key: always empty.
		/// </summary>
		public override string LicenseKey
		{
			get
			{
				return String.Empty;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Releases nothing: the licence holds no resources.
		/// </summary>
		public override void Dispose()
		{
		}

		#endregion
	}
}
