/*
 * Describes how a line is stroked, as a GraphColor, a dash style and a width, and builds a
 * matching pen. The colour starts as opaque black and cannot be set to null. The nested converter
 * lets a property grid expand a line into these settings.
 */
using System;
using System.ComponentModel;

namespace RennoMex.AlsaRa
{
    /// <summary>
    /// Summary description for GraphLine.
    /// </summary>
    [TypeConverter(typeof(GraphLineTypeConverter))]
    public class GraphLine
    {
	    /// <summary>
	    /// Built with an explicit colour, so it does not advance GraphColor's shared palette index.
	    /// </summary>
	    private GraphColor color = new GraphColor(System.Drawing.Color.Black);
        /// <summary>
        /// Defaults to DashStyle.Solid, the enum's zero value.
        /// </summary>
        private System.Drawing.Drawing2D.DashStyle style;
        private float width = 1;
        public GraphColor Color
        {
            get { return color; }
            set 
            {
                // Null is ignored, so CreatePen can always rely on color being present.
                if (value != null)
                {
                    color = value;
                }
            }
        }
        public System.Drawing.Drawing2D.DashStyle Style
        {
            get { return style; }
            set { style = value; }
        }
        public float Width
        {
            get { return width; }
            set { width = value; }
        }
        public override string ToString()
        {
            return "GraphLine";
        }
	    public GraphLine()
	    {
	    }
        public GraphLine(System.Drawing.Color LineColor)
	    {
		    // Changes the existing GraphColor rather than replacing it. No redraw callback has
		    // been set on it yet, so nothing is notified.
		    color.Color=LineColor;
	    }
        public GraphLine(System.Drawing.Color LineColor, System.Drawing.Drawing2D.DashStyle LineStyle)
        {
            color.Color = LineColor;
            style = LineStyle;
        }
        /// <returns>the created pen. It should be disposed after usage!</returns>
        public System.Drawing.Pen CreatePen()
        {
            // The brush carries GraphColor's Alpha, so the pen's transparency follows that value
            // together with width and style.
            System.Drawing.Brush brush = color.CreateBrush();
            System.Drawing.Pen pen = new System.Drawing.Pen(brush, width);
            // The pen keeps its own copy of the brush, so the brush can be released here.
            brush.Dispose();
            pen.DashStyle = style;
            return pen;
        }
        public class GraphLineTypeConverter : TypeConverter
        {
            public GraphLineTypeConverter()
            {
            }
            public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(typeof(GraphLine));
            }


        }
    }
}
