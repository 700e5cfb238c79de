using System;
using System.Collections;

namespace JalveVex.Olap
{
	/// <summary>
	/// Holds the result of a DataCube build: the item trees of both axes and one fact table per fact.
	/// </summary>
	public class PivotTable
	{
		#region Fields

		private FieldItem xRoot = new FieldItem( null );
		private FieldItem yRoot = new FieldItem( null );
		private string error = null;
		private Hashtable tables = new Hashtable();

		#endregion

		#region Properties

		/// <summary>
		/// Gets the root of the X axis tree.
		/// </summary>
		public FieldItem XRoot
		{
			get
			{
				return xRoot;
			}
		}

		/// <summary>
		/// Gets the root of the Y axis tree.
		/// </summary>
		public FieldItem YRoot
		{
			get
			{
				return yRoot;
			}
		}

		/// <summary>
		/// Gets or sets the error text of the build; null when it succeeded.
		/// </summary>
		public string Error
		{
			get
			{
				return error;
			}
			set
			{
				error = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds the table of a fact.
		/// </summary>
		public void AddTable( Field fact, FactTable table )
		{
			tables[ fact ] = table;
		}

		/// <summary>
		/// Gets the value of a fact at the crossing of a Y item and an X item, as a percentage of the
		/// grand total when the fact's ShowPercent is set.
		/// </summary>
		/// <param name="yItem">The Y axis item; the root gives the grand total slot.</param>
		/// <param name="xItem">The X axis item; the root gives the grand total slot.</param>
		/// <param name="fact">The fact.</param>
		public double GetFactValue( FieldItem yItem, FieldItem xItem, Field fact )
		{
			FactTable table = (FactTable) tables[ fact ];
			double value = table[ yItem.Index, xItem.Index ];
			return fact.ShowPercent ? table.GetPercent( value ) : value;
		}

		#endregion
	}
}
