using System;

using System.Collections;

using System.ComponentModel;

using System.ComponentModel.Design;

using System.Data;

using System.Drawing;

using System.Drawing.Design;


using System.IO;

using System.Resources;

using System.Text;

using System.Windows.Forms;

using System.Xml;



using JalveVex.Olap.Design;

using JalveVex.Olap.Export.Excel;

using JalveVex.Olap.Export.Html;

using JalveVex.Olap.Expressions;

using JalveVex.Olap.Licensing;

using JalveVex.Olap.Localization;

using JalveVex.Olap.Serialization;

using System.Runtime.CompilerServices;



namespace JalveVex.Olap {
	/// <summary>

	/// Wrerpsent the MultiDimensional Pivot Cube for manage and displaing the data.

	/// </summary>

	[ToolboxBitmap( typeof( DataCube ) )]

	[Designer( typeof( DataCubeDesigner ), typeof ( System.ComponentModel.Design.IDesigner ) )]
	[LicenseProvider(typeof(JalveVexLicenseProvider))] 	public class DataCube : Component {
		#region Fields

		private JalveVexLicense license;

		#region XDimensions

		private FieldsCollection xDimensions = new FieldsCollection();

		#endregion



		#region YDimensions

		private FieldsCollection yDimensions = new FieldsCollection();

		#endregion



		#region Facts

		private FieldsCollection facts = new FieldsCollection();

		#endregion



		#region InactiveFields

		private FieldsCollection inactiveFields = new FieldsCollection();

		#endregion



		#region DataSource

		private object dataSource = null;

		#endregion



		#region StyleSheet

		private StyleSheet styleSheet = new StyleSheet();

		#endregion



		#region Caption

		private string caption = String.Empty;

		#endregion



		#region ShowSingleFact

		private bool showSingleFact = false;

		#endregion



		#region ShowZeroValues

		private bool showZeroValues = false;
		private PivotTable pivotTable = null;

		#endregion



		#region DataCubeChanged

		EventHandler dataCubeChanged = null;

		#endregion

		#region Counter for TotalValue

		private int counter = 0;

		#endregion

		#endregion



		#region Constructors


		/// <summary>
		/// Creates a new DataCube.
		/// </summary>
		public DataCube() {
			try
			{
				// A failed validation is swallowed and leaves license null, which counts as a
				// trial.
				license = (JalveVexLicense)LicenseManager.Validate(typeof(DataCube), this);
			}
			catch ( LicenseException )
			{}
		}


		#endregion

		#region Properties

		#region License

		/// <summary>
		/// Gets a value indicating whether this instance has trial licence.
		/// </summary>
		/// <value><c>true</c> if this instance is trial licence; otherwise, <c>false</c>.</value>
		[ExcludeDocumentation]
		[Browsable(false)]
		internal bool IsTrialLicence {
			get { 
				// A missing license is treated as a trial.
				return license == null || license.IsTrial; 
			}
		}

		#region StringRegKey

		/// <summary>
		/// Gets or sets the string reg key.
		/// </summary>
		/// <value>The string reg key.</value>
		[Browsable(false)]
		[DefaultValue("")]
		public string StringRegKey
		{
			get
			{
				if ( license != null && !license.IsTrial )
				{
					return license.RegKey;
				}
				else
				{
					return String.Empty;
				}
			}
			set
			{
				string key = String.Empty;
				// Null or empty clears the key. Other text is decoded before it is checked.
				if ( value != null && value != String.Empty)
				{
					key = LicensingUtilities.DecodeLicenseKey(value);
				}
				SetRegKey( key );
				string sss = StringRegKey;
			}
		}

		/// <summary>
		/// Sets the reg key.
		/// </summary>
		/// <param name="newRegKey">The new reg key.</param>
		private void SetRegKey( string newRegKey )
		{
			// The key is applied only at design time. At run time the setter leaves the license as
			// it is.
			if ( DesignMode )
			{
				license = LicensingUtilities.CheckRegKey( license, newRegKey );
			}
		}

		/// <summary>
		/// Gets the name of the product.
		/// </summary>
		/// <value>The name of the product.</value>
		internal static string ProductName
		{
			get
			{
				return "Olap";
			}
		}

		#endregion

		#endregion


		#region XDimensions

		/// <summary>
		/// Gets the collection of x dimension
		/// </summary>
		/// <value></value>
		/// <remarks>Use XDimension for adding dimensions by x axis</remarks>
		[Browsable( false )]
		[Category( "Data" )]
		[Description( "The X dimension fields in the DataCube" )]
		public FieldsCollection XDimensions
		{
			get
			{
				return xDimensions;
			}
		}

		#endregion

		#region YDimensions

		/// <summary>
		/// Gets the collection of y dimensions
		/// </summary>
		/// <value></value>
		/// <remarks>Use YDimensions for ading the dimensions by y axis</remarks>

		[Browsable( false )]

		[Category( "Data" )]

		[Description( "The Y dimension fields in the DataCube" )]
		public FieldsCollection YDimensions
		{
			get
			{
				return yDimensions;
			}
		}

		#endregion

		#region Facts

		/// <summary>
		/// Gets the collection of facts
		/// </summary>
		/// <value></value>
		/// <remarks>Facts are used for showing the data in cell</remarks>
		[Description( "The facts in the DataCube" )]
		[Browsable( false )]
		[Category( "Data" )]
		public FieldsCollection Facts
		{
			get
			{
				return facts;
			}
		}

		#endregion

		#region InactiveFields

		/// <summary>
		/// Gets the collection of inactive dimensions
		/// </summary>
		/// <value></value>
		/// <remarks>You can use the inactive field for showing the dimensions names ib PivotTable area</remarks>

		[Description( "The inactive fields in the DataCube" )]
		[Browsable( false )]
		[Category( "Data" )]
		public FieldsCollection InactiveFields
		{
			get
			{
				return inactiveFields;
			}
		}

		#endregion

		#region ShowSingleFact

		/// <summary>
		/// Gets or sets a value indicating whether to display the values of a single fact.
		/// </summary>
		/// <value>If true, display the values of a single fact.</value>

		[Description( "Enables the single fact visibility" )]
		[Category( "Appearance" )]
		[DefaultValue( false )]
		public bool ShowSingleFact
		{
			get
			{
				return showSingleFact;
			}
			set
			{
				// The event is raised only on an actual change.
				if ( showSingleFact != value )
				{
					showSingleFact = value;
					RaiseDataCubeChanged();
				}
			}
		}

		#endregion

		#region DataSource

		/// <summary>
		/// Gets or sets the data source.
		/// </summary>
		/// <value>The data source.</value>

		[Category( "Data" )]
		[DefaultValue( null )]
		[TypeConverter( "System.Windows.Forms.Design.DataSourceConverter, System.Design" )]
		[Description( "Indicates the source of data for the DataCube" )]
		public object DataSource
		{
			get
			{
				return dataSource;
			}
			set
			{
				// Reference comparison only, so refilling the same list does not recalculate. Call
				// Recalculate after changing its contents.
				if ( dataSource != value )
				{
					dataSource = value;
					Recalculate();
				}
			}
		}
		#endregion

		#region StyleSheet

		/// <summary>
		/// Gets or sets the style sheet.
		/// </summary>
		/// <value>The style sheet.</value>

		[Browsable( false )]
		public StyleSheet StyleSheet
		{
			get
			{
				return styleSheet;
			}
			set
			{
				// A style sheet is always present, so renderers can use it without a null check.
				if ( value == null )
				{
					throw new ArgumentNullException( "StyleSheet" );
				}
				if ( styleSheet != value )
				{
					styleSheet = value;
					RaiseDataCubeChanged();
				}
			}
		}

		#endregion

		#region ShowZeroValues

		/// <summary>
		/// Gets or sets a value indicating whether to show zero values.
		/// </summary>
		/// <value>If true shows zero values.</value>
		[Description( "Enables the zero values in the DataCube" )]
		[Category( "Appearance" )]
		[DefaultValue( false )]
		public bool ShowZeroValues
		{
			get
			{
				return showZeroValues;
			}
			set
			{
				if ( showZeroValues != value )
				{
					showZeroValues = value;
					RaiseDataCubeChanged();
				}
			}
		}

		#endregion

		#region PivotTable

		/// <summary>
		/// Gets the PivotTable.
		/// </summary>
		/// <value></value>

		[Browsable( false )]
		public PivotTable PivotTable
		{
			get
			{
				// Built lazily on the first read after Recalculate or Layout clears it. It throws
				// when Facts is empty.
				if ( pivotTable == null )
				{
					NewPivotTable();
					Sort();
					RaiseDataCubeChanged();
				}
				return pivotTable;
			}
		}

		#endregion

		#region Caption

		/// <summary>
		/// Gets or sets the caption of the DataCube
		/// </summary>
		/// <value>The caption</value>
		[Description( "The caption of the DataCube" )]
		[Category( "Appearance" )]
		[DefaultValue( "" )]
		public string Caption
		{
			get
			{
				return caption;
			}
			set
			{
				// Unlike the flags above, changing the caption raises no change event.
				caption = value;
			}
		}

		#endregion

		#region Layout
		/// <summary>
		/// Gets or sets the text compatible to serialized xml DataCubeLayout format
		/// </summary>
		/// <value>The text compatible to serialized xml DataCubeLayout format.</value>

		[Browsable( false )]
		public string Layout
		{
			get
			{
				StringBuilder builder = new StringBuilder();

				XmlTextWriter writer = new XmlTextWriter(new StringWriter( builder));
				DataCubeSettings settings = new DataCubeSettings();
				// Both modes are written, so the layout string carries the full state.
				settings.Update(this, DataCubeSettings.UpdateMode.Both);
				XSerializationManager.Write(settings, writer);
				return builder.ToString();
			}
			set
			{
				// The old table is dropped before the new settings are applied, and Recalculate
				// signals the change.
				pivotTable = null;
				XmlTextReader reader = new XmlTextReader(new StringReader( value));
				DataCubeSettings settings = (DataCubeSettings) XSerializationManager.Read(reader);
				settings.UpdateDataCube(this);
				Recalculate();
			}
		}

		#endregion

		#endregion

		#region Events

		#region DataCubeChanged

		/// <summary>
		/// Occurs after changed of DataCube
		/// </summary>
		/// <value></value>

		[Category( "Action" )]
		public event EventHandler DataCubeChanged
		{
			// Synchronized locks on this instance, so add and remove do not race.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				dataCubeChanged += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				dataCubeChanged -= value;
			}
		}

