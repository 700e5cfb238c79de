using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using JalveVex.Olap.Expressions;

namespace JalveVex.Olap {
	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataSite"]/*' />
	[
	ExcludeDocumentation
	]
	public class DataSite : IExpressionSite {
		/// <summary>
		/// Cursor over list. position runs from 0 to list.Count, and Count means past the end.
		/// </summary>
		IList list;
		int position = 0;

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataSite.#ctor/1"]/*' />
		public DataSite(IList list) {
			if (list == null)
				throw new ArgumentNullException("list");
			this.list = list;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataSite.HasMoreItem"]/*' />
		public bool HasMoreItem {
			get { return position < list.Count; }
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataSite.Next"]/*' />
		public void Next() {
			// Next may step onto Count but not beyond it.
			if (position >= list.Count)
				throw new InvalidOperationException();
			++position;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataSite.GetNames"]/*' />
		public string[] GetNames() {

			string[] names = new string[0];

			// A typed list supplies its own column names. For DataCubeView these are its item
			// properties. Null accessors ask for the top level.
			if (list is ITypedList) {
				ITypedList typedList = list as ITypedList;
				PropertyDescriptorCollection pdc = typedList.GetItemProperties(null);
				names = new string[pdc.Count];
				for (int i = 0; i < pdc.Count; i++)
					names[i] = pdc[i].Name;
				return names;
			}

			// Otherwise names come from the type of a typed indexer, else from the first element.
			// An empty list without a typed indexer yields an empty array.
			PropertyInfo info = list.GetType().GetProperty("Item", new Type[] { typeof(int) });
			Type t = null;
			
			if (info != null && info.PropertyType != typeof(object))
				t = info.PropertyType;
			else if (list.Count > 0)
				t = list[0].GetType();

			if (t != null) {
				PropertyInfo[] infos = t.GetProperties();
				names = new string[infos.Length];
				for (int i = 0; i < infos.Length; i++)
					names[i] = infos[i].Name;
			}
			return names;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataSite.GetObject/1"]/*' />
		public object GetObject(string name) {
			object value = null;

			// TypeDescriptor honours ICustomTypeDescriptor rows such as DataCubeRowView. An
			// unknown name returns null.
			PropertyDescriptor pd = TypeDescriptor.GetProperties(
				list[position])[name];
			if (pd != null)
				value = pd.GetValue(list[position]);
			return value;
		}

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="DataSite.GetFunction/1"]/*' />
		public IFunction GetFunction(string name) {
			// No functions are offered, so this always returns null.
			return null;
		}
	}
}
