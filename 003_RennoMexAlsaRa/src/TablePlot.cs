/*
 * Turns a DataTable of timestamped rows into one plotted curve per distinct Description and draws
 * those curves on a BitmapGraph. GenerateCurves must run before drawing or range queries. It first
 * lets GetCurveParameters count rows per name, find the earliest UTC and set the shared zero time.
 * A second pass then fills each curve with (milliseconds since that zero, Value) points, plus the
 * marked rows of DISTURB curves. Draw transforms copies of the points to screen pixels with
 * ObjMatrix and paints them, leaving gaps where the time step jumps. GetVerticalCursorInformation
 * reads each enabled curve at a screen x and also feeds the name labels that the StringPlot draws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using RennoMex.CommonLib;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;

namespace RennoMex.AlsaRa
{
    /// <summary>
    /// The property grid is given the property descriptors of the xyPlot type rather than those of
    /// TablePlot itself.
    /// </summary>
    [TypeConverter(typeof(TablePlot.TablePlotTypeConverter))]
    public class TablePlot : GraphObject
    {
        /// <summary>
        /// Makes a TablePlot show expandable properties in designers and property grids.
        /// </summary>
        public class TablePlotTypeConverter : TypeConverter
        {
            /// <summary>
            ///  Reports whether this object supports properties.
            /// </summary>
            public override Boolean GetPropertiesSupported(ITypeDescriptorContext context)
            {
                // Indicate that this type supports properties.
                return true;
            }


            /// <summary>
            ///  Returns the collection of properties for this type.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] attributes)
            {
                // Create a collection object to hold property descriptors.
                PropertyDescriptorCollection propertyCollectionPD = TypeDescriptor.GetProperties(typeof(xyPlot));

                // Return the collection.
                return propertyCollectionPD;
            }
        }
        /// <summary>
        /// Per-curve count of rows with Event equal to 1, collected only for DISTURB curves; it
        /// sizes each such curve's Points array.
        /// </summary>
        private List<int> nummarkedpoints = new List<int>();
        /// <summary>
        /// Per-curve count of all rows, including rows whose Value is null. Its Count is the curve
        /// count that Draw and the range methods loop over.
        /// </summary>
        private List<int> curvepoints = new List<int>();
        /// <summary>
        /// Curve names in the order they first appear in the table. A name's position here is its
        /// curve index, and so also its index into SourceTypes and MinInterruptDelays.
        /// </summary>
        private List<string> namelist = new List<string>();
        /// <summary>
        /// Unit of the first row seen for each curve, indexed like namelist; cursor rows show it in
        /// brackets after the name.
        /// </summary>
        private List<string> unitlist = new List<string>();

        private PlotCurve[] curves = null; //x/y coordinates of the curve
        private DataTable datasource = null;

        /// <summary>
        /// Pen width for line, step, point and mark drawing; vertical bars always use a 1 pixel
        /// pen.
        /// </summary>
        private int linewidth = 1;

        private StringPlot stringplot = null;

        /// <summary>
        /// When set, VALUE curves are drawn in groups of four points, and DISTURB lines become
        /// short vertical ticks.
        /// </summary>
        private bool overviewmode = false;
        public DataTable DataSource { get { return datasource; } set { datasource = value; } }
        /// <summary>
        /// Reports 0 until curves have been assigned or generated.
        /// </summary>
        public int CurvesNum { get { if (curves == null) { return 0; } return curves.Length; } }
        public StringPlot StringPlot { get { return stringplot; } }
        public int LineWidth { get { return linewidth; } set { linewidth = value; } }

        public bool OverviewMode { get { return overviewmode; } set { overviewmode = value; } }

        public PlotCurve[] Curves { get { return curves; } set { curves = value; } }

        //=======================================================

        public TablePlot() : base()
        {
        }

        /// <summary>
        /// Creates new tablePlot with reference to parent graph and parent's invalidation function
        /// </summary>
        /// <param name="bmGraph">Parent graph - must not be null</param>
        /// <param name="ParentInval">method that is called to advice the parent to reinvalidate</param>

        public TablePlot(BitmapGraph bmGraph, GraphInvalidate ParentInval)
            : base()
        {
            // Runs before the null check, so it also happens when bmGraph is null.
            GraphColor.ResetColorIndex();
            //graphic properties
            if (bmGraph == null)
            {
                // Without a graph, the axes, invalidation callback and stringplot stay unset, and
                // Draw returns at its null check.
                return;
            }

            graph = bmGraph;
            this.Xaxis = bmGraph.xAxis;
            this.Yaxis = bmGraph.yAxis;

            this.invalidatefunction = ParentInval; //method to trigger invalidation of window

            // Later code casts Xaxis.GraphFormat to GraphDateTimeFormat, so the x axis is switched
            // to date-time formatting here.
            Xaxis.FormatType = FormatType.DATETIME;
            Xaxis.GraphFormat.AutoScale = true;
            Yaxis.GraphFormat.AutoScale = true;

        // The StringPlot shares the parent graph and invalidation callback; it draws the curve
        // names filled in by GetNamesInfo.
        stringplot = new StringPlot(bmGraph, ParentInval);
        }

        private bool IsNameInList(string Name, List<string> cNames)
        {
            // Compares with the string equality used by List.IndexOf, so names differing only in
            // case count as different.
            if (cNames.IndexOf(Name) >= 0)
                return true;
            return false;
        }

        private int GetIndexOfName(string Name, List<string> cNames)
        {
            int idx = -1;
            // Returns the first matching position, or -1 when the name is absent.
            idx = cNames.IndexOf(Name);
            return idx;
        }

        private void GetCurveParameters(List<PlotCurve.SourceValueType> SourceTypes)
        {
            // Starting at the current time means the zero time is never later than now. If the
            // table is empty or all rows lie in the future, now itself gets truncated.
            DateTime dt = DateTime.Now;
            curvepoints = new List<int>();
            nummarkedpoints = new List<int>();
            List<string> cNames = new List<string>();
            List<string> cUnits = new List<string>();
            foreach (DataRow dr in DataSource.Rows)
            {
                string name = dr["Description"].ToString();
                string unit = dr["Unit"].ToString();
                // The UTC column must hold non-null DateTime values, or this cast throws.
                DateTime tim = (DateTime)dr["UTC"];
                if (tim < dt)
                    dt = tim;

                int idx = GetIndexOfName(name, cNames);
                if (idx < 0)
                {
                    curvepoints.Add(1);
                    // Marked counts start at 0, so a DISTURB curve's Points array holds one slot
                    // per marked row.
                    nummarkedpoints.Add(0);
                    cNames.Add(name);
                    cUnits.Add(unit);
                    // A new name gets the next free index, so curve indices follow the order of
                    // first appearance in the table.
                    idx = curvepoints.Count - 1;
                }
                else
                {
                    curvepoints[idx]++;
                }
                // SourceTypes is indexed by that first-appearance order and must have an entry for
                // every distinct Description.
                if( SourceTypes[idx] == PlotCurve.SourceValueType.DISTURB)
                { 
                    // Event must be stored as Int16; it is read only for DISTURB curves.
                    Int16 dist = (Int16)dr["Event"];
                    if (dist == 1)
                        nummarkedpoints[idx]++;
                }
            }
  
            GraphDateTimeFormat gdtf = (GraphDateTimeFormat)Xaxis.GraphFormat;
            TimeSpanType tst = gdtf.TruncateMode; ;
            // Moves the earliest time down to the axis truncate unit, so x coordinates start from
            // a rounded instant.
            dt = EnhancedDateTime.Truncate(tst, dt);
            // For ranges longer than one day, the zero is further snapped to that day's midnight;
            // for example, an earliest row at 14:37:22 gives a zero at 00:00:00.
            if (gdtf.GetTimeRange().TotalDays > 1)
                dt = new DateTime(dt.Year, dt.Month, dt.Day);
            
            // Every x coordinate built in GenerateCurves is milliseconds after this instant, and
            // the axis gets the same zero so its labels match.
            zeroxdatetime = dt;
            Xaxis.GraphFormat.Zerodatetime = zeroxdatetime;
            namelist = cNames;
            unitlist = cUnits;
        }

        private void GetNamesInfo()
        {
            // Label placement depends on the axes, so nothing is done before the constructor has
            // set them.
            if (Xaxis == null)
                return;
            List<GraphCursorInformation> Infolist = new List<GraphCursorInformation>();
            // Names-only cursor data taken at x = PaintSpace90 supplies each enabled curve's name,
            // colour and value at the right edge.
            Infolist = this.GetVerticalCursorInformation(Infolist, this.Xaxis.PaintSpace90, 0, true, string.Empty);
            // The last entry is the timestamp row, not a curve, so it gets no label.
            int numcurves = Infolist.Count - 1;
            stringplot.NameList = new string[numcurves];
            stringplot.NameCoordinates = new PointF[numcurves];
            stringplot.CurveEnabled = new bool[numcurves];
            stringplot.NameColors = new GraphColor[numcurves];
            stringplot.OffsetX = 40;
            // Margins are recalculated before the label positions are copied.
            graph.CalcMargins();
            for (int i = 0; i < numcurves; i++)
            {
                stringplot.NameList[i] = Infolist[i].CurveName;
                stringplot.NameCoordinates[i].X = Xaxis.PaintSpace90;
                // The label sits at the curve's physical y value at that x, so each name lines up
                // with its curve's end.
                stringplot.NameCoordinates[i].Y = Infolist[i].PhysY;
                stringplot.CurveEnabled[i] = true;
                stringplot.NameColors[i] = new GraphColor( Infolist[i].FontColor);
            }

        }

        public void GenerateCurves(List<PlotCurve.SourceValueType> SourceTypes, List<TimeSpan> MinInterruptDelays)
        {
            // Must run first: it sets namelist, curvepoints, unitlist and zeroxdatetime, which
            // everything below reads.
            GetCurveParameters(SourceTypes);
            int numcurves = namelist.Count;
            int[] nextcoorindex = new int[numcurves];           //coordinate index for linking into curve
            int[] nexteventdist = new int[numcurves];
            curves = PlotCurve.CreateNewPlotCurves(curves, curvepoints);
            for (int j = 0; j < numcurves; j++)
            {
                nextcoorindex[j] = 0;
                curves[j].EventList.Clear();
                curves[j].SourceType = SourceTypes[j];
                // EVENT curves are never split at gaps, because IsInterrupted returns false
                // whenever DisableInterrupted is false; all other types can be broken where the
                // time step jumps.
                if (SourceTypes[j] == PlotCurve.SourceValueType.EVENT)
                {
                    curves[j].DisableInterrupted = false;
                }
                else
                {
                    curves[j].DisableInterrupted = true;
                }
                // MinInterruptDelays is indexed like SourceTypes and needs one entry per curve.
                curves[j].MinInterruptDelay = MinInterruptDelays[j];
                if (curves[j].SourceType == PlotCurve.SourceValueType.DISTURB)
                {
                    int curvelength = nummarkedpoints[j];
                    // One slot per row with Event 1. Marked rows whose Value is null are skipped
                    // below, so their slots keep the default (0,0) point.
                    curves[j].Points = new PointF[curvelength];
                }
            }
            foreach (DataRow dr in DataSource.Rows)
            {
                //string to get curve index by name in list
                string name = dr["Description"].ToString();

                //get index for name in list and  Curve field to assign entry
                int curveindex = GetIndexOfName(name, namelist);
                // Every name was added to namelist from these same rows, so the index is found as
                // long as the table is unchanged between the two passes.
                PlotCurve currentcurve = curves[curveindex];
                int eventIndex = 0;
                if (currentcurve.SourceType == PlotCurve.SourceValueType.EVENT)
                {
                    // EVENT curves use the Unit text as the event label; each distinct text gets
                    // the next index. For example, "On", "Off", "On" give indices 0, 1, 0.
                    eventIndex = currentcurve.EventList.IndexOf(dr["Unit"].ToString());
                    if (eventIndex < 0)
                    {
                        eventIndex = currentcurve.EventList.Count;
                        currentcurve.EventList.Add(dr["Unit"].ToString());
                    }
                }

                //format the curves depending on type of value source
                currentcurve.SourceType = SourceTypes[curveindex];
                // EVENT curves are always drawn as points, whatever CurveType was set before.
                if (currentcurve.SourceType == PlotCurve.SourceValueType.EVENT)
                    currentcurve.CurveType = CurveType.XY_POINT;
                currentcurve.Description = name;
                DateTime dt = (DateTime)dr["UTC"];
                TimeSpan ts = dt.Subtract(zeroxdatetime);
                // Stored as float milliseconds from the zero time. For example, a row 2.5 s after
                // the zero gets x = 2500.
                float milliSecs = (float)ts.TotalMilliseconds;

                // Rows with a null Value add no point and do not advance the write index for their
                // curve.
                if (dr["Value"] != DBNull.Value)
                {
                    double val = (double)dr["Value"];

                    // Points are written in table order, so the table should list each curve's
                    // rows by ascending time; the binary searches and gap tests assume ascending
                    // x.
                    int index = nextcoorindex[curveindex];
                    currentcurve.Curve[index] = new PointF(milliSecs, (float)val);
                    currentcurve.EventIndex[index] = eventIndex;
                    if (index == 0)
                    {
                        // Slot 1 gets a copy of the first point and is overwritten when the second
                        // value arrives. A curve with one value therefore still has two equal
                        // points for the drawers.
                        currentcurve.Curve[index + 1] = currentcurve.Curve[index];     //duplicate first entry
                    }
                    if (currentcurve.SourceType == PlotCurve.SourceValueType.DISTURB)
                    {
                        short Event = (Int16)dr["Event"];
                        int dist = nexteventdist[curveindex];
                        if (Event == 1)
                        {
                            // The marked point is the same point just stored in Curve, so marks
                            // sit exactly on the curve.
                            currentcurve.Points[dist] = currentcurve.Curve[index];
                            nexteventdist[curveindex]++;
                        }
                    }
                    nextcoorindex[curveindex]++;

                }
            }
            // Labels are refreshed against the new curves before the graph is reset.
            GetNamesInfo();
            graph.Reset();
        }
        /// <summary>
        /// Binary search for Value over the x coordinates, which must be ascending. It returns the
        /// Y of the last probed index, not the nearest point. Example: x = 0,10,20,30 and Value 15
        /// probe index 1, then 2, and return the Y at x = 20; fewer than two points give 0.
        /// </summary>
        private float GetY(float Value, PointF[] curve)
        {
            int currIndex = 0;
            int nextIndex = curve.Length - 1;
            if (nextIndex < 1)
                return 0;

            //do a simple binary search for find the closest out of maxn sets
            //whick x coordinate is the closest
            float f = 0;
            int i = (currIndex + nextIndex) / 2;
            while (nextIndex > currIndex + 1)
            {
                i = (currIndex + nextIndex) / 2;
                f = curve[i].X;
                if (Value > f)
                    currIndex = i;
                else
                    nextIndex = i;
            }
            return curve[i].Y;
        }
        
        private void AdjustYValues()
        {
            GetNamesInfo();
        }

        /// <summary>
        /// Decides whether the segment after point Index spans a gap, working in screen pixels. dt1
        /// is the previous step, raised to at least the minimum delay, and dt2 is the next step.
        /// Example: min 10, previous 8, next 25 gives 25 &gt; 21, so interrupted. The first
        /// DeltaIndex points are never interrupted.
        /// </summary>
        private bool IsInterrupted(int CurveIndex, PointF[] ScaledCurve, int Index, int DeltaIndex, double InterruptDelayMin)
        {
            if (curves[CurveIndex].DisableInterrupted == false)
                return false;
            if (Index >= DeltaIndex)
            {
                double dt1 = ScaledCurve[Index].X - ScaledCurve[Index - DeltaIndex].X;
                if (dt1 < InterruptDelayMin)
                    dt1 = InterruptDelayMin;
                double dt2 = ScaledCurve[Index + DeltaIndex].X - ScaledCurve[Index].X;
                if (dt2 > InterruptDelayMin * 2.1)
                    return true;
                // Since dt1 is never below the minimum, this test adds only the case of a negative
                // step, where time runs backwards.
                if ((dt2 > dt1 * 2.1) || (dt2 < 0))
                    return true;
            }
            return false;
        }

        private double GetLoggerInterval(int CurveIndex)
        {
            // Converts the curve's MinInterruptDelay from milliseconds to screen pixels. It
            // transforms the first point and a copy shifted by the delay, then takes their x
            // distance. Example: at 1 pixel per second, a 5 s delay gives 5.
            PointF[] curveinterval = new PointF[2];
            curveinterval[0] = curves[CurveIndex].Curve[0];
            curveinterval[1] = curves[CurveIndex].Curve[0];
            curveinterval[1].X += (float)curves[CurveIndex].MinInterruptDelay.TotalMilliseconds;

            ObjMatrix.TransformPoints(curveinterval);
            double InterruptDelayMin = curveinterval[1].X - curveinterval[0].X;
            return InterruptDelayMin;
        }

        private void DrawVerticalBars(int curveIndex, Graphics g)
        {
            PlotCurve curve = curves[curveIndex];
            int yvalues = curve.Curve.Length;
            if (yvalues < 2)    //we must have somthing to draw
                return;

            // set graphics variables for this curve
            Pen p = new Pen(Border, 2);
            double InterruptDelayMin = GetLoggerInterval(curveIndex);
            Color curvecolor = curves[curveIndex].CurveColor.Color;

            p = new Pen(curvecolor, 1);
            Brush b = new SolidBrush(Color.FromArgb(50, curvecolor));
            // Transforming a copy keeps the stored curve in milliseconds and value units.
            PointF[] ScaledCurve = (PointF[])curve.Curve.Clone();
            this.ObjMatrix.TransformPoints(ScaledCurve);
            // Points are already in screen pixels, so any transform left on the Graphics object
            // would shift them twice.
            g.ResetTransform();
            g.SetClip(graph.DrawSpace);
            // Bars rise from y = Yaxis.GraphSize, so heights are measured from that line.
            float physXmin = Yaxis.GraphSize;



            //if no scaling is present, the graph will be shortened and then set the curve length
            float physXmax = Xaxis.GraphSize90;
            // With the left limit at 0, startIndex ends as the last point left of the visible
            // area, and endIndex as the last one before x = GraphSize.
            physXmax = 0; // use complete curve

            float phyc = physXmax + Xaxis.GraphSize;
            int startIndex = 0;
            int endIndex = (int)Xaxis.GraphSize;
            for (int i = 0; i < ScaledCurve.Length - 1; i++)
            {
                if (ScaledCurve[i].X < physXmax)
                    startIndex = i;
                if (ScaledCurve[i].X < phyc)
                    endIndex = i;

            }
            if (endIndex <= startIndex)
                endIndex = startIndex + 1;

            //compute width of a bar - minimum must be 1
            float width = Xaxis.GraphSize / ((endIndex - startIndex) * 4);
            if (width < 1)
                width = 1;

            if (overviewmode && curve.SourceType== PlotCurve.SourceValueType.VALUE)
            {
                width *= 2;
                // Overview mode treats each run of four points as one group; the rectangle spans
                // the y values of the group's second and third points.
                int pointscrunched = ScaledCurve.Length / 4;
                PointF[] line = new PointF[4];
                for (int i = 0; i < pointscrunched - 1; i++)
                {
                    int j = (4 * i);
                    line[0] = ScaledCurve[j + 1];
                    line[1] = ScaledCurve[j + 2];
                    if (j + 4 < ScaledCurve.Length)
                        width = (ScaledCurve[j + 4].X - ScaledCurve[j].X) / 4;
                    float h = line[1].Y - line[0].Y;
                    if (h < 0)
                    {
                        h = -h;
                        // Rectangles need a positive height, so the top corner is taken from
                        // whichever point is higher on screen.
                        line[0] = line[1];
                    }
                    if (h < 1)
                        h = 1;
                    g.FillRectangle(b, line[0].X - width, line[0].Y, 2 * width, h);
                    g.DrawRectangle(p, line[0].X - width, line[0].Y, 2 * width, h);

                }
                return;
            }


            for (int j = 0; j < ScaledCurve.Length; j++)
            {
                // Height runs from the bar baseline up to the point.
                float h = physXmin - ScaledCurve[j].Y;
                if (j < ScaledCurve.Length - 2)
                {
                    // A bar after a gap is sized from the minimum delay rather than the long gap.
                    // The last two points keep the width of the bar before them.
                    if (IsInterrupted(curveIndex, ScaledCurve, j, 1, InterruptDelayMin))
                    {
                        width = (float)InterruptDelayMin / 4;
                    }
                    else
                        width = (ScaledCurve[j + 1].X - ScaledCurve[j].X) / 4;
                }
                g.FillRectangle(b, ScaledCurve[j].X - width, physXmin - h, 2 * width, h);
                g.DrawRectangle(p, ScaledCurve[j].X - width, physXmin - h, 2 * width, h);
            }
        }

        private void DrawXYplot(int curveIndex, Graphics g)
        {
            PlotCurve curve = curves[curveIndex];
            int yvalues = curve.Curve.Length;
            if (yvalues < 2)    //we must have somthing to draw
                return;

            // set graphics variables for this curve
            Pen p = new Pen(Border, 2);
            double InterruptDelayMin = GetLoggerInterval(curveIndex);
            Color curvecolor = curves[curveIndex].CurveColor.Color;
            try
            {

                p = new Pen(curvecolor, linewidth);
                Brush b = new SolidBrush(Color.FromArgb(50, curvecolor));
                PointF[] ScaledCurve = (PointF[])curve.Curve.Clone();
                this.ObjMatrix.TransformPoints(ScaledCurve);
 
                g.ResetTransform();
                g.SetClip(graph.DrawSpace);
                // In overview mode, each four-point group draws a shaded band through the second
                // and third points of this group and the next group. A line joins the first points
                // of consecutive groups. Groups followed by a gap are skipped.
                if ((overviewmode) && (curve.SourceType == PlotCurve.SourceValueType.VALUE))
                {
                    int pointscrunched = ScaledCurve.Length / 4;
                    PointF[] line = new PointF[4];
                    for (int i = 0; i < pointscrunched-1; i++)
                    {
                        int j = (4 * i);

                        if (IsInterrupted(curveIndex, ScaledCurve, j, 4, InterruptDelayMin))
                            continue;
                        line[0] = ScaledCurve[j + 1];
                        line[1] = ScaledCurve[j + 2];
                        line[2] = ScaledCurve[j + 6];
                        line[3] = ScaledCurve[j + 5];
                        // Only bands whose next-group point lies right of the left edge are drawn.
                        if (line[3].X > 0)
                        {
                            g.FillPolygon(b, line);
                            g.DrawLine(p, ScaledCurve[j], ScaledCurve[j + 4]);
                        }
              
                    }
                    return;
                }
                for (int j = 0; j < ScaledCurve.Length - 1; j++)
                {
                    // Gaps leave the segment out, so the line breaks instead of bridging missing
                    // data.
                    if (IsInterrupted(curveIndex, ScaledCurve, j, 1, InterruptDelayMin))
                        continue;
                    PointF p1 = ScaledCurve[j + 1];
                    // In overview mode, DISTURB segments become 5 pixel vertical ticks below each
                    // point instead of joining lines.
                    if ((curves[curveIndex].SourceType == PlotCurve.SourceValueType.DISTURB) && (overviewmode))
                    {
                        p1.X = ScaledCurve[j].X;
                        p1.Y += 5;
                    }
                    g.DrawLine(p, ScaledCurve[j], p1);
                }
            }
            catch
            {
            }
        }

        private void DrawXYstep(int curveIndex, Graphics g)
        {
            PlotCurve curve = curves[curveIndex];
            int yvalues = curve.Curve.Length;
            if (yvalues < 2)    //we must have somthing to draw
                return;

            // set graphics variables for this curve
            Pen p = new Pen(Border, 2);
            double InterruptDelayMin = GetLoggerInterval(curveIndex);
            Color curvecolor = curves[curveIndex].CurveColor.Color;
            try
            {

                p = new Pen(curvecolor, linewidth);
                Brush b = new SolidBrush(Color.FromArgb(50, curvecolor));
                PointF[] ScaledCurve = (PointF[])curve.Curve.Clone();
                this.ObjMatrix.TransformPoints(ScaledCurve);

                g.ResetTransform();
                g.SetClip(graph.DrawSpace);
                // Overview steps run horizontally from one group's first point to the next group's
                // x, then vertically to that point's y, over a shaded band as in DrawXYplot.
                if ((overviewmode) && (curve.SourceType == PlotCurve.SourceValueType.VALUE))
                {
                    int pointscrunched = ScaledCurve.Length / 4;
                    PointF[] line = new PointF[4];
                    for (int i = 0; i < pointscrunched - 1; i++)
                    {
                        int j = (4 * i);

                        if (IsInterrupted(curveIndex, ScaledCurve, j, 4, InterruptDelayMin))
                            continue;
                        line[0] = ScaledCurve[j + 1];
                        line[1] = ScaledCurve[j + 2];
                        line[2] = ScaledCurve[j + 6];
                        line[3] = ScaledCurve[j + 5];
                        g.DrawLine(p, ScaledCurve[j].X, ScaledCurve[j].Y, ScaledCurve[j + 4].X, ScaledCurve[j].Y);
                        g.DrawLine(p, ScaledCurve[j + 4].X, ScaledCurve[j].Y, ScaledCurve[j + 4].X, ScaledCurve[j + 4].Y);

                        g.FillPolygon(b, line);

                    }
                    return;
                }
                for (int j = 0; j < ScaledCurve.Length - 1; j++)
                {
                    if (IsInterrupted(curveIndex, ScaledCurve, j, 1, InterruptDelayMin))
                        continue;
                    // Holds the value flat until the next point's time, then jumps vertically. For
                    // example, (0,5) to (10,8) draws (0,5)–(10,5) and (10,5)–(10,8).
                    g.DrawLine(p, ScaledCurve[j].X, ScaledCurve[j].Y, ScaledCurve[j + 1].X, ScaledCurve[j].Y);
                    g.DrawLine(p, ScaledCurve[j + 1].X, ScaledCurve[j].Y, ScaledCurve[j + 1].X, ScaledCurve[j + 1].Y);

                }
            }
            catch
            {
            }
        }
        
        private void DrawXYpoints(int curveIndex, Graphics g)
        {
            PlotCurve curve = curves[curveIndex];
            int yvalues = curve.Curve.Length;
            if (yvalues < 2)    //we must have somthing to draw
                return;

            // set graphics variables for this curve
            Pen p = new Pen(Border, 2);
            double InterruptDelayMin = GetLoggerInterval(curveIndex);
            Color curvecolor = curves[curveIndex].CurveColor.Color;
            try
            {

                p = new Pen(curvecolor, linewidth);
                Brush b = new SolidBrush(Color.FromArgb(50, curvecolor));
                PointF[] ScaledCurve = (PointF[])curve.Curve.Clone();
                this.ObjMatrix.TransformPoints(ScaledCurve);

                g.ResetTransform();
                g.SetClip(graph.DrawSpace);
                if ((overviewmode) && (curve.SourceType == PlotCurve.SourceValueType.VALUE))
                {
                    int pointscrunched = ScaledCurve.Length / 4;
                    PointF[] line = new PointF[4];
                    for (int i = 0; i < pointscrunched - 1; i++)
                    {
                        int j = (4 * i);

                        if (IsInterrupted(curveIndex, ScaledCurve, j, 4, InterruptDelayMin))
                            continue;
                        line[0] = ScaledCurve[j + 1];
                        line[1] = ScaledCurve[j + 2];
                        line[2] = ScaledCurve[j + 6];
                        line[3] = ScaledCurve[j + 5];
                        g.FillPolygon(b, line);

                        // Each point is a circle of radius 3 pixels, 6 pixels across, centred on
                        // it.
                        float r = 3;
                        RectangleF rf = new RectangleF(ScaledCurve[j].X - r, ScaledCurve[j].Y - r, 2 * r, 2 * r);
                        g.DrawEllipse((Pen)p, rf);

                    }
                    return;
                }
                for (int j = 0; j < ScaledCurve.Length; j++)
                {
                    if (IsInterrupted(curveIndex, ScaledCurve, j, 1, InterruptDelayMin))
                        continue;
                    float r = 3;
                    RectangleF rf = new RectangleF(ScaledCurve[j].X-r, ScaledCurve[j].Y-r, 2 * r, 2 * r);
                    g.DrawEllipse((Pen)p, rf);

                }
            }
            catch
            {
            }
        }

        private void DrawXYmarks(int curveIndex, Graphics g)
        {
            PlotCurve curve = curves[curveIndex];
            // Only curves that got marked rows in GenerateCurves have marks to draw.
            if (curve.Points == null || curve.Points.Length <1)
                return;
            PointF[] points = curve.Points;
            // set graphics variables for this curve
            Pen p = new Pen(Border, 2);
          GetLoggerInterval(curveIndex);
            Color curvecolor = curves[curveIndex].CurveColor.Color;
            try
            {

                p = new Pen(curvecolor, linewidth);
                Brush b = new SolidBrush(Color.FromArgb(50, curvecolor));
                PointF[] ScaledCurve = (PointF[])curve.Points.Clone();
                this.ObjMatrix.TransformPoints(ScaledCurve);

                g.ResetTransform();
                g.SetClip(graph.DrawSpace);
                
                for (int j = 0; j < ScaledCurve.Length; j++)
                {
                    float r = 3;
                    RectangleF rf = new RectangleF(ScaledCurve[j].X - r, ScaledCurve[j].Y - r, 2 * r, 2 * r);
                    g.DrawEllipse((Pen)p, rf);

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// the actual drawing and relocating of axes and borders
        /// This is the plotting procedure providing the actual drawing result on the supplied graphics context
        /// </summary>
        public override void Draw()
        {
            // Nothing is drawn until a transform and a graph are present.
            if ((ObjMatrix == null) || (graph == null))
                return;
            Graphics g = graph.Graphics;

            Pen p = new Pen(Border, 2);
            //now plot the line through the value
            for (int curveIndex = 0; curveIndex < curvepoints.Count; curveIndex++)
            {
                // Loops run to curvepoints.Count, the curve count from the last GenerateCurves,
                // and index curves with it.
                if ((curves[curveIndex].Enabled) && (curves[curveIndex].CurveType == CurveType.VERTICAL_BAR))
                {
                    DrawVerticalBars(curveIndex, g);

                }

            }

            for (int curveIndex = 0; curveIndex < curvepoints.Count; curveIndex++)
            {
                if ((curves[curveIndex].Enabled) && (curves[curveIndex].CurveType == CurveType.XY_PLOT))
                {
                    DrawXYplot(curveIndex, g);


                }

            }
            for (int curveIndex = 0; curveIndex < curvepoints.Count; curveIndex++)
            {
                if ((curves[curveIndex].Enabled) && (curves[curveIndex].CurveType == CurveType.XY_STEP))
                {
                    DrawXYstep(curveIndex, g);

                }

            }
            for (int curveIndex = 0; curveIndex < curvepoints.Count; curveIndex++)
            {
                if ((curves[curveIndex].Enabled) && (curves[curveIndex].CurveType == CurveType.XY_POINT))
                {
                    DrawXYpoints(curveIndex, g);
                }

            }

            for (int curveIndex = 0; curveIndex < curvepoints.Count; curveIndex++)
            {
                if ((curves[curveIndex].Enabled))
                {
                    DrawXYmarks(curveIndex, g);


                }

            }

            // Labels are recomputed after drawing and given the same transform, so the names
            // follow the current scaling.
            AdjustYValues();
            stringplot.ObjMatrix = ObjMatrix;
            stringplot.Draw();
        }

        /// <summary>
        /// Covers every curve, including disabled ones. Bounds start from the first curve's first
        /// point; when that curve is empty, 0 stays within the range.
        /// </summary>
        public override void GetXRange(ref double Min, ref double Max)
        {
            float max = 0;
            float min = 0;
            for (int i = 0; i < curvepoints.Count; i++)
            {
                PointF[] curve = curves[i].Curve;
                if ((curve.Length > 0) && (i == 0))
                {
                    min = curve[0].X;
                    max = min;
                }
                for (int j = 0; j < curve.Length; j++)
                {
                    if (min > curve[j].X)
                    {
                        min = curve[j].X;
                    }
                    if (max < curve[j].X)
                    {
                        max = curve[j].X;
                    }

                }
            }
            float diff = (max - min) / 20;
            diff = 0;
           
            // With diff set to zero, the x range is exactly the data extent, without padding.
            Min = min - diff;
            Max = max + diff;
        }

        public override void GetYRange(ref double Min, ref double Max)
        {
            float max = 0;
            float min = 0;
            // Labels are refreshed first, before the StringPlot extends the range below.
            GetNamesInfo();
            // determine the max and min of intensity from all curves
            float diff;
           bool firstvalue = true;
            // Only enabled curves count. If none is enabled, the range stays 0 to 0.
            for (int i = 0; i < curvepoints.Count; i++)
            {
                if (curves[i].Enabled)
                {
                    PointF[] curve = curves[i].Curve;
                    if (curve.Length > 0)
                    {
                        if (firstvalue)
                        {
                            min = curve[0].Y;
                            max = min;

                            firstvalue = false;
                        }
                    }
                    for (int j = 0; j < curve.Length; j++)
                    {
                        if (min > curve[j].Y)
                        {
                            min = curve[j].Y;
                        }
                        if (max < curve[j].Y)
                        {
                            max = curve[j].Y;
                        }

                    }
                }
            }
            // Pads each side by a twentieth of the span. Example: data from 10 to 50 gives diff 2
            // and a range of 8 to 52.
            diff = (max - min) / 20;
           

            Min = min - diff;
            Max = max + diff;

            if (stringplot == null)
                return;
            // The StringPlot may widen the range further for its labels.
            stringplot.GetYRange(ref Min, ref Max);
        }

        public override void GetXRange(ref DateTime Min, ref DateTime Max)
        {
            double min = 0;
            double max =0;
            GetXRange(ref min, ref max);
            TimeSpan msec = new TimeSpan(0, 0, 1);
            // Ticks per millisecond: 10,000,000 ticks per second divided by 1000 gives 10,000. So
            // 1500 ms becomes 15,000,000 ticks, that is 1.5 s after the zero time.
            double factor = msec.Ticks/1000.0;
            TimeSpan dtmin = new TimeSpan( (long)(min*factor));
            TimeSpan dtmax = new TimeSpan((long)(max*factor));
            Min = zeroxdatetime.Add(dtmin);
            Max = zeroxdatetime.Add(dtmax);
        }

        /// <summary>
        /// Builds one row per enabled curve with its value at the cursor x, then a timestamp row,
        /// then a row with the y value under the cursor. The arrays hold two extra slots for those
        /// last two rows. Rows are appended to InfoList, which is not cleared.
        /// </summary>
        public override List<GraphCursorInformation> GetVerticalCursorInformation(List<GraphCursorInformation> InfoList, double ScreenX, double ScreenY, bool NamesOnly, string FormatStr)
        {

            int numcurves = curves.Length;
            float[] nScreenY = new float[numcurves + 2];
            string[] sY = new string[numcurves + 2];
            string[] Name = new string[numcurves + 2];
            double[] PhysY = new double[numcurves + 2];
            double[] ScaledPhysY = new double[numcurves + 2];
            Color[] FontColor = new Color[numcurves + 2];
            string[] Units = new string[numcurves + 2];

            double PhysX = 0;
            int nextindex = 0;
            for (int i = 0; i < numcurves; i++)
            {
                if (curves[i].Enabled)
                {
                    PointF[] curve = curves[i].Curve;

                    int Floor = 0;
                    int Ceil = curve.Length - 1;
                    int middle = (Floor + Ceil) / 2;
                    PhysX = Xaxis.CalcPhysicalCoordinate(ScreenX);
                    // Narrows Floor and Ceil to the two points that bracket PhysX; x must ascend,
                    // and a curve with one point skips the loop.
                    while (Ceil > Floor + 1)
                    {
                        middle = (Floor + Ceil) / 2;
                        if (curve[middle].X > PhysX)
                            Ceil = middle;
                        else

                            Floor = middle;
                    }
                    // Picks the point at or left of the cursor, or the last point when the cursor
                    // lies past the curve's end. Example: x = 0,10,20,30 with PhysX 25 picks x =
                    // 20; PhysX 35 picks x = 30.
                    if (curve[middle].X > PhysX)
                        middle = Floor;
                    if (curve[Ceil].X < PhysX)
                        middle = Ceil;



                    double Diff = curve[Ceil].X - curve[Floor].X;
                    double Diff2 = curve[Ceil].Y - curve[Floor].Y;
                    double ytrunc = 0;
                    if (Diff != 0 && !NamesOnly)
                    {
                        ytrunc = (PhysX - curve[Floor].X) / Diff * Diff2;
                    }

                    ytrunc = 0; //no interpolation - use point

                    PhysY[nextindex] = curve[middle].Y + ytrunc;
                    double ScreenY2 = Yaxis.CalcScreenCoordinate(PhysY[nextindex]);
                    ScaledPhysY[nextindex] = PhysY[nextindex] * Yaxis.GraphFormat.ScaleFactor;

                    if (curves[i].SourceType == PlotCurve.SourceValueType.EVENT)
                    {
                        // EVENT rows show the label of the chosen point's event, or nothing before
                        // the first point or when the curve has no events.
                        int eventIndex = curves[i].EventIndex[middle];
                        double offst = PhysX - curve[0].X;
                        if (curves[i].EventList.Count == 0)
                            sY[nextindex] = string.Empty;
                        else
                            if (offst < 0)
                                sY[nextindex] = string.Empty;
                            else
                                sY[nextindex] = curves[i].EventList[eventIndex];
                        nScreenY[nextindex] = (float)ScreenY2;
                        Units[nextindex] = string.Empty;
                    }
                    else
                    {
                        // Outside the curve's time span, a value row is dropped and nextindex does
                        // not advance. Names-only requests keep every enabled curve so each still
                        // gets a label.
                        if ((Floor == 0 && curve[Floor].X > PhysX || Ceil == curve.Length - 1 && curve[Ceil].X < PhysX ) && !NamesOnly)
                        {//we are outside the range of the curve

                            continue;

                        }
                        nScreenY[nextindex] = (float)ScreenY2;
                        sY[nextindex] = ScaledPhysY[nextindex].ToString(FormatStr);
                        // unitlist is indexed by curve position, matching the order in which
                        // GenerateCurves built the curves.
                        Units[nextindex] = unitlist[i];

                    }
                    Name[nextindex] = curves[i].Description;
                    FontColor[nextindex] = curves[i].CurveColor.Color;
                    nextindex++;
                }
            }

            // PhysX is set only inside the loop, so with no enabled curve the timestamp shows the
            // zero time itself.
            numcurves = nextindex;
            nScreenY[numcurves] = Yaxis.GraphSize - Yaxis.PaintSpace90;
            FontColor[numcurves] = Xaxis.AxisColor;
            GraphDateTimeFormat gdat = (GraphDateTimeFormat)Xaxis.GraphFormat;
            DateTime dt = gdat.GetDateTimeFromMilliSeconds(PhysX);
            // Date, time and milliseconds padded to three digits, so 7 ms ends in ":007".
            sY[numcurves] = gdat.GetDateString(dt) + " " + gdat.GetTimeString(dt) + ":" + dt.Millisecond.ToString("000"); 
            ScaledPhysY[numcurves] = PhysX;

            Graphics maingraph = this.graph.Graphics;
            maingraph.ClipBounds.ToString();
            // The height of the first row's text serves as the row height when spacing rows.
            SizeF siSz = maingraph.MeasureString(sY[0], Xaxis.AxisFont);
            // The cursor value row sits one text height above the cursor.
            nScreenY[numcurves + 1] = (float)ScreenY - siSz.Height;
            PhysX = Xaxis.CalcPhysicalCoordinate(ScreenX);
            FontColor[numcurves + 1] = Xaxis.AxisColor;
            // Value under the cursor, scaled by the y axis factor like the curve values.
            ScaledPhysY[numcurves + 1] = Yaxis.CalcPhysicalCoordinate(ScreenY) * Yaxis.GraphFormat.ScaleFactor;

            sY[numcurves + 1] = ScaledPhysY[numcurves + 1].ToString(FormatStr);
            // StringPlot.ReorderY receives the positions, texts, row count, margin, the
            // timestamp's y and the row height, and returns the y positions used below.
            nScreenY = StringPlot.ReorderY(nScreenY, sY, numcurves + 2, Yaxis.Margin, nScreenY[numcurves], siSz.Height);
            // Names-only requests leave out the cursor value row; the loop still includes the
            // timestamp row.
            if (NamesOnly == false)
                numcurves++;
            for (int i = 0; i < numcurves + 1; i++)
            {

                GraphCursorInformation gci = new GraphCursorInformation();
                gci.ScreenX = (float)ScreenX;
                gci.ScreenY = (float)nScreenY[i];
                gci.Description = sY[i];
                if (Units[i] == string.Empty)
                    gci.CurveName = Name[i];
                else
                    gci.CurveName = Name[i] + " [" + Units[i] + "]";
                gci.PhysY = (float)PhysY[i];
                gci.ScaledPhysY = (float)ScaledPhysY[i];
                // The last row output is drawn in black; the rows before it keep their curve or
                // axis colour.
                if (i < numcurves)
                    gci.FontColor = FontColor[i];
                else
                    gci.FontColor = Color.Black;
                // Rows whose text is "---" are not added.
                if (sY[i] != "---")
                    InfoList.Add(gci);
            }
          
            return InfoList;
        }
    }
        }