		/// <summary>
		/// Raises the DataCubeChanged event.
		/// </summary>
		private void RaiseDataCubeChanged()
		{
			if ( dataCubeChanged != null )
			{
				dataCubeChanged( this, new EventArgs() );
			}
		}

		#endregion

		#endregion

		#region Methods

		#region NewPivotTable

		/// <summary>
		/// Builds the PivotTable.
		/// </summary>
		private void NewPivotTable()
		{
			if (Facts.Count == 0)
			{
				throw new InvalidOperationException(Language.CurrentLanguage.GetString("DataCube", "FactsEmptyException", "Pivot table can not be builded, because Facts collection is empty."));
			}
			// pivotTable must be assigned before the PivotTable property is read below. Otherwise
			// the getter would start a nested build.
			pivotTable = new PivotTable();
			int xColumns = BuildDimensionsTree( XDimensions, this.PivotTable.XRoot );
			int yRows = BuildDimensionsTree( YDimensions, this.PivotTable.YRoot );
			// A failed expression or filter in either axis leaves its text in Error, and no fact
			// tables are built.
			if( this.PivotTable.Error == null )
			{
				BuildTable( yRows, xColumns );
			}
		}

		#endregion

		/// <summary>
		/// Adds the error caused by expression.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="e">The e.</param>
		/// <param name="isFilter">if set to <c>true</c> [is filter].</param>
		private void AddError( Field field, Exception e, bool isFilter)
		{
			string filterErrorCaption = Language.CurrentLanguage.GetString("DataCube", "ErrorFilter", "'{0}' field has wrong filter.");
			string expressionErrorCaption = Language.CurrentLanguage.GetString("DataCube", "ErrorExpression", "'{0}' field has error in expresion.");
			string errorMessage = Language.CurrentLanguage.GetString("DataCube", "ErrorMessage", "Error message: {0}");

			string s = String.Format(isFilter ? filterErrorCaption : expressionErrorCaption, field.Caption);
			s += "\r\n           " + String.Format(errorMessage, e.Message) + "\r\n";
			// The field is read directly because this runs only during a build, when pivotTable is
			// already set.
			if(pivotTable.Error==null)
			{
				this.PivotTable.Error = s;
			}
			else
			{
				this.PivotTable.Error = pivotTable.Error + s;
			}
		}

