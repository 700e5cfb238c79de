/*
 * Context menu for a field caption in the OLAP grid. Its items are built and localized once in the
 * constructor and relabelled whenever the current language changes. Assigning FieldCaption
 * recomputes which items are enabled for that caption's field. Each item's click is passed to the
 * caption or to the DataCubeGrid, so FieldCaption must be set before any item is clicked. Dispose
 * removes the static language subscription.
 */
using System;
using System.Windows.Forms;
using System.Data;

namespace JalveVex.Olap.Windows.Forms {
    /// <summary>
    /// Контестное менб для заголовка поля.
    /// </summary>
    internal class FieldCaptionContextMenu : ContextMenu {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="dataCubeGrid">OLAP таблица.</param>
        public FieldCaptionContextMenu(DataCubeGrid dataCubeGrid){
            this.dataCubeGrid = dataCubeGrid;
            // InitItems wires every handler and sets the texts; the items already exist because
            // the fields are initialized before the constructor body runs.
            InitItems();
            // This static event keeps a reference to the menu until Dispose unsubscribes it.
            JalveVex.Olap.Localization.Language.CurrentLanguageChanged += new EventHandler(Language_CurrentLangugeChanged);
        }

        /// <summary>
        /// Заголовок поля.
        /// </summary>
        public FieldCaption FieldCaption {
            get {
                return fieldCaption;
            }
            // Each assignment refreshes the enabled states through Update, which reads the
            // caption's Field, so the value must not be null.
            set {
                fieldCaption = value;
                Update();
            }
        }

