/*
 * A Windows Forms user control that shows an ordered list of Field objects beside a vertical
 * toolbar for moving, adding and removing them, and lets fields be dragged between instances.
 * SetFields fills the list and GetFields reads it back in display order. Every change of list or
 * selection passes through UpdateState, which recomputes which buttons are enabled and raises
 * Selected. IsActive governs editing: when false the toolbar is hidden, the list is sorted,
 * DragOver offers no drop effect, and fields dragged out are copied rather than moved.
 */
namespace JalveVex.Olap.Windows.Forms {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using JalveVex.Olap;
    using JalveVex.Olap.Localization;
    
internal class FieldsCollectionControl : System.Windows.Forms.UserControl {
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton upToolBarButton;
        private System.Windows.Forms.ToolBarButton downToolBarButton;
        private System.Windows.Forms.ToolBarButton addToolBarButton;
        private System.Windows.Forms.ToolBarButton delToolBarButton;
        private System.Windows.Forms.ListBox fieldsList;
        private System.Windows.Forms.ToolBarButton separator;
        private JalveVex.Olap.Localization.LocalizationProvider localizationProvider1;
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        
        public FieldsCollectionControl() {
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}


		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				// components owns imageList1 and localizationProvider1, which were both
				// constructed with it, so disposing it releases them too.
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		
		/// <summary>
		/// Wires the list's drag, selection and mouse handlers and gives each toolbar button a
		/// localization bind whose default text matches its tooltip.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FieldsCollectionControl));
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.fieldsList = new System.Windows.Forms.ListBox();
			this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.upToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.downToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.separator = new System.Windows.Forms.ToolBarButton();
			this.addToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.delToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.localizationProvider1 = new JalveVex.Olap.Localization.LocalizationProvider(this.components);
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.fieldsList);
			this.groupBox.Controls.Add(this.toolBar1);
			this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.localizationProvider1.SetLocalization(this.groupBox, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																							   }));
			this.groupBox.Location = new System.Drawing.Point(0, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(184, 208);
			this.groupBox.TabIndex = 0;
			this.groupBox.TabStop = false;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.localizationProvider1.SetLocalization(this.imageList1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																						 }));
			this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// fieldsList
			// 
			this.fieldsList.AllowDrop = true;
			this.fieldsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.localizationProvider1.SetLocalization(this.fieldsList, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																							  }));
			this.fieldsList.Location = new System.Drawing.Point(3, 16);
			this.fieldsList.Name = "fieldsList";
			this.fieldsList.Size = new System.Drawing.Size(154, 186);
			this.fieldsList.TabIndex = 2;
			this.fieldsList.DragOver += new System.Windows.Forms.DragEventHandler(this.fieldsList_DragOver);
			this.fieldsList.DragDrop += new System.Windows.Forms.DragEventHandler(this.fieldsList_DragDrop);
			this.fieldsList.SelectedValueChanged += new System.EventHandler(this.fieldsList_SelectedValueChanged);
			this.fieldsList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.fieldsList_MouseMove);
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.upToolBarButton,
																						this.downToolBarButton,
																						this.separator,
																						this.addToolBarButton,
																						this.delToolBarButton});
			this.toolBar1.Dock = System.Windows.Forms.DockStyle.Right;
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.ImageList = this.imageList1;
			this.localizationProvider1.SetLocalization(this.toolBar1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																							 }));
			this.toolBar1.Location = new System.Drawing.Point(157, 16);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.Size = new System.Drawing.Size(24, 189);
			this.toolBar1.TabIndex = 1;
			this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
			// 
			// upToolBarButton
			// 
			this.upToolBarButton.ImageIndex = 0;
			this.localizationProvider1.SetLocalization(this.upToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																								 new JalveVex.Olap.Localization.LocalizationBind("FieldsCollectionControl", "MoveUp", "ToolTipText", "Move up")}));
			this.upToolBarButton.ToolTipText = "Move up";
			// 
			// downToolBarButton
			// 
			this.downToolBarButton.ImageIndex = 1;
			this.localizationProvider1.SetLocalization(this.downToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																								   new JalveVex.Olap.Localization.LocalizationBind("FieldsCollectionControl", "MoveDown", "ToolTipText", "Move down")}));
			this.downToolBarButton.ToolTipText = "Move down";
			// 
			// separator
			// 
			this.localizationProvider1.SetLocalization(this.separator, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																							 }));
			this.separator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// addToolBarButton
			// 
			this.addToolBarButton.ImageIndex = 2;
			this.localizationProvider1.SetLocalization(this.addToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																								new JalveVex.Olap.Localization.LocalizationBind("FieldsCollectionControl", "AddField", "ToolTipText", "Add field")}));
			this.addToolBarButton.ToolTipText = "Add field";
			// 
			// delToolBarButton
			// 
			this.delToolBarButton.ImageIndex = 3;
			this.localizationProvider1.SetLocalization(this.delToolBarButton, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																								   new JalveVex.Olap.Localization.LocalizationBind("FieldsCollectionControl", "RemoveField", "ToolTipText", "Remove field")}));
			this.delToolBarButton.ToolTipText = "Remove field";
			// 
			// localizationProvider1
			// 
			this.localizationProvider1.SetLocalization(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																							 }));
			// 
			// FieldsCollectionControl
			// 
			this.localizationProvider1.SetLocalization(this, new JalveVex.Olap.Localization.LocalizationBindCollection(this.localizationProvider1, new JalveVex.Olap.Localization.LocalizationBind[] {
																																			   }));
			this.Controls.Add(this.groupBox);
			this.Name = "FieldsCollectionControl";
			this.Size = new System.Drawing.Size(184, 208);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	
		/// <summary>
		/// Представляет имеет ли возможность пользователь менять коллекцию полей
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool IsActive {
			set {
				// When inactive the list sorts its items by display text, so the toolbar, whose
				// buttons change the order, is hidden at the same time.
				this.toolBar1.Visible = value;
				fieldsList.Sorted = !value;
			}
			get {return toolBar1.Visible;} 
		}

		/// <summary>
		/// Возвращает коллекцию полей
		/// </summary>
		/// <returns>Возвращает коллекцию полей</returns>
		public FieldsCollection GetFields() {
			FieldsCollection ret = new FieldsCollection();
			for (int i = 0; i < fieldsList.Items.Count; i++) {
				ret.Add((Field)(fieldsList.Items[i]));
			}
			return ret;
		}
	
		/// <summary>
		/// Устанавливает коллекцию полей
		/// </summary>
		/// <param name="fields">Устанавливаемая коллекция полей</param>
		public void SetFields(FieldsCollection fields) {
			// A null fields argument throws at fields.Count after the list has already been
			// cleared.
			fieldsList.Items.Clear();
			for (int i = 0; i < fields.Count; i++) {
				fieldsList.Items.Add(fields[i]);
			}
			UpdateState();
		}

		/// <summary>
		/// Raised on every UpdateState call, even when the selection itself did not change.
		/// </summary>
		event EventHandler selected;
		/// <summary>
		/// Происходит когда выбирается новое поле
		/// </summary>
		public event EventHandler Selected {
			add {selected += value;}
			remove {selected -= value;}
		}

		void UpdateState() {
			// With three items and index 2 selected, up is enabled and down is not (2 < 2 fails);
			// with index -1 all three buttons are disabled.
			delToolBarButton.Enabled = SelectedField != null;            
			upToolBarButton.Enabled = fieldsList.SelectedIndex > 0;
			downToolBarButton.Enabled = 
				fieldsList.SelectedIndex >= 0 && fieldsList.SelectedIndex < fieldsList.Items.Count - 1;

			if (selected != null) {
				selected(this, new EventArgs());
			}
		}

		/// <summary>
		/// Обновляет состояние выбранного поля, если можно то текст элемента списка полей на форме
		/// </summary>
		public void UpdateSelectedField() {
			if (SelectedField != null) {
				object f = SelectedField;
				int ind = fieldsList.Items.IndexOf(f);
				// Swapping in a placeholder and then the field again makes the list re-read the
				// field's text; SelectedIndex is then set back so the same field stays selected.
				fieldsList.Items[ind] = "";
				fieldsList.Items[ind] = f;
				fieldsList.SelectedIndex = ind;
			}
		}

		/// <summary>
		/// Сбрасывает выбранное поле в списке полей
		/// </summary>
		public void ResetSelection() {
			fieldsList.SelectedIndex = -1;
		}

		void ToUp() {
			int selInd = fieldsList.SelectedIndex;
			if (selInd > 0) {
				// Removing and reinserting one step earlier moves, for example, index 3 to index
				// 2.
				Field f = (Field)(fieldsList.Items[selInd]);
				fieldsList.Items.Remove(f);
				fieldsList.Items.Insert(selInd - 1, f);
				fieldsList.SelectedIndex = selInd - 1;
			}
			UpdateState();
		}

		void ToDown() {
			int selInd = fieldsList.SelectedIndex;
			if (selInd < fieldsList.Items.Count - 1) {
				Field f = (Field)(fieldsList.Items[selInd]);
				// The copy is inserted first; Remove then drops the first match, the original, so
				// for index 1 the copy inserted at 3 ends at 2.
				fieldsList.Items.Insert(selInd + 2, f);
				fieldsList.Items.Remove(f);
				fieldsList.SelectedIndex = selInd + 1;
			}
			UpdateState();
		}


		void Add() {
			// The caption comes from the current language, defaulting to "New field"; the new
			// field's expression is empty.
			string newTxt = Language.CurrentLanguage.GetString("FieldsCollectionControl", "NewField", "New field");
			Field f = new Field(newTxt, ""); 
			fieldsList.Items.Add(f);
			fieldsList.SelectedItem = f;
			UpdateState();
		}

		void Delete() {
			int selInd = fieldsList.SelectedIndex;
			if (fieldsList.SelectedItem != null) {
				fieldsList.Items.Remove(fieldsList.SelectedItem);
			}
			// Keeps the selection at the same position, clamped to the new last item: deleting
			// index 2 of three selects index 1, and emptying the list gives -1.
			selInd = selInd < fieldsList.Items.Count ? selInd : 
				fieldsList.Items.Count - 1;
			fieldsList.SelectedIndex = selInd;
			UpdateState();
		}


		/// <summary>
		/// Возвращает выбранное поле
		/// </summary>
		[Browsable(false)]
		public Field SelectedField {
			get {
				if (fieldsList.SelectedIndex >= 0) {
					// Returns null for any item that is not a Field, such as the placeholder
					// briefly set by UpdateSelectedField.
					return fieldsList.Items[fieldsList.SelectedIndex] as Field;
				}
				return null;
			}
		}


		/// <summary>
		/// Текст закголовка коллекции
		/// </summary>
		[Category("Appearance")]
		[DefaultValue("")]
		public string Caption {
			get {return groupBox.Text;}
			set {groupBox.Text = value;}
		}

		Field GetClone(Field field) {
			// Only Caption and Expression are carried into the copy.
			return new Field(field.Caption, field.Expression);
		}

		private void fieldsList_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e) {
			if (e.Button == MouseButtons.Left && SelectedField != null) {
				// The control itself is the drag data, so the drop target can reach the source's
				// SelectedField and list.
				DoDragDrop(this, IsActive ? DragDropEffects.Move : DragDropEffects.Copy);
			}
		}

		private void fieldsList_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			FieldsCollectionControl collectionControl = 
				e.Data.GetData(typeof(FieldsCollectionControl)) as FieldsCollectionControl;
			if (collectionControl != null && collectionControl.SelectedField != null) {
				Field f = null;
				// An active source gives up the field itself; an inactive source keeps its list
				// and a clone is dropped. Dropping on the same active control therefore reorders
				// it.
				if (collectionControl.IsActive) {
					f = collectionControl.SelectedField;
					collectionControl.fieldsList.Items.Remove(collectionControl.SelectedField);
					collectionControl.UpdateState();
				}
				else {
					f = GetClone(collectionControl.SelectedField);
				}
				Point p = fieldsList.PointToClient(new Point(e.X, e.Y));

				// p.Y / ItemHeight is integer division, so the value is already truncated before
				// Round. For example, Y = 37 with ItemHeight 13 gives index 2, counted from the
				// first visible item.
				int insertionIndex = (int)System.Math.Round((double)(p.Y / fieldsList.ItemHeight), 0) + fieldsList.TopIndex;
				// An index equal to Count - 1 also appends, so a drop on the last row places the
				// field after it rather than before.
				if (insertionIndex < fieldsList.Items.Count - 1) {
					fieldsList.Items.Insert(insertionIndex, f);
				}
				else {
					fieldsList.Items.Add(f);
				}
				fieldsList.SelectedItem = f;
				UpdateState();				
			}
		}

		private void fieldsList_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
			FieldsCollectionControl collectionControl = 
				e.Data.GetData(typeof(FieldsCollectionControl)) as FieldsCollectionControl;
			// Drops are accepted only by an active target.
			if (collectionControl != null && collectionControl.SelectedField != null && IsActive) {
				e.Effect = collectionControl.IsActive ? DragDropEffects.Move : DragDropEffects.Copy;
			}
			else {
				e.Effect = DragDropEffects.None;
			}
		}

		private void fieldsList_SelectedValueChanged(object sender, System.EventArgs e) {
			UpdateState();
		}

		private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e) {
			if (e.Button == upToolBarButton) {
				ToUp();
			}
			else if (e.Button == downToolBarButton) {
				ToDown();
			}
			else if (e.Button == addToolBarButton) {			
				Add();
			}
			else if (e.Button == delToolBarButton) {
				Delete();
			}
		}

		/// <summary>
		/// Инициализирует локализацию
		/// </summary>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad (e);
			// Applies the localized texts registered in InitializeComponent, such as the button
			// tooltips.
			localizationProvider1.Localize();
		}

	}
}