		#region GetValue

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="field">The field.</param>
		/// <param name="dataSite">The data site.</param>
		/// <returns></returns>
		private object GetValue( Field field, DataSite dataSite )
		{
			object result;
			try
			{
				result = field.ExpressionObject.Evaluate( typeof(object), dataSite);
			}
			catch (ExpressionException e)
			{
				string errorFieldItemValueCaption = Language.CurrentLanguage.GetString("DataCube", "ErrorFieldItemValue", "Error");
				string error = errorFieldItemValueCaption + ": " + e.Message;
				// The caller still gets a value: an error marker that becomes an item of its own,
				// plus a recorded error that ends the current loop.
				result = new FieldItem.ErrorValue(error);
				AddError(field, e, false);
			}
			return result;
		}

		#endregion

		#region CastType

		/// <summary>
		/// Type casting result of calculation expressions
		/// </summary>
		/// <returns>Casted trhe value</returns>
		/// <param name="field">Dimension</param>
		/// <param name="value">Value tobe casted</param>

		private object CastType( Field field, object value, Type type )
		{
			if ( field.ShowPercent && !field.Aggregate.CanGetPercent )
			{
				string errorGetPercent = Language.CurrentLanguage.GetString("DataCube", "ErrorGetPercent", "fact '{0}' can not get percent.");
				AddError( field, new InvalidOperationException( String.Format( errorGetPercent, field.Caption) ), false );
			}
			// Once any error is recorded, including the percent error just above, casting stops
			// and every value becomes 0. The build loops then break on the stored error.
			if ( pivotTable.Error == null )
			{
				try
				{
					return AtomExp.CastType( value, type );
				}
				catch (ExpressionException e)
				{
					AddError(field, e, false);
				}
				catch (InvalidCastException e)
				{
					AddError(field, e, false);
				}
			}
			return 0D;
		}

		#endregion

		#region SetIndexes for fieldItem

		/// <summary>
		/// recursive setting of indexes
		/// </summary>
		/// <param name="item">root item</param>
		private void SetIndexes( FieldItem item )
		{
			if ( item.ChildItems == null )
			{
				// Leaves, total items included, are numbered in depth-first order; the counter
				// ends as the number of rows or columns on the axis.
				item.Index = counter++;
			}
			else
			{
				for ( int i = 0; i < item.ChildItems.Count; i ++ )
				{
					SetIndexes( item.ChildItems[ i ] );
				}
				// A parent takes the index of its last child, which is always its total item, so a
				// parent and its subtotal share one slot. With two dimensions, root -> A -> [a1,
				// a2, totalA], total gives a1=0, a2=1, totalA=A=2, total=root=3, and 4 slots.
				item.Index = item.ChildItems[ item.ChildItems.Count - 1 ].Index;
			}
		}

		#endregion

		#region BuildDimensionsTree


		/// <summary>
		/// Recursive building of the table structure
		/// </summary>
		/// <param name="dimensions"></param>
		/// <param name="root"></param>
		/// <returns>Number of table items</returns>

		private int BuildDimensionsTree( FieldsCollection dimensions, FieldItem root )
		{
			// Every level holds a total item as its last child. Later inserts go before it, and
			// both Sort and the per-level index lookup depend on it staying last.
			root.ChildItems.Add( new FieldItem( new FieldItem.TotalValue( dimensions.Count > 0 ? dimensions[0] : null ), 0 ) );

			DataSite dataSite = GetDataSite();
			while ( dataSite.HasMoreItem )
			{
				if ( !IsFiltered( dimensions, dataSite ) )
				{
					FieldItem currentRoot = root;
					for ( int i = 0; i < dimensions.Count; i ++ )
					{
						Field field = dimensions[ i ];

						object value = this.GetValue( field, dataSite );

						FieldItem tmpItem = null;
						for ( int j = 0; j < currentRoot.ChildItems.Count; j ++ )
						{
							if ( currentRoot.ChildItems[ j ].Value.Equals(value ) )
							{
								tmpItem = currentRoot.ChildItems[ j ];
								break;
							}
						}
						if ( tmpItem == null )
						{
							if ( i == dimensions.Count - 1 )
							{
								// Items at the deepest dimension are made with the two-argument
								// form, like total items, and SetIndexes treats them as leaves
								// when ChildItems is null.
								tmpItem = new FieldItem( value, 0 );
							}
							else
							{
								tmpItem = new FieldItem( value );
								// Each new inner item starts with its own total item, tagged with
								// the next dimension, so subtotals exist at every level.
								tmpItem.ChildItems.Add( new FieldItem(new FieldItem.TotalValue( dimensions[i+1] ), 0 ) );
							}
							// Inserting at Count - 1 keeps the total item last among the children.
							currentRoot.ChildItems.Insert(currentRoot.ChildItems.Count -1, tmpItem );
						}
						currentRoot = tmpItem;
					}
				}
				if ( this.PivotTable.Error != null)
				{
					break;
				}
				dataSite.Next();
			}

			// Reset before numbering, because the counter is shared with the previous axis and the
			// return value is the slot count.
			counter = 0;
			SetIndexes( root );
			return this.counter;
		}

