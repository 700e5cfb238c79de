/*
 * Shows one dimension level of a DataCube as a read-only bindable list. Each row is a
 * DataCubeRowView for a non-total child of the primary dimension's root, and
 * ViewPropertyDescriptor.CreateProperties supplies the columns. ReCreate builds the rows lazily,
 * on the first read after the calculated flag is cleared. Update clears the flag and raises
 * ListChanged whenever the cube, the primary dimension or the cube's contents (DataCubeChanged)
 * change. The IList members that would modify the list throw NotSupportedException, and the
 * IBindingList sorting, searching and indexing members do nothing.
 */
namespace JalveVex.Olap {
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView"]/*' />
	[
	ToolboxBitmap(typeof(DataCubeView))
	]
	public class DataCubeView : Component, IBindingList, IList, ITypedList {
		/// <summary>
		///Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.#ctor/IContainer"]/*' />
		public DataCubeView(System.ComponentModel.IContainer container) {
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		private DataCube dataCube = null;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.DataCube"]/*' />
		[Description("Indicates the data cube for the DataCubeView")]
		public DataCube DataCube {
			get { return dataCube; }
			set {
				// The handler is taken off the old cube before it is added to the new one, so the
				// view stops hearing from a cube it no longer shows. Assigning the same cube does
				// nothing.
				if (dataCube != value) {
					if (dataCube != null)
						dataCube.DataCubeChanged -= new EventHandler(dataCube_DataCubeChanged);
					dataCube = value;
					if (dataCube != null)
						dataCube.DataCubeChanged += new EventHandler(dataCube_DataCubeChanged);
					Update();
				}
			}
		}


		private ViewDimension primaryDimension = ViewDimension.X;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.PrimaryDimension"]/*' />
		[Description("Indicates the primary dimension for the DataCubeView")]
		public ViewDimension PrimaryDimension {
			get { return primaryDimension; }
			set { 
				// Switching between X and Y changes which root supplies the rows, so the list is
				// rebuilt on the next read.
				if (primaryDimension != value) {
					primaryDimension = value; 
					
					Update();
				}
			}
		}

		/// <summary>
		/// The level this view lists within the primary dimension's collection. It is 0 for a
		/// top-level view, and CreateChildView adds one for each level down.
		/// </summary>
		internal int dimensionIndex = 0;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Dimension"]/*' />
		[Browsable(false)]
		public Field Dimension {
			get {
				// Returns null when the index is past the last dimension; for example, with 2 X
				// dimensions, index 2 gives null. This getter reads DataCube without a null check,
				// so ReCreate tests the cube first.
				return PrimaryDimension == ViewDimension.X
					? (DataCube.XDimensions.Count - 1 < dimensionIndex ? null : DataCube.XDimensions[dimensionIndex])
					: (DataCube.YDimensions.Count - 1 < dimensionIndex ? null : DataCube.YDimensions[dimensionIndex]);
			}
		}

		#region IList Members

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.IsReadOnly"]/*' />
		bool IList.IsReadOnly {
			get { return true; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#Item/1"]/*' />
		object IList.this[int index] {
			get {
				// Each read goes through ReCreate, so a list marked stale is rebuilt before it is
				// indexed.
				ReCreate();
				return rowsList[index];
			}
			set { 
				throw new NotSupportedException();
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.RemoveAt/1"]/*' />
		void IList.RemoveAt(int index) {
			throw new NotSupportedException();
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Insert/2"]/*' />
		void IList.Insert(int index, object value) {
			throw new NotSupportedException();
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Remove/1"]/*' />
		void IList.Remove(object value) {
			throw new NotSupportedException();
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Contains/1"]/*' />
		bool IList.Contains(object value) {
			ReCreate();
			return rowsList.Contains(value);
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Clear"]/*' />
		void IList.Clear() {
			throw new NotSupportedException();
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.IndexOf/1"]/*' />
		int IList.IndexOf(object value) {
			ReCreate();
			return rowsList.IndexOf(value);
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Add/1"]/*' />
		int IList.Add(object value) {
			throw new NotSupportedException();
		}
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.IsFixedSize"]/*' />
		bool IList.IsFixedSize {
			get { return true; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.IsSynchronized"]/*' />
		bool ICollection.IsSynchronized {
			get { return false; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.CopyTo/2"]/*' />
		void ICollection.CopyTo(Array array, int index) {
			ReCreate();
			rowsList.CopyTo(array, index);
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.SyncRoot"]/*' />
		object ICollection.SyncRoot {
			get { return this; }
		}

		/// <summary>
		/// Walks the view by position through its public indexer and Count, not over a held copy of
		/// rowsList. The index starts at -1, before the first row.
		/// </summary>
		private class ViewEnumerator: IEnumerator {
			DataCubeView view;
			int index = -1;

			public ViewEnumerator(DataCubeView view) {
				this.view = view;
			}

			public void Reset() {
				index = -1;
			}

			public object Current {
				get { return view[index]; }
			}

			public bool MoveNext() {
				return ++index < view.Count;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IEnumerable#GetEnumerator"]/*' />
		IEnumerator IEnumerable.GetEnumerator() {
			ReCreate();
			return new ViewEnumerator(this);
		}

		/// <summary>
		/// Set by ReCreate: the columns of the built rows, or none while the view has no cube, no
		/// dimension at its index or no fact.
		/// </summary>
		private PropertyDescriptorCollection propertyDescriptors;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.GetItemProperties"]/*' />
		public PropertyDescriptorCollection GetItemProperties() {
			// ReCreate sets the descriptors, so they match the rows built with them.
			ReCreate();
			return propertyDescriptors;
		}

		#endregion

		#region ITypedList Members

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#ITypedList#GetItemProperties/1"]/*' />
		PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) {
			return GetItemProperties();
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#ITypedList#GetListName/1"]/*' />
		string ITypedList.GetListName(PropertyDescriptor[] listAccessors) {
			// The list is named after the cube's caption, and the name is empty when there is no
			// cube.
			if (this.DataCube != null)
				return DataCube.Caption;
			return string.Empty;
		}

		#endregion

		#region IBindingList Members

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#IBindingList#AddIndex/1"]/*' />
		void IBindingList.AddIndex(PropertyDescriptor property) {
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#IBindingList#AllowNew"]/*' />
		bool IBindingList.AllowNew {
			get {
				return false;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#IBindingList#ApplySort/2"]/*' />
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) {
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#FindPropertyIndex/1"]/*' />
		PropertyDescriptor IBindingList.SortProperty {
			get {
				return null;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#IBindingList#Find/2"]/*' />
		int IBindingList.Find(PropertyDescriptor property, object key) {
			return 0;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#SupportsSorting"]/*' />
		bool IBindingList.SupportsSorting {
			get {
				return false;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#IsSorted"]/*' />
		bool IBindingList.IsSorted {
			get {
				return false;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#AllowRemove"]/*' />
		bool IBindingList.AllowRemove {
			get {
				return false;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#SupportsSearching"]/*' />
		bool IBindingList.SupportsSearching {
			get {
				return false;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#SortDirection"]/*' />
		ListSortDirection IBindingList.SortDirection {
			get {
				return ListSortDirection.Ascending;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#IBindingList#SupportsChangeNotification"]/*' />
		bool IBindingList.SupportsChangeNotification {
			// Changes are announced through ListChanged, which Update raises.
			get { return true; }
		}

		private ListChangedEventHandler listChanged;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.ListChanged"]/*' />
		public event ListChangedEventHandler ListChanged {
			add { listChanged += value; }
			remove { listChanged -= value; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.RaiseListChanged"]/*' />
		protected void RaiseListChanged() {
			if (listChanged != null) {
				// PropertyDescriptorChanged goes first, so bound controls fetch the columns again;
				// Reset follows, so they read the rows again. Both events carry index 0.
				listChanged(this, new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, 0));
				listChanged(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#Collections#IList#RemoveSort"]/*' />
		void IBindingList.RemoveSort() {
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#ComponentModel#IBindingList#AddNew"]/*' />
		object IBindingList.AddNew() {
			return null;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#AllowEdit"]/*' />
		bool IBindingList.AllowEdit {
			get {
				return false;
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.System#Collections#IList#RemoveIndex/1"]/*' />
		void IBindingList.RemoveIndex(PropertyDescriptor property) {
		}

		#endregion

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Count"]/*' />
		[Browsable(false)]
		public int Count {
			get {
				ReCreate();
				return rowsList.Count;
			}
		}

		/// <summary>
		/// The cached rows, valid while calculated is true.
		/// </summary>
		private ArrayList rowsList = new ArrayList();
		private bool calculated = false;
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.this/1"]/*' />
		public DataCubeRowView this[int index] {
			get {
				ReCreate();
				return (DataCubeRowView)rowsList[index];
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.GetRootItem"]/*' />
		protected virtual FieldItem GetRootItem() {
			// The root of the primary dimension's item tree; its children become the rows.
			if (PrimaryDimension == ViewDimension.X)
				return dataCube.PivotTable.XRoot;
			else
				return dataCube.PivotTable.YRoot;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.GetOrtogonalItem"]/*' />
		protected virtual FieldItem GetOrtogonalItem() {
			// The root of the other dimension; it is paired with every row.
			if (PrimaryDimension == ViewDimension.X)
				return DataCube.PivotTable.YRoot;
			else
				return DataCube.PivotTable.XRoot;
		}

		/// <summary>
		/// Builds at most once after each invalidation. It needs a cube, a dimension at this index
		/// and at least one fact; otherwise the rows and the descriptors are left empty. Both
		/// outcomes set calculated, so an empty result is cached too. Example: X primary with root
		/// children A, B and a total item gives two rows, A and B, each paired with the Y root.
		/// </summary>
		private void ReCreate() {
			if (!calculated) {
				if (dataCube != null && Dimension != null && dataCube.Facts.Count > 0) {
					FieldItemCollection items = GetRootItem().ChildItems;

					rowsList.Clear();
					foreach (FieldItem item in items) {
						if (!item.IsTotal) {
							DataCubeRowView row = new DataCubeRowView(
								this, item, GetOrtogonalItem());
							rowsList.Add(row);
						}
					}
					propertyDescriptors = ViewPropertyDescriptor.CreateProperties(this);
				}
				else {
					rowsList.Clear();
					propertyDescriptors = PropertyDescriptorCollection.Empty;
				}
				calculated = true;
			}
		}

		/// <summary>
		/// Only marks the list stale and notifies; the rebuild waits for the next read.
		/// </summary>
		private void Update() {
			calculated = false;
			RaiseListChanged();
		}

		private void dataCube_DataCubeChanged(object sender, EventArgs e) {
			Update();
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.#ctor"]/*' />
		public DataCubeView() {
			///
			/// This call is required by the Windows.Forms Component Designer.
			///
			InitializeComponent();
		}
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeView.Dispose/1"]/*' />
		[ExcludeDocumentation]
		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
					// Setting DataCube to null takes the DataCubeChanged handler off the cube.
					DataCube = null;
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
		}
		#endregion
	}
}
