using System;
using System.ComponentModel;

using JalveVex.Olap.Expressions;
using JalveVex.Olap.Localization;
using JalveVex.Olap.Serialization;

namespace JalveVex.Olap
{
	/// <summary>
	/// Represents a field of the DataCube: a caption and the expression that gives the field's value
	/// for each record. One class serves for X and Y dimensions, facts and inactive fields.
	/// </summary>
	/// <remarks>Fields are compared by reference.</remarks>
	public class Field
	{
		#region Fields

		private string caption = String.Empty;
		private string expression = String.Empty;
		private IExpression expressionObject = null;
		private int width = 100;
		private FieldType fieldType = FieldType.Both;
		private SortOrder sortOrder = SortOrder.Ascending;
		private IFilter filter = EmptyFilter.Filter;
		private AggregateFunctionFactory aggregate = new AggregateFunctionFactory.Sum();
		private bool showPercent = false;
		private bool showProgress = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new field with an empty caption and expression.
		/// </summary>
		public Field()
		{
		}

		/// <summary>
		/// Creates a new field.
		/// </summary>
		/// <param name="caption">The caption of the field.</param>
		/// <param name="expression">The expression text; it is parsed on first use.</param>
		public Field( string caption, string expression )
		{
			this.Caption = caption;
			this.Expression = expression;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the caption. It also names the field's columns and properties in views and
		/// filled tables.
		/// </summary>
		[XSerializable]
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				caption = value == null ? String.Empty : value;
			}
		}

		/// <summary>
		/// Gets or sets the expression text.
		/// </summary>
		[XSerializable]
		public string Expression
		{
			get
			{
				return expression;
			}
			set
			{
				expression = value == null ? String.Empty : value;
				// The parsed form follows the text; it is parsed again on the next read.
				expressionObject = null;
			}
		}

		/// <summary>
		/// Gets the parsed expression.
		/// </summary>
		/// <exception cref="ExpressionException">The expression can not be parsed.</exception>
		[Browsable( false )]
		public IExpression ExpressionObject
		{
			get
			{
				if ( expressionObject == null )
				{
					expressionObject = ExpressionParser.Parse( expression );
				}
				return expressionObject;
			}
		}

		/// <summary>
		/// Gets or sets the column width in pixels.
		/// </summary>
		[XSerializable]
		[DefaultValue( 100 )]
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		/// <summary>
		/// Gets or sets where the field may be placed.
		/// </summary>
		[XSerializable]
		[DefaultValue( FieldType.Both )]
		public FieldType FieldType
		{
			get
			{
				return fieldType;
			}
			set
			{
				fieldType = value;
			}
		}

		/// <summary>
		/// Gets or sets the sort order of the dimension items.
		/// </summary>
		[XSerializable]
		[DefaultValue( SortOrder.Ascending )]
		public SortOrder SortOrder
		{
			get
			{
				return sortOrder;
			}
			set
			{
				sortOrder = value;
			}
		}

		/// <summary>
		/// Gets or sets the filter of the field's values.
		/// </summary>
		[Browsable( false )]
		public IFilter Filter
		{
			get
			{
				return filter;
			}
			set
			{
				filter = value;
			}
		}

		/// <summary>
		/// Gets or sets the aggregate function of a fact. <see cref="AggregateFunctionFactory.Sum"/> is the default.
		/// </summary>
		[XSerializable]
		public AggregateFunctionFactory Aggregate
		{
			get
			{
				return aggregate;
			}
			set
			{
				if ( value == null )
				{
					throw new ArgumentNullException( "Aggregate" );
				}
				aggregate = value;
			}
		}

		/// <exclude />
		[ExcludeDocumentation]
		public bool ShouldSerializeAggregate()
		{
			return !( aggregate is AggregateFunctionFactory.Sum );
		}

		/// <summary>
		/// Gets or sets a value indicating whether a fact is shown as a percentage of its grand total.
		/// </summary>
		[XSerializable]
		[DefaultValue( false )]
		public bool ShowPercent
		{
			get
			{
				return showPercent;
			}
			set
			{
				showPercent = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a percentage is drawn as a progress bar.
		/// </summary>
		[XSerializable]
		[DefaultValue( false )]
		public bool ShowProgress
		{
			get
			{
				return showProgress;
			}
			set
			{
				showProgress = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the text of a value of this field.
		/// </summary>
		/// <param name="value">A dimension value, a total or error marker, or a fact value.</param>
		/// <param name="showZeroValues">If false, a zero fact value gives empty text.</param>
		/// <returns>The text to show.</returns>
		public string ValueToString( object value, bool showZeroValues )
		{
			if ( value == null )
			{
				return String.Empty;
			}
			if ( !showZeroValues && value is double && (double) value == 0 )
			{
				return String.Empty;
			}
			return value.ToString();
		}

		/// <summary>
		/// Returns the caption, so lists show the field by its caption.
		/// </summary>
		public override string ToString()
		{
			return Caption;
		}

		#endregion
	}
}
