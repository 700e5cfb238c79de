/*
 * Builds the read-only property descriptors through which data binding reads DataCubeRowView rows.
 * The abstract base fixes the component type and makes every property read-only, non-resettable
 * and not serialized. Its two subclasses differ only in what GetValue returns. CreateProperties
 * puts the columns in a fixed order: first a caption column named after the view's dimension
 * caption, then one column per fact named after that fact's caption, and last a Child column.
 */
using System;
using System.ComponentModel;

namespace JalveVex.Olap
{
    internal abstract class ViewPropertyDescriptor : PropertyDescriptor
    {
        public ViewPropertyDescriptor(string name)
            : base(name, new Attribute[] { })
        {

        }

        public override Type ComponentType
        {
            get
            {
                return typeof(DataCubeRowView);
            }
        }
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
        public override bool CanResetValue(object component)
        {
            return false;
        }
        public override void ResetValue(object component)
        {
        }
        public override void SetValue(object component, object value)
        {
            throw new NotImplementedException();
        }
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
        public static PropertyDescriptorCollection CreateProperties(DataCubeView view)
        {
            PropertyDescriptorCollection descriptors = new PropertyDescriptorCollection(new PropertyDescriptor[] { });
            // With no DataCube the view's Dimension is never read, and the collection holds only
            // the Child column.
            if (view.DataCube != null)
            {
                string dimName = view.Dimension.Caption;
                descriptors.Add(new CaptionPropertyDescriptor(dimName));
                foreach (Field fact in view.DataCube.Facts)
                {
                    descriptors.Add(new FactPropertyDescriptor(fact.Caption));
                }
            }
            descriptors.Add(new ChildViewPropertyDescriptor("Child"));
            return descriptors;
        }
    }
    internal class ChildViewPropertyDescriptor : ViewPropertyDescriptor
    {
        public ChildViewPropertyDescriptor(string name)
            : base(name)
        {

        }
        public override Type PropertyType
        {
            get
            {
                return typeof(IBindingList);
            }
        }
        /// <summary>
        /// Returns the row's child view. Because PropertyType is IBindingList, binding treats this
        /// column as a nested list rather than a scalar value. A component that is not a row raises
        /// ArgumentException.
        /// </summary>
        public override object GetValue(object component)
        {
            DataCubeRowView dataRow = component as DataCubeRowView;
            if (dataRow == null)
                throw new ArgumentException(Localization.Language.CurrentLanguage.GetString("DataCubeView", "ErrorRowViewType", "Component must have DataCubeRowView type"), "component");
            return dataRow.CreateChildView();
        }
    }
}
