using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace JalveVex.Olap.Windows.Forms {
	/// <summary>
	/// Заголовок поля.
	/// </summary>
	/// <remarks>
	/// Заголовок содержит кнопки для сортировки, фильтра и имя поля.
	/// </remarks>
	internal class FieldCaption : GridControl, IDisposable {

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="grid">OLAP таблица.</param>
		/// <param name="field">Поле.</param>
		public FieldCaption(DataCubeGrid grid, Field field) : base(grid) {
			// Buttons are laid out right to left in list order, so the filter button, added first,
			// ends up rightmost and the sort button sits to its left.
			this.field = field;
			filterButton = new Button(grid);
			filterButton.DrawContent += new Button.DrawContentEventHandler(this.FilterButton_DrawContent);
			filterButton.Click +=new EventHandler(FilterButton_Click);
			buttons.Add(filterButton);
			sortButton = new Button(grid);
			sortButton.DrawContent += new Button.DrawContentEventHandler(this.SortButton_DrawContent);
			sortButton.Click +=new EventHandler(SortButton_Click);
			buttons.Add(sortButton);
			foreach(Button button in buttons) {
				// Each button reserves its width plus a 2-pixel gap, e.g. two 16-pixel buttons
				// give 36; this total is fixed at construction and does not follow later size
				// changes.
				buttonsWidth += button.Size.Width + 2;
			}
		}

		/// <summary>
		/// Размеры заголовка.
		/// </summary>
		public override Size Size {
			get { return base.Size; }
			set {
				// Buttons are positioned relative to the caption's own origin, so they must be
				// re-laid out whenever the size changes.
				base.Size = value;
				SetButtonPosition();
			}
		}

		/// <summary>
		/// Флаг для разрешения сортировки. 
		/// </summary>
		public bool EnableSortButton {
			get { return sortButton.State != System.Windows.Forms.ButtonState.Inactive; }
			set {
				sortButton.State = value ? System.Windows.Forms.ButtonState.Normal : System.Windows.Forms.ButtonState.Inactive;
				}
		}

		/// <summary>
		/// Ширина блока кнопок.
		/// </summary>
		public int ButtonsWidth {
			get { return buttonsWidth; }
		}

		private void SetButtonPosition() {
			int location = 0;
			for(int i = 0; i < buttons.Count; i++) {
				GridControl button = buttons[i] as GridControl;
				location += button.Size.Width + 2;
				// Button positions are right-aligned with a 1-pixel margin from the bottom edge; a
				// caption narrower than the button block gives negative X.
				button.Location = new Point(Size.Width - location, Size.Height - button.Size.Height - 1);
			}
		}

       /// <summary>
		/// Поле.
		/// </summary>
		public Field Field {
			get { return field; }
		}

		/// <summary>
		/// Стиль ячейки.
		/// </summary>
		public CellStyle Style {
			get { return style; }
			set { style = value; }
		}

		/// <summary>
		/// Граница ячейки.
		/// </summary>
		public CellBorder CellBorder {
			get { return cellBorder; }
			set { cellBorder = value; }
		}

		/// <summary>
		/// Процедура рисования.
		/// </summary>
		/// <param name="graphics">Контекст рисования.</param>
		/// <param name="painter">Художник.</param>
		public override void OnPaint(Graphics graphics, Painter painter) {
			// ClientSize stops the caption text at the leftmost visible button so the name is not
			// drawn under it.
			painter.DrawFieldCaption(graphics, new Rectangle(Location, Size), Style, this.CellBorder, this.Field.Caption, ClientSize);
			Point buttonLocation;
			foreach(Button button in buttons) {
				if(button.State != System.Windows.Forms.ButtonState.Inactive){
					buttonLocation = button.Location;
					// Button locations are stored relative to the caption, so they are shifted to
					// grid coordinates only for painting and then restored.
					button.Location = new Point(button.Location.X + Location.X, button.Location.Y + Location.Y);
					button.OnPaint(graphics, painter);
    				button.Location = buttonLocation;
				}
			}
		}

		/// <summary>
		/// Процедура поределения события "Шелчок мыши по заголовку".
		/// </summary>
		/// <param name="mousePosition">Позиция мыши.</param>
		public override void OnClick(Point mousePosition) {
			// Clicks are ignored while the grid has no source, since sorting and filtering both
			// need it.
			if(this.Grid.Source != null && GetHitTest(mousePosition)){
				// Converts to caption-relative coordinates to match how button locations are
				// stored.
				Point buttonPosition = new Point(mousePosition.X - Location.X, mousePosition.Y - Location.Y);
				foreach(Button button in buttons){
					if(button.GetHitTest(buttonPosition)){
						// Unlike painting and dragging, inactive buttons are not excluded here;
						// any hit button receives the click.
						button.OnClick(buttonPosition);
					}
				}
			}
		}

		/// <summary>
		/// Процедура поределения события "Перетаскивания мыши по заголовку".
		/// </summary>
		/// <param name="point">Точка.</param>
		/// <returns>Возможно ли перетаскивание поля.</returns>
		public bool CanDrag(Point point) {
			point = new Point(point.X - Location.X, point.Y - Location.Y);
			foreach (Button button in buttons){
				// Only a press on an active button blocks dragging; the rest of the caption,
				// including an inactive button's area, starts a drag.
				if(button.State != System.Windows.Forms.ButtonState.Inactive && button.GetHitTest(point)){
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Размер заголоака.
		/// </summary>
		public Size ClientSize {
			get { 
				// With sorting disabled the sort button is not drawn, so the text may extend up to
				// the filter button.
				if(sortButton.State == System.Windows.Forms.ButtonState.Inactive)
					return new Size(filterButton.Location.X, Size.Height);
				else
					return new Size(sortButton.Location.X, Size.Height);
			}
		}

		private void SortButton_DrawContent(object sender, Button.DrawContentEventArgs e) {
			// Only the Ascending order shows a down arrow; Descending shows up.
			Direction direction = this.Field.SortOrder == SortOrder.Ascending ? Direction.TopDown : Direction.BottomUp;
			e.Painter.DrawSortIcon(e.Graphics, e.Region, sortButton.State != System.Windows.Forms.ButtonState.Inactive, direction);
		}

		private void FilterButton_DrawContent(object sender, Button.DrawContentEventArgs e) {
			// The last argument marks the icon as active whenever a non-empty filter is set.
			e.Painter.DrawDropIcon(e.Graphics, e.Region, filterButton.State != System.Windows.Forms.ButtonState.Inactive, this.Field.Filter != EmptyFilter.Filter);
		}

		private void SortButton_Click(object sender, EventArgs e) {	
			// The button toggles by casting 1 or 0 to SortOrder, so it relies on the numeric
			// values of the enum members rather than naming them.
			SortOrder sortOrder = (SortOrder)(this.Field.SortOrder == SortOrder.Ascending ? 1 : 0);
			SetSortOrder(sortOrder);
		}

		/// <summary>
		/// Установка порядка сортировки.
		/// </summary>
		/// <param name="sortOrder">Порядок сортировки.</param>
		public void SetSortOrder(SortOrder sortOrder) {
			this.Field.SortOrder = sortOrder;
			// Every sort change re-sorts the whole source immediately; Grid.Source must not be
			// null here.
			this.Grid.Source.Sort();
		}

		private void FilterButton_Click(object sender, EventArgs e) {		
			// The dialog opens directly beneath the caption, converted to screen coordinates in
			// EditFilter.
			EditFilter(new Point(Location.X, Location.Y + Size.Height));
		}

		/// <summary>
		/// Редактирование фильтра.
		/// </summary>
		/// <param name="point">Координаты вывивода диалогового окна.</param>
		public void EditFilter(Point point) {
			filterDialog.Location = this.Grid.ToScreen(point);
			filterDialog.Show(this.Grid.Source.GetDataSite(), this.Field, this.Grid.Source);
		}

		/// <summary>
		/// Очистка памяти.
		/// </summary>
		public void Dispose() {
			// The dialog is created with the caption and released here; the buttons are not
			// disposed.
			if(filterDialog != null){
				filterDialog.Dispose();
			}
		}

		#region Private Fields
		private Field field;
		private ArrayList buttons = new ArrayList();
		private Button sortButton = null;
		private Button filterButton = null;
		private int buttonsWidth = 0;
		private CellStyle style = new CellStyle();
		private CellBorder cellBorder = CellBorder.Black;
		private FilterDialog filterDialog = new FilterDialog();
		#endregion
	}
}
