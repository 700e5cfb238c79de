using System;
using System.Drawing;
using System.ComponentModel;
using JalveVex.Olap.Utilities;

namespace JalveVex.Olap
{
    /// <summary>
    /// Represents a style attributes of the cell.
    /// </summary>
    public class CellStyle
    {        
        /// <summary>
        /// Each CellStyle creates its own default Font. ShouldSerializeFont compares against these
        /// same values.
        /// </summary>
        private Font font = new Font("Arial",10);
        private Color foreColor = Color.Black;
        private Color backColor = Color.White;
        private Color gradientBackColor = Color.Black;
        private Gradient gradient = Gradient.None;
        private Color progressBarColor = Color.Blue;
        private ContentAlignment contentAlignment = ContentAlignment.MiddleCenter;
        public CellStyle()
        {
        }
        /// <summary>
        /// Width as reported by Graphics.MeasureString with this style's font.
        /// </summary>
        public float GetStringWidth( Graphics graphics, string text ) 
        {
            return graphics.MeasureString( text, this.Font ).Width;
        }

        /// <summary>
        /// Gets or sets a cell font.
        /// </summary>
        [Serialization.XSerializable]
        public Font Font 
        {
            set 
            {
                // Null is rejected so GetStringWidth and the other drawing code can always rely on
                // a font.
                if (value==null)
                    throw new ArgumentNullException("Font");
                font = value; 
            }
            get { return font; }
        }
        /// <exclude />
        [ExcludeDocumentation]
        public bool ShouldSerializeFont()
        {
            // Font has no DefaultValue attribute, so this method marks it as non-default. Any
            // change of name, size or style, such as Arial 10 Bold, makes it serializable.
            return font.Name != "Arial" || font.Size != 10 || font.Style != FontStyle.Regular;
        }
        /// <summary>
        /// Gets or sets a cell fore color.
        /// </summary>
        [Serialization.XSerializable]
        [DefaultValue(typeof(Color), "Black")]
        public Color ForeColor 
        {
            set { foreColor = value; }
            get { return foreColor; }
        }
        /// <summary>
        /// Gets or sets a cell background color.
        /// In addition this propety is used as a start color if gradient style is used.
        /// </summary>
        [DefaultValue(typeof(Color), "White")]
        [Serialization.XSerializable]
        public Color BackColor 
        {
            set 
            {
                backColor = value;
            }
            get { return backColor; }
        }
        /// <summary>
        /// Gets or sets an end color if gradientBrush is used, else this property is ignored.
        /// </summary>
        [DefaultValue(typeof(Color), "Black")]        
        [Serialization.XSerializable]
        public Color GradientBackColor 
        {
            // End color of the gradient, paired with BackColor as the start color. It is unused
            // when Gradient is None.
            set { gradientBackColor = value; }
            get { return gradientBackColor; }
        }
        /// <summary>
        /// Gets or sets gradient style for a cell background.
        /// </summary>        
        [Serialization.XSerializable]
        [DefaultValue(Gradient.None)]
        public Gradient Gradient
        {
            set { gradient = value; }
            get { return gradient; }
        }

        /// <summary>
        /// Gets or sets color progress bar color if <see cref="DataFormat.ProgressBar"/> format is used.
        /// </summary>
        [DefaultValue(typeof(Color), "Blue")]
        [Serialization.XSerializable]
        public Color ProgressBarColor 
        {
            set { progressBarColor = value;}
            get { return progressBarColor; }
        }

        [Serialization.XSerializable]
        [DefaultValue( ContentAlignment.MiddleCenter )]
        public ContentAlignment ContentAlignment
        {
            set { this.contentAlignment = value; }
            get { return this.contentAlignment; }
        }
    }
}
