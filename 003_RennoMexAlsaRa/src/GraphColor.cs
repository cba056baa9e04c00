/*
 * Holds a plotting colour plus a separate alpha value, and turns them into GDI+ brushes and pens
 * whose transparency comes from that alpha. Instances built without a colour take the next entry
 * of a static palette shared by every instance. Once that palette is used up, they fall back to
 * the standard colour list of the Color type converter, and ResetColorIndex restarts the sequence.
 * Setting Color or Alpha calls an optional callback so the owner can redraw. XmlColor carries the
 * colour through XML as an ARGB integer, and the nested converter lets a property grid expand the
 * object into its properties.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RennoMex.AlsaRa
{
    /// <summary>
    /// Summary description for GraphColor.
    /// </summary>
    [Serializable()]
    [XmlRoot("XmlDocRoot")]
    [TypeConverter(typeof(GraphColorTypeConverter))]
    public class GraphColor
    {
        private GraphInvalidate invalidatefunction;
        #region XML Graph
        /// <summary>
        /// The XML form of Color. The setter keeps only red, green and blue and takes alpha from
        /// the alpha field, so 0x80FF0000 with alpha 255 becomes opaque red. Unlike the Color
        /// property, it does not call the redraw callback.
        /// </summary>
        public int XmlColor
        {
            get
            {
                return color.ToArgb();
            }
            set
            {
                System.Drawing.Color c1 = System.Drawing.Color.FromArgb(value);
                color = System.Drawing.Color.FromArgb(
                            this.alpha, (int)c1.R, (int)c1.G, (int)c1.B);
            }
        }
        #endregion
        private int alpha = 255;

        private System.Drawing.Color color;
        static System.Drawing.Color[] ColorTable = { System.Drawing.Color.Blue, System.Drawing.Color.Red, 
                                         System.Drawing.Color.Lime, System.Drawing.Color.Cyan,
                                         System.Drawing.Color.Brown, System.Drawing.Color.Pink, 
                                         System.Drawing.Color.Gray, System.Drawing.Color.Black,
                                         System.Drawing.Color.DarkGreen,
                                         System.Drawing.Color.DarkOrange, 
                                         System.Drawing.Color.Gold, 
                                         System.Drawing.Color.LightBlue, 
                                         System.Drawing.Color.LightGreen,
                                         System.Drawing.Color.LightCoral,
                                         System.Drawing.Color.Orange
                                         };
        /// <summary>
        /// Next palette position. It is static, so it is shared by all instances, and only the
        /// parameterless constructor advances it.
        /// </summary>
        static int ColorIndex = 0;
        [XmlIgnore]
        public System.Drawing.Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
		        invalidate();
            }
        }
        public int Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                alpha = value;
                invalidate();
            }
        }
        /// <summary>
        /// Indices 0 to 14 pick from ColorTable. From index 15 on, GetColorFromList is used, so the
        /// sixteenth default-built instance gets standard colour 15, wrapped by the size of that
        /// list.
        /// </summary>
        public GraphColor()
        {
            if (ColorIndex < ColorTable.Length)
            {
                color = ColorTable[ColorIndex];
            }
            else
            {
                color = GetColorFromList(ColorIndex);
            }
            ColorIndex++;
        }
        public GraphColor(System.Drawing.Color SetColor)
        {
            color = SetColor;
        }
        static public void ResetColorIndex()
        {
            ColorIndex = 0;
        }
        public void SetInvalidateFunction(GraphInvalidate InvalidateFunction)
        {
            invalidatefunction = InvalidateFunction;
    }
        private void invalidate()
        {
            if (invalidatefunction != null)
            {
                invalidatefunction();
            }
        }
        /// <summary>
        /// Reads the standard values offered by the Color type converter and wraps Index by their
        /// count, so any non-negative index yields a colour.
        /// </summary>
        private System.Drawing.Color GetColorFromList(int Index)
        {
            TypeConverter TC = TypeDescriptor.GetConverter(typeof(System.Drawing.Color));
            TypeConverter.StandardValuesCollection CV = (TypeConverter.StandardValuesCollection)TC.GetStandardValues();
            int i = Index % CV.Count;
            System.Drawing.Color C = (System.Drawing.Color)CV[i];
            return C;
        }
        /// <summary>
        /// The Alpha property replaces whatever alpha color itself holds. The caller owns the
        /// returned brush and should dispose it.
        /// </summary>
        public System.Drawing.Brush CreateBrush()
        {
            return new System.Drawing.SolidBrush(
                        System.Drawing.Color.FromArgb(Alpha, color));
        }
        public System.Drawing.Pen CreatePen()
        {
            return new System.Drawing.Pen(CreateBrush());
        }
        public System.Drawing.Pen CreatePen(float Width)
        {
            return new System.Drawing.Pen(CreateBrush(), Width);
        }

        public override string ToString()
        {
            return "GraphColor";
        }
        /// <summary>
        /// Reporting property support and returning GraphColor's properties makes a property grid
        /// show this object as expandable, with ToString's text as its collapsed value.
        /// </summary>
        public class GraphColorTypeConverter : TypeConverter
        {
            public GraphColorTypeConverter()
            {
            }
            public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(typeof(GraphColor));
            }
        }
    }
}