		#endregion

		#region FindInexes

		/// <summary>
		/// Find indexes of values in FieldItem tree
		/// </summary>
		/// <returns>Index list</returns>
		/// <param name="root"></param>
		/// <param name="values"></param>
		/// <param name="indexes"></param>
		private void FindIndexes( FieldItem root, object[] values, int[] indexes )
		{
			// With no dimensions the axis has a single total item at slot 0, and indexes has
			// exactly one entry.
			if ( values.Length == 0 )
			{
				indexes[ 0 ] = 0;
				return;
			}
			FieldItem currentRoot = root;
			int counter = 0;
			for ( int i = 0; i < values.Length; i ++ )
			{
				for ( int j = 0; j < currentRoot.ChildItems.Count; j ++ )
				{
					if ( currentRoot.ChildItems[ j ].Value.Equals( values[ i ] ) )
					{
						// For each level the slot of that level's total item is recorded before
						// descending. With the tree above, the record (A, a2) yields indexes 3, 2,
						// 1: grand total, A's subtotal, then the leaf.
						indexes[ counter ++ ] = currentRoot.ChildItems[ currentRoot.ChildItems.Count - 1 ].Index;
						currentRoot = currentRoot.ChildItems[ j ];
						break;
					}
				}
			}
			// The last entry is the leaf reached, so indexes needs one entry more than the
			// dimension count.
			indexes[ indexes.Length - 1 ] = currentRoot.Index;
		}

		#endregion

		#region FillValues

		/// <summary>
		/// Fills the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="n">The n.</param>
		/// <param name="fields">The fields.</param>
		/// <param name="dataSite">The data site.</param>
		private void FillValues( object[] values, int n, FieldsCollection fields, DataSite dataSite )
		{
			for ( int i = 0; i < n; i ++ )
			{
				values[ i ] = GetValue( fields[ i ], dataSite );
			}
		}

		#endregion

		#region BuildTable

		/// <summary>
		/// Builds the pivotTable.
		/// </summary>
		/// <param name="n">rows count.</param>
		/// <param name="m">columns count.</param>
		private void BuildTable( int n, int m )
		{
			FactTable[] table = new FactTable[facts.Count];
			for ( int i = 0; i < facts.Count; i ++ )
			{
				table[ i ] = new FactTable( facts[i].Aggregate, n, m );
			}
			object[] xValues = new object[XDimensions.Count];
			object[] yValues = new object[YDimensions.Count];
			int[] xIndexes = new int[XDimensions.Count + 1];
			int[] yIndexes = new int[YDimensions.Count + 1];

			DataSite dataSite = GetDataSite();

			while ( dataSite.HasMoreItem )
			{
				// Each axis tree was built with only that axis's filters. Here both must pass
				// before a record adds any value.
				if ( !IsFiltered( XDimensions, dataSite ) && !IsFiltered( YDimensions, dataSite ) )
				{
					FillValues( xValues, XDimensions.Count, XDimensions, dataSite );
					FindIndexes( this.PivotTable.XRoot, xValues, xIndexes );

					FillValues( yValues, YDimensions.Count, YDimensions, dataSite );
					FindIndexes( this.PivotTable.YRoot, yValues, yIndexes );

					for ( int i = 0; i < Facts.Count; i ++ )
					{
						object value = GetValue( Facts[ i ], dataSite );
						// The fact filter sees the raw evaluated value, before it is cast to
						// double. A DBNull value is added to no aggregate of this fact.
						if ( !( value is DBNull ) && !IsFiltered ( Facts[ i ], value ) )
						{
							// CastType returns a boxed double in every path, 0D included, so this
							// unboxing cast holds. A boxed int would throw here.
							double factValue = (double) CastType(Facts[ i ], value, typeof(double));
							// The value is added to every pairing of this record's X and Y slots,
							// so one record feeds its leaf cell and every subtotal and grand
							// total. That is (X count + 1) * (Y count + 1) calls per fact.
							for ( int j = 0; j < xIndexes.Length; j ++ )
							{
								for ( int p = 0; p < yIndexes.Length; p ++ )
								{
									table[ i ].AddValue( yIndexes[p], xIndexes[j], factValue );
								}
							}
						}
					}
				}
				if( this.PivotTable.Error != null )
				{
					break;
				}
				dataSite.Next();
			}
			for ( int i = 0; i < facts.Count; i ++ )
			{
				this.PivotTable.AddTable( facts[ i ], table[ i ] );
			}
		}

		#endregion

		private bool IsFiltered( Field field, object value )
		{
			bool result = false;
			try
			{
				if ( field.Filter != null )
				{
					result |= field.Filter.IsFiltered( value );
				}
			}
			catch( FilterException e)
			{
				result = true;
				AddError( field, e, true );
			}

			return result;
		}

		/// <summary>
		/// Determines if field row is matched to filter
		/// </summary>
		/// <returns></returns>
		/// <param name="fields"></param>
		/// <param name="dataSite"></param>

