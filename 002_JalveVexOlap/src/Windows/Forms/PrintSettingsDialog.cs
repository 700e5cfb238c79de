/*
 * Edits four print options of a DataCubePrintSettings through check boxes in a small modal form.
 * Assigning PrintSettings copies the given values into a fresh instance and pushes them into the
 * check boxes. When the form closes for any reason, the check-box states are written back into
 * that instance. Callers then read PrintSettings. The localization provider replaces the captions
 * when the form loads.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace JalveVex.Olap.Windows.Forms
{
	/// <summary>
	/// Dialog for editing print settings.
	/// </summary>
	internal class PrintSettingsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;
		private System.Windows.Forms.CheckBox titleOnEveryPageCheckBox;
		private System.Windows.Forms.CheckBox fieldCaptionsOnEveryPageCheckBox;
		private System.Windows.Forms.CheckBox dimensionsOnEveryPageCheckBox;
		private System.Windows.Forms.CheckBox isMultiColorCheckBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Holds a default instance until PrintSettings is assigned, so reading the property
		/// beforehand returns defaults rather than null.
		/// </summary>
		private DataCubePrintSettings printSettings = new DataCubePrintSettings();

		public PrintSettingsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) 
					components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrintSettingsDialog));
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.panel1 = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
			this.titleOnEveryPageCheckBox = new System.Windows.Forms.CheckBox();
			this.fieldCaptionsOnEveryPageCheckBox = new System.Windows.Forms.CheckBox();
			this.dimensionsOnEveryPageCheckBox = new System.Windows.Forms.CheckBox();
			this.isMultiColorCheckBox = new System.Windows.Forms.CheckBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();

			this.localizationProvider1.SetLocalization(this.printDialog1, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { }));

			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.okButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.localizationProvider1.SetLocalization(this.panel1, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { }));
			this.panel1.Location = new System.Drawing.Point(0, 142);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(312, 40);
			this.panel1.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.localizationProvider1.SetLocalization(this.okButton, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { new Olap.Localization.LocalizationBind("CommonDialog", "Ok", "Text", "Ok") }));
			this.okButton.Location = new System.Drawing.Point(8, 8);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 4;
			this.okButton.Text = "Ok";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.localizationProvider1.SetLocalization(this.cancelButton, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { new Olap.Localization.LocalizationBind("CommonDialog", "Cancel", "Text", "Cancel") }));
			this.cancelButton.Location = new System.Drawing.Point(96, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { }));
			// 
			// titleOnEveryPageCheckBox
			// 
			this.titleOnEveryPageCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.localizationProvider1.SetLocalization(this.titleOnEveryPageCheckBox, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { new Olap.Localization.LocalizationBind("PrintSettings", "TitleOnEveryPage", "Text", "Title on every page") }));
			this.titleOnEveryPageCheckBox.Location = new System.Drawing.Point(16, 104);
			this.titleOnEveryPageCheckBox.Name = "titleOnEveryPageCheckBox";
			this.titleOnEveryPageCheckBox.Size = new System.Drawing.Size(280, 24);
			this.titleOnEveryPageCheckBox.TabIndex = 7;
			this.titleOnEveryPageCheckBox.Text = "Title on every page";
			// 
			// fieldCaptionsOnEveryPageCheckBox
			// 
			this.fieldCaptionsOnEveryPageCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.localizationProvider1.SetLocalization(this.fieldCaptionsOnEveryPageCheckBox, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { new Olap.Localization.LocalizationBind("PrintSettings", "FieldCaptionsOnEveryPage", "Text", "Field captions on every page") }));
			this.fieldCaptionsOnEveryPageCheckBox.Location = new System.Drawing.Point(16, 72);
			this.fieldCaptionsOnEveryPageCheckBox.Name = "fieldCaptionsOnEveryPageCheckBox";
			this.fieldCaptionsOnEveryPageCheckBox.Size = new System.Drawing.Size(280, 24);
			this.fieldCaptionsOnEveryPageCheckBox.TabIndex = 6;
			this.fieldCaptionsOnEveryPageCheckBox.Text = "Field captions on every page";
			// 
			// dimensionsOnEveryPageCheckBox
			// 
			this.dimensionsOnEveryPageCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.localizationProvider1.SetLocalization(this.dimensionsOnEveryPageCheckBox, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { new Olap.Localization.LocalizationBind("PrintSettings", "DimensionsOnEveryPage", "Text", "Dimensions on every page") }));
			this.dimensionsOnEveryPageCheckBox.Location = new System.Drawing.Point(16, 40);
			this.dimensionsOnEveryPageCheckBox.Name = "dimensionsOnEveryPageCheckBox";
			this.dimensionsOnEveryPageCheckBox.Size = new System.Drawing.Size(280, 24);
			this.dimensionsOnEveryPageCheckBox.TabIndex = 5;
			this.dimensionsOnEveryPageCheckBox.Text = "Dimensions on every page";
			// 
			// isMultiColorCheckBox
			// 
			this.isMultiColorCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.localizationProvider1.SetLocalization(this.isMultiColorCheckBox, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { new Olap.Localization.LocalizationBind("PrintSettings", "IgnoreColors", "Text", "Ignore colors") }));
			this.isMultiColorCheckBox.Location = new System.Drawing.Point(16, 8);
			this.isMultiColorCheckBox.Name = "isMultiColorCheckBox";
			this.isMultiColorCheckBox.Size = new System.Drawing.Size(280, 24);
			this.isMultiColorCheckBox.TabIndex = 4;
			this.isMultiColorCheckBox.Text = "Ignore colors";
			// 
			// PrintSettingsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(312, 182);
			this.Controls.Add(this.titleOnEveryPageCheckBox);
			this.Controls.Add(this.fieldCaptionsOnEveryPageCheckBox);
			this.Controls.Add(this.dimensionsOnEveryPageCheckBox);
			this.Controls.Add(this.isMultiColorCheckBox);
			this.Controls.Add(this.panel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.localizationProvider1.SetLocalization(this, new Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new Olap.Localization.LocalizationBind[] { new Olap.Localization.LocalizationBind("PrintSettings", "PrintSettings", "Text", "Print settings") }));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PrintSettingsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Print settings";
			this.Load += new System.EventHandler(this.PrintSettingsDialog_Load);
			this.Closed += new EventHandler(PrintSettingsDialog_Closed);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Gets or sets print settings.
		/// </summary>
		public DataCubePrintSettings PrintSettings
		{
			get
			{
				return this.printSettings;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException("PrintSettings");
				// A new instance is built so the caller's object stays unchanged while the user
				// edits, and only these four values carry over.
				printSettings = new DataCubePrintSettings();
				this.printSettings.DimensionsOnEveryPage = value.DimensionsOnEveryPage;
				this.printSettings.FieldCaptionsOnEveryPage = value.FieldCaptionsOnEveryPage;
				this.printSettings.IgnoreColors = value.IgnoreColors;
				this.printSettings.TitleOnEveryPage = value.TitleOnEveryPage;
				UpdateControl();
			}
		}

		private void UpdateControl()
		{
			// The box labelled "Ignore colors" maps straight to IgnoreColors, so checked means
			// colors are ignored despite the field's name.
			this.isMultiColorCheckBox.Checked = this.PrintSettings.IgnoreColors;
			this.fieldCaptionsOnEveryPageCheckBox.Checked = this.PrintSettings.FieldCaptionsOnEveryPage;
			this.dimensionsOnEveryPageCheckBox.Checked = this.PrintSettings.DimensionsOnEveryPage;
			this.titleOnEveryPageCheckBox.Checked = this.PrintSettings.TitleOnEveryPage;
		}

		private void UpdatePrintSettings()
		{
			this.PrintSettings.IgnoreColors = this.isMultiColorCheckBox.Checked;
			this.PrintSettings.FieldCaptionsOnEveryPage = this.fieldCaptionsOnEveryPageCheckBox.Checked;
			this.PrintSettings.DimensionsOnEveryPage = this.dimensionsOnEveryPageCheckBox.Checked;
			this.PrintSettings.TitleOnEveryPage = this.titleOnEveryPageCheckBox.Checked;
		}

		/// <summary>
		/// Runs on every close, whether by Ok, Cancel or the window's close box, so PrintSettings
		/// always ends with the final check-box states.
		/// </summary>
		private void PrintSettingsDialog_Closed(object sender, EventArgs e)
		{
			UpdatePrintSettings();
		}

		private void PrintSettingsDialog_Load(object sender, System.EventArgs e)
		{
			// Replaces the design-time English captions with the localized text bound to each
			// control in InitializeComponent.
			this.localizationProvider1.Localize();
		}
	}
}
