using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

namespace JalveVex.Olap.Serialization
{
	/// <summary>
	/// Writes an object graph as XML and reads it back. The graph is the element <c>root</c>;
	/// each object element carries its <c>type</c> (the full type name) and an <c>id</c>, given
	/// in document order from 1; the [XSerializable] properties of an object are its attributes
	/// (text values) and child elements named after the property (objects); list entries are
	/// <c>Item</c> elements without an id. An object met a second time is written as an element
	/// holding only its id.
	/// </summary>
	[ExcludeDocumentation]
	public class XSerializationManager : IXSerializationManager
	{
		#region Fields

		internal const string TypeAttribute = "type";
		internal const string IdAttribute = "id";
		private const string RootName = "root";

		private Hashtable objects = new Hashtable();
		private Hashtable ids = new Hashtable( new IdentityComparer() );
		private Hashtable pending = new Hashtable();

		#endregion

		#region Constructors

		private XSerializationManager()
		{
		}

		#endregion

		#region Write

		/// <summary>
		/// Writes the graph as a whole document and flushes the writer, which is left open.
		/// </summary>
		public static void Write( object graph, XmlWriter writer )
		{
			writer.WriteStartDocument( true );
			new XSerializationManager().WriteObject( writer, RootName, graph, true );
			writer.WriteEndDocument();
			writer.Flush();
		}

		/// <summary>
		/// Writes the graph to the stream in UTF-8; the stream is left open.
		/// </summary>
		public static void Write( object graph, Stream stream )
		{
			Write( graph, new XmlTextWriter( stream, Encoding.UTF8 ) );
		}

		/// <summary>
		/// Writes the graph to the text writer; the writer is flushed and left open.
		/// </summary>
		public static void Write( object graph, TextWriter writer )
		{
			Write( graph, new XmlTextWriter( writer ) );
		}

		/// <summary>
		/// Writes the graph to the file, which is created or overwritten.
		/// </summary>
		public static void Write( object graph, string fileName )
		{
			using ( FileStream stream = new FileStream( fileName, FileMode.Create ) )
			{
				Write( graph, stream );
			}
		}

		internal void WriteObject( XmlWriter writer, string name, object value, bool identified )
		{
			writer.WriteStartElement( name );
			int id = identified ? GetObjectID( value ) : 0;
			if ( id != 0 )
			{
				writer.WriteAttributeString( IdAttribute, XmlConvert.ToString( id ) );
			}
			else
			{
				writer.WriteAttributeString( TypeAttribute, value.GetType().FullName );
				if ( identified )
				{
					id = ids.Count + 1;
					RegisterObjectID( value, id );
					writer.WriteAttributeString( IdAttribute, XmlConvert.ToString( id ) );
				}
				GetSerializer( value.GetType() ).Write( writer, value, this );
			}
			writer.WriteEndElement();
		}

		#endregion

		#region Read

		/// <summary>
		/// Reads a graph from a document written by <see cref="Write(object, XmlWriter)"/>.
		/// </summary>
		public static object Read( XmlReader reader )
		{
			XmlDocument document = new XmlDocument();
			document.Load( reader );
			return new XSerializationManager().ReadObject( document.DocumentElement, null );
		}

		/// <summary>
		/// Reads a graph from the stream.
		/// </summary>
		public static object Read( Stream stream )
		{
			return Read( new XmlTextReader( stream ) );
		}

		/// <summary>
		/// Reads a graph from the text reader.
		/// </summary>
		public static object Read( TextReader reader )
		{
			return Read( new XmlTextReader( reader ) );
		}

		/// <summary>
		/// Reads a graph from the file with this path.
		/// </summary>
		public static object Read( string fileName )
		{
			using ( FileStream stream = new FileStream( fileName, FileMode.Open, FileAccess.Read ) )
			{
				return Read( stream );
			}
		}

		/// <summary>
		/// Reads the object of the element into value, or into a new object of the element's type
		/// when value is null. The id is registered once the members are read.
		/// </summary>
		internal object ReadObject( XmlElement element, object value )
		{
			if ( value == null )
			{
				value = Activator.CreateInstance( FindType( element.GetAttribute( TypeAttribute ) ) );
			}
			GetSerializer( value.GetType() ).Read( element, value, this );
			if ( element.HasAttribute( IdAttribute ) )
			{
				RegisterObjectID( value, XmlConvert.ToInt32( element.GetAttribute( IdAttribute ) ) );
			}
			return value;
		}

		private static Type FindType( string name )
		{
			// The library's own types first; any other name must be one Type.GetType can load.
			Type type = typeof( XSerializationManager ).Assembly.GetType( name );
			return type != null ? type : Type.GetType( name, true );
		}

		#endregion

		#region IXSerializationManager

		/// <summary>
		/// Gets the serializer of a property's value: text is converted by the property's declared
		/// type, an object is written by its own type.
		/// </summary>
		public XSerializer GetSerializer( Type type, MetaProperty property )
		{
			XSerializer serializer = GetSerializer( property.PropertyType );
			return serializer.Mode == XSerializeMode.Attribute ? serializer : GetSerializer( type );
		}

		/// <summary>
		/// Gets the serializer of the type.
		/// </summary>
		public XSerializer GetSerializer( Type type )
		{
			return new XSerializer( type );
		}

		/// <summary>
		/// Keeps the property of obj pending until an object with the id is registered.
		/// </summary>
		public void AddPendingReference( object obj, MetaProperty descriptor, int id )
		{
			ArrayList waiting = (ArrayList) pending[ id ];
			if ( waiting == null )
			{
				waiting = new ArrayList();
				pending[ id ] = waiting;
			}
			waiting.Add( new DictionaryEntry( obj, descriptor ) );
		}

		/// <summary>
		/// Registers the object under the id and sets the references that wait for it.
		/// </summary>
		public void RegisterObjectID( object obj, int id )
		{
			objects[ id ] = obj;
			ids[ obj ] = id;
			ArrayList waiting = (ArrayList) pending[ id ];
			if ( waiting != null )
			{
				pending.Remove( id );
				foreach ( DictionaryEntry entry in waiting )
				{
					( (MetaProperty) entry.Value ).SetValue( entry.Key, obj );
				}
			}
		}

		/// <summary>
		/// Gets the object registered under the id, or null.
		/// </summary>
		public object GetObjectByID( int id )
		{
			return objects[ id ];
		}

		/// <summary>
		/// Gets the id of this very object, or 0 when it has none.
		/// </summary>
		public int GetObjectID( object obj )
		{
			object id = ids[ obj ];
			return id == null ? 0 : (int) id;
		}

		/// <summary>
		/// Gets the [XSerializable] properties of the target: a table of <see cref="MetaProperty"/>
		/// by property name.
		/// </summary>
		public Hashtable GetProperties( object target )
		{
			Hashtable properties = new Hashtable();
			foreach ( PropertyInfo property in target.GetType().GetProperties( BindingFlags.Public | BindingFlags.Instance ) )
			{
				if ( property.IsDefined( typeof( XSerializableAttribute ), true ) )
				{
					properties[ property.Name ] = new MetaProperty( property );
				}
			}
			return properties;
		}

		#endregion

		#region IdentityComparer

		/// <summary>
		/// Compares by reference: equal but distinct objects, such as two black borders, keep
		/// their own ids.
		/// </summary>
		private class IdentityComparer : IEqualityComparer
		{
			bool IEqualityComparer.Equals( object x, object y )
			{
				return x == y;
			}

			int IEqualityComparer.GetHashCode( object obj )
			{
				return RuntimeHelpers.GetHashCode( obj );
			}
		}

		#endregion
	}
}
