/*
 * A modal dialog that edits data cube settings, made up of a field layout (X dimensions, Y
 * dimensions, facts and inactive fields) and a style sheet. Callers assign DataSite to fill the
 * source field list, set DataCubeSettings from a serialized string or an empty string for
 * defaults, show the form, then read DataCubeSettings back. Reading it rebuilds a settings object
 * from the four field lists and the style sheet editor and serializes it. Selecting a field in any
 * of the four lists clears the selection in the others and hands the field to the field editor,
 * and edits made there are pushed back to every list. The toolbar loads and saves settings files,
 * and the save filter decides which parts are written.
 */
using System;
using System.Windows.Forms;
using JalveVex.Olap.Serialization;
using System.IO;
using System.Text;
using System.ComponentModel;

namespace JalveVex.Olap.Windows.Forms
{
	internal class DataCubeWizard : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel dialogButtonsPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.Panel controlsPanel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox;
		private FieldsCollectionControl factsFields;
		private FieldsCollectionControl inactiveFields;
		private FieldsCollectionControl xDimensionFields;
		private FieldsCollectionControl yDimensionFields;
		private FieldsCollectionControl sourceFields;
		private StyleSheetEditorControl styleSheetEditorControl1;
		private System.Windows.Forms.ToolBarButton openToolBarButton;
		private System.Windows.Forms.ToolBarButton saveToolBarButton;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;
		private System.Windows.Forms.TabPage LayoutTabPage;
		private System.Windows.Forms.TabPage StyleSheetTabPage;
		private FieldEditorControl fieldEditorControl1;
		private System.Windows.Forms.ToolBarButton autoFormatToolBarButton;
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Null until DataSite is assigned; while it is null the source field list stays empty.
		/// </summary>
		private DataSite dataSite = null;
		/// <summary>
		/// Holds the style sheet tab while ShowStylesPage has it removed from the tab control, so
		/// it can be added back later; null until the page is first hidden.
		/// </summary>
		private System.Windows.Forms.TabPage stylesTabPage = null;

