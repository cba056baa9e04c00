/*
 * A plot of X/Y points stored in one PointF array. Points are appended one at a time with Add, or
 * the whole set is replaced by plotY, where X becomes the index, or by plotXY. Date-based points
 * are stored as milliseconds since the object's zero time, and GetXRange(DateTime) converts them
 * back. Draw copies the points, maps them to screen space with ObjMatrix and draws them in the
 * Border colour, clipped to the graph's drawing area. plotXY and plotY call the graph's redraw
 * callback, Reset uses the stored one, and Add notifies nobody.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RennoMex.AlsaRa
{
    [TypeConverter(typeof(xyPlotTypeConverter))]
    public class xyPlot : GraphObject
    {
        /// <summary>
        /// Both constructors start it as an empty array. The Data setter can replace it with any
        /// array.
        /// </summary>
        private PointF[] curve;
        protected int linewidth;
        protected DashStyle linestyle;

        public PointF [] Data
        {
            get { return curve; }
            set { curve = value; }
        }
        public xyPlot()
        {
            linewidth = 1;
            linestyle = DashStyle.Solid;
            curve = new PointF[0];
        }
        public xyPlot(BitmapGraph bmGraph, GraphInvalidate ParentInval)
        {
            graph = bmGraph;
            Xaxis = bmGraph.xAxis;
            Yaxis = bmGraph.yAxis;
            invalidatefunction = ParentInval;
            linewidth = 1;
            linestyle = DashStyle.Solid;
            curve = new PointF[0];
        }
        /// <summary>
        /// Array.Resize copies the whole array on each call, so adding n points one by one costs
        /// time proportional to n squared.
        /// </summary>
        private void AddPointF(float X, float Y)
        {
            int n = curve.Length;
            Array.Resize(ref curve, n + 1);
            curve[n].X = X;
            curve[n].Y = Y;
        }
        /// <summary>
        /// Afterwards curve is the caller's own array, not a copy, so later changes to that array
        /// show up in the plot. Needs graph to be set, because the callback is read from it.
        /// </summary>
        public void plotXY( ref PointF[] array)
        {
            int n = array.Length;
            Array.Resize(ref curve, n);
            curve = array;
            GraphInvalidate g = graph.GetInvalidateFunction();
            if (g != null)                //invalidate panel
            {
                g();
            }
        }
        /// <summary>
        /// Fills curve with (index, value) pairs, so {5, 7} becomes the points (0,5) and (1,7).
        /// Needs graph to be set.
        /// </summary>
        public void plotY(ref float[] array)
        {
            int n = array.Length;
            Array.Resize(ref curve, n);
            for (int i = 0; i < n; i++)
            {
                curve[i].X = i;
                curve[i].Y =  array[i];
            }
            GraphInvalidate g = graph.GetInvalidateFunction();
            if (g != null)                //invalidate panel
            {
                g();
            }
        }
        public void Add(float X, float Y)
        {
            AddPointF(X,Y);
        }
        public void Add(double X, double Y)
        {
            AddPointF((float)X, (float)Y); 
        }
        /// <summary>
        /// X is milliseconds since zeroxdatetime, held as a float. Above 16,777,216 ms, about 4.7
        /// hours, a float can no longer hold every whole millisecond.
        /// </summary>
        public void Add(DateTime T, double Y)
        {
            TimeSpan ts = T.Subtract(zeroxdatetime);
            float x = (float)ts.TotalMilliseconds;
            AddPointF((float)x, (float)Y);
        }
        /// <summary>
        /// An empty curve gives 0 for both limits.
        /// </summary>
        public override void GetXRange(ref double Min, ref double Max)
        {
            float xmin = 0;
            float xmax = 0;
            if (curve.Length > 0)
            {
                xmin = curve[0].X;
                xmax = xmin;
            }
            for (int i = 0; i < curve.Length;i++ )
            {
                if (xmin>curve[i].X)
                {
                    xmin=curve[i].X;
                }
                if (xmax < curve[i].X)
                {
                    xmax = curve[i].X;
                }
            }
            Min=xmin;
            Max = xmax;
        }
        public override void GetYRange(ref double Min, ref double Max)
        {
            float ymin=0;
            float ymax=0;
            if (curve.Length > 0)
            {
                ymin = curve[0].Y;
                ymax = ymin;
            }
            for (int i = 0; i < curve.Length; i++)
            {
                if (ymin > curve[i].Y)
                {
                    ymin = curve[i].Y;
                }
                if (ymax < curve[i].Y)
                {
                    ymax = curve[i].Y;
                }
            }
            Min =ymin;
            Max = ymax;
        }
        /// <summary>
        /// Converts the millisecond range back to dates. One second is 10,000,000 ticks, so
        /// ticksperms is 10,000, and X = 1500 maps to zeroxdatetime plus 1.5 s.
        /// </summary>
        public override void GetXRange(ref DateTime Min, ref DateTime Max)
        {
            double xmin = 0;
            double xmax = 0;
            GetXRange(ref xmin, ref xmax);
            var d = new TimeSpan(0, 0, 1);
            double ticksperms = d.Ticks / 1000;
            TimeSpan minspan  = new TimeSpan((long)((xmin * ticksperms)));
            TimeSpan maxspan = new TimeSpan((long)(xmax * ticksperms));
            Min = zeroxdatetime.Add(minspan);
            Max = zeroxdatetime.Add(maxspan);
        }
        public double GetElapsedMilliSeconds(DateTime T)
        {
            TimeSpan ts = T.Subtract(zeroxdatetime);
            return ts.TotalMilliseconds;
        }
        public override void Reset()
        {
            Array.Resize(ref curve, 0);           //clear curve
            if (invalidatefunction != null)                //invalidate panel
            {
                invalidatefunction();
            }
        }
        /// <summary>
        /// Nothing is drawn unless there are at least two points, a transform is set and the plot
        /// is enabled.
        /// </summary>
        public override void Draw()
        {
            if (curve == null || ObjMatrix==null || !Enabled)
                return;

            if (curve.Length < 2)
            {
                return;
            }
            Graphics graphics = graph.Graphics;
            Pen pen = new Pen(Border, linewidth);
            pen.DashStyle = linestyle;

            // Transforming a clone leaves the stored data coordinates unchanged.
            PointF[] plotpoints = (PointF[])curve.Clone();
            ObjMatrix.TransformPoints(plotpoints);
            // The points are already in screen space, so the graphics transform is cleared. The
            // clip confines the curve to graph.DrawSpace.
            graphics.ResetTransform();
            graphics.SetClip(graph.DrawSpace);

            try
            {
                // A tension of 0 draws straight segments between the points. Any exception is
                // caught, and the curve is left undrawn.
                graphics.DrawCurve(pen, plotpoints, 0f);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Shifts each X so the points keep their absolute times. Moving the zero forward by one
        /// second turns X = 1500 into 500.
        /// </summary>
        public override void SetZeroXDateTime(DateTime ZeroTime)
        {
            TimeSpan ts = ZeroTime.Subtract(zeroxdatetime);
            for (int i = 0; i < curve.Length; i++)
            {
                curve[i].X -= (float)ts.TotalMilliseconds;
            }
            zeroxdatetime = ZeroTime;
        }
        public class xyPlotTypeConverter : TypeConverter
        {
            public xyPlotTypeConverter()
            {
            }
            public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
            {
                return TypeDescriptor.GetProperties(typeof(xyPlot));
            }
        }

    }
}
