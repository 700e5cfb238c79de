using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace JalveVex.Olap.Utilities
{
	/// <summary>
	/// Converts an object whose type has a parameterless constructor marked
	/// <see cref="DesignConstructorAttribute"/> to an <see cref="InstanceDescriptor"/> of that
	/// constructor, so the designer can store it, and to the name of its type for display.
	/// </summary>
	public class GenericTypeConverter : TypeConverter
	{
		#region Methods

		/// <summary>
		/// Returns true for <see cref="InstanceDescriptor"/> and for the types the base converter
		/// handles.
		/// </summary>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			return destinationType == typeof( InstanceDescriptor ) || base.CanConvertTo( context, destinationType );
		}

		/// <summary>
		/// Converts the value to an <see cref="InstanceDescriptor"/> of its design constructor, or
		/// to the name of its type.
		/// </summary>
		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
		{
			if ( value != null && destinationType == typeof( InstanceDescriptor ) )
			{
				foreach ( ConstructorInfo constructor in value.GetType().GetConstructors() )
				{
					if ( constructor.IsDefined( typeof( DesignConstructorAttribute ), false ) )
					{
						return new InstanceDescriptor( constructor, new object[0] );
					}
				}
			}
			if ( value != null && destinationType == typeof( string ) )
			{
				return value.GetType().Name;
			}
			return base.ConvertTo( context, culture, value, destinationType );
		}

		#endregion
	}
}
