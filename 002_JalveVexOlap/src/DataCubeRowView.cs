/*
 * One row of a DataCubeView for data binding. A row pairs a child item of the primary dimension's
 * root with the root item of the other dimension. Through ICustomTypeDescriptor the row reports
 * the view's columns. Fact values come from the cube's PivotTable through GetFactValue, and
 * CreateChildView opens the next dimension level below this row.
 */
namespace JalveVex.Olap {
using System;
using System.ComponentModel;

	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView"]/*' />
	public class DataCubeRowView : ICustomTypeDescriptor {
		private FieldItem item = null;
		private FieldItem ortogonalItem = null;
		private DataCubeView view = null;

		/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView.#ctor/String"]/*' />
		public DataCubeRowView(DataCubeView view, FieldItem item, FieldItem ortogonalItem) {
			this.item = item;
			this.ortogonalItem = ortogonalItem;
			this.view = view;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView.Item"]/*' />
		public FieldItem Item {
			get { return item; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView.OrtogonalItem"]/*' />
		public FieldItem OrtogonalItem {
			get { return ortogonalItem; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView.View"]/*' />
		public DataCubeView View {
			get { return view; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView.Caption"]/*' />
		public string Caption {
			get {
				// The row's caption is its item's value as text.
				return item.Value.ToString();
			}
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView.GetFactValue/1"]/*' />
		public double GetFactValue(string fact) {
			DataCube dataCube = view.DataCube;
			Field factField = dataCube.Facts[fact];

			// The argument order follows the primary dimension. With X primary the row item comes
			// from the X root and goes second. With Y primary it comes from the Y root and goes
			// first. So the Y-side item is always the first argument and the X-side item the
			// second.
			if (view.PrimaryDimension == ViewDimension.X)
				return view.DataCube.PivotTable.GetFactValue(
					OrtogonalItem, 
				Item, factField);
			else
				return view.DataCube.PivotTable.GetFactValue(
					Item, 
				OrtogonalItem, factField);
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataCubeRowView.CreateChildView"]/*' />
		public DataCubeView CreateChildView() {
			// The child view keeps this row, shares the cube and the primary dimension, and uses
			// the next dimension index. Once that index passes the last dimension, the child's
			// list is empty.
			RelatedDataCubeView view = new RelatedDataCubeView(this);
			view.DataCube = this.view.DataCube;
			view.PrimaryDimension = this.view.PrimaryDimension;
			view.dimensionIndex = this.view.dimensionIndex + 1;

			return view;
		}
		#region ICustomTypeDescriptor Members


		TypeConverter ICustomTypeDescriptor.GetConverter() {
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) {
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
			return TypeDescriptor.GetEvents(this, new Attribute[] {}, true);
		}

		string ICustomTypeDescriptor.GetComponentName() {
			return TypeDescriptor.GetComponentName(this, true);
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) {
			// No owner object is reported for any descriptor.
			return null;
		}

		AttributeCollection ICustomTypeDescriptor.GetAttributes() {
			return TypeDescriptor.GetAttributes(this, true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) {
			// Both GetProperties overloads ignore the attribute filter and return the view's
			// descriptors, so every row has the same columns as its view.
			return view.GetItemProperties();
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() {
			return view.GetItemProperties();
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) {
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() {
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() {
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		string ICustomTypeDescriptor.GetClassName() {
			return TypeDescriptor.GetClassName(this, true);
		}

		#endregion
	}
}
