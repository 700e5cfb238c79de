namespace JalveVex.Olap {
using System;
	
	/// <include file='doc/Members.xml' path='doc/Member[@MemberName="ExcludeDocumentationAttribute"]/*' />
	[
	ExcludeDocumentation
	]
	public class ExcludeDocumentationAttribute : Attribute {

/// <include file='doc/Members.xml' path='doc/Member[@MemberName="ExcludeDocumentationAttribute.#ctor"]/*' />
		public ExcludeDocumentationAttribute() {
		}
	}
}
