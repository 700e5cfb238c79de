using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace JalveVex.Olap.Utilities
{
	/// <summary>
	/// Edits a property by picking one of the public concrete types, from the assembly of the
	/// property's type, that derive from it (e.g. OfficePainter and XPPainter for a Painter), and
	/// creating an instance of the type picked.
	/// </summary>
	public class FactoryTypeEditor : UITypeEditor
	{
		#region Methods

		/// <summary>
		/// The types are listed in a drop-down.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Shows the types and returns a new instance of the one picked, or the value itself when
		/// its own type is kept.
		/// </summary>
		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService) provider.GetService( typeof( IWindowsFormsEditorService ) );
			ListBox listBox = new ListBox();
			listBox.BorderStyle = BorderStyle.None;
			listBox.DisplayMember = "Name";
			listBox.Items.AddRange( GetTypes( context.PropertyDescriptor.PropertyType ) );
			if ( value != null )
			{
				listBox.SelectedItem = value.GetType();
			}
			listBox.Click += delegate { editorService.CloseDropDown(); };
			editorService.DropDownControl( listBox );

			Type type = (Type) listBox.SelectedItem;
			if ( type == null || value != null && type == value.GetType() )
			{
				return value;
			}
			return Activator.CreateInstance( type );
		}

		/// <summary>
		/// Returns the public, non-abstract types of the base type's assembly that derive from it
		/// and have a public parameterless constructor.
		/// </summary>
		private static object[] GetTypes( Type baseType )
		{
			ArrayList types = new ArrayList();
			foreach ( Type type in baseType.Assembly.GetTypes() )
			{
				if ( type.IsPublic && !type.IsAbstract && baseType.IsAssignableFrom( type ) && type.GetConstructor( Type.EmptyTypes ) != null )
				{
					types.Add( type );
				}
			}
			return types.ToArray();
		}

		#endregion
	}
}
