using System;
using System.Collections;

namespace JalveVex.Olap
{
	/// <summary>
	/// An ordered collection of <see cref="Field"/> objects. The order is the order of the
	/// dimensions on an axis.
	/// </summary>
	public class FieldsCollection : CollectionBase
	{
		#region Constructors

		/// <summary>
		/// Creates an empty collection.
		/// </summary>
		public FieldsCollection()
		{
		}

		#endregion

		#region Indexers

		/// <summary>
		/// Gets the field at the index.
		/// </summary>
		public Field this[ int index ]
		{
			get
			{
				return (Field) List[ index ];
			}
		}

		/// <summary>
		/// Gets the first field with the caption, or null when there is none.
		/// </summary>
		public Field this[ string caption ]
		{
			get
			{
				foreach ( Field field in List )
				{
					if ( field.Caption == caption )
					{
						return field;
					}
				}
				return null;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a field to the end of the collection.
		/// </summary>
		public int Add( Field field )
		{
			return List.Add( field );
		}

		/// <summary>
		/// Adds the fields of another collection; the fields themselves are shared, not copied.
		/// </summary>
		public void AddRange( FieldsCollection fields )
		{
			// The items are copied out first, so adding a collection to itself is safe.
			foreach ( Field field in new ArrayList( fields ) )
			{
				List.Add( field );
			}
		}

		/// <summary>
		/// Inserts a field at the index.
		/// </summary>
		public void Insert( int index, Field field )
		{
			List.Insert( index, field );
		}

		/// <summary>
		/// Removes the field.
		/// </summary>
		public void Remove( Field field )
		{
			List.Remove( field );
		}

		/// <summary>
		/// Determines whether the collection holds this very field.
		/// </summary>
		public bool Contains( Field field )
		{
			return List.Contains( field );
		}

		/// <summary>
		/// Gets the index of the field, or -1.
		/// </summary>
		public int IndexOf( Field field )
		{
			return List.IndexOf( field );
		}

		#endregion
	}
}
