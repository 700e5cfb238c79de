using System.Collections;

namespace JalveVex.Olap.Localization
{
	/// <summary>
	/// The binds of one component, as the designer writes them for
	/// <see cref="LocalizationProvider.SetLocalization"/>.
	/// </summary>
	public class LocalizationBindCollection : ReadOnlyCollectionBase
	{
		#region Constructors

		/// <summary>
		/// Creates a collection of the binds. The provider is the one the binds are given to;
		/// the collection does not keep it.
		/// </summary>
		public LocalizationBindCollection( LocalizationProvider provider, LocalizationBind[] binds )
		{
			InnerList.AddRange( binds );
		}

		#endregion
	}
}
