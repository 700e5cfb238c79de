/*
 * A preview that renders a small sample data cube in a disabled grid, using whatever style sheet
 * is assigned to it. The designer code builds a five-column table, and a cube over it whose Layout
 * text puts a group field and an inner field on each axis and one fact. InitData then localizes
 * the dimension captions and adds eight sample rows. StyleSheet reads and writes the cube's sheet,
 * and UpdateStyleSheet recalculates the cube so the grid shows edits made to that sheet.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using JalveVex.Olap.Localization;

namespace JalveVex.Olap.Windows.Forms {
	internal class StyleSheetViewer : System.Windows.Forms.UserControl {
		private System.Data.DataSet dataSet1;
		private System.Data.DataTable sampleDataTable;
		private JalveVex.Olap.DataCube dataCube1;
		private System.Data.DataColumn xColumn;
		private System.Data.DataColumn yColumn;
		private System.Data.DataColumn xGroupColumn;
		private System.Data.DataColumn yGroupColumn;
		private System.Data.DataColumn factColumn;
		private JalveVex.Olap.Windows.Forms.DataCubeGrid dataCubeGrid;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public StyleSheetViewer() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// InitData indexes the cube's dimensions, and those exist only after the Layout is
			// applied in InitializeComponent.
			InitData();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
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
			this.dataSet1 = new System.Data.DataSet();
			this.sampleDataTable = new System.Data.DataTable();
			this.xColumn = new System.Data.DataColumn();
			this.yColumn = new System.Data.DataColumn();
			this.xGroupColumn = new System.Data.DataColumn();
			this.yGroupColumn = new System.Data.DataColumn();
			this.factColumn = new System.Data.DataColumn();
			this.dataCube1 = new JalveVex.Olap.DataCube();
			this.dataCubeGrid = new JalveVex.Olap.Windows.Forms.DataCubeGrid();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider( this.components );
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleDataTable)).BeginInit();
			this.SuspendLayout();
			// 
			// dataSet1
			// 
			this.dataSet1.DataSetName = "NewDataSet";
			this.dataSet1.Locale = new System.Globalization.CultureInfo("en-US");
			this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
																																 this.sampleDataTable});
			// 
			// sampleDataTable
			// 
			this.sampleDataTable.Columns.AddRange(new System.Data.DataColumn[] {
																																				 this.xColumn,
																																				 this.yColumn,
																																				 this.xGroupColumn,
																																				 this.yGroupColumn,
																																				 this.factColumn});
			this.sampleDataTable.TableName = "sample";
			// 
			// xColumn
			// 
			this.xColumn.Caption = "X";
			this.xColumn.ColumnName = "xDimension";
			// 
			// yColumn
			// 
			this.yColumn.Caption = "Y";
			this.yColumn.ColumnName = "yDimension";
			// 
			// xGroupColumn
			// 
			this.xGroupColumn.Caption = "X group";
			this.xGroupColumn.ColumnName = "groupXDimension";
			// 
			// yGroupColumn
			// 
			this.yGroupColumn.Caption = "Y Group";
			this.yGroupColumn.ColumnName = "groupYDimension";
			// 
			// factColumn
			// 
			this.factColumn.Caption = "Fact";
			this.factColumn.ColumnName = "fact";
			this.factColumn.DataType = typeof(double);
			// 
			// dataCube1
			// 
			this.dataCube1.Caption = "Sample DataCube";
			this.dataCube1.DataSource = this.sampleDataTable;
			this.dataCube1.Layout = @"<?xml version=""1.0"" encoding=""utf-16"" standalone=""yes""?><root type=""JalveVex.Olap.DataCubeSettings"" id=""1""><DataCubeLayout type=""JalveVex.Olap.DataCubeLayout"" id=""2""><InactiveFields type=""JalveVex.Olap.FieldsCollection"" id=""3"" /><XDimensions type=""JalveVex.Olap.FieldsCollection"" id=""4""><Item type=""JalveVex.Olap.Field"" Expression=""groupXDimension"" FieldType=""DimensionOnly"" Caption=""groupXDimension"" /><Item type=""JalveVex.Olap.Field"" Expression=""xDimension"" FieldType=""DimensionOnly"" Width=""50"" Caption=""xDimension"" /></XDimensions><YDimensions type=""JalveVex.Olap.FieldsCollection"" id=""5""><Item type=""JalveVex.Olap.Field"" Expression=""groupYDimension"" FieldType=""DimensionOnly"" Width=""85"" Caption=""groupYDimension"" /><Item type=""JalveVex.Olap.Field"" Expression=""yDimension"" FieldType=""DimensionOnly"" Width=""50"" Caption=""yDimension"" /></YDimensions><Facts type=""JalveVex.Olap.FieldsCollection"" id=""6""><Item type=""JalveVex.Olap.Field"" Expression=""fact"" FieldType=""FactOnly"" Width=""35"" Caption=""fact"" /></Facts></DataCubeLayout><StyleSheet type=""JalveVex.Olap.StyleSheet"" id=""7"" Name=""""><OddRowFactStyle type=""JalveVex.Olap.CellStyle"" id=""8"" /><TotalStyle type=""JalveVex.Olap.CellStyle"" id=""9"" /><EvenRowFactStyle type=""JalveVex.Olap.CellStyle"" id=""10"" /><FieldCaptionStyle type=""JalveVex.Olap.CellStyle"" id=""11"" /><MainTotalStyle type=""JalveVex.Olap.CellStyle"" id=""12"" /><TableCaptionStyle type=""JalveVex.Olap.CellStyle"" id=""13"" /><XDimensionStyle type=""JalveVex.Olap.CellStyle"" id=""14"" /><GroupTotalStyle type=""JalveVex.Olap.CellStyle"" id=""15"" /><YDimensionStyle type=""JalveVex.Olap.CellStyle"" id=""16"" /></StyleSheet></root>";
			this.localizationProvider1.SetLocalization(this.dataCube1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																												 new JalveVex.Olap.Localization.LocalizationBind("StyleSheetViewer", "SampleDataCube", "Caption", "Sample DataCube")}));
			// 
			// dataCubeGrid
			// 
			this.dataCubeGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataCubeGrid.Enabled = false;
			this.localizationProvider1.SetLocalization(this.dataCubeGrid, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																											 }));
			this.dataCubeGrid.Location = new System.Drawing.Point(0, 0);
			this.dataCubeGrid.Name = "dataCubeGrid";
			this.dataCubeGrid.ShowToolBar = false;
			this.dataCubeGrid.Size = new System.Drawing.Size(392, 376);
			this.dataCubeGrid.Source = this.dataCube1;
			this.dataCubeGrid.TabIndex = 5;
			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																}));
			// 
			// StyleSheetViewer
			// 
			this.Controls.Add(this.dataCubeGrid);
			this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																																 }));
			this.Name = "StyleSheetViewer";
			this.Size = new System.Drawing.Size(392, 376);
			((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sampleDataTable)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		private void InitData() {
			// Each caption comes from the current language, and the third argument is the fallback
			// text.
			string xField = Language.CurrentLanguage.GetString( "StyleSheetViewer", "XFieldCaption", "X" );
			string yField = Language.CurrentLanguage.GetString( "StyleSheetViewer", "YFieldCaption", "Y" );
			string groupXField = Language.CurrentLanguage.GetString( "StyleSheetViewer", "XGroupFieldCaption", "XGroup" );
			string groupYField = Language.CurrentLanguage.GetString( "StyleSheetViewer", "YGroupFieldCaption", "YGroup" );
			// Index 0 is the group field and index 1 the inner field, matching their order in the
			// Layout XML.
			this.dataCube1.XDimensions[ 0 ].Caption = groupXField;
			this.dataCube1.XDimensions[ 1 ].Caption = xField;
			this.dataCube1.YDimensions[ 0 ].Caption = groupYField;
			this.dataCube1.YDimensions[ 1 ].Caption = yField;
			// Values follow the column order x, y, x group, y group, fact. With the fallback
			// captions, this row is ("X1", "Y1", "XGroup1", "YGroup1", 1.0). X1 always pairs with
			// Y1 and X2 with Y2, across all four group combinations.
			sampleDataTable.Rows.Add( new object[] { xField + "1", yField + "1", groupXField + "1", groupYField + "1", 1.0 } );
			sampleDataTable.Rows.Add( new object[] { xField + "2", yField + "2", groupXField + "1", groupYField + "1", 1.0 } );
			sampleDataTable.Rows.Add( new object[] { xField + "1", yField + "1", groupXField + "1", groupYField + "2", 1.0 } );
			sampleDataTable.Rows.Add( new object[] { xField + "2", yField + "2", groupXField + "1", groupYField + "2", 1.0 } );
			sampleDataTable.Rows.Add( new object[] { xField + "1", yField + "1", groupXField + "2", groupYField + "1", 1.0 } );
			sampleDataTable.Rows.Add( new object[] { xField + "2", yField + "2", groupXField + "2", groupYField + "1", 1.0 } );
			sampleDataTable.Rows.Add( new object[] { xField + "1", yField + "1", groupXField + "2", groupYField + "2", 1.0 } );
			sampleDataTable.Rows.Add( new object[] { xField + "2", yField + "2", groupXField + "2", groupYField + "2", 1.0 } );
		}
		public void UpdateStyleSheet() {
			dataCube1.Recalculate();
		}
		public StyleSheet StyleSheet {
			get {
				return dataCube1.StyleSheet;
			}
			set {
				// Assigning the same instance returns without recalculating, so a caller that
				// changes the sheet in place must call UpdateStyleSheet itself.
				if( dataCube1.StyleSheet == value ) return;
				dataCube1.StyleSheet = value;
				UpdateStyleSheet();
			}
		}
		protected override void OnLoad( EventArgs e ) {
			base.OnLoad( e );
			localizationProvider1.Localize();
		}
	}
}
