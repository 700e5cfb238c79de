/*
 * Holds the horizontal and vertical line colors used for cell borders. Both default to black and
 * are marked for XSerializable serialization with Black as their default value.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace JalveVex.Olap
{
    public class CellBorder
    {
        private System.Drawing.Color horizontalLineColor = System.Drawing.Color.Black;
        private System.Drawing.Color verticalLineColor = System.Drawing.Color.Black;

        public CellBorder()
        {
        }
        public CellBorder(System.Drawing.Color horizontalLineColor, System.Drawing.Color verticalLineColor)
        {
            this.horizontalLineColor = horizontalLineColor;
            this.verticalLineColor = verticalLineColor;
        }

        [Serialization.XSerializable]
        [DefaultValue(typeof(Color), "Black")]
        public Color HorizontalLineColor
        {
            set
            {
                this.horizontalLineColor = value;
            }
            get
            {
                return this.horizontalLineColor;
            }
        }

        [DefaultValue(typeof(Color), "Black")]
        [Serialization.XSerializable]
        public Color VerticalLineColor
        {
            set
            {
                this.verticalLineColor = value;
            }
            get
            {
                return this.verticalLineColor;
            }
        }

        /// <exclude/>
        [ExcludeDocumentation]
        public override bool Equals(object obj)
        {
            // Colors compare by ARGB value, so the named Color.Black equals Color.FromArgb(255, 0,
            // 0, 0) even though Color.Equals treats them as different. Anything that is not a
            // CellBorder falls back to base.Equals.
            CellBorder border = obj as CellBorder;
            if (border != null)
            {
                return border.VerticalLineColor.ToArgb() == this.VerticalLineColor.ToArgb() &&
                    border.HorizontalLineColor.ToArgb() == this.HorizontalLineColor.ToArgb();
            }
            return base.Equals(obj);
        }
        /// <exclude/>
        [ExcludeDocumentation]
        public override int GetHashCode()
        {
            // A constant hash keeps equal borders hashing alike whatever their colors; hashed
            // collections then tell borders apart by Equals alone.
            return 0;
        }
        /// <summary>
        /// Returns a new instance on each get, so changing the colors of one result leaves every
        /// other caller's border unchanged.
        /// </summary>
        public static CellBorder Black
        {
            get
            {
                return new CellBorder();
            }
        }
    }
}