		private bool IsFiltered( FieldsCollection fields, DataSite dataSite )
		{
			bool result = false;
			foreach ( Field field in fields )
			{
				try
				{
					if ( field.Filter != null )
					{
						// Every field is evaluated even after one has filtered the record, so the
						// errors of all filters are recorded.
						result |= field.Filter.IsFiltered( GetValue( field, dataSite ) );
					}
				}
				catch ( FilterException e )
				{
					// A failing filter excludes the record and records the error.
					result = true;
					AddError( field, e, true );
				}
			}
			return result;

		}

		#region StoreIsCollapse

		/// <summary>
		/// Stor existed isCollapse property after recalculation
		/// </summary>
		/// <param name="newRoot"></param>
		/// <param name="oldRoot"></param>

		private void StoreIsCollapse( FieldItem newRoot, FieldItem oldRoot )
		{
			// Children are matched by Value. The first old item wins for duplicate values, and the
			// walk descends only where both items have children.
			newRoot.Collapsed = oldRoot.Collapsed;
			Hashtable ht = new Hashtable();
			foreach ( FieldItem item in oldRoot.ChildItems )
			{
				if ( !ht.ContainsKey( item.Value ) )
				{
					ht.Add( item.Value, item );
				}
			}
			FieldItem found;
			foreach ( FieldItem item in newRoot.ChildItems )
			{
				found = ht[ item.Value ] as FieldItem;
				if ( found != null && found.ChildItems != null && item.ChildItems != null )
				{
					StoreIsCollapse( item, found );
				}
			}
		}

		#endregion

		#region Sorting Methods

		/// <summary>
		/// Sorts result PivotTable according to xDimension and yDimension.
		/// </summary>

		public void Sort()
		{
			if ( XDimensions.Count > 0 )
			{
				SortFieldItem( this.PivotTable.XRoot.ChildItems, XDimensions, 0 );
			}
			if ( YDimensions.Count > 0 )
			{
				SortFieldItem( this.PivotTable.YRoot.ChildItems, YDimensions, 0 );
			}
			RaiseDataCubeChanged();
		}

		/// <summary>
		/// Sorts FieldItem array
		/// </summary>
		/// <param name="fields"></param>
		/// <param name="order"></param>

		private void Sort( FieldItemCollection fields, SortOrder order )
		{
			bool hasExchange;
			int orderCoeff = order == SortOrder.Ascending ? 1 : -1;
			do
			{
				hasExchange = false;
				// The bound Count - 2 never compares or moves the last item, which keeps the total
				// item at the end.
				for ( int i = 0; i < fields.Count - 2; i ++ )
				{
					int compareResult = 0;
					if ( fields[ i ].Value is IComparable )
					{
						compareResult = (fields[ i ].Value as IComparable).CompareTo( fields[ i + 1 ].Value );
					}
					else
					{
						// Values that are not IComparable are ordered by their ToString text.
						compareResult = String.Compare( fields[ i ].Value.ToString(), fields[ i + 1 ].Value.ToString() );
					}

					// Equal values are never swapped, so their order is kept. A pass with no swap
					// ends the loop.
					if ( compareResult * orderCoeff > 0 )
					{
						FieldItem tmp = fields[ i ];
						fields.RemoveAt( i );
						fields.Insert( i + 1, tmp );
						hasExchange = true;

					}
				}
			}
			while ( hasExchange );
		}

		/// <summary>
		/// Sorts FieldItem.
		/// </summary>
		/// <param name="items">Sorted FieldItem</param>
		/// <param name="fields">Contains sorting information</param>
		/// <param name="fieldIndex">Index of field to filter items</param>

		private void SortFieldItem( FieldItemCollection items, FieldsCollection fields, int fieldIndex )
		{
			Sort( items, fields[ fieldIndex ].SortOrder );
			for ( int i = 0; i < items.Count; i ++ )
			{
				// NumberInGroup is the position after sorting, and the trailing total item counts
				// too.
				items[ i ].NumberInGroup = i;
			}
			for ( int i = 0; i < items.Count; i++ )
			{
				if ( items[ i ].ChildItems != null )
				{
					// Tree depth equals the dimension count, so fieldIndex + 1 is the dimension of
					// the child level.
					SortFieldItem( items[ i ].ChildItems, fields, fieldIndex + 1 );
				}
			}
		}

		#endregion

		#region Recalculate

		/// <summary>
		/// Recalculates DataCube
		/// </summary>
		/// <remarks>Use this method after changing of DataSource</remarks>
		public void Recalculate()
		{
			Recalculate( false );
		}

		/// <summary>
		/// Recalculates DataCube and stores the collapse/expand states
		/// </summary>
		/// <overloads>Recalculates DataCube</overloads>
		/// <param name="storeCollapse">Store collapse/expand states</param>
		/// <remarks>Use this method after changing of DataSource</remarks>
		public void Recalculate( bool storeCollapse )
		{
			if ( storeCollapse && pivotTable != null )
			{
				FieldItem oldXRoot = this.PivotTable.XRoot;
				FieldItem oldYRoot = this.PivotTable.YRoot;

				// Clearing the table and then reading PivotTable rebuilds it at once, so the old
				// roots must be captured first. Without storeCollapse the rebuild waits for the
				// next read.
				pivotTable = null;
				StoreIsCollapse( this.PivotTable.XRoot, oldXRoot );
				StoreIsCollapse( this.PivotTable.YRoot, oldYRoot );
			}
			else
			{
				pivotTable = null;
			}
			RaiseDataCubeChanged();
		}

		#endregion

		#region GetDataSite


		/// <summary>
		/// Get the data site containing the current cursor state
		/// </summary>
		/// <value></value>

		public DataSite GetDataSite()
		{
			if ( DataSource is IList )
			{
				return new DataSite( DataSource as IList);
			}
			if ( DataSource is IListSource )
			{
				return new DataSite( ( DataSource as IListSource ).GetList() );
			}
			// A null or unsupported DataSource yields an empty list, and each axis then holds only
			// its total item.
			return new DataSite( new ArrayList());
		}

		#endregion

		#region Print

