using System;

using JalveVex.Olap.Localization;

namespace JalveVex.Olap
{
	/// <summary>
	/// Represents a node of a pivot axis: a dimension value with the items of the next dimension
	/// below it. Every level ends with a total item.
	/// </summary>
	public class FieldItem
	{
		#region Nested types

		/// <summary>
		/// The value of a total item, tagged with the dimension of its level.
		/// </summary>
		public class TotalValue
		{
			private Field field;

			/// <summary>
			/// Creates a total marker for the dimension, which is null on an axis without dimensions.
			/// </summary>
			public TotalValue( Field field )
			{
				this.field = field;
			}

			/// <summary>
			/// Gets the dimension of the total's level.
			/// </summary>
			public Field Field
			{
				get
				{
					return field;
				}
			}

			/// <summary>
			/// Returns the localized total text.
			/// </summary>
			public override string ToString()
			{
				return Language.CurrentLanguage.GetString( "DataCube", "TotalFieldItemValue", "Total" );
			}
		}

		/// <summary>
		/// The value of an item whose expression failed.
		/// </summary>
		public class ErrorValue
		{
			private string error;

			/// <summary>
			/// Creates an error marker with the message.
			/// </summary>
			public ErrorValue( string error )
			{
				this.error = error;
			}

			/// <summary>
			/// Returns the error message.
			/// </summary>
			public override string ToString()
			{
				return error;
			}
		}

		#endregion

		#region Fields

		private object value;
		private FieldItemCollection childItems = null;
		private int index = 0;
		private int numberInGroup = 0;
		private bool collapsed = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an inner item with an empty collection of children.
		/// </summary>
		public FieldItem( object value )
		{
			this.value = value;
			this.childItems = new FieldItemCollection();
		}

		/// <summary>
		/// Creates a leaf item, which has no children.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="index">The slot of the item.</param>
		public FieldItem( object value, int index )
		{
			this.value = value;
			this.index = index;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the dimension value, a <see cref="TotalValue"/> or an <see cref="ErrorValue"/>.
		/// </summary>
		public object Value
		{
			get
			{
				return value;
			}
		}

		/// <summary>
		/// Gets the child items; null on a leaf.
		/// </summary>
		public FieldItemCollection ChildItems
		{
			get
			{
				return childItems;
			}
		}

		/// <summary>
		/// Gets or sets the row or column slot of the item in the fact tables.
		/// </summary>
		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the item among its sorted siblings.
		/// </summary>
		public int NumberInGroup
		{
			get
			{
				return numberInGroup;
			}
			set
			{
				numberInGroup = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the children are hidden.
		/// </summary>
		public bool Collapsed
		{
			get
			{
				return collapsed;
			}
			set
			{
				collapsed = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this is a total item.
		/// </summary>
		public bool IsTotal
		{
			get
			{
				return value is TotalValue;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Collapses or expands the items below this one.
		/// </summary>
		/// <param name="collapsed">The new state.</param>
		/// <param name="level">The level to set, where this item's children are level 1.</param>
		/// <param name="deeper">If true, every level below that level is set too.</param>
		public void SetCollapsed( bool collapsed, int level, bool deeper )
		{
			if ( childItems == null )
			{
				return;
			}
			foreach ( FieldItem item in childItems )
			{
				if ( level <= 1 )
				{
					if ( item.ChildItems != null )
					{
						item.Collapsed = collapsed;
						if ( deeper )
						{
							item.SetCollapsed( collapsed, 1, true );
						}
					}
				}
				else
				{
					item.SetCollapsed( collapsed, level - 1, deeper );
				}
			}
		}

		#endregion
	}
}
