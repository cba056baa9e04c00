/*
 * Holds a graph's background settings (two gradient colors, an angle and an image) and paints them
 * into the graph's drawing area. Changing a color or the angle calls the owning graph's invalidate
 * callback so the graph can redraw. The constructor that takes a graph also passes that callback
 * to both colors. A nested type converter exposes the properties for expansion in a property grid.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace RennoMex.AlsaRa
{
    [TypeConverter(typeof(GraphBackground.GraphBackgroundTypeConverter))]
    public class GraphBackground
    {
        #region fields

        GraphColor color1 = new GraphColor(Color.AliceBlue);
        GraphColor color2 = new GraphColor(Color.LemonChiffon);
        float angle;
        Bitmap image = new Bitmap(10, 10);

        /// <summary>
        /// Stays null when the parameterless constructor is used, and then invalidate and draw do
        /// nothing.
        /// </summary>
        private BitmapGraph graph;




        #endregion fields

        #region constructor

        public GraphBackground() { }
        public GraphBackground(BitmapGraph Graph)
        {
            graph = Graph;
            color1.SetInvalidateFunction(graph.GetInvalidateFunction());
            color2.SetInvalidateFunction(graph.GetInvalidateFunction());
        }

        #endregion constructor

        #region public properties

        [XmlIgnore]
        public BitmapGraph Graph
        {
            set
            {
                // A null value is ignored, so the previous graph stays attached. This setter only
                // stores the reference and does not pass the callback to the colors.
                if (value == null)
                    return;
                graph = value;
            }
        }
        [Description("Color1-Einstellungen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GraphColor Color1
        {
            get { return color1; }
            set
            {
                // A null value is ignored and triggers no invalidate.
                if (value == null)
                    return;
                color1 = value;
                invalidate();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Color2-Einstellungen")]
        public GraphColor Color2
        {
            get { return color2; }
            set
            {
                if (value == null)
                    return;
                color2 = value;
                invalidate();
            }
        }
        public float Angle
        {
            get { return angle; }
            set { angle = value; invalidate(); }
        }
        [XmlIgnore]
        public Bitmap Image
        {
            get
            {
                // Callers never get null from the getter, but the setter can still store null,
                // which makes draw skip the image.
                if (image == null)
                    return new Bitmap(1, 1);
                return image;
            }
            set
            {
                image = value;
            }
        }


        /// <summary>
        /// Fetches the callback on every call, so it follows whatever the graph currently returns.
        /// It is a no-op without a graph or a callback.
        /// </summary>
        private void invalidate()
        {
            if (graph == null)
                return;
            GraphInvalidate invalidate = graph.GetInvalidateFunction();
            if (invalidate != null)
                invalidate();
        }

        #endregion public properties

        #region Methods

        public void draw()
        {
            if (graph == null)
                return;
            Graphics g = graph.Graphics;
            RectangleF r = graph.DrawSpace;
            // Returns early on an empty or negative area, since a gradient brush can't be built on
            // a zero-sized rectangle.
            if (r.Height <= 0 || r.Width <= 0)
                return;
            if (image != null)
                g.DrawImage(image, r);
            // The gradient is filled over the image, so the image shows only where the gradient
            // colors are transparent.
            Brush br = new LinearGradientBrush(r, color1.Color, color2.Color, angle);
            g.FillRectangle(br, r);
        }

        public GraphBackground CopyGraphBackground(BitmapGraph NewGraph)
        {
            GraphBackground newgra = new GraphBackground(NewGraph);
            // Assigns through the setters, so the new graph is invalidated. The color objects and
            // the bitmap are shared with this instance, not duplicated.
            newgra.Color1 = Color1;
            newgra.Color2 = Color2;
            newgra.Angle = Angle;
            newgra.Image = image;
            return newgra;
        }

        public override string ToString()
        {
            return "GraphBackground";
        }
        public class GraphBackgroundTypeConverter : TypeConverter
        {
            public GraphBackgroundTypeConverter() { }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
                                              object value, Attribute[] attributes)
            {
                // Returns every property of GraphBackground regardless of the value or attribute
                // filter passed in.
                return TypeDescriptor.GetProperties(typeof(GraphBackground));
            }

        }
        #endregion Methods


    }
}