		/// <summary>
		/// Prints the DataCube
		/// </summary>
		/// <param name="printSettings"></param>

		public void Print( DataCubePrintSettings printSettings )
		{
			// The print document is disposed once Print returns.
			using ( DataCubePrintDocument printDocument = new DataCubePrintDocument() )
			{
				printDocument.PrintSettings = printSettings;
				printDocument.DataCube = this;
				printDocument.Print();
			}
		}

		/// <summary>
		/// Prints the DataCube
		/// </summary>
		public void Print()
		{
			this.Print( new DataCubePrintSettings() );
		}

		#endregion

		#region PrintPreview

		/// <summary>
		/// Shows the PrintPreviewDialog
		/// </summary>
		/// <param name="printSettings"></param>

		public void PrintPreview( DataCubePrintSettings printSettings )
		{
			using ( DataCubePrintDocument printDocument = new DataCubePrintDocument() )
			{
				printDocument.PrintSettings = printSettings;
				printDocument.DataCube = this;

				using ( PrintPreviewDialog printPreviewDialog = new PrintPreviewDialog() )
				{
					printPreviewDialog.Document = printDocument;
					printPreviewDialog.ShowDialog();
				}
			}
		}
		/// <summary>
		/// Shows the PrintPreviewDialog
		/// </summary>

		public void PrintPreview()
		{
			this.PrintPreview( new DataCubePrintSettings() );
		}


		#endregion

		#region ExportToExcel

		/// <summary>
		/// Saves the DataCube to excel
		/// </summary>
		/// <param name="stream">Output stream with excel data</param>

		public void ExportToExcel( Stream stream )
		{
			ExcelExportFilter exporter = new ExcelExportFilter( this );
			exporter.Export( stream );
		}

		/// <summary>
		/// Saves the DataCube to excel
		/// </summary>
		/// <param name="fileName">Outputfilename with excel data</param>

		public void ExportToExcel( string fileName )
		{
			ExcelExportFilter exporter = new ExcelExportFilter( this );
			exporter.Export( fileName );
		}

		#endregion
		#region ExportToHtml

		/// <summary>
		/// Exports the DataCube to html format
		/// </summary>
		/// <param name="stream">Output stream</param>

		public void ExportToHtml( Stream stream )
		{
			HtmlExportFilter exporter = new HtmlExportFilter( this );
			exporter.Export( stream );
		}

		/// <summary>
		/// Exports the DataCube to html format
		/// </summary>
		/// <param name="fileName">Output file</param>

		public void ExportToHtml( string fileName )
		{
			HtmlExportFilter exporter = new HtmlExportFilter( this );
			exporter.Export( fileName );
		}

		#endregion

		#region Save

		#region Save overloads

		/// <summary>
		/// Saves the DataCube to stream
		/// </summary>
		/// <overloads>Saves the DataCube to stream
		/// </overloads>
		/// <param name="stream">Saved stream</param>
		/// <param name="mode">Saving mode</param>
		public void Save( Stream stream, DataCubeSettings.UpdateMode mode )
		{
			DataCubeSettings settings = new DataCubeSettings();
			settings.Update( this, mode );
			XSerializationManager.Write( settings, stream );
		}

		/// <summary>
		/// Saves the DataCube to file
		/// </summary>
		/// <overloads>Saves the DataCube to stream
		/// </overloads>
		/// <param name="fileName">Saved file name</param>
		/// <param name="mode">Saving mode</param>

		public void Save( string fileName, DataCubeSettings.UpdateMode mode )
		{
			// FileMode.Create overwrites an existing file.
			using ( FileStream stream = new FileStream( fileName, FileMode.Create ) )
			{
				Save( stream, mode );
			}
		}

		#endregion

		#endregion

		#region Load

		#region Load overloads

		/// <summary>
		/// Load DataCube configuration from stream
		/// </summary>
		/// <overloads>Load DataCube configuration from stream</overloads>
		/// <param name="stream">Stream to load</param>

		public void Load( Stream stream )
		{
			DataCubeSettings settings = (DataCubeSettings) XSerializationManager.Read( stream );
			// As in Layout, the old table is dropped before the new settings raise DataCubeChanged.
			pivotTable = null;
			settings.UpdateDataCube( this );
			// Loaded settings replace the current layout, and the table is rebuilt on its next
			// read.
			Recalculate();
		}

		/// <summary>
		/// Load DataCube configuration from file
		/// </summary>
		/// <overloads>Load DataCube configuration from stream</overloads>
		/// <param name="fileName">File to load</param>

		public void Load( string fileName )
		{
			using ( FileStream stream = new FileStream( fileName, FileMode.Open ) )
			{
				Load( stream );
			}
		}
		#endregion
		#endregion

		#region FillTables Methods

		/// <summary>
		/// Gets primary dimension from filed-current axis X or Y.
		/// </summary>
		/// <param name="dimension">Current axis X or Y</param>
		/// <param name="index">index</param>
		/// <returns></returns>
		private Field GetPrimaryDimension(ViewDimension dimension, int index)
		{
			if(dimension == ViewDimension.X)
			{
				return this.XDimensions[index];
			}
			return this.YDimensions[index];
		}

		/// <summary>
		/// Creates key datacolumn.
		/// </summary>
		/// <returns></returns>
		private DataColumn CreateKeyColumn()
		{
			DataColumn tmp = new DataColumn("Key",typeof(int));
			tmp.AllowDBNull = true;
			tmp.AutoIncrement = true;
			tmp.Unique = true;
			return tmp;

		}

