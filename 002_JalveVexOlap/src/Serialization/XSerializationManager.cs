using System;
using System.IO;
using System.Xml;

namespace JalveVex.Olap.Serialization
{
	// SKELETON: the Serialization helper writes this class.
	public class XSerializationManager
	{
		public static void Write( object graph, XmlWriter writer ) { throw new NotImplementedException(); }
		public static void Write( object graph, Stream stream ) { throw new NotImplementedException(); }
		public static void Write( object graph, TextWriter writer ) { throw new NotImplementedException(); }
		public static void Write( object graph, string fileName ) { throw new NotImplementedException(); }
		public static object Read( XmlReader reader ) { throw new NotImplementedException(); }
		public static object Read( Stream stream ) { throw new NotImplementedException(); }
		public static object Read( TextReader reader ) { throw new NotImplementedException(); }
		public static object Read( string fileName ) { throw new NotImplementedException(); }
	}
}
