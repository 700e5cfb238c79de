/*
 * Read-only descriptor that exposes a DataCubeRowView's Caption as a string property;
 * CreateProperties names it after the view's dimension caption.
 */
using System;
using System.ComponentModel;

namespace JalveVex.Olap
{
    internal class CaptionPropertyDescriptor : ViewPropertyDescriptor
    {
        public CaptionPropertyDescriptor ( string name ) : base( name ) {}
        public override Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }
        
        /// <summary>
        /// Any component that is not a DataCubeRowView, null included, raises ArgumentException
        /// with a localized message.
        /// </summary>
        public override object GetValue(object component)
        {
            DataCubeRowView dataRow = component as DataCubeRowView;
            if (dataRow==null)
                throw new ArgumentException(Localization.Language.CurrentLanguage.GetString("DataCubeView", "ErrorRowViewType", "Component must have DataCubeRowView type"), "component");
            return dataRow.Caption;
        }
    }
}
