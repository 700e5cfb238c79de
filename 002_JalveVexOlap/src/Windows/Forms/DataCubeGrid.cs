/*
 * Shows a DataCube as an interactive pivot table inside a Windows Forms user control. The control
 * has a toolbar for file, export, print and wizard actions, and a panel where users drag field
 * captions between the X dimensions, Y dimensions, facts and inactive-fields rows. Painting goes
 * through gridPanel_Paint: it places captions, sizes the scroll bars, and asks a lazily built Grid
 * to Build the table, which calls back into the IPivotTableBuilder methods to draw each cell with
 * the current Painter into the shared graphics field. Mouse handlers turn panel points into
 * caption slots to start drags and drops, resize fact columns with a splitter drag, and toggle the
 * collapse or shift button in dimension cells. Changes to Source, Painter, scroll values or size
 * all end in Changed, which recomputes the scroll bars and invalidates the panel.
 */
using System;
using System.Resources;
using System.Xml;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Data;
using System.Windows.Forms;

namespace JalveVex.Olap.Windows.Forms
{
	/// <summary>
	/// User control for the DataCube representation ( fields, total )
	/// </summary>
	[ToolboxBitmapAttribute(typeof(DataCubeGrid))]
	public class DataCubeGrid : System.Windows.Forms.UserControl, IPivotTableBuilder
	{
		/// <summary>
		/// Width in pixels of every caption in the inactive-fields row, and the slot unit
		/// GetCaptionPosition uses to turn an x offset into a caption index for the X and inactive
		/// rows.
		/// </summary>
		const int FieldCaptionWidth = 120;
		
		/// <summary>
		/// The cube being shown. While it is null or has no facts, the panel paints an error
		/// message and most toolbar buttons stay disabled.
		/// </summary>
		private DataCube source = null;
		/// <summary>
		/// Starts as an OfficePainter; ShouldSerializePainter compares the current painter's type
		/// against this default.
		/// </summary>
		private Painter	painter = new OfficePainter();
		/// <summary>
		/// Layout cache created on demand by the Grid property. It is reset to null whenever the
		/// source or its layout changes, so the next access rebuilds it from the current cube.
		/// </summary>
		private Grid grid = null;
		/// <summary>
		/// These four caption lists follow the order of Source.YDimensions, XDimensions, Facts and
		/// InactiveFields. A caption's index in its list is also the index of its field in the
		/// collection: PlaceCaptions reads fields[i] for caption i, and each move inserts into both
		/// at the same index.
		/// </summary>
		private ArrayList yCaptions = new ArrayList();
		private ArrayList xCaptions = new ArrayList();
		private ArrayList factsCaptions = new ArrayList();
		private ArrayList otherCaptions = new ArrayList();
		/// <summary>
		/// Maps a FieldItem to the Shift that Grid.Build passed for it during the last paint. It is
		/// cleared at the start of every paint, and the click handlers read it so the collapse
		/// button scrolls back instead of toggling.
		/// </summary>
		private Hashtable shifts = new Hashtable();
		/// <summary>
		/// Facts table bounds from the last paint. DrawNoActualTable uses them to place its overlay
		/// when it draws outside a paint.
		/// </summary>
		private Rectangle factsTableBounds = Rectangle.Empty;
		/// <summary>
		/// Holds the paint event's Graphics while the panel paints. The builder callbacks and the
		/// caption drawing methods draw into it.
		/// </summary>
		private Graphics graphics = null;
		/// <summary>
		/// Fact field whose column edge the mouse is over, found while no button is pressed. If it
		/// is set at MouseDown, the press starts a splitter drag instead of a caption drag.
		/// </summary>
		private Field overField = null;
		/// <summary>
		/// Panel x where the splitter drag began; MouseUp adds the distance from here to
		/// spliterPosition onto the field width.
		/// </summary>
		private int startSpliterPosition = -1;
		/// <summary>
		/// True from a MouseDown over a fact column edge until the next MouseUp.
		/// </summary>
		private bool isDragSpliter = false;
		/// <summary>
		/// Current clamped x of the splitter line during a drag. It is -1 when no line should be
		/// drawn, and paint only draws the line when this is positive.
		/// </summary>
		private int spliterPosition = -1;


		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.ImageList toolBarImageList;
		private System.Windows.Forms.ToolBarButton openToolBarButton;
		private System.Windows.Forms.ToolBarButton saveToolBarButton;
		private System.Windows.Forms.ToolBarButton separator1;
		private System.Windows.Forms.ToolBarButton exportToHtmlToolBarButton;
		private System.Windows.Forms.ToolBarButton exportToExcelToolBarButton;
		private System.Windows.Forms.ToolBarButton separator2;
		private System.Windows.Forms.ToolBarButton printPreviewToolBarButton;
		private System.Windows.Forms.ToolBarButton printToolBarButton;
		private System.Windows.Forms.ToolBarButton separator3;
		private System.Windows.Forms.ToolBar toolBar;
		private System.Windows.Forms.HScrollBar otherhCaptionsScrollBar;
		private System.Windows.Forms.HScrollBar xCaptionshScrollBar;
		private System.Windows.Forms.VScrollBar vScrollBar;
		private System.Windows.Forms.HScrollBar hScrollBar;
		/// <summary>
		/// One reusable 10x10 button shared by every dimension cell that has child items. During
		/// painting it is moved into each cell in turn; on a click it is set up with the clicked
		/// cell's FieldItem and Shift before OnClick runs.
		/// </summary>
		private class CollapseButton : GridControl
		{
			private FieldItem fieldItem = null;
			private Shift shiftBack = null;
			public CollapseButton(DataCubeGrid grid) : base(grid)
			{
				Size = new Size(10, 10);
				// The location is relative to the cell's top-left corner. Painting adds the cell
				// offset for one draw, and click handlers convert the mouse point into cell
				// coordinates to match.
				Location = new Point(1, 1);
			}
			public FieldItem FieldItem
			{
				set
				{
					fieldItem = value;
				}
				get
				{
					return fieldItem;
				}
			}

			/// <summary>
			/// When set, the button stands for a scrolled-off part of the table: it draws a shift
			/// arrow, and a click scrolls back by Count instead of toggling collapse.
			/// </summary>
			public Shift ShiftBack
			{
				set
				{
					shiftBack = value;
				}
				get
				{
					return shiftBack;
				}
			}

			/// <summary>
			/// Turns the graphics transform by angle degrees about the centre of rect. Moving the
			/// origin to the centre, rotating, then moving it back keeps that centre fixed; for a
			/// 10x10 rect at (1,1) the centre is (6,6).
			/// </summary>
			private void Rotate(Graphics g, System.Drawing.Rectangle rect, float angle)
			{
				Point center = new Point(rect.X + rect.Size.Width / 2, rect.Y + rect.Size.Height / 2);
				g.TranslateTransform(center.X, center.Y);
				g.RotateTransform(angle);
				g.TranslateTransform(-center.X, -center.Y);
			}
			/// <summary>
			/// Draws nothing without a field item. A vertical shift gets a bottom-up arrow, a
			/// horizontal one a right-to-left arrow; otherwise the collapse icon shows the item's
			/// current Collapsed state.
			/// </summary>
			public override void OnPaint(Graphics graphics, Painter painter)
			{
				if(fieldItem != null)
				{
					Rectangle rectBounds = new Rectangle(Location.X, Location.Y, Size.Width, Size.Height);
					if(ShiftBack != null)
					{
						Direction shiftDirection = (ShiftBack.Orientation == Orientation.Vertical ? Direction.BottomUp : Direction.RightToLeft);
						painter.DrawShiftIcon(graphics, rectBounds, shiftDirection);
					}
					else
						painter.DrawCollapseIcon(graphics, rectBounds, FieldItem.Collapsed);
				}
			}
			/// <summary>
			/// In the shift case, no hit test is made, so a click anywhere in the cell scrolls
			/// back. The new value is the current shift minus Count, floored at 0: RowShift 12 with
			/// Count 5 gives 7, and RowShift 3 gives 0. Setting Value fires the scroll bar's
			/// ValueChanged handler, which updates the shift and repaints. A collapse toggle needs
			/// the point to hit the button.
			/// </summary>
			public override void OnClick(System.Drawing.Point mousePosition)
			{
				if(ShiftBack != null)
				{
					if(ShiftBack.Orientation == Orientation.Vertical)
						Grid.vScrollBar.Value = Math.Max(0, Grid.RowShift - ShiftBack.Count);
					else
						Grid.hScrollBar.Value = Math.Max(0, Grid.ColumnShift - ShiftBack.Count);
				}
				else if(fieldItem != null && GetHitTest(mousePosition))
					this.FieldItem.Collapsed = !fieldItem.Collapsed;
			}
		}
		private System.Windows.Forms.PrintDialog printDialog;
		private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;
		private System.Windows.Forms.ToolBarButton printSettingsToolBarButton;
		private System.Windows.Forms.ToolBarButton wizardToolBarButton;
		private FieldCaptionContextMenu	popupMenu;
		private CollapseButton			collapseButton;

		private UserPaintPanel gridPanel;

		/// <summary>
		/// Kept between calls and passed to PrintPreview and Print. It is replaced only when the
		/// settings dialog closes with OK.
		/// </summary>
		DataCubePrintSettings printSettings = new DataCubePrintSettings();

