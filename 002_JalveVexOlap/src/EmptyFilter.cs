/*
 * A single shared IFilter that filters nothing. The private constructor allows only one instance,
 * which Filter returns, and IsFiltered is false for every value.
 */
namespace JalveVex.Olap {
	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="EmptyFilter"]/*' />
	public class EmptyFilter: IFilter {

		private EmptyFilter() {
		}

		private static EmptyFilter filter = new EmptyFilter();
/// <include file='doc/Members.xml' path='doc/Member[@MemberName="EmptyFilter.Filter"]/*' />
		public static EmptyFilter Filter { get { return filter; } }

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="EmptyFilter.IsFiltered/1"]/*' />
		public bool IsFiltered( object value) {
			return false;
		}
	}
}
