using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;

namespace JalveVex.Olap.Serialization
{
	/// <summary>
	/// Writes and reads the values of one type: a value that converts to text and back is an
	/// attribute; any other object is an element holding its [XSerializable] properties and, for a
	/// list, one <c>Item</c> element per entry.
	/// </summary>
	[ExcludeDocumentation]
	public class XSerializer
	{
		#region Fields

		internal const string ItemName = "Item";

		private TypeConverter converter;
		private XSerializeMode mode;

		#endregion

		#region Constructors

		internal XSerializer( Type type )
		{
			converter = TypeDescriptor.GetConverter( type );
			// Strings, numbers, enums, colours and fonts convert both ways and so are attributes.
			mode = converter.CanConvertFrom( typeof( string ) ) && converter.CanConvertTo( typeof( string ) )
				? XSerializeMode.Attribute : XSerializeMode.Element;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets whether the values of the type are written as attributes or as elements.
		/// </summary>
		public XSerializeMode Mode
		{
			get
			{
				return mode;
			}
		}

		#endregion

		#region Methods

		internal string ToText( object value )
		{
			return converter.ConvertToInvariantString( value );
		}

		internal object FromText( string text )
		{
			return converter.ConvertFromInvariantString( text );
		}

		/// <summary>
		/// Writes the members of the object into its open element: the text values as attributes
		/// first, then the objects and the list items as child elements. Null values and values
		/// at their defaults are left out.
		/// </summary>
		internal void Write( XmlWriter writer, object value, XSerializationManager manager )
		{
			ArrayList elements = new ArrayList();
			foreach ( MetaProperty property in manager.GetProperties( value ).Values )
			{
				object member = property.GetValue( value );
				if ( member == null || !property.ShouldSerializeValue( value ) )
				{
					continue;
				}
				XSerializer serializer = manager.GetSerializer( member.GetType(), property );
				if ( serializer.Mode == XSerializeMode.Attribute )
				{
					writer.WriteAttributeString( property.Name, serializer.ToText( member ) );
				}
				else
				{
					elements.Add( property );
				}
			}
			foreach ( MetaProperty property in elements )
			{
				manager.WriteObject( writer, property.Name, property.GetValue( value ), true );
			}
			IList list = value as IList;
			if ( list != null )
			{
				foreach ( object item in list )
				{
					manager.WriteObject( writer, ItemName, item, false );
				}
			}
		}

		/// <summary>
		/// Reads the members of the object from its element. Members are found by name, so their
		/// order does not matter, and an absent member keeps the value the constructor gave it.
		/// </summary>
		internal void Read( XmlElement element, object value, XSerializationManager manager )
		{
			foreach ( MetaProperty property in manager.GetProperties( value ).Values )
			{
				XmlAttribute attribute = element.Attributes[ property.Name ];
				XmlElement child = element[ property.Name ];
				if ( attribute != null )
				{
					property.SetValue( value, manager.GetSerializer( property.PropertyType, property ).FromText( attribute.Value ) );
				}
				else if ( child == null )
				{
					continue;
				}
				else if ( !child.HasAttribute( XSerializationManager.TypeAttribute ) )
				{
					// An element with only an id refers to an object written elsewhere in the document.
					int id = XmlConvert.ToInt32( child.GetAttribute( XSerializationManager.IdAttribute ) );
					object target = manager.GetObjectByID( id );
					if ( target != null )
					{
						property.SetValue( value, target );
					}
					else
					{
						manager.AddPendingReference( value, property, id );
					}
				}
				else
				{
					object current = property.GetValue( value );
					if ( current is IList && !property.CanWrite )
					{
						manager.ReadObject( child, current );
					}
					else
					{
						property.SetValue( value, manager.ReadObject( child, null ) );
					}
				}
			}
			IList list = value as IList;
			if ( list != null )
			{
				foreach ( XmlNode node in element.ChildNodes )
				{
					if ( node.Name == ItemName )
					{
						list.Add( manager.ReadObject( (XmlElement) node, null ) );
					}
				}
			}
		}

		#endregion
	}
}
