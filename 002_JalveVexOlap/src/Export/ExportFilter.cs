using System;
using System.IO;

namespace JalveVex.Olap.Export
{
	/// <summary>
	/// The base of the filters that export a DataCube's pivot table.
	/// </summary>
	internal abstract class ExportFilter
	{
		private DataCube dataCube;

		/// <summary>
		/// Creates a filter for the cube.
		/// </summary>
		protected ExportFilter( DataCube dataCube )
		{
			if ( dataCube == null )
			{
				throw new ArgumentNullException( "dataCube" );
			}
			this.dataCube = dataCube;
		}

		/// <summary>
		/// Gets the exported cube.
		/// </summary>
		public DataCube DataCube
		{
			get
			{
				return dataCube;
			}
		}

		/// <summary>
		/// Writes the export to the stream.
		/// </summary>
		public abstract void Export( Stream stream );

		/// <summary>
		/// Writes the export to a file, overwriting an existing one.
		/// </summary>
		public void Export( string fileName )
		{
			using ( FileStream stream = new FileStream( fileName, FileMode.Create ) )
			{
				Export( stream );
			}
		}
	}
}