		/// <summary>
		/// Checks the data tables.
		/// </summary>
		/// <param name="primaryDimension">Current axis X or Y</param>
		/// <param name="tables">DataTable to check</param>
		ArrayList CheckTable(ViewDimension primaryDimension, DataTable[] tables)
		{
			ArrayList relationList = new ArrayList();

			for(int index = 0; index < tables.Length; index++)
			{
				DataTable dataTable = tables[index];

				// check primary dimension
				string primaryDimensionStringName = this.GetPrimaryDimension(primaryDimension, index).Caption;

				if(dataTable.Columns[primaryDimensionStringName] == null)
				{
					// The dimension column is created as string when missing, and an existing one
					// must already be string, since values are written as ToString text.
					dataTable.Columns.Add(primaryDimensionStringName, typeof(string));
				}
				else if(dataTable.Columns[primaryDimensionStringName].DataType != typeof(string))
				{
					string fillError = Language.CurrentLanguage.GetString("DataCube", "FillErrorStringType", "Column {0} should have the string type");
					throw new ArgumentException(String.Format(fillError, primaryDimensionStringName));
				}

				// check primary key
				if(dataTable.PrimaryKey == null || dataTable.PrimaryKey.Length == 0)
				{
					// An auto-increment Key column is added only when the table has neither a
					// primary key nor a column named Key.
					if(dataTable.Columns["Key"] == null)
					{
						DataColumn key = this.CreateKeyColumn();
						dataTable.Columns.Add(key);
						dataTable.PrimaryKey = new DataColumn[]{key};
					}
				}

				// check child tables facts
				foreach(Field fact in this.Facts)
				{
					if(dataTable.Columns[fact.Caption] == null)
					{
						// Fact columns are created as double when missing, and an existing one
						// must already be double.
						dataTable.Columns.Add(fact.Caption, typeof(double));
					}
					else if(dataTable.Columns[fact.Caption].DataType != typeof(double))
					{
						string fillError = Language.CurrentLanguage.GetString("DataCube", "FillErrorDoubleType", "Column '{0}' should have the double type");
						throw new ArgumentException(String.Format(fillError, fact.Caption));
					}
				}

				// check foreign key
				if(index>=1)
				{
					// Relations can only be created inside one DataSet, so every table must share
					// the DataSet of tables[0].
					DataSet dataSet = tables[0].DataSet;
					if(dataSet != null)
					{
						for(int j = 1; j < tables.Length; j++)
						{
							if(tables[j].DataSet != dataSet)
							{
								throw new ArgumentException(Language.CurrentLanguage.GetString("DataCube", "FillErrorBelong", "Tables are not belong to one DataSet"));
							}
						}
					}
					else
					{
						string fillError = Language.CurrentLanguage.GetString("DataCube", "FillErrorEmptyDataSet", "Table '{0}' shoud have the DataSet");
						throw new ArgumentException(String.Format(fillError, tables[0].TableName));
					}

					// find relation existed
					DataRelation tableRelation = null;
					for(int j = 0; j < dataTable.ParentRelations.Count; j++)
					{
						// An existing relation from the previous level's table is reused;
						// otherwise ParentKey links to that table's first key column.
						if(dataTable.ParentRelations[j].ParentTable == tables[index - 1])
						{
							tableRelation = dataTable.ParentRelations[j];
							break;
						}
					}

					// create relation
					if(tableRelation == null)
					{
						// check parent data column exists 
						if(dataTable.Columns["ParentKey"] == null)
						{
							dataTable.Columns.Add("ParentKey", typeof(int));
						}

						tableRelation = dataTable.DataSet.Relations.Add("Relation" + index.ToString(), tables[index - 1].PrimaryKey[0], tables[index].Columns["ParentKey"]); 
					}
					// The list gets one entry per level after the first, so it has tables.Length -
					// 1 entries.
					relationList.Add(tableRelation);
				}
			}
			return relationList;
		}

		/// <summary>
		/// Recursive add rows to DataTable
		/// </summary>
		private void FillTables(FieldItemCollection items, DataTable dataTable, FieldItem root, ViewDimension primaryDimension, int depth, int maxDepth , int key , ArrayList relationList)
		{
			// Level maxDepth - depth selects both the table and the dimension of this recursion
			// step. Level 0 is tables[0].
			string itemPrimaryDimensionCaption = this.GetPrimaryDimension(primaryDimension, maxDepth - depth).Caption;

			foreach(FieldItem item in items)
			{
				// Total items get no rows; only real values are exported.
				if(!item.IsTotal)
				{
					DataRow dataRow = dataTable.NewRow();
					dataRow[itemPrimaryDimensionCaption] = item.Value.ToString();

					// fill data fact
					foreach(Field fact in this.Facts)
					{
						if(ViewDimension.Y == primaryDimension)
						{
							dataRow[fact.Caption] = this.PivotTable.GetFactValue(item, root, fact);
						}
						else
						{
							dataRow[fact.Caption] = this.PivotTable.GetFactValue(root, item, fact);
						}
					}

					// if depth not last fill foreign key
					if(maxDepth - depth > 0)
					{
						// relationList entry k links table k to table k + 1, so a row at level L
						// takes its parent key through entry L - 1.
						DataColumn workingRelationColumn = ((DataRelation)relationList[maxDepth - depth - 1]).ChildColumns[0];
						if(workingRelationColumn != null)
						{
							dataRow[workingRelationColumn] = key;
						}
					}
					dataTable.Rows.Add(dataRow);

					if(depth > 1)
					{
						DataRelation workingRelation = (DataRelation)relationList[maxDepth - depth];
						// This row's key becomes the ParentKey of the rows filled into the child
						// table.
						int tmp = (int)dataRow[workingRelation.ParentColumns[0]];
						DataTable childTable = workingRelation.ChildTable;
						FillTables(item.ChildItems, childTable, root, primaryDimension, depth - 1, maxDepth, tmp, relationList);
					}
				}
			}
		}

