/*
 * Lists the style sheets returned by StyleSheet.GetStyles beside a disabled viewer that previews
 * the selected one. Picking a list entry pushes that sheet into the viewer through the selection
 * event, and the caller reads the StyleSheet property after OK. Texts are localized when the form
 * loads.
 */
using System;
using System.Windows.Forms;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Windows.Forms
{
	/// <summary>
	/// Lists the predefined style sheets that <see cref="JalveVex.Olap.StyleSheet.GetStyles"/> reads
	/// and previews the selected one on the sample cube. OK gives the chosen sheet.
	/// </summary>
	internal class AutoFormatDialog : System.Windows.Forms.Form
	{
		#region Fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListBox stylesListBox;
		private StyleSheetViewer styleSheetViewer1;
		private System.Windows.Forms.Panel dialogButtonsPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates the dialog with the predefined sheets listed and the first one selected. With
		/// no sheet to offer, OK is disabled.
		/// </summary>
		public AutoFormatDialog()
		{
			// Must run first: it creates the list and wires its selection handler, so the
			// selection made below already updates the viewer.
			InitializeComponent();

			stylesListBox.Items.AddRange( JalveVex.Olap.StyleSheet.GetStyles() );
			if ( stylesListBox.Items.Count > 0 )
			{
				// Raises SelectedIndexChanged, which shows the first sheet in the viewer before
				// the dialog appears.
				stylesListBox.SelectedIndex = 0;
			}
			else
			{
				okButton.Enabled = false;
			}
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
					// This also disposes the localization provider, which was created on this
					// container.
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
			this.stylesListBox = new System.Windows.Forms.ListBox();
			this.styleSheetViewer1 = new StyleSheetViewer();
			this.dialogButtonsPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
			this.dialogButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// stylesListBox
			// 
			this.stylesListBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.localizationProvider1.SetLocalization(this.stylesListBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.stylesListBox.Location = new System.Drawing.Point(0, 0);
			this.stylesListBox.Name = "stylesListBox";
			this.stylesListBox.Size = new System.Drawing.Size(152, 376);
			this.stylesListBox.TabIndex = 0;
			this.stylesListBox.SelectedIndexChanged += new System.EventHandler(this.stylesListBox_SelectedIndexChanged);
			// 
			// styleSheetViewer1
			// 
			this.styleSheetViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.styleSheetViewer1.Enabled = false;
			this.localizationProvider1.SetLocalization(this.styleSheetViewer1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.styleSheetViewer1.Location = new System.Drawing.Point(152, 0);
			this.styleSheetViewer1.Name = "styleSheetViewer1";
			this.styleSheetViewer1.Size = new System.Drawing.Size(440, 376);
			this.styleSheetViewer1.TabIndex = 1;
			// 
			// dialogButtonsPanel
			// 
			this.dialogButtonsPanel.Controls.Add(this.cancelButton);
			this.dialogButtonsPanel.Controls.Add(this.okButton);
			this.dialogButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.localizationProvider1.SetLocalization(this.dialogButtonsPanel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			this.dialogButtonsPanel.Location = new System.Drawing.Point(0, 376);
			this.dialogButtonsPanel.Name = "dialogButtonsPanel";
			this.dialogButtonsPanel.Size = new System.Drawing.Size(592, 40);
			this.dialogButtonsPanel.TabIndex = 2;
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
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[0]));
			// 
			// AutoFormatDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(592, 416);
			this.Controls.Add(this.styleSheetViewer1);
			this.Controls.Add(this.stylesListBox);
			this.Controls.Add(this.dialogButtonsPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
						new JalveVex.Olap.Localization.LocalizationBind("AutoFormatDialog", "AutoFormat", "Text", "Auto format")}));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AutoFormatDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Auto format";
			this.Load += new System.EventHandler(this.AutoFormatDialog_Load);
			this.dialogButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets the chosen style sheet; null only when there is none to choose.
		/// </summary>
		public StyleSheet StyleSheet
		{
			get
			{
				// The as cast yields null when nothing is selected, instead of throwing.
				return stylesListBox.SelectedItem as StyleSheet;
			}
		}

		#endregion

		#region Methods

		private void stylesListBox_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			if ( StyleSheet != null )
			{
				styleSheetViewer1.StyleSheet = StyleSheet;
			}
		}

		private void AutoFormatDialog_Load( object sender, System.EventArgs e )
		{
			this.localizationProvider1.Localize();
		}

		#endregion
	}
}