		/// <summary>
		/// Constructor
		/// </summary>
		public DataCubeGrid()
		{
			// InitializeComponent must run first, because ChangeDataSource touches the scroll bars
			// and toolbar buttons. With the source still null, the control starts with those
			// hidden or disabled and the error message ready to paint.
			InitializeComponent();
			collapseButton = new CollapseButton(this);
			popupMenu = new FieldCaptionContextMenu(this);
			ChangeDataSource();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// Detaches the change handler from the cube, so the cube no longer calls
				// ChangeDataSource on this control after disposal.
				SetEvent(source, null);
				popupMenu.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataCubeGrid));
			this.toolBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.otherhCaptionsScrollBar = new System.Windows.Forms.HScrollBar();
			this.xCaptionshScrollBar = new System.Windows.Forms.HScrollBar();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.hScrollBar = new System.Windows.Forms.HScrollBar();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.openToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.saveToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.separator1 = new System.Windows.Forms.ToolBarButton();
			this.exportToHtmlToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.exportToExcelToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.separator2 = new System.Windows.Forms.ToolBarButton();
			this.printPreviewToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.printToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.printSettingsToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.separator3 = new System.Windows.Forms.ToolBarButton();
			this.wizardToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
			this.printDialog = new System.Windows.Forms.PrintDialog();
			this.gridPanel = new UserPaintPanel();
			this.gridPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBarImageList
			// 
			this.toolBarImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.toolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarImageList.ImageStream")));
			this.localizationProvider1.SetLocalization(this.toolBarImageList, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.toolBarImageList.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "Data cube layout|*.dcl|All files|*.*";
			this.localizationProvider1.SetLocalization(this.openFileDialog, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																	  new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "DclFilter", "Filter", "Data cube layout|*.dcl|All files|*.*")}));
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.Filter = "Data cube layout|*.dcl|Sheet Style|*.dcl|Layout and Sheet|*.dcl|All files|*.*";
			this.localizationProvider1.SetLocalization(this.saveFileDialog, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																	  new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "DataCubeSetingsFilter", "Filter", "Data cube layout|*.dcl|Sheet Style|*.dcl|Layout and Sheet|*.dcl|All files|*.*")}));
			// 
			// toolBar
			// 
			this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.openToolBarButton,
																					   this.saveToolBarButton,
																					   this.separator1,
																					   this.exportToHtmlToolBarButton,
																					   this.exportToExcelToolBarButton,
																					   this.separator2,
																					   this.printPreviewToolBarButton,
																					   this.printToolBarButton,
																					   this.printSettingsToolBarButton,
																					   this.separator3,
																					   this.wizardToolBarButton});
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.toolBarImageList;
			this.localizationProvider1.SetLocalization(this.toolBar, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(432, 28);
			this.toolBar.TabIndex = 1;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
			this.toolBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridPanel_KeyDown);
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
			// separator1
			// 
			this.localizationProvider1.SetLocalization(this.separator1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.separator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// exportToHtmlToolBarButton
			// 
			this.exportToHtmlToolBarButton.ImageIndex = 2;
			this.localizationProvider1.SetLocalization(this.exportToHtmlToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																					 new JalveVex.Olap.Localization.LocalizationBind("DataCubeGrid", "ExportToHtml", "ToolTipText", "Export to HTML")}));
			this.exportToHtmlToolBarButton.ToolTipText = "Export to HTML";
			// 
			// exportToExcelToolBarButton
			// 
			this.exportToExcelToolBarButton.ImageIndex = 3;
			this.localizationProvider1.SetLocalization(this.exportToExcelToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																					 new JalveVex.Olap.Localization.LocalizationBind("DataCubeGrid", "ExportToExcel", "ToolTipText", "Export to Excel")}));
			this.exportToExcelToolBarButton.ToolTipText = "Export to Excel";
			// 
			// separator2
			// 
			this.localizationProvider1.SetLocalization(this.separator2, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.separator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// printPreviewToolBarButton
			// 
			this.printPreviewToolBarButton.ImageIndex = 4;
			this.localizationProvider1.SetLocalization(this.printPreviewToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																					new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "PrintPreview", "ToolTipText", "Print preview")}));
			this.printPreviewToolBarButton.ToolTipText = "Print preview";
			// 
			// printToolBarButton
			// 
			this.printToolBarButton.ImageIndex = 5;
			this.localizationProvider1.SetLocalization(this.printToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																				 new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Print", "ToolTipText", "Print")}));
			this.printToolBarButton.ToolTipText = "Print";
			// 
			// printSettingsToolBarButton
			// 
			this.printSettingsToolBarButton.ImageIndex = 6;
			this.localizationProvider1.SetLocalization(this.printSettingsToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																						 new JalveVex.Olap.Localization.LocalizationBind("DataCubeGrid", "PrintSettings", "ToolTipText", "Print settings")}));
			this.printSettingsToolBarButton.ToolTipText = "Print settings";
			// 
			// separator3
			// 
			this.localizationProvider1.SetLocalization(this.separator3, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.separator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// wizardToolBarButton
			// 
			this.wizardToolBarButton.ImageIndex = 7;
			this.localizationProvider1.SetLocalization(this.wizardToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																					new JalveVex.Olap.Localization.LocalizationBind("CommonDialog", "Wizard", "ToolTipText", "Wizard")}));
			this.wizardToolBarButton.ToolTipText = "Wizard";
			// 
			// otherhCaptionsScrollBar
			// 
			this.otherhCaptionsScrollBar.LargeChange = 1;
			this.localizationProvider1.SetLocalization(this.otherhCaptionsScrollBar, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.otherhCaptionsScrollBar.Location = new System.Drawing.Point(376, 24);
			this.otherhCaptionsScrollBar.Name = "otherhCaptionsScrollBar";
			this.otherhCaptionsScrollBar.Size = new System.Drawing.Size(32, 16);
			this.otherhCaptionsScrollBar.TabIndex = 2;
			this.otherhCaptionsScrollBar.Visible = false;
			this.otherhCaptionsScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.CaptionsScrollBar_Scroll);
			this.otherhCaptionsScrollBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridPanel_KeyDown);
			// 
			// xCaptionshScrollBar
			// 
			this.xCaptionshScrollBar.LargeChange = 1;
			this.localizationProvider1.SetLocalization(this.xCaptionshScrollBar, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.xCaptionshScrollBar.Location = new System.Drawing.Point(376, 8);
			this.xCaptionshScrollBar.Name = "xCaptionshScrollBar";
			this.xCaptionshScrollBar.Size = new System.Drawing.Size(32, 16);
			this.xCaptionshScrollBar.TabIndex = 3;
			this.xCaptionshScrollBar.Visible = false;
			this.xCaptionshScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.CaptionsScrollBar_Scroll);
			this.xCaptionshScrollBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridPanel_KeyDown);
			// 
			// vScrollBar
			// 
			this.localizationProvider1.SetLocalization(this.vScrollBar, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.vScrollBar.Location = new System.Drawing.Point(400, 56);
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size(17, 192);
			this.vScrollBar.TabIndex = 1;
			this.vScrollBar.Visible = false;
			this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
			this.vScrollBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridPanel_KeyDown);
			// 
			// hScrollBar
			// 
			this.hScrollBar.LargeChange = 1;
			this.localizationProvider1.SetLocalization(this.hScrollBar, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.hScrollBar.Location = new System.Drawing.Point(16, 248);
			this.hScrollBar.Name = "hScrollBar";
			this.hScrollBar.Size = new System.Drawing.Size(360, 16);
			this.hScrollBar.TabIndex = 0;
			this.hScrollBar.Visible = false;
			this.hScrollBar.ValueChanged += new System.EventHandler(this.hScrollBar_ValueChanged);
			this.hScrollBar.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridPanel_KeyDown);
			// 
			// gridPanel
			// 
			this.gridPanel.Controls.Add(this.hScrollBar);
			this.gridPanel.Controls.Add(this.vScrollBar);
			this.gridPanel.Controls.Add(this.otherhCaptionsScrollBar);
			this.gridPanel.Controls.Add(this.xCaptionshScrollBar);
			this.gridPanel.Dock = DockStyle.Fill;

			this.localizationProvider1.SetLocalization(this.gridPanel, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.gridPanel.Location = new System.Drawing.Point(0, 28);
			this.gridPanel.Name = "gridPanel";
			this.gridPanel.Size = new System.Drawing.Size(432, 276);
			this.gridPanel.TabIndex = 0;
			this.gridPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.gridPanel_Paint);
			this.gridPanel.Click += new System.EventHandler(this.gridPanel_Click);
			this.gridPanel.DoubleClick += new System.EventHandler(this.gridPanel_DoubleClick);
			this.gridPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gridPanel_MouseDown);
			this.gridPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gridPanel_MouseMove);
			this.gridPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridPanel_MouseUp);
			this.gridPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridPanel_DragDrop);
			this.gridPanel.DragOver += new System.Windows.Forms.DragEventHandler(this.gridPanel_DragOver);
			this.gridPanel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridPanel_KeyDown);

			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			// 
			// printDialog
			// 
			this.localizationProvider1.SetLocalization(this.printDialog, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			// 
			// DataCubeGrid
			// 
			this.Controls.Add(this.gridPanel);
			this.Controls.Add(this.toolBar);
			this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {}));
			this.Name = "DataCubeGrid";
			this.Size = new System.Drawing.Size(432, 304);
			this.gridPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		/// <summary>
		/// Indicates the data cube for the DataCubeGrid
		/// </summary>
		[DefaultValue(null)]
		[Category("Data"), Description("Indicates the data cube for the DataCubeGrid")]
		public DataCube Source
		{
			get{return source;}
			set
			{
				// SetEvent runs before the field is overwritten because it needs the old cube to
				// unsubscribe. Clearing grid makes the next Grid access build against the new
				// cube.
				if(source != value)
				{
					SetEvent(source, value);
					source = value;
					grid = null;
					ChangeDataSource();
				}
			}
		}

		/// <summary>
		/// Runs on every Source assignment and on every DataCubeChanged event from the cube. The
		/// wizard button needs only a source, so it stays enabled for a cube with no facts; the
		/// other buttons and the scroll bars need at least one fact.
		/// </summary>
		private void ChangeDataSource()
		{
			bool IsInvalid = IsInvalidDataSource();
			vScrollBar.Visible = !IsInvalid;
			hScrollBar.Visible = !IsInvalid;
			xCaptionshScrollBar.Visible = !IsInvalid;
			otherhCaptionsScrollBar.Visible = !IsInvalid;
            
			openToolBarButton.Enabled = !IsInvalid;
			saveToolBarButton.Enabled = !IsInvalid;
			printToolBarButton.Enabled = !IsInvalid;
			printPreviewToolBarButton.Enabled = !IsInvalid;
			printSettingsToolBarButton.Enabled = !IsInvalid;
			exportToExcelToolBarButton.Enabled = !IsInvalid;
			exportToHtmlToolBarButton.Enabled = !IsInvalid;
			wizardToolBarButton.Enabled = Source != null;

			gridPanel.Invalidate();
			// Captions are rebuilt before grid is cleared and Changed runs, so the scroll bar
			// setup in Changed sees caption lists that match the new layout and a freshly built
			// Grid.
			CreateAllFieldCaption();
			grid = null;
			Changed();
		}

		/// <summary>
		/// Indicates the method of drawing for the DataCubeGrid
		/// </summary>
		[Category("Appearance"), Description("Indicates the method of drawing for the DataCubeGrid")]
		public Painter Painter
		{
			get{return painter;}
			set
			{
				// A null painter is rejected. Assigning the same instance does not repaint.
				if(value == null)
				{
					throw new ArgumentNullException("Painter");
				}
				if(painter != value)
				{
					painter = value;
					Changed();
				}
			}
		}
		/// <summary>
		/// This function is used by the designer to serialize the DataCubeGrid.Painter 
		/// property. The function returns true if the value of the property is not 
		/// the same as the default value.
		/// </summary>
		[ExcludeDocumentation]
		public bool ShouldSerializePainter()
		{
			// Returns true for any painter type other than OfficePainter itself, subclasses
			// included.
			return painter.GetType() != typeof(OfficePainter);
		}

		/// <summary>
		/// Returns the DataCube grid.
		/// </summary>
		private Grid Grid
		{
			get
			{
				// Returns null while Source is null. The field is assigned before TableRectangle
				// is read because TableRectangle reads Grid.RowHeight itself; assigning first
				// means that nested read gets this instance instead of building a second Grid.
				if(grid == null && Source != null)
				{
					grid = new Grid(Source);
					grid.Size = TableRectangle.Size;
				}
				return grid;
			}
		}

		/// <summary>
		/// Enables the ToolBar
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the ToolBar")]
		public bool ShowToolBar
		{
			// This and the Show properties below change only Visible. Enabled is set separately by
			// ChangeDataSource from the state of the source.
			get{return toolBar.Visible;}
			set
			{
				if(toolBar.Visible != value)
				{
					toolBar.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the Open button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the Open button")]
		public bool ShowOpen
		{
			get{return openToolBarButton.Visible;}
			set
			{
				if(openToolBarButton.Visible != value)
				{
					openToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the Save button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the Save button")]
		public bool ShowSave
		{
			get{return saveToolBarButton.Visible;}
			set
			{
				if(saveToolBarButton.Visible != value)
				{
					saveToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the PrintPreview button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the PrintPreview button")]
		public bool ShowPrintPreview
		{
			get{return printPreviewToolBarButton.Visible;}
			set
			{
				if(printPreviewToolBarButton.Visible != value)
				{
					printPreviewToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the Print button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the Print button")]
		public bool ShowPrint
		{
			get{return printToolBarButton.Visible;}
			set
			{
				if(printToolBarButton.Visible != value)
				{
					printToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the PrintSettings button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the PrintSettings button")]
		public bool ShowPrintSettings
		{
			get{return printSettingsToolBarButton.Visible;}
			set
			{
				if(printSettingsToolBarButton.Visible != value)
				{
					printSettingsToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the ExportToHTML button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the ExportToHTML button")]
		public bool ShowExportToHtml
		{
			get{return exportToHtmlToolBarButton.Visible;}
			set
			{
				if(exportToHtmlToolBarButton.Visible != value)
				{
					exportToHtmlToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the ExportToExcel button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the ExportToExcel button")]
		public bool ShowExportToExcel
		{
			get{return exportToExcelToolBarButton.Visible;}
			set
			{
				if(exportToExcelToolBarButton.Visible != value)
				{
					exportToExcelToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}

		/// <summary>
		/// Enables the Wizard button
		/// </summary>
		[DefaultValue(true)]
		[Category("Tool bar"), Description("Enables the Wizard button")]
		public bool ShowWizard
		{
			get{return wizardToolBarButton.Visible;}
			set
			{
				if(wizardToolBarButton.Visible != value)
				{
					wizardToolBarButton.Visible = value;
					gridPanel.Invalidate();
				}
			}
		}
		#endregion

		#region Private methods
		private bool IsInvalidDataSource()
		{
			// Gates painting, clicks, mouse moves, key handling and scroll bar setup: nothing
			// interactive runs unless there is a source with at least one fact.
			return Source == null || Source.Facts.Count == 0;
		}

		private Rectangle TableRectangle
		{
			get
			{
				// The table sits below a strip that holds the inactive-fields row. Its width
				// leaves room for the vertical scroll bar, and its height leaves room for that
				// strip and the horizontal bar. With a 432x276 panel, a 17 px vertical bar, a 16
				// px horizontal bar and a RowHeight of 20, the result is (0, 24, 415, 236).
				int offset = 4;
				return new Rectangle(0, Grid.RowHeight + offset, gridPanel.Size.Width - vScrollBar.Width, gridPanel.Size.Height - (hScrollBar.Height + Grid.RowHeight + offset));

			}
		}
		#endregion

		#region DataCube Members
		private int RowShift 
		{
			// The setter repaints only when the value actually changes. vScrollBar_ValueChanged
			// writes through here, while SetScrollPosition writes Grid.RowShift directly to clamp
			// it without starting another Changed.
			get {return Grid.RowShift;	}
			set
			{
				if(Grid.RowShift != value)
				{
					Grid.RowShift = value;
					Changed();
				}
			} 
		}

		private int ColumnShift 
		{
			get {return Grid.ColumnShift;}
			set
			{
				if(Grid.ColumnShift != value)
				{
					Grid.ColumnShift = value;
					Changed();
				}
			} 
		}

		/// <summary>
		/// Moves the change subscription from one cube to another; either argument may be null.
		/// Removal works because a new delegate for the same method on the same instance compares
		/// equal to the one that was added.
		/// </summary>
		private void SetEvent(DataCube oldDataCube,DataCube newDataCube)
		{
			if(oldDataCube != null)
			{
				oldDataCube.DataCubeChanged -= new EventHandler(oldDataCube_DataCubeChanged);
			}
			if(newDataCube != null)
			{
				newDataCube.DataCubeChanged += new EventHandler(oldDataCube_DataCubeChanged);
			}
		}

		private void oldDataCube_DataCubeChanged(object sender, EventArgs e)
		{
			ChangeDataSource();
		}
		#endregion

		#region Draw
		private Point XCaptionsLocation
		{
			get
			{
				// X captions start to the right of the Y-dimension columns, one row below the
				// table top, pulled up 1 px to share the border line.
				return new Point(TableRectangle.Left + Grid.GetYDimensionWidth(), TableRectangle.Top + Grid.RowHeight - 1);
			}
		}

		private Point YCaptionsLocation
		{
			get
			{
				// Y captions sit at the table's left edge, one row below the X-dimension header
				// block.
				return new Point(TableRectangle.Left, TableRectangle.Top + Grid.GetXDimensionHeight() + Grid.RowHeight);
			}
		}

		private Point FactsCaptionsLocation
		{
			get
			{
				// Fact captions take the x of the X captions and the y of the Y captions, so they
				// head the first fact column.
				return new Point(TableRectangle.Left + Grid.GetYDimensionWidth(), TableRectangle.Top + Grid.GetXDimensionHeight() + Grid.RowHeight);
			}
		}

		private Point OtherCaptionsLocation
		{
			get
			{
				// Sits in the strip above the table, inset 2 px. With the table top at RowHeight +
				// 4, the y works out to 2 for any row height.
				return new Point(TableRectangle.Left + 2, TableRectangle.Top - Grid.RowHeight - 2);
			}
		}

		/// <summary>
		/// Builds a new list, so CreateAllFieldCaption can reassign the four fields while still
		/// searching the previous captions.
		/// </summary>
		private ArrayList GetAllCaption()
		{
			ArrayList result = new ArrayList();
			result.AddRange(this.yCaptions);
			result.AddRange(this.xCaptions);
			result.AddRange(this.factsCaptions);
			result.AddRange(this.otherCaptions);
			return result;
		}

		/// <summary>
		/// Matches fields by reference and returns the first match, or null when the field has no
		/// caption yet.
		/// </summary>
		private FieldCaption GetFieldCaption(ArrayList filedCaptions, Field filed)
		{
			FieldCaption result = null;
			foreach(FieldCaption cap in filedCaptions)
			{
				if(cap.Field == filed)
				{
					result = cap;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps an existing caption object for a field when there is one, so caption state
		/// survives a rebuild; otherwise it creates one. Style and sort-button flag are reset on
		/// every call, and the result follows the order of fields.
		/// </summary>
		private ArrayList CreateFieldCaption(FieldsCollection fields, ArrayList oldCaptions, bool enabledSort)
		{
			ArrayList newField = new ArrayList();
			for(int i = 0; i < fields.Count; i++)
			{
				Field field = fields[i];
				FieldCaption cap = (FieldCaption)GetFieldCaption(oldCaptions, field);
				if(cap == null)
					cap = new FieldCaption(this, field);
				cap.Style = Source.StyleSheet.FieldCaptionStyle;
				cap.EnableSortButton = enabledSort;
				newField.Add(cap);

			}
			return newField;
		}

		private void CreateAllFieldCaption()
		{
			if(Source != null)
			{
				ArrayList allCaption = GetAllCaption();
				// X and Y captions get sort buttons; fact and inactive captions do not.
				xCaptions = CreateFieldCaption(Source.XDimensions, allCaption, true);
				yCaptions = CreateFieldCaption(Source.YDimensions, allCaption, true);
				factsCaptions = CreateFieldCaption(Source.Facts, allCaption, false); 
				otherCaptions = CreateFieldCaption(Source.InactiveFields, allCaption, false);
			}
			else
			{
				xCaptions = new ArrayList();
				yCaptions = new ArrayList();
				factsCaptions = new ArrayList();
				otherCaptions = new ArrayList();
			}
		}

		private void PlaceCaptions(ArrayList caption, FieldsCollection fields, Point location, Size size)
		{
			// Lays captions out left to right from location. A positive size.Width gives every
			// caption that width; otherwise caption i takes fields[i].Width, so fields must then
			// be non-null and in the same order as the captions. With x 2, a fixed width of 120
			// and one caption scrolled off, the captions land at -118, 2, 122.
			int offset = location.X;
			for(int i = 0; i < caption.Count; i++)
			{
				FieldCaption cap = caption[i] as FieldCaption;
				cap.Location = new Point(offset, location.Y);
				if(size.Width > 0)
				{
					cap.Size = size;
				}
				else
				{
					cap.Size = new Size(fields[i].Width, size.Height);
				}
				offset += cap.Size.Width; 
			}
		}

		/// <summary>
		/// Places only the inactive and fact captions; X and Y captions get their bounds from
		/// Grid.Build through BuildFieldCaption. The inactive row moves left by 120 px for each
		/// step of its scroll bar.
		/// </summary>
		private void PlaceAll()
		{
			Size size = new Size(FieldCaptionWidth, Grid.RowHeight);
			Point location = new Point(OtherCaptionsLocation.X - otherhCaptionsScrollBar.Value * FieldCaptionWidth, OtherCaptionsLocation.Y);
			PlaceCaptions(otherCaptions, null, location, size);

			size = new Size(-1, Grid.RowHeight);
			PlaceCaptions(factsCaptions, Source.Facts, FactsCaptionsLocation, size);
		}

		private void DrawCaptions(ArrayList captions, int count, Painter painter, Rectangle clip)
		{
			// The state is saved and restored so the caption clip does not carry over into later
			// drawing on the same Graphics.
			GraphicsState state = graphics.Save();
			graphics.Clip = new Region(clip);
			for(int i = 0; i < count; i++)
			{
				((FieldCaption)captions[i]).OnPaint(graphics, painter);
			}
			graphics.Restore(state);
		}

		/// <summary>
		/// Only the inactive-fields row is drawn here. It is clipped on the right at the left edge
		/// of its scroll bar, and the 10000 px height leaves it effectively unclipped vertically.
		/// </summary>
		private void DrawAllFiledCaption(Painter painter)
		{
			Rectangle clip = new Rectangle(XCaptionsLocation.X, XCaptionsLocation.Y, xCaptionshScrollBar.Location.X - XCaptionsLocation.X, 10000);
			clip = new Rectangle(OtherCaptionsLocation.X, OtherCaptionsLocation.Y, otherhCaptionsScrollBar.Location.X - OtherCaptionsLocation.X, 10000);
			DrawCaptions(otherCaptions, otherCaptions.Count, painter, clip);
		}
		#endregion

		#region Click
		/// <summary>
		/// Fact captions repeat across the columns. This maps a point over any repeat back into the
		/// single set that PlaceAll lays out from FactsCaptionsLocation: it offsets x by
		/// GetFieldsWidth for the column shift modulo the fact count, wraps by the full fact width,
		/// and adds the origin back. y is left unchanged.
		/// </summary>
		private Point TranslatePoint(Point point)
		{
			int offset = point.X;
			offset -= FactsCaptionsLocation.X;
			offset += Grid.GetFieldsWidth(Source.Facts, ColumnShift % Source.Facts.Count);
			offset %= Grid.GetFieldsWidth(Source.Facts);
			offset += FactsCaptionsLocation.X; 
			return new Point(offset, point.Y);

		}

		private void ClickAllFieldCaption(Point point)
		{
			// Resets the inactive and fact caption positions first, so hits are tested against the
			// current scroll state.
			PlaceAll();
			foreach(FieldCaption cap in xCaptions)
			{
				cap.OnClick(point);
			}
			foreach(FieldCaption cap in yCaptions)
			{
				cap.OnClick(point);
			}
			foreach(FieldCaption cap in otherCaptions)
			{
				cap.OnClick(point);
			}
			// Fact captions are handled only when the grid has a fact row. Each one is moved by
			// the difference between the real and translated x, which moves it from its canonical
			// place onto the repeat under the click, so the untranslated point can be tested
			// against it.
			if(Grid.GetFactRow() != 0)
			{
				Point point2 = TranslatePoint(point);
				foreach(FieldCaption cap in factsCaptions)
				{
					cap.Location = new Point(cap.Location.X + (point.X - point2.X), cap.Location.Y);
					cap.OnClick(point);
				}
			}
		}
		#endregion

		#region Drag Drop
		/// <summary>
		/// An index past the end appends, and the method returns the actual index from
		/// ArrayList.Add so the field collection gets the same position: with 2 captions, index 5
		/// becomes 2.
		/// </summary>
		private int InsertCaption(ArrayList captions, FieldCaption caption, int index)
		{
			if(index < captions.Count)
			{
				captions.Insert(index, caption);
			}
			else
			{
				index = captions.Add(caption);
			}
			return index;
		}

		/// <summary>
		/// Uses the same past-the-end rule as InsertCaption, so caption list and collection stay
		/// aligned.
		/// </summary>
		private void InsertField(FieldsCollection fields, Field field, int index)
		{
			if(index < fields.Count)
			{
				fields.Insert(index, field);
			}
			else
			{
				fields.Add(field);
			}
		}

		/// <summary>
		/// False only when the field is the last remaining dimension: the only Y with no X, or the
		/// only X with no Y. This keeps at least one dimension in the table.
		/// </summary>
		private bool CanMove(Field field)
		{
			return !((Source.XDimensions.Count == 0 && Source.YDimensions.Count == 1 && Source.YDimensions[0] == field) ||  
				(Source.YDimensions.Count == 0 && Source.XDimensions.Count == 1 && Source.XDimensions[0] == field));
		}

		/// <summary>
		/// DimensionOnly fields never become facts, and the last dimension cannot leave its axis.
		/// </summary>
		internal bool CanMoveToFact(Field field)
		{
			return field.FieldType != FieldType.DimensionOnly && CanMove(field);
		}

		/// <summary>
		/// FactOnly fields never become dimensions, and the only fact cannot leave the facts.
		/// </summary>
		internal bool CanMoveToYDimension(Field field)
		{
			return (field.FieldType != FieldType.FactOnly &&
				!(Source.Facts.Count == 1 && Source.Facts[0] == field)
				);
		}

		internal bool CanMoveToXDimension(Field field)
		{
			return field.FieldType != FieldType.FactOnly && 
				(!(Source.Facts.Count == 1 && Source.Facts[0] == field))
				;
		}

		/// <summary>
		/// A field can go inactive only if that leaves at least one dimension and at least one
		/// fact.
		/// </summary>
		internal bool CanMoveToIgnore(Field field)
		{
			return CanMove(field) && !(Source.Facts.Count == 1 && Source.Facts[0] == field);
		}

		/// <summary>
		/// Converts a panel-relative point to screen coordinates, for callers that need a screen
		/// position.
		/// </summary>
		internal Point ToScreen(Point point)
		{
			return gridPanel.PointToScreen(point);
		}

		private void DataCubeLaoutChange()
		{
			// Covers the fact area with a Calculation message drawn straight onto the panel, then
			// recalculates the cube with the new field arrangement.
			DrawNoActualTable();
			Source.Recalculate();
		}

		/// <summary>
		/// Throws InvalidOperationException if the field may not become an X dimension, and does
		/// nothing if the caption is already at index. The index counts positions after the caption
		/// has been taken out of its old list: with X captions A, B, C, moving A with index 2 gives
		/// B, C, A.
		/// </summary>
		internal void MoveToXDimension(FieldCaption caption, int index)
		{
			if(!CanMoveToXDimension(caption.Field))
			{
				throw new InvalidOperationException();
			}

			if(xCaptions.IndexOf(caption) == index)
			{
				return;
			}
			caption.EnableSortButton = true;
			DeleteAll(caption);
			index = InsertCaption(xCaptions, caption, index);
			InsertField(Source.XDimensions, caption.Field, index);
			DataCubeLaoutChange();
		}

		/// <summary>
		/// Same steps as MoveToXDimension, applied to the Y dimensions.
		/// </summary>
		internal void MoveToYDimension(FieldCaption caption, int index)
		{
			if(!CanMoveToYDimension(caption.Field))
			{
				throw new InvalidOperationException();
			}

			if(yCaptions.IndexOf(caption) == index)
			{
				return;
			}
			caption.EnableSortButton = true;
			DeleteAll(caption);
			index = InsertCaption(yCaptions, caption, index);
			InsertField(Source.YDimensions, caption.Field, index);
			DataCubeLaoutChange();
		}

		/// <summary>
		/// Same steps for the facts. Sort buttons are turned off because fact captions do not sort.
		/// </summary>
		internal void MoveToFacts(FieldCaption caption, int index)
		{
			if(!CanMoveToFact(caption.Field))
			{
				throw new InvalidOperationException();
			}

			if(factsCaptions.IndexOf(caption) == index)
			{
				return;
			}
			caption.EnableSortButton = false;
			DeleteAll(caption);
			index = InsertCaption(factsCaptions, caption, index);
			InsertField(Source.Facts, caption.Field, index);
			DataCubeLaoutChange();
		}

		/// <summary>
		/// Has no same-index shortcut. The cube is recalculated only when the field left X, Y or
		/// the facts, because reordering inactive fields does not change the table; Changed then
		/// repaints.
		/// </summary>
		internal void MoveToOther(FieldCaption caption, int index)
		{
			if(!CanMoveToIgnore(caption.Field))
			{
				throw new InvalidOperationException();
			}
			if(DeleteAll(caption))
				DataCubeLaoutChange();
			caption.EnableSortButton = false;
			index = InsertCaption(otherCaptions, caption, index);
			InsertField(Source.InactiveFields, caption.Field, index);
			Changed();
		}

		/// <summary>
		/// Takes the caption out of all four lists and its field out of all four collections.
		/// Returns true only if the field was in X, Y or the facts, that is, if the table's layout
		/// changed.
		/// </summary>
		private bool DeleteAll(FieldCaption caption)
		{
			xCaptions.Remove(caption);
			yCaptions.Remove(caption);
			factsCaptions.Remove(caption);
			otherCaptions.Remove(caption);

			bool result = false;
			if(Source.XDimensions.Contains(caption.Field))
			{
				Source.XDimensions.Remove(caption.Field);
				result = true;
			}
			if(Source.YDimensions.Contains(caption.Field))
			{
				Source.YDimensions.Remove(caption.Field);
				result = true;
			}
			if(Source.Facts.Contains(caption.Field))
			{
				Source.Facts.Remove(caption.Field);
				result = true;
			}
			if(Source.InactiveFields.Contains(caption.Field))
			{
				Source.InactiveFields.Remove(caption.Field);
			}
			return result;
		}

		/// <summary>
		/// Maps a point to a half-slot number in a row of fixed-width captions: even means the left
		/// half of a caption, odd the right half. A point 190 px from the start with 120 px
		/// captions gives 190 * 2 / 120 = 3, which is the right half of caption 1. A point outside
		/// the row gives -10, which stays negative after both "/ 2" and "(n + 1) / 2". A hit gets
		/// two half-slots for each of the scrolled captions that are out of view.
		/// </summary>
		private int GetCaptionPosition(Point location, Point point, int scrolled)
		{
			int result = -10;
			Point location2 = location;
			// The hit strip runs from the row start to the table's right edge, one row high, so
			// points past the last caption still produce a slot number. Callers compare the result
			// against the list counts.
			Rectangle rectTitle = new Rectangle(location2.X, location2.Y, TableRectangle.Right - location2.X, Grid.RowHeight);
			if (rectTitle.Contains(point))
			{
				result = (point.X - location2.X) * 2 / FieldCaptionWidth + scrolled * 2;
			}
			return result;
		}

		private int GetXDimensionPosition(Point point)
		{
			// The X caption scroll bar value counts captions scrolled out of view, so the slot
			// refers to the full list.
			return GetCaptionPosition(XCaptionsLocation, point, xCaptionshScrollBar.Value);
		}

		/// <summary>
		/// Returns twice the fact index of the column under the point, so it is always even, the
		/// same as a left half. Columns are counted after the Y-dimension columns plus the column
		/// shift, modulo the fact count: with 3 facts, column 7, 2 Y columns and shift 0, (7 - 2) %
		/// 3 = 2 and the result is 4.
		/// </summary>
		private int GetFactsPosition(Point point)
		{
			int result = -10;
			Rectangle rectTitle = new Rectangle(FactsCaptionsLocation.X, FactsCaptionsLocation.Y, TableRectangle.Right - Grid.GetYDimensionWidth(), Grid.RowHeight);
			if(rectTitle.Contains(point))
			{
				result = Grid.GetColumnNumber(point.X - TableRectangle.X) - Grid.GetColumnYDimension();
				result += ColumnShift;
				result %=Source.Facts.Count;
				result *= 2;
			}
			return result;
		}

		private int GetOtherPosition(Point point)
		{
			return GetCaptionPosition(OtherCaptionsLocation, point, otherhCaptionsScrollBar.Value);
		}

		/// <summary>
		/// The hit area is at least 20 px wide, so a drop still lands on the Y row when it has no
		/// fields. Walking the field widths, the left half of field i gives 2i and the right half
		/// gives 2i + 1. With widths 80 and 100 and an offset of 150, field 0 misses and field 1's
		/// right half gives 3. A point past the last width keeps 0.
		/// </summary>
		private int GetYDimensionPosition(Point point)
		{
			int result = -10;
			Point location = YCaptionsLocation;
			int width = Math.Max(Grid.GetYDimensionWidth(), 20);
			Rectangle rectTitle = new Rectangle(location.X, location.Y, width, Grid.RowHeight);
			if (rectTitle.Contains(point))
			{
				result = 0;
				double off = point.X - location.X;
				double offCaption = 0;

				for(int i=0;i<Source.YDimensions.Count;i++)
				{	
					double width2 = Source.YDimensions[i].Width;
					if(offCaption + width2 / 2> off )
					{
						result = i * 2;
						break;
					}
					else
					{
						offCaption += width2;
						if(offCaption > off)
						{
							result = i * 2 + 1;
							break;
						}
					}
				}
			}
			return result;
		}
		


		/// <summary>
		/// Tries the X, Y, fact and inactive rows in that order; the first caption found wins.
		/// Facts are skipped when there is one fact and ShowSingleFact is off. For a fact caption,
		/// the point is translated into the coordinates PlaceAll uses, so CanDrag tests against the
		/// right bounds. AllowDrop is on only for the duration of DoDragDrop.
		/// </summary>
		private void StartDragCaption(Point point)
		{
			FieldCaption cap = null;

			int num = GetXDimensionPosition(point) / 2;
			if(cap == null && num >= 0 && num < xCaptions.Count)
			{
				cap = xCaptions[num] as FieldCaption; 
			}

			num = GetYDimensionPosition(point) / 2;
			if(cap == null && num >= 0 && num < yCaptions.Count)
			{
				cap = yCaptions[num] as FieldCaption; 
			}

			if(!(Source.Facts.Count == 1 && !Source.ShowSingleFact))
			{
				num = GetFactsPosition(point) / 2;
				if(cap == null && num >= 0 && num < factsCaptions.Count)
				{
					cap = factsCaptions[num] as FieldCaption; 
					if(cap != null)
					{
						point = TranslatePoint(point);
					}
				}
			}

			num = GetOtherPosition(point) / 2;
			if(cap == null && num >= 0 && num < otherCaptions.Count)
			{
				cap = otherCaptions[num] as FieldCaption; 
			}

			gridPanel.AllowDrop = false;
			PlaceAll();
			if(cap != null && cap.CanDrag(point))
			{
				gridPanel.AllowDrop = true;
				DoDragDrop(cap, DragDropEffects.Move);
			}
		}

		private void DragOverCaption(DragEventArgs drgevent)
		{
			// Points right of the table leave the effect as it was. Otherwise Move is offered when
			// some row under the point both contains it and accepts the field under the CanMove
			// rules, and None is offered when none does.
			if(gridPanel.PointToClient(new Point(drgevent.X, drgevent.Y)).X <= TableRectangle.Right)
			{
				FieldCaption cap = drgevent.Data.GetData(typeof(FieldCaption)) as FieldCaption;
				if(cap != null)
				{
					Point pt = gridPanel.PointToClient(new Point(drgevent.X, drgevent.Y)); 
					if(CanMoveToXDimension(cap.Field) && GetXDimensionPosition(pt) >= 0)
					{
						drgevent.Effect = DragDropEffects.Move;
					}
					else if(CanMoveToYDimension(cap.Field) && GetYDimensionPosition(pt) >= 0)
					{
						drgevent.Effect = DragDropEffects.Move;
					}
					else if(CanMoveToFact(cap.Field) && GetFactsPosition(pt) >= 0)
					{
						drgevent.Effect = DragDropEffects.Move;
					}
					else if(CanMoveToIgnore(cap.Field) && GetOtherPosition(pt) >= 0)
					{
						drgevent.Effect = DragDropEffects.Move;
					}
					else
					{
						drgevent.Effect = DragDropEffects.None;		
					}
				}
			}
		}

		/// <summary>
		/// (position + 1) / 2 turns a half-slot into an insertion index: the left half of caption k
		/// (2k) gives k, the right half (2k + 1) gives k + 1. A miss of -10 gives -9 / 2 = -4,
		/// which is still negative because integer division truncates toward zero. Rows are tried
		/// in the order X, Y, facts, inactive.
		/// </summary>
		private void EndDragCaption(DragEventArgs drgevent)
		{
			Point pt = gridPanel.PointToClient(new Point(drgevent.X, drgevent.Y)); 

			FieldCaption cap = drgevent.Data.GetData(typeof(FieldCaption)) as FieldCaption;
			if(cap != null)
			{
				int position = -1;
				position = (GetXDimensionPosition(pt) + 1) / 2;
				if(position >= 0)
				{
					MoveToXDimension(cap, position);
				}
				else
				{
					position = (GetYDimensionPosition(pt) + 1) / 2;
					if(position >= 0)
					{
						MoveToYDimension(cap, position);
					}
					else
					{
						position = (GetFactsPosition(pt) + 1) / 2;
						if(position >= 0)
						{
							MoveToFacts(cap, position);
						}
						else
						{
							position = (GetOtherPosition(pt) + 1) / 2;
							if(position >= 0)
							{
								MoveToOther(cap, position);
							}
						}
					}
				}
			}
		}
		#endregion

		#region Popup
		private FieldCaption GetFieldCaption(Point point)
		{
			int position = GetXDimensionPosition(point);
			// Requiring the slot to be below Count * 2 means points past the last caption in the
			// strip return no caption.
			if(position >= 0 && position < xCaptions.Count * 2)
			{
				return (FieldCaption)xCaptions[position / 2];
			}
			else
			{
				position = GetYDimensionPosition(point);
				if(position >= 0 && position < yCaptions.Count * 2)
				{
					return (FieldCaption)yCaptions[position / 2];
				}
				else
				{
					position = GetFactsPosition(point);
					if(position >= 0 && position < factsCaptions.Count * 2)
					{
						return (FieldCaption)factsCaptions[position / 2];
					}
					else
					{
						position = GetOtherPosition(point);
						if(position >= 0 && position < otherCaptions.Count * 2)
						{
							return (FieldCaption)otherCaptions[position / 2];
						}
						else
						{
							return null;
						}
					}
				}
			}
		}
		#endregion

		#region OnPaint - OnClick

		/// <summary>
		/// The message stays empty unless the source is null or has no facts. It is centred in the
		/// control's whole area.
		/// </summary>
		private void DrawErrorMessage(Graphics g)
		{
			string message = "";
			if(Source == null)
				message = Localization.Language.CurrentLanguage.GetString("DataCubeGrid", "NullSourceError", "Source property was not set.");
			else if(Source.Facts.Count == 0)
				message = Localization.Language.CurrentLanguage.GetString("DataCube", "FactsEmptyException", "Pivot table can not be built. DataCube Facts is empty.");

			StringFormat sf = new StringFormat();
			sf.LineAlignment = StringAlignment.Center;
			sf.Alignment = StringAlignment.Center;
			g.DrawString(message, new Font("Arial", 14, FontStyle.Bold), Brushes.Red, new Rectangle(Point.Empty, Size), sf);
		}

		/// <summary>
		/// Updates the display
		/// </summary>
		[ExcludeDocumentation]
		protected override void OnPaint(PaintEventArgs e)
		{
			// Repainting the user control also invalidates the panel, so the table is redrawn
			// along with it.
			base.OnPaint (e);
			gridPanel.Invalidate();
		}

		private void gridPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The order matters. Fact bounds are saved for DrawNoActualTable; captions are placed;
			// shifts is cleared before Build adds to it again; SetScrollPosition clamps the row
			// and column shifts before Build reads them. Build and the splitter line draw under a
			// TableRectangle clip, which is restored before the border and the inactive row are
			// drawn above the table.
			graphics = e.Graphics;
			if(IsInvalidDataSource())
			{
				DrawErrorMessage(graphics);
				return;
			}

			this.factsTableBounds = Grid.GetFactsTableBounds();

			PlaceAll();

			shifts.Clear();
			SetScrollPosition();
			GraphicsState state = e.Graphics.Save();
			graphics.Clip = new Region(TableRectangle);
			Grid.Build(this, TableRectangle.Location);
			// During a splitter drag, a line is drawn at the current x, spanning the height of the
			// facts table.
			if(isDragSpliter && spliterPosition > 0)
			{
				Rectangle bounds = Grid.GetFactsTableBounds();
				Rectangle lineBounds = new Rectangle(spliterPosition, TableRectangle.Top + bounds.Top, 0, bounds.Height);
				this.Painter.DrawSplitterLine(graphics, lineBounds);
			}

			graphics.Restore(state);
			DrawOtherCaptionBorder(graphics);
			DrawAllFiledCaption(Painter);

			DrawTrialMessage(graphics);
			graphics = null;


		}

		/// <summary>
		/// When the cube reports a trial licence, draws large half-transparent text centred over
		/// the panel.
		/// </summary>
		private void DrawTrialMessage(Graphics g)
		{
			if(Source != null && Source.IsTrialLicence)
			{
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				SolidBrush brush = new SolidBrush(Color.FromArgb(128, Color.Magenta));
				g.DrawString("Trial", new Font("Arial", 35), brush, gridPanel.DisplayRectangle, format);
			}
		}

		private void DrawNoActualTable()
		{
			// Runs outside the paint cycle, so it draws through a Graphics created from the panel
			// handle. The last painted facts bounds are moved into panel coordinates, inset 1 px,
			// and limited to three rows.
			using(Graphics g = Graphics.FromHwnd(gridPanel.Handle))
			{
				Rectangle noActualRect = factsTableBounds;
				noActualRect = new Rectangle(noActualRect.X + TableRectangle.X + 1, 
					noActualRect.Y + TableRectangle.Y + 1,
					noActualRect.Width - 2,
					Grid.RowHeight * 3 - 2);
				g.FillRectangle(Brushes.White, noActualRect);
				string message = Localization.Language.CurrentLanguage.GetString("DataCubeGrid", "Calculation", "Calculation");
				g.DrawString(message, new Font("Arial", 12, FontStyle.Bold), Brushes.Black, noActualRect.X, noActualRect.Y);
			}
		}

		/// <summary>
		/// Two white outlines one pixel apart and a gray outline frame the inactive-fields strip.
		/// When that strip is empty, placeholder text is drawn in its place.
		/// </summary>
		private void DrawOtherCaptionBorder(Graphics g)
		{
			Rectangle rect = new Rectangle (OtherCaptionsLocation.X - 2, 
				OtherCaptionsLocation.Y - 2,
				TableRectangle.Width, 
				Grid.RowHeight + 2);
			Rectangle rectLight = new Rectangle (OtherCaptionsLocation.X - 1, 
				OtherCaptionsLocation.Y - 1,
				TableRectangle.Width, 
				Grid.RowHeight + 2);
			Rectangle rectWhite = new Rectangle (OtherCaptionsLocation.X - 2, 
				OtherCaptionsLocation.Y - 2,
				TableRectangle.Width + 1, 
				Grid.RowHeight + 3);
			g.DrawRectangle(Pens.White, rectWhite);
			g.DrawRectangle(Pens.White, rectLight);
			g.DrawRectangle(Pens.Gray, rect);

			if(otherCaptions.Count == 0)
			{
				using(Font font = new Font("Arial", 10))
				{
					g.DrawString(Localization.Language.CurrentLanguage.GetString("Common", "InactiveFields", "Inactive fields"), font, Brushes.Black, rectLight);
				}
			}

		}
		/// <summary>
		/// The menu opens only when the right-click lands on a caption, and it is told which
		/// caption that is.
		/// </summary>
		private void DoPopupMenu(Point point)
		{
			FieldCaption cap = GetFieldCaption(point);
			if(cap != null)
			{
				popupMenu.FieldCaption = cap;
				popupMenu.Show(gridPanel, point);
			}
		}

		/// <summary>
		/// Does nothing while a splitter drag is active or when the click lies right of the table.
		/// Captions get the click first. Then the cell under the point gets the collapse button,
		/// set up with that cell's item and its Shift from the last paint. The point is made
		/// cell-relative so the button at (1,1) is hit-tested correctly. Changed repaints whether
		/// or not anything was hit.
		/// </summary>
		private void gridPanel_Click(object sender, System.EventArgs e)
		{
			if(IsInvalidDataSource())
			{
				return;
			}
			Point point = gridPanel.PointToClient(Control.MousePosition);
			if(isDragSpliter || point.X > TableRectangle.Right)
				return;

			ClickAllFieldCaption(point);
			Grid.Size = TableRectangle.Size;
			Grid.Cell cell = Grid.GetCell(new Point(point.X - TableRectangle.X, point.Y - TableRectangle.Y));
			if(cell.Column != -1 && cell.Row != -1)
			{
				Rectangle rectLocation = Grid.GetCellBounds(cell);
				collapseButton.FieldItem = Grid.GetFieldItem(cell);
				collapseButton.ShiftBack = null;
				if (collapseButton.FieldItem != null)
				{
					collapseButton.ShiftBack = shifts[collapseButton.FieldItem] as Shift;
				}
				collapseButton.OnClick(new Point(point.X  - rectLocation.X - TableRectangle.X, point.Y - rectLocation.Y - TableRectangle.Y));
			}
			Changed();


		}

		private void gridPanel_DoubleClick(object sender, System.EventArgs e)
		{
			if(IsInvalidDataSource())
				return;

			Point point = gridPanel.PointToClient(Control.MousePosition);

			// Double-clicking a fact column edge fits that fact's width. It measures with a fresh
			// Grid of unbounded size, keeping the width of the first fact caption's buttons, and
			// adds 1 px. The valid-source check guarantees factsCaptions[0] exists.
			Field field = Grid.GetField(new Point(point.X - TableRectangle.X, point.Y - TableRectangle.Y), ColumnType.Fact);
			if(field != null)
			{
				Grid g = new Grid(Grid.DataCube);
				g.Size = new Size(int.MaxValue, int.MaxValue);
				ColumnWithCounter counter = new ColumnWithCounter(g, ((FieldCaption)factsCaptions[0]).ButtonsWidth);
				Hashtable ht = counter.GetColumnWidth();
				if(ht.ContainsKey(field))
				{
					field.Width = (int) ht[field] + 1;
				}
				return;
			}
			Grid.Cell cell = Grid.GetCell(new Point(point.X - TableRectangle.X, point.Y - TableRectangle.Y));
			if(cell.Column != -1 && cell.Row != -1)
			{
				Rectangle rectLocation = Grid.GetCellBounds(cell);
				collapseButton.FieldItem = Grid.GetFieldItem(cell);
				collapseButton.ShiftBack = null;
				if (collapseButton.FieldItem != null)
				{
					collapseButton.ShiftBack = shifts[collapseButton.FieldItem] as Shift;
				}
				// Elsewhere in a cell, the button is clicked at its own location, so the hit test
				// passes wherever in the cell the double-click fell.
				collapseButton.OnClick(collapseButton.Location);
			}
			Changed();
			
		}

		/// <summary>
		/// A right press opens the caption menu. A left press inside the table records the splitter
		/// start; if the mouse is over a fact column edge, as found by MouseMove, it starts a
		/// splitter drag, otherwise a caption drag.
		/// </summary>
		private void gridPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(IsInvalidDataSource())
			{
				return;
			}
			if(e.Button == MouseButtons.Right)
			{
				DoPopupMenu(new Point(e.X, e.Y));
				return;
			}
			if(e.X > TableRectangle.Right)
				return;

			startSpliterPosition = e.X;
			spliterPosition = e.X;
			isDragSpliter = overField != null;
			if(!isDragSpliter)
			{
				StartDragCaption(new Point(e.X, e.Y));
			}
		}

		/// <summary>
		/// overField is looked up only while the left button is up, so the hovered edge stays fixed
		/// once a press begins. During a splitter drag, x is kept 3 px inside the table edges: with
		/// the table spanning 0 to 415, x 500 becomes 412. The panel then repaints to move the
		/// line.
		/// </summary>
		private void gridPanel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(IsInvalidDataSource())
			{
				return;
			}
			gridPanel.AllowDrop = false;

			spliterPosition = -1;
			if(!isDragSpliter)
			{
				overField = null;
				if((e.Button & MouseButtons.Left) != MouseButtons.Left)
				{
					overField = Grid.GetField(new Point(e.X - TableRectangle.X, e.Y - TableRectangle.Y), ColumnType.Fact);
				}
				this.Cursor = overField == null ? Cursors.Default : Cursors.VSplit;
			}				
			else
			{
				spliterPosition = Math.Max(TableRectangle.Left + 3, e.X); 
				spliterPosition = Math.Min(spliterPosition, TableRectangle.Right - 3);
				gridPanel.Invalidate();
			}
		}

		private void gridPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(IsInvalidDataSource())
			{
				return;
			}
			// Adds the drag distance to the field width, with the collapse button width as the
			// minimum. With width 80, start 200 and end 150 the width becomes 30; with end 100 it
			// would be -20, so it becomes 10.
			if(isDragSpliter)
			{
				overField.Width += spliterPosition - startSpliterPosition;
				overField.Width = Math.Max(overField.Width, collapseButton.Size.Width);

				Changed();
			}
			isDragSpliter = false;

		}

		private void gridPanel_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Drops are turned off again before the drop is applied, so only one drop is handled
			// per drag.
			gridPanel.AllowDrop = false;
			EndDragCaption(e);
		}

		private void gridPanel_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			DragOverCaption(e);
		}
		#endregion

		#region ScrollBars
		/// <summary>
		/// Each caption scroll bar is placed at the right end of its row and set to one row's
		/// height. Its maximum is the caption count minus 1, at least 1. It is shown only when the
		/// captions, at 120 px each, overflow the space left of the bar. With a 415 px table, row x
		/// 2 and a 32 px bar, 381 px are free, so 3 captions (360) fit and 4 (480) show the bar. A
		/// hidden bar resets to 0.
		/// </summary>
		private void SetCaptionScrolPosition()
		{
			otherhCaptionsScrollBar.Maximum = Math.Max(1, otherCaptions.Count - 1);
			otherhCaptionsScrollBar.Location = new Point(TableRectangle.Right - otherhCaptionsScrollBar.Width, OtherCaptionsLocation.Y);
			otherhCaptionsScrollBar.Size = new Size(otherhCaptionsScrollBar.Size.Width, Grid.RowHeight);
			otherhCaptionsScrollBar.Visible = (TableRectangle.Size.Width - OtherCaptionsLocation.X - otherhCaptionsScrollBar.Width + TableRectangle.X  < FieldCaptionWidth * otherCaptions.Count);
			if(!otherhCaptionsScrollBar.Visible)
			{
				otherhCaptionsScrollBar.Value = 0;
			}

			xCaptionshScrollBar.Maximum = Math.Max(1, xCaptions.Count - 1);
			xCaptionshScrollBar.Location = new Point(TableRectangle.Right - xCaptionshScrollBar.Width, XCaptionsLocation.Y);
			xCaptionshScrollBar.Size = new Size(xCaptionshScrollBar.Size.Width, Grid.RowHeight);
			xCaptionshScrollBar.Visible = (TableRectangle.Size.Width - XCaptionsLocation.X - xCaptionshScrollBar.Width  + TableRectangle.X < FieldCaptionWidth * xCaptions.Count);
			if(!xCaptionshScrollBar.Visible)
			{
				xCaptionshScrollBar.Value = 0;
			}
			// The X caption shift passed to the grid is kept between 0 and the X dimension count
			// minus 1.
			Grid.XFieldCaptionShift = Math.Max(0, Math.Min(Source.XDimensions.Count - 1, xCaptionshScrollBar.Value));
		}

		/// <summary>
		/// The vertical bar sits right of the table below the X header, and the horizontal bar sits
		/// under the table right of the Y header. Maximum is the number of scrollable rows or
		/// columns, at least 1, and LargeChange is how many are visible. With 50 rows and 20
		/// visible, the highest shift is 50 - 20 + 1 = 31, and RowShift is clamped to it. Each bar
		/// is enabled only when the visible count is not above the scrollable count.
		/// </summary>
		private void SetScrollPosition()
		{
			if(!IsInvalidDataSource())
			{
				Rectangle rectBounds = TableRectangle;
				int yOffset = Grid.GetTableBounds().Top + Grid.GetXDimensionHeight();
				vScrollBar.Location = new Point(rectBounds.Left + rectBounds.Width, rectBounds.Top + yOffset);
				vScrollBar.Size = new Size(vScrollBar.Size.Width, rectBounds.Height - yOffset);
				int xOffset = Grid.GetYDimensionWidth();
				hScrollBar.Location = new System.Drawing.Point(rectBounds.Left + xOffset, rectBounds.Bottom);
				hScrollBar.Size = new Size(rectBounds.Width - xOffset, hScrollBar.Size.Height);



				int vScrollMax = Grid.GetRowCount() - Grid.GetRowXDimension();
				int vLarge = Grid.GetVisibleRowCount();
				vScrollBar.Enabled = vLarge <= vScrollMax; 
				vScrollBar.Minimum = 0;
				vScrollBar.Maximum = vScrollMax > 0 ? vScrollMax : 1;
				vScrollBar.LargeChange = vLarge;

				int hScrollMax = Grid.GetColumnCount() - Grid.GetColumnYDimension();
				int hLarge = Grid.GetVisibleColumnCount();
				hScrollBar.Enabled = hLarge <= hScrollMax; 
				hScrollBar.Minimum = 0;
				hScrollBar.Maximum = hScrollMax > 0 ? hScrollMax : 1;
				hScrollBar.LargeChange = hLarge;

			
				Grid.RowShift =  Math.Min(vScrollBar.Maximum - vScrollBar.LargeChange + 1, Grid.RowShift);
				Grid.ColumnShift = Math.Min(hScrollBar.Maximum - hScrollBar.LargeChange + 1, Grid.ColumnShift);

				SetCaptionScrolPosition();
			}
		}

		private void vScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			// The value is capped at Maximum - 1 and goes through RowShift, which repaints only on
			// a change.
			RowShift = Math.Min(vScrollBar.Maximum - 1, vScrollBar.Value);
		}

		private void hScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			ColumnShift = Math.Min(hScrollBar.Maximum - 1, hScrollBar.Value);
		}

		private void CaptionsScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			// Both caption scroll bars share this handler. Only the X value is passed to the grid;
			// the inactive row reads its bar's value in PlaceAll during the repaint.
			Grid.XFieldCaptionShift = xCaptionshScrollBar.Value; 
			gridPanel.Invalidate();
		}
		#endregion
		
		#region On Event
		/// <summary>
		/// Updates the display
		/// </summary>
		[ExcludeDocumentation]
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			// Before the grid has been built there is nothing to resize; the first Grid access
			// sizes it from TableRectangle.
			if(grid != null)
			{
				Grid.Size = TableRectangle.Size;
				Changed();
			}
		}
		#endregion

		#region Changed
		/// <summary>
		/// Every layout, scroll or size change ends here: the scroll bars are recomputed first, and
		/// the panel then repaints with those values.
		/// </summary>
		private void Changed()
		{
			SetScrollPosition();
			gridPanel.Invalidate();
		}
		#endregion

		#region Build tabel implementation
		/// <summary>
		/// Called by Grid.Build for each dimension cell. The text is indented 20 px whenever
		/// ChildItems is non-null, but the button is drawn only when it has entries. The cell's
		/// Shift is recorded for the click handlers. The shared button is moved into the cell for
		/// one draw and then moved back, so its stored location stays cell-relative.
		/// </summary>
		void IPivotTableBuilder.BuildFieldItem(PivotTableBuilderParameter param, FieldItem fieldItem, Shift shift)
		{
			Rectangle rect = param.Bounds;
			string text = param.Field.ValueToString(fieldItem.Value, true);
			Point offset = new Point(fieldItem.ChildItems == null ? 0 : 20, 0);
			Painter.DrawDimensionCell(graphics, rect, param.CellStyle, param.Grid.DataCube.StyleSheet.DimensionBorder, text, offset);

			if(fieldItem.ChildItems != null && fieldItem.ChildItems.Count != 0)
			{
				collapseButton.FieldItem = fieldItem;
				collapseButton.ShiftBack = shift;
				if(shift != null)
				{
					shifts.Add(fieldItem, shift);
				}
				Point rectPoint = collapseButton.Location;
				collapseButton.Location = new Point(collapseButton.Location.X + rect.X, collapseButton.Location.Y + rect.Y);
				collapseButton.OnPaint(graphics, Painter);
				collapseButton.Location = rectPoint;
			}
		}

		/// <summary>
		/// X and Y captions get their bounds from the grid here. Their style and border come from
		/// the builder parameter, not from the field caption style CreateFieldCaption set.
		/// </summary>
		void IPivotTableBuilder.BuildFieldCaption(PivotTableBuilderParameter param)
		{
			FieldCaption cap = GetFieldCaption(GetAllCaption(), param.Field);
			cap.Location = param.Bounds.Location;
			cap.Size = param.Bounds.Size;
			cap.Style = param.CellStyle;
			cap.CellBorder = param.Grid.DataCube.StyleSheet.DimensionBorder;
			cap.OnPaint(graphics, Painter);
		}

		/// <summary>
		/// A progress cell is drawn only when the fact shows both a percent and progress. The
		/// cube's ShowZeroValues setting decides how zeros are formatted.
		/// </summary>
		void IPivotTableBuilder.BuildFact(PivotTableBuilderParameter param, double value)
		{
			Rectangle bounds = param.Bounds;
			string text = param.Field.ValueToString(value, param.Grid.DataCube.ShowZeroValues);
			CellStyle cellStyle = param.CellStyle;
			if(param.Field.ShowPercent)
			{
				if(param.Field.ShowProgress)
					Painter.DrawProgressCell(graphics, bounds, cellStyle, param.Grid.DataCube.StyleSheet.FactBorder, text, value);
				else
					Painter.DrawTextCell(graphics, bounds, cellStyle, param.Grid.DataCube.StyleSheet.FactBorder, text);
			}
			else
			{
				Painter.DrawTextCell(graphics, bounds, cellStyle, param.Grid.DataCube.StyleSheet.FactBorder, text);
			}
		}

		/// <summary>
		/// Draws title cells that the grid asks for with plain caption text.
		/// </summary>
		void IPivotTableBuilder.BuildCell(PivotTableBuilderParameter param, string caption)
		{
			Painter.DrawTitle(graphics, param.Bounds, param.CellStyle, caption);
		}

		#endregion

		#region Methods
		/// <summary>
		/// Expands or collapses all items in the <see cref="PivotTable"/>
		/// </summary>
		/// <param name="isCollapse">True - Collapses all items; False - Expand all items</param>
		public void SetAllCollapsed(bool isCollapse)
		{
			// Sets collapse state from level 1 with the final flag true on both axis roots, then
			// repaints.
			if(Source == null)
				throw CreateDataCubeNullException();
			Source.PivotTable.XRoot.SetCollapsed(isCollapse, 1, true);
			Source.PivotTable.YRoot.SetCollapsed(isCollapse, 1, true);
			gridPanel.Invalidate();
		}

		/// <summary>
		/// Expands or collapses all items in the <see cref="PivotTable"/>
		/// for the <see cref="Field"/>
		/// </summary>
		/// <param name="field">The <see cref="Field"/> whose items must be collapsed or expanded</param>
		/// <param name="isCollapse">True - Collapses all items; False - Expand all items</param>
		public void SetCollapsedAllItems(Field field, bool isCollapse)
		{
			// The level passed is the field's position in its dimension collection plus 1. A field
			// in neither dimension collection is left alone, and no repaint is requested here.
			if(Source == null)
				throw CreateDataCubeNullException();
			if(Source.XDimensions.Contains(field))
				Source.PivotTable.XRoot.SetCollapsed(isCollapse, Source.XDimensions.IndexOf(field) + 1, false);
			else if(Source.YDimensions.Contains(field))
				Source.PivotTable.YRoot.SetCollapsed(isCollapse, Source.YDimensions.IndexOf(field) + 1, false);
		}

		/// <summary>
		/// Determines possibility of collapsing all items in the <see cref="PivotTable"/>
		/// for the <see cref="Field"/>
		/// </summary>
		/// <param name="field">The <see cref="Field"/> whose items</param>
		/// <returns>False if <see cref="Field"/> is not a dimension of the <see cref="PivotTable"/>, True if it is so</returns>
		public bool CanSetCollapse(Field field)
		{
			if(Source == null)
				throw CreateDataCubeNullException();
			return Source.XDimensions.Contains(field) || Source.YDimensions.Contains(field);
		}

		/// <summary>
		/// Sets width for each dimension and fact of the <see cref="Source"/> 
		/// to maximum of all its items width if it can be called
		/// </summary>
		/// <seealso cref="CanAlignmentField"/>
		public void AlignmentFields()
		{
			// Measures against a fresh Grid of unbounded size, keeping the width of the first fact
			// caption's buttons. Each Y dimension and each fact gets its measured width plus 1 px;
			// X dimensions keep their widths. factsCaptions[0] must exist, so the cube needs at
			// least one fact.
			Grid grid = new Grid(Grid.DataCube);
			grid.Size = new Size(int.MaxValue, int.MaxValue);
			ColumnWithCounter counter = new ColumnWithCounter(grid, ((FieldCaption)factsCaptions[0]).ButtonsWidth);
			Hashtable ht = counter.GetColumnWidth();
			foreach(Field field in Source.YDimensions)
			{
				if(ht.ContainsKey(field))
				{
					field.Width = (int) ht[field] + 1;
				}
			}
			foreach(Field field in Source.Facts)
			{
				if(ht.ContainsKey(field))
				{
					field.Width = (int) ht[field] + 1;
				}
			}
			gridPanel.Invalidate();
		}

		/// <summary>
		/// Determines possibility of calling <see cref="AlignmentFields"/> method
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		public bool CanAlignmentField(Field field)
		{
			// Only Y dimensions and facts can be fitted, which matches the fields AlignmentFields
			// changes.
			if(Source == null)
				throw CreateDataCubeNullException();
			return Source.YDimensions.Contains(field) || Source.Facts.Contains(field);
		}

		/// <summary>
		/// Sets width to <paramref name="field"/>
		/// to maximum of all its items width if it can be called
		/// </summary>
		/// <param name="field"><see cref="Field"/> to alignment</param>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null or <paramref name="field"/> is null or <paramref name="field"/> is not a dimension or a fact of the <see cref="PivotTable"/></exception>
		/// <seealso cref="CanAlignmentField"/>
		public void AlignmentField(Field field)
		{
			// Measures the same way as AlignmentFields but sets the measured width without the
			// extra pixel.
			if(!CanAlignmentField(field))
				throw new InvalidOperationException();
			Grid grid = new Grid(Grid.DataCube);
			grid.Size = new Size(int.MaxValue, int.MaxValue);
			ColumnWithCounter counter = new ColumnWithCounter(grid, ((FieldCaption)factsCaptions[0]).ButtonsWidth);
			Hashtable ht = counter.GetColumnWidth();
			if(ht.ContainsKey(field))
			{
				field.Width = (int) ht[field];
			}
			gridPanel.Invalidate();
		}

		private Exception CreateDataCubeNullException()
		{
			return new InvalidOperationException(Localization.Language.CurrentLanguage.GetString("DataCubeGrid", "FactsEmptyException", "DataCube is null"));
		}
		#endregion
		
		#region DataCube Methods

		/// <summary>
		/// Opens form which allow to select and open <see cref="DataCube.Layout"/> from schema file
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		/// <seealso cref="DataCube.Layout"/>
		/// <seealso cref="DataCube.Load(XmlDocument)"/>
		public void Open()
		{
			// Only IOException is caught and shown in a message box titled with the control's type
			// name; other exceptions propagate to the caller.
			if(Source == null)
				throw CreateDataCubeNullException();
			openFileDialog.Filter = Localization.Language.CurrentLanguage.GetString("CommonDialog", "DclFilter", "Data cube layout|*.dcl|All files|*.*");
			if(openFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Source.Load(openFileDialog.FileName);
				}
				catch(System.IO.IOException exc)
				{
					MessageBox.Show(exc.Message, this.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// FilterIndex is 1-based and follows the save filter: 1 is layout only, 2 is style sheet
		/// only, and 3 (layout and sheet) as well as 4 (all files) save both.
		/// </summary>
		private DataCubeSettings.UpdateMode GetMode(int filterIndex)
		{
			if(filterIndex == 1)
				return DataCubeSettings.UpdateMode.Layout;
			else if(filterIndex == 2)
				return DataCubeSettings.UpdateMode.StyleSheet;
			else
				return DataCubeSettings.UpdateMode.Both;
		}

		/// <summary>
		/// Saves <see cref="DataCube.Layout"/> of the <see cref="Source"/> to the schema file
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		public void Save()
		{
			if(Source == null)
				throw CreateDataCubeNullException();
			// The save dialog is shared with the exports, so its filter is reset and its file name
			// cleared on every call.
			saveFileDialog.Filter = Localization.Language.CurrentLanguage.GetString("CommonDialog", "DataCubeSetingsFilter", "Data cube layout|*.dcl|Sheet Style|*.dcl|Layout and Sheet|*.dcl|All files|*.*");
			saveFileDialog.FileName = "";
			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Source.Save(saveFileDialog.FileName, GetMode(saveFileDialog.FilterIndex));
				}
				catch(System.IO.IOException exc)
				{
					MessageBox.Show(exc.Message, this.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Opens form which allow to select HTML file and saves the <see cref="Source"/> to it
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		/// <seealso cref="DataCube.ExportToHtml"/>
		public void ExportToHtml()
		{
			if(Source == null)
				throw CreateDataCubeNullException();
			saveFileDialog.Filter = Localization.Language.CurrentLanguage.GetString("CommonDialog", "HtmlFilter", "HTML|*.htm|All files|*.*");
			saveFileDialog.FileName = "";
			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Source.ExportToHtml(saveFileDialog.FileName);
				}
				catch(System.IO.IOException exc)
				{
					MessageBox.Show(exc.Message, this.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Opens form which allow to select XLS file and saves the <see cref="Source"/> to it
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		/// <seealso cref="DataCube.ExportToExcel(string)"/>
		public void ExportToExcel()
		{
			if(Source == null)
				throw CreateDataCubeNullException();
			saveFileDialog.Filter = saveFileDialog.Filter = Localization.Language.CurrentLanguage.GetString("CommonDialog", "ExcelFilter", "Excel|*.xls|All files|*.*");
			saveFileDialog.FileName = "";
			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Source.ExportToExcel(saveFileDialog.FileName);
				}
				catch(System.IO.IOException exc)
				{
					MessageBox.Show(exc.Message, this.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Shows preview of printing <see cref="DataCube"/>, allows to setup parameters of printing
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		public void PrintPreview()
		{
			if(Source == null)
				throw CreateDataCubeNullException();
			// Uses the print settings last accepted in the settings dialog.
			Source.PrintPreview(printSettings);
		}

		void ShowPrintSettingsDialog()
		{
			// The stored settings change only when the dialog closes with OK.
			using(PrintSettingsDialog dialog = new PrintSettingsDialog())
			{
				dialog.PrintSettings = printSettings;
				if(dialog.ShowDialog() == DialogResult.OK)
				{
					printSettings = dialog.PrintSettings;
				}
			}
		}
		/// <summary>
		/// Opens form where allow to select printer and print <see cref="DataCube"/>
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		public void Print()
		{
			if(Source == null)
				throw CreateDataCubeNullException();
			// The document is disposed after printing or cancelling. Printer errors and Win32
			// errors are shown in a message box; others propagate.
			using(DataCubePrintDocument doc = new DataCubePrintDocument())
			{
				printDialog.Document = doc;
				try
				{
					if(printDialog.ShowDialog() == DialogResult.OK)
					{
						doc.PrinterSettings = printDialog.PrinterSettings;
						doc.PrintSettings = printSettings;
						doc.DataCube = Source;
						doc.Print();
					}
				}
				catch(InvalidPrinterException exc)
				{
					MessageBox.Show(exc.Message, "OLAP ModelKit", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch(System.ComponentModel.Win32Exception exc)
				{
					MessageBox.Show(exc.Message, "OLAP ModelKit", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Opens <see cref="DataCubeWizard"/> where allow to change <see cref="DataCubeSettings.DataSite"/>, 
		/// <see cref="DataCubeSettings.IsCrossDomainQuery"/>, <see cref="DataCubeSettings.XDimensions"/>, 
		/// <see cref="DataCubeSettings.YDimensions"/>, <see cref="DataCubeSettings.Facts"/>, <see cref="DataCubeSettings.InactiveFields"/>
		/// </summary>
		/// <exception cref="InvalidOperationException">If <see cref="Source"/> is null</exception>
		/// <seealso cref="DataCube.Layout"/>
		/// <seealso cref="DataCubeSettings"/>
		public void ShowWizardDialog()
		{
			if(Source == null)
				throw CreateDataCubeNullException();
			// The wizard edits the cube's Layout with the styles page hidden. On OK, the new
			// layout is applied and the cube is recalculated.
			using(DataCubeWizard wizard = new DataCubeWizard())
			{
				wizard.DataCubeSettings = Source.Layout;
				wizard.ShowStylesPage = false;
				wizard.DataSite = Source.GetDataSite();
				if(wizard.ShowDialog() == DialogResult.OK)
				{
					Source.Layout = wizard.DataCubeSettings;
					Source.Recalculate();
				}
			}
		}
		#endregion

		/// <summary>
		/// Each toolbar button calls the public method of the same action, so the toolbar and code
		/// callers behave the same.
		/// </summary>
		private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == openToolBarButton)
			{
				Open();
			}
			else if(e.Button == saveToolBarButton)
			{
				Save();
			}
			else if(e.Button == exportToHtmlToolBarButton)
			{
				ExportToHtml();
			}
			else if(e.Button == exportToExcelToolBarButton)
			{
				ExportToExcel();
			}
			else if(e.Button == printPreviewToolBarButton)
			{
				PrintPreview();
			}
			else if(e.Button == printToolBarButton)
			{
				Print();
			}
			else if(e.Button == wizardToolBarButton)
			{
				ShowWizardDialog();
			}
			else if(e.Button == printSettingsToolBarButton)
			{
				ShowPrintSettingsDialog();
			}
		}

		/// <summary>
		/// The highest Value a user can reach on a WinForms scroll bar: Maximum - LargeChange + 1,
		/// so 31 for a maximum of 50 and a large change of 20.
		/// </summary>
		private int GetMaxValue(ScrollBar scrollBar)
		{
			return scrollBar.Maximum - scrollBar.LargeChange + 1;
		}

		/// <summary>
		/// The panel, the toolbar and all four scroll bars share this handler. Handled is set up
		/// front and cleared only in the final branch, for keys with no action. Ctrl shortcuts
		/// return early; a Ctrl combination with any other key falls through to navigation. PageUp,
		/// PageDown, Home and End jump to the ends instead of moving one page, and setting Value
		/// fires the ValueChanged handlers that move the grid.
		/// </summary>
		private void gridPanel_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(IsInvalidDataSource())
				return;
			e.Handled = true;
			System.Windows.Forms.Keys key = e.KeyCode;
			if(e.Control)
			{
				if(key == Keys.E)
				{
					SetAllCollapsed(false);
					return;
				}
				else if(key == Keys.C)
				{
					SetAllCollapsed(true);
					return;
				}
				else if(key == Keys.A)
				{
					AlignmentFields();
					return;
				}
				else if(key == Keys.S)
				{
					Save();
					return;
				}
				else if(key == Keys.O)
				{
					Open();
					return;
				}
				else if(key == Keys.P)
				{
					Print();
					return;
				}
				else if(key == Keys.W)
				{
					ShowWizardDialog();
					return;
				}
			}

			if(key == Keys.Down)
			{
				vScrollBar.Value = Math.Min(GetMaxValue(vScrollBar), vScrollBar.Value + 1);
				
			}
			else if(key == Keys.Up)
			{
				vScrollBar.Value = Math.Max(vScrollBar.Minimum, vScrollBar.Value - 1);
			}
			else if(key == Keys.Right)
			{
				hScrollBar.Value = Math.Min(GetMaxValue(hScrollBar), hScrollBar.Value + 1);
				
			}
			else if(key == Keys.Left)
			{
				hScrollBar.Value = Math.Max(hScrollBar.Minimum, hScrollBar.Value - 1);
			}
			else if(key == Keys.PageUp)
			{
				vScrollBar.Value = vScrollBar.Minimum;
			}
			else if(key == Keys.PageDown)
			{
				vScrollBar.Value = GetMaxValue(vScrollBar);
			}
			else if(key == Keys.Home)
			{
				hScrollBar.Value = hScrollBar.Minimum;
			}
			else if(key == Keys.End)
			{
				hScrollBar.Value = GetMaxValue(hScrollBar);
			}
			else
			{
				e.Handled = false;
			}
		}

		/// <summary>
		/// Localizes the control
		/// </summary>
		[ExcludeDocumentation]
		protected override void OnLoad(EventArgs e)
		{
			// Applies the localized strings bound in InitializeComponent once the control has
			// loaded.
			base.OnLoad (e);
			this.localizationProvider1.Localize();
		}
	}
}
