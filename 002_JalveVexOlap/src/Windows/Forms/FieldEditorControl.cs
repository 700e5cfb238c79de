/*
 * Binds one Field to a set of input controls: LoadField copies the field's values into the
 * controls, and UpdateField copies them back, comparing each property and raising PropertyChanged
 * once if any differed. Every control's change event, and the text boxes' Validated event, route
 * to UpdateField. The loading flag keeps LoadField's own control changes from writing half-filled
 * values back. Switching fields through the Field setter first flushes the old field, then loads
 * the new one.
 */
using System;
using System.Windows.Forms;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Windows.Forms
{
	/// <summary>
	/// Edits the field selected in the wizard: its caption, expression, field type, width, sort
	/// order, aggregate, percent and progress flags. Lists, check boxes and the width arrows write
	/// at once; typed text is written when its box loses the focus or by <see cref="UpdateField"/>.
	/// </summary>
	internal class FieldEditorControl : System.Windows.Forms.UserControl
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label captionLabel;
		private System.Windows.Forms.TextBox captionTextBox;
		private System.Windows.Forms.Label expressionLabel;
		private System.Windows.Forms.TextBox expressionTextBox;
		private System.Windows.Forms.Label fieldTypeLabel;
		private System.Windows.Forms.ComboBox fieldTypeComboBox;
		private System.Windows.Forms.Label widthLabel;
		private System.Windows.Forms.NumericUpDown widthNumericUpDown;
		private System.Windows.Forms.Label sortOrderLabel;
		private System.Windows.Forms.ComboBox sortOrderComboBox;
		private System.Windows.Forms.Label aggregateLabel;
		private System.Windows.Forms.ComboBox aggregateComboBox;
		private System.Windows.Forms.CheckBox showPercentCheckBox;
		private System.Windows.Forms.CheckBox showProgressCheckBox;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;

		/// <summary>
		/// Null until a field is set; while it is null the control is disabled and UpdateField does
		/// nothing.
		/// </summary>
		private Field field = null;
		/// <summary>
		/// Set while the controls are filled from a field, so their change events write nothing.
		/// </summary>
		private bool loading = false;
		private EventHandler propertyChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the editor, empty until a field is set.
		/// </summary>
		public FieldEditorControl()
		{
			InitializeComponent();

			// These lists must be filled before any field is loaded, since loading selects entries
			// from them.
			fieldTypeComboBox.Items.AddRange( new object[] { FieldType.Both, FieldType.FactOnly, FieldType.DimensionOnly } );
			sortOrderComboBox.Items.AddRange( new object[] { SortOrder.Ascending, SortOrder.Descending } );
			aggregateComboBox.Items.AddRange( new object[] { new AggregateFunctionFactory.Sum(), new AggregateFunctionFactory.Count(), new AggregateFunctionFactory.Min(), new AggregateFunctionFactory.Max(), new AggregateFunctionFactory.Avg() } );
			// With no field yet, this empties every control and disables the editor.
			LoadField();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.captionLabel = new System.Windows.Forms.Label();
			this.captionTextBox = new System.Windows.Forms.TextBox();
			this.expressionLabel = new System.Windows.Forms.Label();
			this.expressionTextBox = new System.Windows.Forms.TextBox();
			this.fieldTypeLabel = new System.Windows.Forms.Label();
			this.fieldTypeComboBox = new System.Windows.Forms.ComboBox();
			this.widthLabel = new System.Windows.Forms.Label();
			this.widthNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.sortOrderLabel = new System.Windows.Forms.Label();
			this.sortOrderComboBox = new System.Windows.Forms.ComboBox();
			this.aggregateLabel = new System.Windows.Forms.Label();
			this.aggregateComboBox = new System.Windows.Forms.ComboBox();
			this.showPercentCheckBox = new System.Windows.Forms.CheckBox();
			this.showProgressCheckBox = new System.Windows.Forms.CheckBox();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// captionLabel
			// 
			this.localizationProvider1.SetLocalization(this.captionLabel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "Caption", "Text", "Caption")}));
			this.captionLabel.Location = new System.Drawing.Point(8, 8);
			this.captionLabel.Name = "captionLabel";
			this.captionLabel.Size = new System.Drawing.Size(170, 16);
			this.captionLabel.TabIndex = 0;
			this.captionLabel.Text = "Caption";
			// 
			// captionTextBox
			// 
			this.captionTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.localizationProvider1.SetLocalization(this.captionTextBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.captionTextBox.Location = new System.Drawing.Point(8, 24);
			this.captionTextBox.Name = "captionTextBox";
			this.captionTextBox.Size = new System.Drawing.Size(170, 20);
			this.captionTextBox.TabIndex = 1;
			this.captionTextBox.Validated += new System.EventHandler(this.Control_Changed);
			// 
			// expressionLabel
			// 
			this.localizationProvider1.SetLocalization(this.expressionLabel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "Expression", "Text", "Expression")}));
			this.expressionLabel.Location = new System.Drawing.Point(8, 52);
			this.expressionLabel.Name = "expressionLabel";
			this.expressionLabel.Size = new System.Drawing.Size(170, 16);
			this.expressionLabel.TabIndex = 2;
			this.expressionLabel.Text = "Expression";
			// 
			// expressionTextBox
			// 
			this.expressionTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.localizationProvider1.SetLocalization(this.expressionTextBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.expressionTextBox.Location = new System.Drawing.Point(8, 68);
			this.expressionTextBox.Name = "expressionTextBox";
			this.expressionTextBox.Size = new System.Drawing.Size(170, 20);
			this.expressionTextBox.TabIndex = 3;
			this.expressionTextBox.Validated += new System.EventHandler(this.Control_Changed);
			// 
			// fieldTypeLabel
			// 
			this.localizationProvider1.SetLocalization(this.fieldTypeLabel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "FieldType", "Text", "Field type")}));
			this.fieldTypeLabel.Location = new System.Drawing.Point(8, 96);
			this.fieldTypeLabel.Name = "fieldTypeLabel";
			this.fieldTypeLabel.Size = new System.Drawing.Size(170, 16);
			this.fieldTypeLabel.TabIndex = 4;
			this.fieldTypeLabel.Text = "Field type";
			// 
			// fieldTypeComboBox
			// 
			this.fieldTypeComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.fieldTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.localizationProvider1.SetLocalization(this.fieldTypeComboBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.fieldTypeComboBox.Location = new System.Drawing.Point(8, 112);
			this.fieldTypeComboBox.Name = "fieldTypeComboBox";
			this.fieldTypeComboBox.Size = new System.Drawing.Size(170, 21);
			this.fieldTypeComboBox.TabIndex = 5;
			this.fieldTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
			// 
			// widthLabel
			// 
			this.localizationProvider1.SetLocalization(this.widthLabel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "Width", "Text", "Width")}));
			this.widthLabel.Location = new System.Drawing.Point(8, 140);
			this.widthLabel.Name = "widthLabel";
			this.widthLabel.Size = new System.Drawing.Size(170, 16);
			this.widthLabel.TabIndex = 6;
			this.widthLabel.Text = "Width";
			// 
			// widthNumericUpDown
			// 
			this.widthNumericUpDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.localizationProvider1.SetLocalization(this.widthNumericUpDown, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.widthNumericUpDown.Location = new System.Drawing.Point(8, 156);
			this.widthNumericUpDown.Maximum = new decimal(int.MaxValue);
			this.widthNumericUpDown.Name = "widthNumericUpDown";
			this.widthNumericUpDown.Size = new System.Drawing.Size(170, 20);
			this.widthNumericUpDown.TabIndex = 7;
			this.widthNumericUpDown.ValueChanged += new System.EventHandler(this.Control_Changed);
			// 
			// sortOrderLabel
			// 
			this.localizationProvider1.SetLocalization(this.sortOrderLabel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "SortOrder", "Text", "Sort order")}));
			this.sortOrderLabel.Location = new System.Drawing.Point(8, 184);
			this.sortOrderLabel.Name = "sortOrderLabel";
			this.sortOrderLabel.Size = new System.Drawing.Size(170, 16);
			this.sortOrderLabel.TabIndex = 8;
			this.sortOrderLabel.Text = "Sort order";
			// 
			// sortOrderComboBox
			// 
			this.sortOrderComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sortOrderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.localizationProvider1.SetLocalization(this.sortOrderComboBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.sortOrderComboBox.Location = new System.Drawing.Point(8, 200);
			this.sortOrderComboBox.Name = "sortOrderComboBox";
			this.sortOrderComboBox.Size = new System.Drawing.Size(170, 21);
			this.sortOrderComboBox.TabIndex = 9;
			this.sortOrderComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
			// 
			// aggregateLabel
			// 
			this.localizationProvider1.SetLocalization(this.aggregateLabel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "Aggregate", "Text", "Aggregate")}));
			this.aggregateLabel.Location = new System.Drawing.Point(8, 228);
			this.aggregateLabel.Name = "aggregateLabel";
			this.aggregateLabel.Size = new System.Drawing.Size(170, 16);
			this.aggregateLabel.TabIndex = 10;
			this.aggregateLabel.Text = "Aggregate";
			// 
			// aggregateComboBox
			// 
			this.aggregateComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.aggregateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.localizationProvider1.SetLocalization(this.aggregateComboBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.aggregateComboBox.Location = new System.Drawing.Point(8, 244);
			this.aggregateComboBox.Name = "aggregateComboBox";
			this.aggregateComboBox.Size = new System.Drawing.Size(170, 21);
			this.aggregateComboBox.TabIndex = 11;
			this.aggregateComboBox.SelectedIndexChanged += new System.EventHandler(this.Control_Changed);
			// 
			// showPercentCheckBox
			// 
			this.localizationProvider1.SetLocalization(this.showPercentCheckBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "ShowPercent", "Text", "Show percent")}));
			this.showPercentCheckBox.Location = new System.Drawing.Point(8, 276);
			this.showPercentCheckBox.Name = "showPercentCheckBox";
			this.showPercentCheckBox.Size = new System.Drawing.Size(170, 20);
			this.showPercentCheckBox.TabIndex = 12;
			this.showPercentCheckBox.Text = "Show percent";
			this.showPercentCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
			// 
			// showProgressCheckBox
			// 
			this.localizationProvider1.SetLocalization(this.showProgressCheckBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FieldEditorControl", "ShowProgress", "Text", "Show progress")}));
			this.showProgressCheckBox.Location = new System.Drawing.Point(8, 300);
			this.showProgressCheckBox.Name = "showProgressCheckBox";
			this.showProgressCheckBox.Size = new System.Drawing.Size(170, 20);
			this.showProgressCheckBox.TabIndex = 13;
			this.showProgressCheckBox.Text = "Show progress";
			this.showProgressCheckBox.CheckedChanged += new System.EventHandler(this.Control_Changed);
			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			// 
			// FieldEditorControl
			// 
			this.Controls.Add(this.captionLabel);
			this.Controls.Add(this.captionTextBox);
			this.Controls.Add(this.expressionLabel);
			this.Controls.Add(this.expressionTextBox);
			this.Controls.Add(this.fieldTypeLabel);
			this.Controls.Add(this.fieldTypeComboBox);
			this.Controls.Add(this.widthLabel);
			this.Controls.Add(this.widthNumericUpDown);
			this.Controls.Add(this.sortOrderLabel);
			this.Controls.Add(this.sortOrderComboBox);
			this.Controls.Add(this.aggregateLabel);
			this.Controls.Add(this.aggregateComboBox);
			this.Controls.Add(this.showPercentCheckBox);
			this.Controls.Add(this.showProgressCheckBox);
			this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.Name = "FieldEditorControl";
			this.Size = new System.Drawing.Size(186, 434);
			((System.ComponentModel.ISupportInitialize)(this.widthNumericUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the edited field. Setting another field first writes the pending edits
		/// into the previous one; null empties and disables the editor.
		/// </summary>
		public Field Field
		{
			get
			{
				return field;
			}
			set
			{
				// The comparison is by reference, so assigning the current field again skips both
				// the flush and the reload.
				if ( field != value )
				{
					// Runs before the switch so that text still in the boxes, not yet written by
					// Validated, goes into the old field rather than being lost or applied to the
					// new one.
					UpdateField();
					field = value;
					LoadField();
				}
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs after the editor has changed a property of the field.
		/// </summary>
		public event EventHandler PropertyChanged
		{
			add
			{
				propertyChanged += value;
			}
			remove
			{
				propertyChanged -= value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Writes the editor's values, typed text included, into the field, and raises
		/// PropertyChanged when that changed the field.
		/// </summary>
		public void UpdateField()
		{
			if ( field == null || loading )
			{
				return;
			}
			bool changed = false;
			if ( field.Caption != captionTextBox.Text )
			{
				field.Caption = captionTextBox.Text;
				changed = true;
			}
			if ( field.Expression != expressionTextBox.Text )
			{
				field.Expression = expressionTextBox.Text;
				changed = true;
			}
			if ( field.FieldType != (FieldType) fieldTypeComboBox.SelectedItem )
			{
				field.FieldType = (FieldType) fieldTypeComboBox.SelectedItem;
				changed = true;
			}
			if ( field.Width != (int) widthNumericUpDown.Value )
			{
				field.Width = (int) widthNumericUpDown.Value;
				changed = true;
			}
			if ( field.SortOrder != (SortOrder) sortOrderComboBox.SelectedItem )
			{
				field.SortOrder = (SortOrder) sortOrderComboBox.SelectedItem;
				changed = true;
			}
			if ( !field.Aggregate.Equals( aggregateComboBox.SelectedItem ) )
			{
				// Each field gets its own instance, so no two fields share one aggregate object.
				field.Aggregate = (AggregateFunctionFactory) Activator.CreateInstance( aggregateComboBox.SelectedItem.GetType() );
				changed = true;
			}
			if ( field.ShowPercent != showPercentCheckBox.Checked )
			{
				field.ShowPercent = showPercentCheckBox.Checked;
				changed = true;
			}
			if ( field.ShowProgress != showProgressCheckBox.Checked )
			{
				field.ShowProgress = showProgressCheckBox.Checked;
				changed = true;
			}
			// One event covers every property changed in this call; for example, editing both
			// caption and width before switching fields raises it once.
			if ( changed && propertyChanged != null )
			{
				propertyChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Fills the controls from the field, or empties them when there is none.
		/// </summary>
		private void LoadField()
		{
			// Set first because each assignment below fires that control's change event, which
			// calls UpdateField. Without the flag, the field would be overwritten from controls
			// still holding earlier values.
			loading = true;
			if ( field != null )
			{
				captionTextBox.Text = field.Caption;
				expressionTextBox.Text = field.Expression;
				fieldTypeComboBox.SelectedItem = field.FieldType;
				// The NumericUpDown accepts only 0 to int.MaxValue here, so a negative Width
				// throws from this setter.
				widthNumericUpDown.Value = field.Width;
				sortOrderComboBox.SelectedItem = field.SortOrder;
				// The entry is looked up by equality with the instances listed in the constructor,
				// not by reference.
				aggregateComboBox.SelectedItem = field.Aggregate;
				showPercentCheckBox.Checked = field.ShowPercent;
				showProgressCheckBox.Checked = field.ShowProgress;
			}
			else
			{
				captionTextBox.Text = String.Empty;
				expressionTextBox.Text = String.Empty;
				fieldTypeComboBox.SelectedIndex = -1;
				widthNumericUpDown.Value = 0;
				sortOrderComboBox.SelectedIndex = -1;
				aggregateComboBox.SelectedIndex = -1;
				showPercentCheckBox.Checked = false;
				showProgressCheckBox.Checked = false;
			}
			// Disabling the user control also disables every child, so nothing can be edited
			// without a field.
			Enabled = field != null;
			loading = false;
		}

		private void Control_Changed( object sender, System.EventArgs e )
		{
			// Returns at once while loading is set or no field is bound.
			UpdateField();
		}

		/// <summary>
		/// Localizes the control
		/// </summary>
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
			// Applies the localized texts bound in InitializeComponent, replacing default captions
			// such as "Caption" and "Width".
			localizationProvider1.Localize();
		}

		#endregion
	}
}