        /// <summary>
        /// Each label is looked up by key in the FieldCaptionContextMenu section, with the English
        /// text passed as the third argument.
        /// </summary>
        private void SetText() {
            ascent.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "Ascent","Ascent");
            descent.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "Descent","Descent");
            collapse.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "CollapseAll","Collapse all");
            expand.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "ExpandAll","Expand all");
            alignField.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "AlignFieldWidth", "Align field width");
            moveToFact.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "MoveToFacts","Move to facts");
            moveToRow.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "MoveToRows","Move to rows");
            moveToColumn.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "MoveToColumns","Move to columns");
            moveToIgnore.Text = Localization.Language.CurrentLanguage.GetString("FieldCaptionContextMenu", "MoveToIgnore", "Move to ignore");
        }

        /// <summary>
        /// The order of these Add calls is the order shown in the menu; an item whose text is "-"
        /// is drawn by WinForms as a separator line. SetText runs last, once every item exists.
        /// </summary>
        private void InitItems(){
            ascent.Click += new EventHandler(ascent_Click);
            MenuItems.Add(ascent);
            descent.Click += new EventHandler(descent_Click);
            MenuItems.Add(descent);
            MenuItems.Add(new MenuItem("-"));
            collapse.Click += new EventHandler(collapse_Click);
            MenuItems.Add(collapse);
            expand.Click += new EventHandler(expand_Click);
            MenuItems.Add(expand);
            MenuItems.Add(new MenuItem("-"));
            alignField.Click += new EventHandler(alignField_Click);
            MenuItems.Add(alignField);
            MenuItems.Add(new MenuItem("-"));
            moveToFact.Click +=new EventHandler(moveToFact_Click);
            MenuItems.Add(moveToFact);
            moveToRow.Click += new EventHandler(moveToRow_Click);
            MenuItems.Add(moveToRow);
            moveToColumn.Click += new EventHandler(moveToColumn_Click);
            MenuItems.Add(moveToColumn);
            moveToIgnore.Click += new EventHandler(moveToIgnore_Click);
            MenuItems.Add(moveToIgnore);
            SetText();
        }
        private void Update(){
            Field field = this.FieldCaption.Field;
            // Ascending is offered only when the order is Descending and Descending only when it
            // is Ascending, so the menu offers the other order; both stay disabled when the
            // sort button is inactive.
            ascent.Enabled = field.SortOrder == SortOrder.Descending && this.FieldCaption.EnableSortButton;
            descent.Enabled = field.SortOrder == SortOrder.Ascending && this.FieldCaption.EnableSortButton;
            // Collapse all and Expand all share one condition, so both are either available or
            // unavailable together.
            collapse.Enabled = dataCubeGrid.CanSetCollapse(field);
            expand.Enabled = dataCubeGrid.CanSetCollapse(field);
            // Each move item also needs the field to be absent from its target collection, so a
            // field already among the facts, for example, cannot be moved to the facts again; Move
            // to ignore has only the grid's check.
            moveToFact.Enabled = dataCubeGrid.CanMoveToFact(field) && !dataCubeGrid.Source.Facts.Contains(field);
            moveToRow.Enabled = dataCubeGrid.CanMoveToYDimension(field) && !dataCubeGrid.Source.YDimensions.Contains(field);
            moveToColumn.Enabled = dataCubeGrid.CanMoveToXDimension(field) && !dataCubeGrid.Source.XDimensions.Contains(field);
            moveToIgnore.Enabled = dataCubeGrid.CanMoveToIgnore(field);
            alignField.Enabled = dataCubeGrid.CanAlignmentField(field);
        }
        /// <summary>
        /// SetSortOrder stores the order on the field and re-sorts the grid's source.
        /// </summary>
        private void ascent_Click(object sender, EventArgs e){
            this.FieldCaption.SetSortOrder(SortOrder.Ascending);
        }
        private void descent_Click(object sender, EventArgs e){
            this.FieldCaption.SetSortOrder(SortOrder.Descending);
        }
        private void collapse_Click(object sender, EventArgs e){
            // The grid is invalidated after the change so it repaints with the new collapsed
            // state.
            dataCubeGrid.SetCollapsedAllItems(this.FieldCaption.Field, true);
            dataCubeGrid.Invalidate();
        }
        private void expand_Click(object sender, EventArgs e){
            dataCubeGrid.SetCollapsedAllItems(this.FieldCaption.Field, false);
            dataCubeGrid.Invalidate();
        }
        private void moveToFact_Click(object sender, EventArgs e){
            // After the caption is moved, Invalidate makes the grid repaint with the new layout;
            // the other move handlers follow the same steps.
            dataCubeGrid.MoveToFacts(this.FieldCaption, 0);
            dataCubeGrid.Invalidate();
        }
        private void moveToRow_Click(object sender, EventArgs e){
            dataCubeGrid.MoveToYDimension(this.FieldCaption, 0);
            dataCubeGrid.Invalidate();
        }
        private void moveToColumn_Click(object sender, EventArgs e){
            dataCubeGrid.MoveToXDimension(this.FieldCaption, 0);
            dataCubeGrid.Invalidate();
        }
        private void moveToIgnore_Click(object sender, EventArgs e){
            dataCubeGrid.MoveToOther(this.FieldCaption, 0);
            dataCubeGrid.Invalidate();
        }
        private void alignField_Click(object sender, EventArgs e) {
            // Unlike the other grid handlers, this one does not call Invalidate.
            dataCubeGrid.AlignmentField(this.FieldCaption.Field);
        }

        /// <summary>
        /// Relabels the items in place, so a menu that is already built follows a language switch.
        /// </summary>
        private void Language_CurrentLangugeChanged(object sender, EventArgs e) {
            SetText();
        }

        /// <summary>
        /// A freshly created delegate still unsubscribes the earlier one, because delegates compare
        /// equal by target and method. The handler is removed only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing)
                JalveVex.Olap.Localization.Language.CurrentLanguageChanged -= new EventHandler(Language_CurrentLangugeChanged);
            base.Dispose(disposing);
        }

        #region Fields
        /// <summary>
        /// The grid whose permission checks drive Update and which performs every collapse, move
        /// and align action.
        /// </summary>
        private DataCubeGrid dataCubeGrid;
        private FieldCaption fieldCaption = null;
        private MenuItem ascent = new MenuItem();
        private MenuItem descent = new MenuItem();
        private MenuItem collapse = new MenuItem();
        private MenuItem expand = new MenuItem();
        private MenuItem moveToFact = new MenuItem();
        private MenuItem moveToRow = new MenuItem();
        private MenuItem moveToColumn = new MenuItem();
        private MenuItem moveToIgnore = new MenuItem();
        private MenuItem alignField = new MenuItem();
        #endregion
    }
}
