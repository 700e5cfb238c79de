using System;
using System.Collections;
using System.Windows.Forms;
using JalveVex.Olap.Expressions;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Windows.Forms
{
	/// <summary>
	/// Drops down under a field caption and lists the field's distinct values, each checked unless
	/// the field's filter filters it out. Accepting sets the field's filter to the unchecked values
	/// and recalculates the cube.
	/// </summary>
	internal class FilterDialog : System.Windows.Forms.Form
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.CheckedListBox valuesListBox;
		private System.Windows.Forms.Panel dialogButtonsPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;

		/// <summary>
		/// The listed values, in the order of the list items.
		/// </summary>
		private ArrayList values = new ArrayList();

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the dialog. Every field caption creates one, so no window is made here.
		/// </summary>
		public FilterDialog()
		{
			InitializeComponent();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.valuesListBox = new System.Windows.Forms.CheckedListBox();
			this.dialogButtonsPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
			this.dialogButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// valuesListBox
			// 
			this.valuesListBox.CheckOnClick = true;
			this.valuesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.localizationProvider1.SetLocalization(this.valuesListBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.valuesListBox.Location = new System.Drawing.Point(0, 0);
			this.valuesListBox.Name = "valuesListBox";
			this.valuesListBox.Size = new System.Drawing.Size(176, 184);
			this.valuesListBox.TabIndex = 0;
			// 
			// dialogButtonsPanel
			// 
			this.dialogButtonsPanel.Controls.Add(this.cancelButton);
			this.dialogButtonsPanel.Controls.Add(this.okButton);
			this.dialogButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.localizationProvider1.SetLocalization(this.dialogButtonsPanel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.dialogButtonsPanel.Location = new System.Drawing.Point(0, 184);
			this.dialogButtonsPanel.Name = "dialogButtonsPanel";
			this.dialogButtonsPanel.Size = new System.Drawing.Size(176, 40);
			this.dialogButtonsPanel.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.localizationProvider1.SetLocalization(this.okButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Ok", "Text", "Ok")}));
			this.okButton.Location = new System.Drawing.Point(8, 8);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Ok";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.localizationProvider1.SetLocalization(this.cancelButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Cancel", "Text", "Cancel")}));
			this.cancelButton.Location = new System.Drawing.Point(92, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			// 
			// FilterDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(176, 224);
			this.Controls.Add(this.valuesListBox);
			this.Controls.Add(this.dialogButtonsPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("FilterDialog", "Filter", "Text", "Filter")}));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FilterDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Filter";
			this.Load += new System.EventHandler(this.FilterDialog_Load);
			this.dialogButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods

		/// <summary>
		/// Lists the distinct values of the field, evaluated by its expression for every record of
		/// the data site, and shows the dialog at its Location. On OK the unchecked values become
		/// the field's <see cref="Filter"/>, or <see cref="EmptyFilter.Filter"/> when every value is
		/// checked, and the cube is recalculated with its collapse states kept.
		/// </summary>
		/// <param name="dataSite">A fresh cursor over the cube's data source.</param>
		/// <param name="field">The field whose filter is edited.</param>
		/// <param name="dataCube">The cube that is recalculated.</param>
		public void Show( DataSite dataSite, Field field, DataCube dataCube )
		{
			values.Clear();
			valuesListBox.Items.Clear();
			try
			{
				while ( dataSite.HasMoreItem )
				{
					object value = field.ExpressionObject.Evaluate( typeof( object ), dataSite );
					// Values are compared with Equals, as the cube compares its items' values.
					if ( !values.Contains( value ) )
					{
						values.Add( value );
						valuesListBox.Items.Add( field.ValueToString( value, true ), field.Filter == null || !field.Filter.IsFiltered( value ) );
					}
					dataSite.Next();
				}
			}
			catch ( ExpressionException e )
			{
				// A field whose expression fails has no values to choose from; the pivot table
				// reports the same error.
				MessageBox.Show( e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}

			if ( ShowDialog() == DialogResult.OK )
			{
				ArrayList filtered = new ArrayList();
				for ( int i = 0; i < values.Count; i++ )
				{
					if ( !valuesListBox.GetItemChecked( i ) )
					{
						filtered.Add( values[ i ] );
					}
				}
				if ( filtered.Count == 0 )
				{
					field.Filter = EmptyFilter.Filter;
				}
				else
				{
					field.Filter = new Filter( filtered );
				}
				dataCube.Recalculate( true );
			}
		}

		private void FilterDialog_Load( object sender, System.EventArgs e )
		{
			this.localizationProvider1.Localize();
		}

		#endregion
	}
}
