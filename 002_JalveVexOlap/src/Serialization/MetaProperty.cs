using System;
using System.ComponentModel;
using System.Reflection;

namespace JalveVex.Olap.Serialization
{
	/// <summary>
	/// Describes one property marked <see cref="XSerializableAttribute"/>: its name, type, value and
	/// whether its current value differs from the default.
	/// </summary>
	[ExcludeDocumentation]
	public class MetaProperty
	{
		#region Fields

		private PropertyInfo property;
		private DefaultValueAttribute defaultValue;
		private MethodInfo shouldSerialize;

		#endregion

		#region Constructors

		internal MetaProperty( PropertyInfo property )
		{
			this.property = property;
			defaultValue = (DefaultValueAttribute) Attribute.GetCustomAttribute( property, typeof( DefaultValueAttribute ) );
			shouldSerialize = property.ReflectedType.GetMethod( "ShouldSerialize" + property.Name,
				BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null );
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the property name; it names the attribute or element.
		/// </summary>
		public string Name
		{
			get
			{
				return property.Name;
			}
		}

		/// <summary>
		/// Gets the declared type of the property.
		/// </summary>
		public Type PropertyType
		{
			get
			{
				return property.PropertyType;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the property has a setter.
		/// </summary>
		public bool CanWrite
		{
			get
			{
				return property.CanWrite;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the value of the property on the target.
		/// </summary>
		public object GetValue( object target )
		{
			return property.GetValue( target, null );
		}

		/// <summary>
		/// Sets the value of the property on the target.
		/// </summary>
		public void SetValue( object target, object value )
		{
			property.SetValue( target, value, null );
		}

		/// <summary>
		/// Tells whether the value is to be written: a ShouldSerialize method of the property
		/// decides, else a value equal to the DefaultValue is left out, else it is always written.
		/// </summary>
		public bool ShouldSerializeValue( object target )
		{
			if ( shouldSerialize != null )
			{
				return (bool) shouldSerialize.Invoke( target, null );
			}
			if ( defaultValue != null )
			{
				return !Equals( defaultValue.Value, GetValue( target ) );
			}
			return true;
		}

		#endregion
	}
}
