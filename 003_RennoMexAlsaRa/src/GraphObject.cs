/*
 * Base class for items drawn on a BitmapGraph. It keeps the graph, its two axes, a transform
 * matrix, an enabled flag, a border colour and a zero time for date-based X values. Draw, Reset
 * and the range and cursor queries are empty virtual methods that xyPlot overrides, and XmlInclude
 * lets XmlSerializer read and write that subclass through this base type. Changing Border or
 * Enabled calls the stored redraw callback, which comes from the graph's constructor argument or
 * from SetInvalidateFunction.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RennoMex.AlsaRa
{
    [XmlInclude(typeof(xyPlot))]
    [TypeConverter(typeof(GraphObjectTypeConverter))]
    public class GraphObject
    {
        #region XML Graph
        /// <summary>
        /// Write-only and excluded from XML. It assigns only the graph, not the axes or the redraw
        /// callback, so after deserialization those must be supplied separately before drawing.
        /// </summary>
        [XmlIgnore]
        public BitmapGraph Graph
        {
            set
            {
                graph = value;
            }
        }
        protected GraphInvalidate invalidatefunction;

        public DateTime XmlZeroXDateTime
        {
            get { return zeroxdatetime; }
            set { zeroxdatetime = value; }
        }

        /// <summary>
        /// Border is XmlIgnore, so this ARGB integer is the form the border colour takes in XML.
        /// </summary>
        public int XmlBorder
        {
            get
            {
                return border.ToArgb();
            }
            set
            {
                border = Color.FromArgb(value);
            }
        }
        #endregion
        #region Graph Features
        protected BitmapGraph graph;
        /// <summary>
        /// Reference instant for date-based X values, which xyPlot stores as milliseconds since
        /// this time.
        /// </summary>
        protected DateTime zeroxdatetime = new DateTime(2000, 01, 01);
        protected DateTime ZeroYDateTime = new DateTime(2000, 01, 01);
        private Color border = Color.DarkOliveGreen;
        [XmlIgnore]
        public Matrix ObjMatrix;
        [XmlIgnore]
        public GraphAxis Xaxis;
        [XmlIgnore]
        public GraphAxis Yaxis;
        [XmlIgnore]
        public Color Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
                if (invalidatefunction != null)
                {
                    invalidatefunction();
                }
            }
        }
        private Boolean enabled=true;
        public bool Enabled
        {
            get { return enabled; }
            set 
            { 
                enabled = value;
                if (invalidatefunction != null)
                {
                    invalidatefunction();
                }
            }
        }
        #endregion
        public GraphObject()
        {
	    }
        /// <summary>
        /// Takes the axes and the redraw callback from the graph once, at construction.
        /// </summary>
        public GraphObject(BitmapGraph bmGraph)
        {
            Xaxis = bmGraph.xAxis;
            Yaxis = bmGraph.yAxis;
            graph = bmGraph;
            invalidatefunction = bmGraph.GetInvalidateFunction();
        }
        public void SetInvalidateFunction(GraphInvalidate InvalidateFunction)
        {
            invalidatefunction = InvalidateFunction;
        }
        public virtual void SetZeroXDateTime(DateTime ZeroTime)
        {
            ZeroTime.Subtract(zeroxdatetime);
            zeroxdatetime = ZeroTime;
        }
        public virtual void Reset()
        {
        }
        public virtual void Draw()
        {
        }
        /// <summary>
        /// The base versions leave Min and Max as the caller passed them.
        /// </summary>
        public virtual void GetXRange(ref double Min, ref double Max)
        {
        }
        public virtual void GetYRange(ref double Min, ref double Max)
        {
        }
        public virtual void GetXRange(ref DateTime Min, ref DateTime Max)
        {
        }
        /// <summary>
        /// The base adds nothing and returns InfoList as given.
        /// </summary>
        public virtual List<GraphCursorInformation> GetVerticalCursorInformation(List<GraphCursorInformation> InfoList, double ScreenX, double ScreenY, bool AllRanges, String FormatStr)
        {
            return InfoList;
        }
        public class GraphObjectTypeConverter : TypeConverter
        {
            public GraphObjectTypeConverter()
            {
            }
            public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(typeof(GraphObject));
            }


        }
    }
}