		/// <summary>
		/// Gets the root.
		/// </summary>
		/// <param name="primaryDimension">Current axe X or Y.</param>
		/// <returns></returns>
		private FieldItem GetRoot(ViewDimension primaryDimension)
		{
			// The root of the opposite axis is returned. Facts are read against it in FillTables.
			FieldItem root = this.PivotTable.XRoot;
			if(primaryDimension == ViewDimension.X)
			{
				root = this.PivotTable.YRoot;
			}
			return root;
		}

		#region Fill(ViewDimension primaryDimension, DataSet dataSet, int depth)
		/// <summary>
		/// Fills the DataSet with data from DataCube with specify primary dimension.
		/// </summary>
		/// <param name="dataSet">DataSet</param>
		/// <param name="depth">Depth of data traverse</param>
		/// <param name="primaryDimension">Current axe X or Y</param>
		public void Fill(ViewDimension primaryDimension, DataSet dataSet, int depth)
		{
			this.CheckDepth(primaryDimension, depth);
			DataTable[] tables = new DataTable[depth];
			for(int index = 0; index < depth; index ++)
			{
				string dimensionCaption = this.GetPrimaryDimension(primaryDimension, index).Caption;
				// Tables are named after the dimension captions, and existing tables of the same
				// name are reused.
				if(dataSet.Tables[dimensionCaption] == null)
				{
					tables[index] = dataSet.Tables.Add(dimensionCaption);
				}
				else
				{
					tables[index] = dataSet.Tables[dimensionCaption];
				}
				
			}
			this.Fill(primaryDimension, tables);
		}
		#endregion

		#region Fill(ViewDimension primaryDimension, DataSet dataSet, params string[] tableNames)
		/// <summary>
		/// Fills the DataSet with data from DataCube with specify primary dimension.
		/// </summary>
		/// <param name="dataSet">DataSet</param>
		/// <param name="tableNames">List of DataTable names</param>
		/// <param name="primaryDimension">Current axe X or Y</param>
		public void Fill(ViewDimension primaryDimension, DataSet dataSet, params string[] tableNames)
		{
			this.CheckDepth(primaryDimension, tableNames.Length);
			DataTable[] tables = new DataTable[tableNames.Length];
			for(int index = 0; index < tableNames.Length; index ++)
			{
				tables[index] = dataSet.Tables[tableNames[index]];
				if(tables[index] == null)
				{
					tables[index] = dataSet.Tables.Add(tableNames[index]);
				}
			}
			this.Fill(primaryDimension, tables);
		}
		#endregion

		#region Fill(ViewDimension primaryDimension,params DataTable[] tables)
		/// <summary>
		/// Fills the list of tables with data from DataCube with specify primary dimension.
		/// </summary>
		/// <param name="tables">List of DataTable</param>
		/// <param name="primaryDimension">Current axe X or Y</param>
		public void Fill(ViewDimension primaryDimension, params DataTable[] tables)
		{
			this.CheckDepth(primaryDimension, tables.Length);
			// Reading PivotTable builds the table when it was cleared.
			if(this.PivotTable != null)
			{
				// check tables
				ArrayList relationList = this.CheckTable(primaryDimension, tables);
				
				// get field item by primary dimension
				FieldItemCollection fields = this.PivotTable.XRoot.ChildItems;
				if(primaryDimension == ViewDimension.Y)
				{
					fields = this.PivotTable.YRoot.ChildItems;
				}

				// get root
				FieldItem root = this.GetRoot(primaryDimension);

				// fill tables
				this.FillTables(fields, tables[0], root, primaryDimension, tables.Length, tables.Length, 0, relationList);
			}
		}
		#endregion

		#region Check Depth
		/// <summary>
		/// Check the depth trarverse.
		/// </summary>
		/// <param name="primaryDimension"></param>
		/// <param name="depth"></param>
		private void CheckDepth(ViewDimension primaryDimension, int depth)
		{
			FieldsCollection dimensions = this.XDimensions;
			if(primaryDimension == ViewDimension.Y)
			{
				dimensions = this.YDimensions;
			}

			// Depth may not exceed the dimension count of the chosen axis. Each level maps to one
			// dimension.
			if(depth > dimensions.Count)
			{
				string fillError =Language.CurrentLanguage.GetString("DataCube", "FillErrorDepth", "Depth = {0} is too large for primary dimension '{1}'");
				throw new ArgumentException(string.Format(fillError, depth.ToString(), primaryDimension.ToString()));
			}
		}
		#endregion

		#endregion

		#endregion
	}
	/// <summary>
	/// Serializable DataCube configuration. 
	/// </summary>
	/// <remarks>Suitable for storing data cube state in grided interface</remarks>
	[ExcludeDocumentation]
	public class DataCubeLayout
	{
	
	#region XDimensions

		[Serialization.XSerializable]
		[DefaultValue( null )]
		public FieldsCollection XDimensions
		{
			get
			{
				return xDimensions;
			}
			set
			{
				xDimensions = value;
			}
		}

		#endregion

		#region YDimensions

		[Serialization.XSerializable]
		[DefaultValue( null )]
		public FieldsCollection YDimensions
		{
			get
			{
				return yDimensions;
			}
			set
			{
				yDimensions = value;
			}
		}

		#endregion

		#region Facts

		[Serialization.XSerializable]
		[DefaultValue( null )]
		public FieldsCollection Facts
		{
			get
			{
				return facts;
			}
			set
			{
				facts = value;
			}
		}

		#endregion

		#region InactiveFields

		[Serialization.XSerializable]
		[DefaultValue( null )]
		public FieldsCollection InactiveFields
		{
			get
			{
				return inactiveFields;
			}
			set
			{
				inactiveFields = value;
			}
		}

		#endregion
		private FieldsCollection xDimensions = new FieldsCollection();
		private FieldsCollection yDimensions = new FieldsCollection();
		private FieldsCollection facts = new FieldsCollection();
		private FieldsCollection inactiveFields = new FieldsCollection();
	}
}
