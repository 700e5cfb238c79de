/*
 * One fact column of a DataCubeView. Its type is double, and its value is the fact with the
 * descriptor's name on a DataCubeRowView. Any other component type raises ArgumentException.
 */
namespace JalveVex.Olap {
using System;

internal class FactPropertyDescriptor: ViewPropertyDescriptor {
		public FactPropertyDescriptor(string name): base(name) {
		}

		public override Type PropertyType {
			get { return typeof (double) ; }
		}

		public override object GetValue(object component) {
			DataCubeRowView row = component as DataCubeRowView;
			if (row == null)
				throw new ArgumentException("component must have DataCubeRowView type", "component");
			return row.GetFactValue(this.Name);
		}

	}

}