		public DataCubeWizard()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataCubeWizard));
            this.dialogButtonsPanel = new System.Windows.Forms.Panel();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.openToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.saveToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.autoFormatToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tabControl = new System.Windows.Forms.TabControl();
            this.LayoutTabPage = new System.Windows.Forms.TabPage();
            this.controlsPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.fieldEditorControl1 = new FieldEditorControl();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.factsFields = new FieldsCollectionControl();
            this.inactiveFields = new FieldsCollectionControl();
            this.xDimensionFields = new FieldsCollectionControl();
            this.yDimensionFields = new FieldsCollectionControl();
            this.sourceFields = new FieldsCollectionControl();
            this.StyleSheetTabPage = new System.Windows.Forms.TabPage();
            this.styleSheetEditorControl1 = new StyleSheetEditorControl();
            this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
            this.dialogButtonsPanel.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.LayoutTabPage.SuspendLayout();
            this.controlsPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox.SuspendLayout();
            this.StyleSheetTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // dialogButtonsPanel
            // 
            this.dialogButtonsPanel.Controls.Add(this.cancelButton);
            this.dialogButtonsPanel.Controls.Add(this.okButton);
            this.dialogButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.localizationProvider1.SetLocalization(this.dialogButtonsPanel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.dialogButtonsPanel.Location = new System.Drawing.Point(0, 488);
            this.dialogButtonsPanel.Name = "dialogButtonsPanel";
            this.dialogButtonsPanel.Size = new System.Drawing.Size(730, 40);
            this.dialogButtonsPanel.TabIndex = 1;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.localizationProvider1.SetLocalization(this.cancelButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Cancel", "Text", "Cancel")}));
            this.cancelButton.Location = new System.Drawing.Point(88, 8);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.localizationProvider1.SetLocalization(this.okButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Ok", "Text", "Ok")}));
            this.okButton.Location = new System.Drawing.Point(8, 8);
            this.okButton.Name = "okButton";
            this.okButton.TabIndex = 0;
            this.okButton.Text = "Ok";
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Data cube layout|*.dcl|All files|*.*";
            this.localizationProvider1.SetLocalization(this.openFileDialog, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Data cube layout|*.dcl|Sheet Style|*.dcl|Layout and Sheet|*.dcl|All files|*.*";
            this.localizationProvider1.SetLocalization(this.saveFileDialog, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                        this.openToolBarButton,
                                                                                        this.saveToolBarButton,
                                                                                        this.autoFormatToolBarButton});
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageList1;
            this.localizationProvider1.SetLocalization(this.toolBar1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(730, 28);
            this.toolBar1.TabIndex = 2;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // openToolBarButton
            // 
            this.openToolBarButton.ImageIndex = 0;
            this.localizationProvider1.SetLocalization(this.openToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Open", "ToolTipText", "Open")}));
            this.openToolBarButton.ToolTipText = "Open";
            // 
            // saveToolBarButton
            // 
            this.saveToolBarButton.ImageIndex = 1;
            this.localizationProvider1.SetLocalization(this.saveToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Save", "ToolTipText", "Save")}));
            this.saveToolBarButton.ToolTipText = "Save";
            // 
            // autoFormatToolBarButton
            // 
            this.autoFormatToolBarButton.ImageIndex = 2;
            this.localizationProvider1.SetLocalization(this.autoFormatToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("AutoFormatDialog", "AutoFormat", "ToolTipText", "Auto  format")}));
            this.autoFormatToolBarButton.ToolTipText = "Auto  format";
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.localizationProvider1.SetLocalization(this.imageList1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.LayoutTabPage);
            this.tabControl.Controls.Add(this.StyleSheetTabPage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.localizationProvider1.SetLocalization(this.tabControl, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.tabControl.Location = new System.Drawing.Point(0, 28);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(730, 460);
            this.tabControl.TabIndex = 0;
            this.tabControl.Text = "Layout";
            // 
            // LayoutTabPage
            // 
            this.LayoutTabPage.Controls.Add(this.controlsPanel);
            this.localizationProvider1.SetLocalization(this.LayoutTabPage, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("DataCubeWizard", "Layout", "Text", "Layout")}));
            this.LayoutTabPage.Location = new System.Drawing.Point(4, 22);
            this.LayoutTabPage.Name = "LayoutTabPage";
            this.LayoutTabPage.Size = new System.Drawing.Size(722, 434);
            this.LayoutTabPage.TabIndex = 0;
            this.LayoutTabPage.Text = "Layout";
            // 
            // controlsPanel
            // 
            this.controlsPanel.Controls.Add(this.panel1);
            this.controlsPanel.Controls.Add(this.groupBox);
            this.controlsPanel.Controls.Add(this.sourceFields);
            this.controlsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.localizationProvider1.SetLocalization(this.controlsPanel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.controlsPanel.Location = new System.Drawing.Point(0, 0);
            this.controlsPanel.Name = "controlsPanel";
            this.controlsPanel.Size = new System.Drawing.Size(722, 434);
            this.controlsPanel.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.fieldEditorControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.localizationProvider1.SetLocalization(this.panel1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.panel1.Location = new System.Drawing.Point(536, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(186, 434);
            this.panel1.TabIndex = 5;
            // 
            // fieldEditorControl1
            // 
            this.fieldEditorControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldEditorControl1.Field = null;
            this.localizationProvider1.SetLocalization(this.fieldEditorControl1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.fieldEditorControl1.Location = new System.Drawing.Point(0, 0);
            this.fieldEditorControl1.Name = "fieldEditorControl1";
            this.fieldEditorControl1.Size = new System.Drawing.Size(186, 434);
            this.fieldEditorControl1.TabIndex = 1;
            this.fieldEditorControl1.PropertyChanged += new System.EventHandler(this.fieldEditorControl1_PropertyChanged);
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.factsFields);
            this.groupBox.Controls.Add(this.inactiveFields);
            this.groupBox.Controls.Add(this.xDimensionFields);
            this.groupBox.Controls.Add(this.yDimensionFields);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.localizationProvider1.SetLocalization(this.groupBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("DataCubeWizard", "DataCubeFields", "Text", "DataCube fields")}));
            this.groupBox.Location = new System.Drawing.Point(152, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(384, 434);
            this.groupBox.TabIndex = 1;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "DataCube fields";
            // 
            // factsFields
            // 
            this.factsFields.Caption = "Facts fields";
            this.localizationProvider1.SetLocalization(this.factsFields, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("Common", "FactsFields", "Caption", "Facts fields")}));
            this.factsFields.Location = new System.Drawing.Point(192, 224);
            this.factsFields.Name = "factsFields";
            this.factsFields.Size = new System.Drawing.Size(184, 208);
            this.factsFields.TabIndex = 4;
            this.factsFields.Selected += new System.EventHandler(this.inactiveFields_Selected);
            // 
            // inactiveFields
            // 
            this.inactiveFields.Caption = "Inactive fields";
            this.localizationProvider1.SetLocalization(this.inactiveFields, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("Common", "InactiveFields", "Caption", "Inactive fields")}));
            this.inactiveFields.Location = new System.Drawing.Point(8, 16);
            this.inactiveFields.Name = "inactiveFields";
            this.inactiveFields.Size = new System.Drawing.Size(184, 208);
            this.inactiveFields.TabIndex = 1;
            this.inactiveFields.Selected += new System.EventHandler(this.inactiveFields_Selected);
            // 
            // xDimensionFields
            // 
            this.xDimensionFields.Caption = "X dimension fields";
            this.localizationProvider1.SetLocalization(this.xDimensionFields, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("Common", "XDimensionFields", "Caption", "X dimension fields")}));
            this.xDimensionFields.Location = new System.Drawing.Point(192, 16);
            this.xDimensionFields.Name = "xDimensionFields";
            this.xDimensionFields.Size = new System.Drawing.Size(184, 208);
            this.xDimensionFields.TabIndex = 2;
            this.xDimensionFields.Selected += new System.EventHandler(this.inactiveFields_Selected);
            // 
            // yDimensionFields
            // 
            this.yDimensionFields.Caption = "Y dimension fields";
            this.localizationProvider1.SetLocalization(this.yDimensionFields, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("Common", "YDimensionFields", "Caption", "Y dimension fields")}));
            this.yDimensionFields.Location = new System.Drawing.Point(8, 224);
            this.yDimensionFields.Name = "yDimensionFields";
            this.yDimensionFields.Size = new System.Drawing.Size(184, 208);
            this.yDimensionFields.TabIndex = 3;
            this.yDimensionFields.Selected += new System.EventHandler(this.inactiveFields_Selected);
            // 
            // sourceFields
            // 
            this.sourceFields.Caption = "Source fields";
            this.sourceFields.Dock = System.Windows.Forms.DockStyle.Left;
            this.sourceFields.IsActive = false;
            this.localizationProvider1.SetLocalization(this.sourceFields, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("DataCubeWizard", "SourceFields", "Caption", "Source fields")}));
            this.sourceFields.Location = new System.Drawing.Point(0, 0);
            this.sourceFields.Name = "sourceFields";
            this.sourceFields.Size = new System.Drawing.Size(152, 434);
            this.sourceFields.TabIndex = 0;
            // 
            // StyleSheetTabPage
            // 
            this.StyleSheetTabPage.Controls.Add(this.styleSheetEditorControl1);
            this.localizationProvider1.SetLocalization(this.StyleSheetTabPage, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("DataCubeWizard", "StyleSheet", "Text", "Style sheet")}));
            this.StyleSheetTabPage.Location = new System.Drawing.Point(4, 22);
            this.StyleSheetTabPage.Name = "StyleSheetTabPage";
            this.StyleSheetTabPage.Size = new System.Drawing.Size(722, 420);
            this.StyleSheetTabPage.TabIndex = 1;
            this.StyleSheetTabPage.Text = "Style sheet";
            this.StyleSheetTabPage.Visible = false;
            // 
            // styleSheetEditorControl1
            // 
            this.styleSheetEditorControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.localizationProvider1.SetLocalization(this.styleSheetEditorControl1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            this.styleSheetEditorControl1.Location = new System.Drawing.Point(0, 0);
            this.styleSheetEditorControl1.Name = "styleSheetEditorControl1";
            this.styleSheetEditorControl1.Size = new System.Drawing.Size(722, 420);
            this.styleSheetEditorControl1.TabIndex = 0;
            // 
            // localizationProvider1
            // 
            this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
            // 
            // DataCubeWizard
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(730, 528);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.dialogButtonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
                        new JalveVex.Olap.Localization.LocalizationBind("DataCubeWizard", "DataCubeWizard", "Text", "DataCube wizard")}));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataCubeWizard";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "DataCube wizard";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DataCubeWizard_Closing);
            this.Load += new System.EventHandler(this.DataCubeWizard_Load);
            this.dialogButtonsPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.LayoutTabPage.ResumeLayout(false);
            this.controlsPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox.ResumeLayout(false);
            this.StyleSheetTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		public string DataCubeSettings
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				// Serializes a fresh snapshot from GetDataCubeSetings, so each read reflects the
				// editors' current state rather than the last value assigned.
				XSerializationManager.Write(GetDataCubeSetings(), new StringWriter(builder));
				return builder.ToString();
			}
			set
			{
				DataCubeSettings dataCubeSettings = null;
				// An empty string gives default settings with an empty layout and style sheet
				// instead of parsing; a null value throws on Length.
				if(value.Length > 0)
				{
					dataCubeSettings = (DataCubeSettings)XSerializationManager.Read(new StringReader(value));
				}
				else
				{
					dataCubeSettings = new DataCubeSettings();
					dataCubeSettings.DataCubeLayout = new DataCubeLayout();
					dataCubeSettings.StyleSheet = new StyleSheet();
				}
				Init(dataCubeSettings);
			}
		}
		public DataSite DataSite
		{
			get
			{
				return dataSite;
			}
			set
			{
				// The reference check skips rebuilding the source list when the same site is
				// assigned again.
				if(!Object.ReferenceEquals(dataSite, value))
				{
					dataSite = value;
					sourceFields.SetFields(GetSourceFields(dataSite));
				}
			}
		}

		private FieldsCollection GetSourceFields(DataSite dataSite)
		{
			// Each name from the site becomes a field with that name passed as both constructor
			// arguments; a null site gives an empty collection.
			FieldsCollection fields = new FieldsCollection();
			if(dataSite != null)
			{
				string[] names = dataSite.GetNames();
				for (int i = 0; i < names.Length; i++)
				{
					fields.Add(new Field(names[i], names[i]));
				}
			}
			return fields;
		}
		private void Init(DataCubeSettings dataCubeSettings)
		{
			// A null layout or style sheet leaves the matching editors unchanged, so a file saved
			// with only one part loads without clearing the other part.
			if(dataCubeSettings.DataCubeLayout != null)
			{
				xDimensionFields.SetFields(dataCubeSettings.DataCubeLayout.XDimensions);
				yDimensionFields.SetFields(dataCubeSettings.DataCubeLayout.YDimensions);
				factsFields.SetFields(dataCubeSettings.DataCubeLayout.Facts);
				inactiveFields.SetFields(dataCubeSettings.DataCubeLayout.InactiveFields);
			}
			if(dataCubeSettings.StyleSheet != null)
			{
				styleSheetEditorControl1.StyleSheet = dataCubeSettings.StyleSheet;
			}
		}
		public DataCubeSettings GetDataCubeSetings()
		{
			DataCubeSettings dataCubeSettings = new DataCubeSettings();
			// Each list is cleared before AddRange so it holds exactly the editor's fields,
			// whatever the new layout starts with; the style sheet is the editor's own object,
			// assigned directly.
			dataCubeSettings.DataCubeLayout = new DataCubeLayout();
			dataCubeSettings.DataCubeLayout.XDimensions.Clear();
			dataCubeSettings.DataCubeLayout.XDimensions.AddRange(xDimensionFields.GetFields());
			dataCubeSettings.DataCubeLayout.YDimensions.Clear();
			dataCubeSettings.DataCubeLayout.YDimensions.AddRange(yDimensionFields.GetFields());
			dataCubeSettings.DataCubeLayout.Facts.Clear();
			dataCubeSettings.DataCubeLayout.Facts.AddRange(factsFields.GetFields());
			dataCubeSettings.DataCubeLayout.InactiveFields.Clear();
			dataCubeSettings.DataCubeLayout.InactiveFields.AddRange(inactiveFields.GetFields());
			dataCubeSettings.StyleSheet = styleSheetEditorControl1.StyleSheet;

			return dataCubeSettings;
		}
		/// <summary>
		/// One handler serves all four layout lists. When a field is selected, the other three
		/// lists have their selection reset, so at most one list holds a selection; the field
		/// editor then receives the sender's selected field, which may be null.
		/// </summary>
		private void inactiveFields_Selected(object sender, System.EventArgs e)
		{
			FieldsCollectionControl fieldsControl = sender as FieldsCollectionControl;
			if(fieldsControl != null)
			{
				if(fieldsControl.SelectedField != null)
				{
					if(!Object.Equals(fieldsControl, xDimensionFields))
					{
						xDimensionFields.ResetSelection();
					}
					if(!Object.Equals(fieldsControl, yDimensionFields))
					{
						yDimensionFields.ResetSelection();
					}
					if(!Object.Equals(fieldsControl, factsFields))
					{
						factsFields.ResetSelection();
					}
					if(!Object.Equals(fieldsControl, inactiveFields))
					{
						inactiveFields.ResetSelection();
					}
				}
				Field field = fieldsControl.SelectedField;
				fieldEditorControl1.Field = field;
			}
		}
		private void Open()
		{
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				DataCubeSettings dataCubeSettings = 
					(DataCubeSettings)XSerializationManager.Read(openFileDialog.FileName);
				Init(dataCubeSettings);
			}
        }

		/// <summary>
		/// Maps the save dialog's 1-based FilterIndex: 1 gives Layout, 2 gives StyleSheet, and any
		/// other value, such as 3 or 4, gives Both.
		/// </summary>
		private DataCubeSettings.UpdateMode GetMode(int filterIndex)
		{
			if(filterIndex == 1)
			{
				return JalveVex.Olap.DataCubeSettings.UpdateMode.Layout;
			}
			else if(filterIndex == 2)
			{
				return JalveVex.Olap.DataCubeSettings.UpdateMode.StyleSheet;
			}
			return JalveVex.Olap.DataCubeSettings.UpdateMode.Both;
		}

		private void Save()
		{
			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				DataCubeSettings dataCubeSettings = GetDataCubeSetings();
				DataCubeSettings.UpdateMode mode = GetMode(saveFileDialog.FilterIndex);
				// The mode is tested as flags, and any part it does not include is set to null
				// before writing; for example, index 2 nulls the layout and keeps the style sheet.
				if((mode & JalveVex.Olap.DataCubeSettings.UpdateMode.Layout) != JalveVex.Olap.DataCubeSettings.UpdateMode.Layout)
				{
					dataCubeSettings.DataCubeLayout = null;
				}
				if((mode & JalveVex.Olap.DataCubeSettings.UpdateMode.StyleSheet) != JalveVex.Olap.DataCubeSettings.UpdateMode.StyleSheet)
				{
					dataCubeSettings.StyleSheet = null;
				}

				XSerializationManager.Write(dataCubeSettings, saveFileDialog.FileName);
			}
        }

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == openToolBarButton)
			{
				Open();
			}
			else if(e.Button == saveToolBarButton)
			{
				Save();
			}
			else if(e.Button == autoFormatToolBarButton)
			{
				styleSheetEditorControl1.AutoFormat();
			}
		}
		/// <summary>
		/// Applies the localization binds registered in InitializeComponent once the form loads.
		/// </summary>
		private void DataCubeWizard_Load(object sender, System.EventArgs e)
		{
			this.localizationProvider1.Localize();
		}

		/// <summary>
		/// Every list is told to refresh its selected field, whichever one actually holds the
		/// selection.
		/// </summary>
		private void fieldEditorControl1_PropertyChanged(object sender, System.EventArgs e)
		{
			inactiveFields.UpdateSelectedField();
			xDimensionFields.UpdateSelectedField();
			yDimensionFields.UpdateSelectedField();
			factsFields.UpdateSelectedField();
		}
		/// <summary>
		/// Calls UpdateField on the field editor before the form closes, on OK and Cancel alike, so
		/// a later read of DataCubeSettings sees the editor's state.
		/// </summary>
		private void DataCubeWizard_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			fieldEditorControl1.UpdateField();
		}
		/// <summary>
		/// The styles page counts as shown when the tab control has more than one page. Hiding
		/// stores the page at index 1 in stylesTabPage and removes it, and showing appends that
		/// stored page again.
		/// </summary>
		public bool ShowStylesPage
		{
			get
			{
				return tabControl.TabPages.Count > 1;
			}
			set
			{
				if(ShowStylesPage != value)
				{
					if(value)
					{
						tabControl.TabPages.Add(stylesTabPage);
					}
					else
					{
						stylesTabPage = tabControl.TabPages[1];
						tabControl.TabPages.RemoveAt(1);
					}
				}
			}
		}
	}
}
