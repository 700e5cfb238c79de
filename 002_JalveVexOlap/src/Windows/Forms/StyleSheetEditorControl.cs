/*
 * A style sheet editor control: a sorted list shows the style sheet's browsable properties, a
 * property grid edits the value of the selected one, and a docked viewer previews the result. Each
 * edit in the grid makes the viewer recalculate, and assigning a new style sheet rebuilds the
 * list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;
using JalveVex.Olap.Localization;
using JalveVex.Olap.Serialization;

namespace JalveVex.Olap.Windows.Forms {
	internal class StyleSheetEditorControl : System.Windows.Forms.UserControl {
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.Panel panel2;
		private StyleSheetViewer styleSheetViewer1;
		private System.Windows.Forms.ListBox propertiesListBox;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public StyleSheetEditorControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Init must run after InitializeComponent, because it reads the viewer's StyleSheet
			// and fills the list box, and both exist only once the child controls are built.
			Init();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.propertiesListBox = new System.Windows.Forms.ListBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.styleSheetViewer1 = new StyleSheetViewer();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																																				 this.propertyGrid,
																																				 this.propertiesListBox});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.localizationProvider1.SetLocalization(this.panel1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																							 }));
			this.panel1.Location = new System.Drawing.Point(408, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(184, 336);
			this.panel1.TabIndex = 0;
			// 
			// propertyGrid
			// 
			this.propertyGrid.CommandsVisibleIfAvailable = true;
			this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid.LargeButtons = false;
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.localizationProvider1.SetLocalization(this.propertyGrid, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																											}));
			this.propertyGrid.Location = new System.Drawing.Point(0, 134);
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.Size = new System.Drawing.Size(184, 202);
			this.propertyGrid.TabIndex = 2;
			this.propertyGrid.Text = "propertyGrid1";
			this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// propertiesListBox
			// 
			this.propertiesListBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.localizationProvider1.SetLocalization(this.propertiesListBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																											 }));
			this.propertiesListBox.Location = new System.Drawing.Point(0, 0);
			this.propertiesListBox.Name = "propertiesListBox";
			this.propertiesListBox.Size = new System.Drawing.Size(184, 134);
			this.propertiesListBox.TabIndex = 1;
			this.propertiesListBox.SelectedIndexChanged += new System.EventHandler(this.propertiesListBox_SelectedIndexChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																																					this.styleSheetViewer1});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.localizationProvider1.SetLocalization(this.panel2, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																										 }));
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(408, 336);
			this.panel2.TabIndex = 3;
			// 
			// styleSheetViewer1
			// 
			this.styleSheetViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleSheetViewer1.Enabled = false;
			this.localizationProvider1.SetLocalization(this.styleSheetViewer1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																										  }));
			this.styleSheetViewer1.Location = new System.Drawing.Point(0, 0);
			this.styleSheetViewer1.Name = "styleSheetViewer1";
			this.styleSheetViewer1.Size = new System.Drawing.Size(408, 336);
			this.styleSheetViewer1.TabIndex = 0;
			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																}));
			// 
			// StyleSheetEditorControl
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																																 this.panel2,
																																 this.panel1});
			this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																						 }));
			this.Name = "StyleSheetEditorControl";
			this.Size = new System.Drawing.Size(592, 336);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public StyleSheet StyleSheet {
			get {
				return styleSheetViewer1.StyleSheet;
			}
			set {
				StringBuilder sb = new StringBuilder();
				DataCubeSettings settings = new DataCubeSettings();
				settings.StyleSheet = value;
				// The value is written out as part of a DataCubeSettings document and read back,
				// so the viewer receives the style sheet of the deserialized settings and not the
				// instance passed in.
				XSerializationManager.Write( settings, new StringWriter( sb ) );
				settings.StyleSheet = null;
				settings = (DataCubeSettings) XSerializationManager.Read( new StringReader( sb.ToString() ) );
				styleSheetViewer1.StyleSheet = settings.StyleSheet;
				// The list is rebuilt so its entries hold the values of the style sheet the viewer
				// now has.
				Init();
			}
		}
		/// <summary>
		/// Pairs a property name with the value captured when the list was built; ToString returns
		/// the name, which is the text the ListBox displays and sorts on.
		/// </summary>
		private class Property {
			private string name;
			private object value;

			public string Name {
				get {
					return name;
				}
			}
			public object Value {
				get {
					return value;
				}
			}
			public Property( string name, object value ) {
				this.name = name;
				this.value = value;
			}
			public override string ToString() {
				return Name;
			}
		}
		public void AutoFormat() {
			using( AutoFormatDialog dlg = new AutoFormatDialog() ) {
				if( dlg.ShowDialog() == DialogResult.OK ) {
					// This goes through the setter, so the list and the preview are rebuilt from
					// the chosen style sheet; Cancel leaves both untouched.
					this.StyleSheet = dlg.StyleSheet;
				}
			}
		}
		private void Init() {
			propertiesListBox.Items.Clear();
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties( this.StyleSheet );
			foreach( PropertyDescriptor pd in pdc ) {
				if( pd.IsBrowsable ) {
					propertiesListBox.Items.Add( new Property( pd.Name, pd.GetValue( this.StyleSheet ) ) );
				}
			}
			// Sorting uses each item's display text, so the entries end up in property-name order.
			propertiesListBox.Sorted = true;
			// Selecting an item raises SelectedIndexChanged, which loads that property's value
			// into the grid.
			propertiesListBox.SelectedIndex = 0;
		}

		private void propertiesListBox_SelectedIndexChanged(object sender, System.EventArgs e) {
			// SelectedIndex is -1 when nothing is selected, and the grid is then cleared.
			if( propertiesListBox.SelectedIndex >= 0 ) {
				propertyGrid.SelectedObject = ( propertiesListBox.Items[ propertiesListBox.SelectedIndex ] as Property ).Value;
			}
			else {
				propertyGrid.SelectedObject = null;
			}
		}

		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e) {
			// The grid changes the selected value directly, so the preview only has to recalculate
			// to show the edit.
			styleSheetViewer1.UpdateStyleSheet();
		}

		protected override void OnLoad( EventArgs e ) {
			base.OnLoad( e );
			localizationProvider1.Localize();
		}
	}
}
