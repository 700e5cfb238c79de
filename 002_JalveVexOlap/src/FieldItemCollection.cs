using System;
using System.Collections;

namespace JalveVex.Olap
{
	/// <summary>
	/// An ordered collection of <see cref="FieldItem"/> objects.
	/// </summary>
	public class FieldItemCollection : CollectionBase
	{
		/// <summary>
		/// Gets the item at the index.
		/// </summary>
		public FieldItem this[ int index ]
		{
			get
			{
				return (FieldItem) List[ index ];
			}
		}

		/// <summary>
		/// Adds an item to the end.
		/// </summary>
		public int Add( FieldItem item )
		{
			return List.Add( item );
		}

		/// <summary>
		/// Inserts an item at the index.
		/// </summary>
		public void Insert( int index, FieldItem item )
		{
			List.Insert( index, item );
		}
	}
}
