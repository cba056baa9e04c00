/*
 * Represents one axis of a bitmap graph, either horizontal or vertical. It keeps the physical
 * value range in a GraphFormat object, converts between pixel positions and physical values,
 * chooses a tick spacing and label precision, and draws the axis line, ticks, grid lines, labels
 * and title onto the graph's Graphics. A typical sequence is SetRange, which stores the range and
 * the pixels-per-unit factor, then CalcDelta, which derives the tick spacing from measured label
 * sizes and finishes with CalcPaintSpace, then Draw, which walks from the rounded start value in
 * steps of delta. The caller sets the public GraphSize, GraphSize90 and PaintSpace90. PaintSpace,
 * delta, precision and roundedstartpoint are rewritten by these calculations, and appearance
 * setters ask the owning graph to repaint through InvalidateAxis.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

using RennoMex.CommonLib;
using RennoMex.AlsaRa.Graph;

namespace RennoMex.AlsaRa
{
	/// <summary>
	/// Summary description for GraphAxis.
	/// </summary>
    [TypeConverter(typeof(GraphAxis.GraphAxisTypeConverter))]
    public class GraphAxis
    {
        /// <summary>
        /// Beginndatum für die Zeitzählung
        /// </summary>
        public static DateTime DateTime2000 = new DateTime(2000, 1, 1);

        #region internal variables

        #region intern

        /// <summary>
        /// Pixels per physical unit along the axis, written by CalcPaintToRangeFactor and SetRange
        /// and used by Draw to turn delta into a pixel step. Example: an axis length of 540 px over
        /// the range 0..270 gives 2. The value 1 is a placeholder used while the range is empty.
        /// </summary>
        private double PaintToRangeFactor = 1;		// Umrechnungsfaktor
        /// <summary>
        /// Value of the first tick, a whole multiple of delta, written only by
        /// CalcRoundedStartPoint.
        /// </summary>
        private double roundedstartpoint = 0;

        /// <summary>
        /// Date range last shown by Draw on a DATETIME axis. It stays at TimeZoneClass.DateTime1970
        /// until the first such Draw.
        /// </summary>
        private DateTime minshoweddatetime = TimeZoneClass.DateTime1970;
        private DateTime maxshoweddatetime = TimeZoneClass.DateTime1970;

        /// <summary>
        /// Paintsize: Breite des Graphen
        /// </summary>
        public float GraphSize = 0;
        /// <summary>
        /// Stop-Point: Stop-Punkt
        /// </summary>
        public float GraphSize90 = 0;

        /// <summary>
        /// Thickness in pixels reserved across the axis for labels and title, computed by
        /// CalcPaintSpace. It is 0 when the labels would need more than half of GraphSize90.
        /// </summary>
        private float PaintSpace = 0;		// benötigter Platz zum Zeichnen
        /// <summary>
        /// Start-Point: Beginnpunkt in Pixel
        /// </summary>
        public float PaintSpace90 = 0;

        /// <summary>
        /// Offset added to label values in GetPrecisionString and subtracted from the rounded start
        /// and end points, in each case only while edit mode is on.
        /// </summary>
        private double pandelta = 0.0;

        #endregion
        #region öffentlich zugreifbar

        /// <summary>
        /// Owning graph, which supplies Graphics, EditMode, Language, yAxis and the invalidate
        /// callback. It is null after the default constructor, and Draw, CalcDelta, CalcPaintSpace
        /// and InvalidateAxis then return without doing any work.
        /// </summary>
        private BitmapGraph graph = null;

        /// <summary>
        /// GraphBitmap
        /// </summary>
        [XmlIgnore()]
        public BitmapGraph Graph
        {
            get
            { return graph; }
            set
            { graph = value; }
        }

        /// <summary>
        /// Selects the geometry. On a horizontal axis, pixel positions grow to the right starting
        /// at PaintSpace90. On a vertical axis, values grow upward, with the top end sitting margin
        /// pixels below pixel 0.
        /// </summary>
        private bool horizontal = true;

        /// <summary>
        /// x-Achse?
        /// </summary>
        public bool Horizontal
        {
            get
            { return horizontal; }
            set
            { horizontal = value; }
        }

        /// <summary>
        /// Pixels kept free at the far end of the axis. GetAxisDirectionPaintSize subtracts it, and
        /// a vertical axis also uses it as its top offset.
        /// </summary>
        private int margin = 10;

        /// <summary>
        /// Randbreite
        /// </summary>
        public int Margin
        {
            get
            { return margin; }
            set
            {
                margin = value;
                // The repaint request only goes out when a graph is attached and that graph
                // supplies a callback.
                InvalidateAxis();
            }
        }

        /// <summary>
        /// Number of decimals for numeric labels, used as the "F" format precision. CalcPrecision
        /// overwrites it during CalcDelta, so a value set through Precision lasts only until the
        /// next CalcDelta.
        /// </summary>
        private int precision = 1;

        /// <summary>
        /// Genauigkeit der Beschriftung (Nachkommastellen)
        /// </summary>
        public int Precision
        {
            get
            { return precision; }
            set
            {
                precision = value;
                InvalidateAxis();
            }
        }

        private string title = "Axis";

        /// <summary>
        /// Beschriftung
        /// </summary>
        public string Title
        {
            get
            { return title; }
            set
            {
                // A null title is ignored and the old one kept. An empty string is accepted, and
                // CalcPaintSpace then reserves no title row.
                if (value != null) title = value;
            }
        }

        /// <summary>
        /// Teilungsabstand (Wert)
        /// </summary>
        private double delta = 0;

        /// <summary>
        /// Holds the range min/max, scale factor, autoscale and edit-mode flags, and the
        /// date/number conversions. It is replaced when FormatType is set. FormatType and
        /// GraphFormat are stored separately, and every code path that checks FormatType ==
        /// DATETIME casts GraphFormat to GraphDateTimeFormat, so the two must describe the same
        /// format.
        /// </summary>
        private GraphFormat graphformat;

        private Color axiscolor = Color.Black;

        /// <summary>
        /// Farbe der Achse
        /// </summary>
        [XmlIgnore()]
        public Color AxisColor
        {
            get
            { return axiscolor; }
            set
            {
                axiscolor = value;
                InvalidateAxis();
            }
        }

        /// <summary>
        /// Hilfstab für Serialisierung der Farbe
        /// </summary>
        public int XmlAxisColor
        {
            // Integer ARGB form of the axis color, used for XML because AxisColor itself is
            // XmlIgnore. Unlike AxisColor, its setter does not call InvalidateAxis.
            get
            { return axiscolor.ToArgb(); }
            set
            { axiscolor = Color.FromArgb(value); }
        }

        /// <summary>
        /// Teilungsabstand
        /// </summary>
        public double Delta
        {
            get
            { return delta; }
            set
            {
                delta = value;
                // Example: with range 0..50, setting Delta to 0 or a negative value stores 50, so
                // one interval spans the whole range.
                if (delta <= 0.0)
                {
                    // wenn der Teilungsabstand nicht sein kann, dann wird der ganze Bereich verwendet
                    delta = graphformat.RangeMax - graphformat.RangeMin;
                }
                InvalidateAxis();
            }
        }

        private Font axisfont = new Font(FontFamily.GenericMonospace, 11);

        /// <summary>
        /// gewählte Schriftart
        /// </summary>
        [XmlIgnore()]
        public Font AxisFont
        {
            get
            { return axisfont; }
            set
            {
                axisfont = value;
                InvalidateAxis();
            }
        }

        private GraphAxisGrid grid = new GraphAxisGrid();

        /// <summary>
        /// Grafikinformationen für die Gitterlinien
        /// </summary>
        public GraphAxisGrid Grid
        {
            get
            { return grid; }
            set
            {
                grid = value;
                InvalidateAxis();
            }
        }

        /// <summary>
        /// GraphFormat Information
        /// </summary>
        [Description("GraphDateTime-Einstellungen"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public GraphFormat GraphFormat
        {
            get
            { return graphformat; }
            set 
            { 
                graphformat = value;
                InvalidateAxis();
            }
        }

        private FormatType formattype;

        /// <summary>
        /// FormatType für die Achse
        /// </summary>
        public FormatType FormatType
        {
            get
            { return formattype; }
            set
            { 
                formattype = value;
                // The new format object is built by the current one, so this setter relies on
                // graphformat being non-null. Both constructors ensure that it is.
                graphformat = this.GraphFormat.CreateGraphFormat(formattype);
                InvalidateAxis();
            }
        }

        /// <summary>
        /// EditMode-Anzeige
        /// </summary>
        public bool EditMode
        {
            // Reads the format's edit flag. SetRange tests this flag, whereas GetPrecisionString,
            // CalcRoundedStartPoint and GetRoundedEndPoint test graph.EditMode instead.
            get
            { return this.GraphFormat.EditMode; }
            set
            {
                this.GraphFormat.EditMode = value;
            }
        }

        /// <summary>
        /// Verschiebeversatz für Achsendarstellung
        /// nur für Editmode=true
        /// </summary>
        public double PanDelta
        {
            get
            { return pandelta; }
            set
            { pandelta = 0.0; }
        }

        /// <summary>
        /// MinShowed-Datum im Graphen, wird für die Beschriftung anderer Achsen benutzt
        /// </summary>
        public DateTime MinShowedDateTime
        {
            // Refreshed only by Draw, and only when the axis format is DATETIME.
            get
            { return minshoweddatetime; }
        }

        /// <summary>
        /// MaxShowed-Datum im Graphen, wird für die Beschriftung anderer Achsen benutzt
        /// </summary>
        public DateTime MaxShowedDateTime
        {
            get
            { return maxshoweddatetime; }
        }

        #endregion
        #endregion
        #region Konstruktoren

        #region Designer-Serialisierung

        /// <summary>
        /// Lets a property grid expand a GraphAxis value into the public properties of the
        /// GraphAxis type.
        /// </summary>
        public class GraphAxisTypeConverter : TypeConverter
        {
            public GraphAxisTypeConverter() : base()
            {
            }

            public override bool GetPropertiesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // Nur die öffentlichen Eigenschaften im Designer anzeigen
                return TypeDescriptor.GetProperties(typeof(GraphAxis));
            }
        }

        #endregion

        /// <summary>
        /// Default-Konstruktor
        /// </summary>
        public GraphAxis()
        {
            // Starts with a numeric format, no graph, delta 0 and GraphSize 0. These stay in
            // effect until the caller assigns a graph, sizes and a range.
            this.graphformat = new GraphNumericFormat(this);
        }

		/// <summary>
		/// Konstruktor
		/// </summary>
		public GraphAxis(BitmapGraph Graph, bool Hor)
		{
            graph = Graph;
            horizontal = Hor;
            PaintToRangeFactor = 1;				// ist nicht, kommt erst während ersten Draw vor
            this.graphformat = new GraphNumericFormat(this);
            // The initial tick spacing is a tenth of the new format's default range. CalcDelta
            // replaces it later.
            delta = (graphformat.RangeMax - graphformat.RangeMin) / 10.0;
            PaintSpace = 0;
            PaintSpace90 = 0;
            axiscolor = Color.Black;
            precision = 1;
            grid = new GraphAxisGrid();
            margin = 10;
            // GraphSize is copied from the graph's width or height only here. If the bitmap is
            // resized, GraphSize has to be updated directly.
            if (Hor)
            {
                if (graph != null)
                    GraphSize = graph.Width;
            }
            else
            {
                if (graph != null)
                    GraphSize = graph.Height;
            }
		}

#endregion

        /// <summary>
        /// erzeugt 2-zeilige Beschriftung?
        /// </summary>
        /// <returns></returns>
        private bool HasOneMoreRow()
        {
            // True when a DATETIME axis needs a second label row: either for the listed truncate
            // modes, or when delta is below one day in milliseconds. Example: a delta of 3,600,000
            // (one hour) is below 86,400,000, so the result is true. Numeric axes always get
            // false.
            bool has = false;
            if (this.FormatType == FormatType.DATETIME)
            {
                GraphDateTimeFormat gdtf = (GraphDateTimeFormat)this.GraphFormat;
                switch (gdtf.TruncateMode)
                {
                    case TimeSpanType.Hour:
                    case TimeSpanType.Minute:
                    case TimeSpanType.Second:
                    case TimeSpanType.DayOfWeek:
                    case TimeSpanType.Day:
                    case TimeSpanType.Month:
                        has = true;
                        break;
                    default:
                        has = (this.delta < TimeZoneClass.MillisecondsPerDay);
                        break;
                }
            }
            return has;
        }

        /// <summary>
        /// erzeugt 3-zeilige Beschriftung?
        /// </summary>
        /// <returns></returns>
        private bool HasMilliSeconds()
        {
            // Third label row: a DATETIME axis whose delta is under 1000 ms.
            bool has = (this.FormatType == FormatType.DATETIME) &&
                (this.delta < 1000);
            return has;
        }

        /// <summary>
        /// erzeugt 4-zeilige Beschriftung?
        /// </summary>
        /// <returns></returns>
        private bool HasMicroSeconds()
        {
            // Fourth label row: a DATETIME axis whose delta is under 1 ms. Any delta that passes
            // this test also passes HasMilliSeconds.
            bool has = (this.FormatType == FormatType.DATETIME) &&
                (this.delta < 1);
            return has;
        }

        #region Graphische Anzeige

        /// <summary>
        /// Achse kann neu gezeichnet werden
        /// </summary>
        public void InvalidateAxis()
        {
            // With no graph attached there is nobody to repaint, so the call does nothing.
            if (graph == null) return;
            GraphInvalidate invalidate = graph.GetInvalidateFunction();
            if (invalidate != null)
            {
                invalidate();
            }
        }

        /// <summary>
        /// Bildet aus einem Double-Wert für die Achsenbeschriftung entweder einen
        /// String oder wenn das Format des Graphen DateTime ist, ein DateTime-Format
        /// </summary>
        /// <param name="numVal"></param>
        /// <returns></returns>
        private string GetPrecisionString(double numVal)
        {
            // Turns a tick value into label text in three steps. First it adds pandelta in edit
            // mode, then it multiplies by the format's ScaleFactor, then it formats the result.
            // Example for a numeric axis: value 2.345, scale 1, precision 1 gives "{0:F1}" and the
            // label "2.3".
            string pr, retstr;
            double val = numVal;
            if (graph.EditMode == true)
            {
                val = val + pandelta;
            }
            val *= this.GraphFormat.ScaleFactor;
            if (this.FormatType == FormatType.DATETIME)
            {
                GraphDateTimeFormat gdtf = (GraphDateTimeFormat)this.GraphFormat;
                // On a date axis the value is treated as milliseconds, and only the component
                // named by TruncateMode is shown. For example, Hour mode shows "14". Draw supplies
                // the date context in the second row.
                DateTime dt = graphformat.GetDateTimeFromMilliSeconds(val);
                
                switch (gdtf.TruncateMode)
                {
                    case TimeSpanType.Second:
                        retstr = dt.Second.ToString();
                        break;
                    case TimeSpanType.Minute:
                        retstr = dt.Minute.ToString();
                        break;
                    case TimeSpanType.Hour:
                        retstr = dt.Hour.ToString();
                        break;
                    case TimeSpanType.DayOfWeek:
                        retstr = EnhancedDateTime.DetermineDayOfWeek(dt, graph.Language);
                        break;
                    case TimeSpanType.Day:
                        retstr = dt.Day.ToString();
                        break;
                    case TimeSpanType.Month:
                        retstr = EnhancedDateTime.MonthOfYearAbbreviated(dt.Month);
                        break;

                    default://patched to avoid trapping runtimeerror if wrong precision string is passed
                        // Other truncate modes format the whole date. The cast to long drops
                        // fractional milliseconds.
                        retstr = graphformat.GetDateString((long)val);
                        break;
                    }
            }
            else
            {
                // Example: precision 3 builds the format string "{0:F3}".
                pr = "{0:F" + precision + "}";
                retstr = string.Format(pr, val);
            }
            return retstr;
        }

        /// <summary>
        /// rundet einen DateTime-Wert
        /// </summary>
        /// <param name="dtValue"></param>
        /// <returns></returns>
        public DateTime GetRoundedDateTime(DateTime dtValue)
        {
            // Round DevExpress-AxisLabels
            // Workbench shows characteristic bands with different colors (red, yellow). If the signal data are displayed within a graph (blue lines)
            // the start time of the data series may not conside with the start time of the characteristic curve band.
            DateTime rounded = new DateTime(dtValue.Year, dtValue.Month, dtValue.Day);
            // This local delta is the time since midnight and hides the field of the same name.
            // That is why the axis spacing is read through this.Delta.
            TimeSpan delta = dtValue.Subtract(rounded);

            // calc the closest suited number of intervals 
            double miliSecondsPerUnit = 0D;
            // Gets the rounded step in milliseconds from the current Delta and also fills
            // miliSecondsPerUnit through ref. The cast means this method only works while the axis
            // has a GraphDateTimeFormat.
            double unit = AxisDivisions.CalcRoundDateTimeDelta(this.Delta, ref miliSecondsPerUnit, (GraphDateTimeFormat)this.graphformat);
            double howManyUnits;
            // TimeSpan.TotalMilliseconds is the whole span since midnight. A unit of 0 from
            // CalcRoundDateTimeDelta would make the division fail, so the raw count is used instead.
            if (unit==0D) howManyUnits=delta.TotalMilliseconds;
            else howManyUnits = Math.Round(delta.TotalMilliseconds / unit) * unit;

            // Example: for 10:07:40 with a unit of 300,000 ms (5 min), the time since midnight is
            // 36,460,000 ms. Dividing gives 121.53, which Math.Round makes 122, giving 36,600,000
            // ms, so the result is 10:10:00. Math.Round rounds exact halves to the even neighbor.
            TimeSpan offSetScalingFactor = new TimeSpan(0, 0, 1);
            double scaleTicks = ((double)offSetScalingFactor.Ticks) / 1000;
            // One second is 10,000,000 ticks, so scaleTicks is 10,000 ticks per millisecond. That
            // turns the rounded millisecond count into a TimeSpan.
            TimeSpan offSet = new TimeSpan((long)(howManyUnits * scaleTicks));
            return rounded.Add(offSet);
        }

        /// <summary>
        /// berechnet RoundedStartPoint
        /// </summary>
        public void CalcRoundedStartPoint()
        {
            // Snaps the format's rounded minimum to the nearest multiple of delta, which may lie
            // above the minimum. Example: with delta 10, a minimum of 23 gives 20, and 27 gives
            // 30. Draw skips any tick that falls before the axis start. When delta is zero or the
            // range is empty, the rounded minimum is used unchanged.
            double returnValue, ratio=0.0;
            if (this.delta == 0.0)
            {
                roundedstartpoint = graphformat.GetRoundedMinValue();
                return;
            }
            if (graphformat.RangeMin >= graphformat.RangeMax)
            {
                roundedstartpoint = graphformat.GetRoundedMinValue();
                return;
            }
            ratio = Math.Round(graphformat.GetRoundedMinValue() / this.delta - 0.0);
            returnValue = ratio * this.delta;
            if (graph.EditMode == true) returnValue -= pandelta;
            roundedstartpoint = returnValue;
        }

        /// <summary>
        /// Rückgabe des RoundedStartPoint
        /// noch nicht auf Achse angewendet!
        /// </summary>
        /// <returns></returns>
        private double GetRoundedStartPoint()
        {
            // Recomputes on every call, so the result always reflects the current delta and pan
            // offset.
            CalcRoundedStartPoint();
            return roundedstartpoint;
        }

        /// <summary>
        /// berechnet RoundedEndPoint
        /// </summary>
        /// <returns></returns>
        private double GetRoundedEndPoint()
        {
            // Only used to measure the widest label in CalcPaintSpace and CalcDelta. Example: with
            // RangeMin 20, RangeMax 97 and delta 10, ratio is 2. Then 97 / 2 = 48.5, which
            // Math.Round makes 48, and 48 × 2 gives 96. A ratio of 0, for instance when RangeMin
            // is close to zero, returns RangeMax unchanged.
            double ratio, retval;
            if (this.delta == 0.0)
            {
                return graphformat.RangeMax;
            }
            if (graphformat.RangeMin >= graphformat.RangeMax)
            {
                return graphformat.RangeMax;
            }
            ratio = Math.Round(graphformat.RangeMin / this.delta);
            if (ratio == 0.0)
            {
                return graphformat.RangeMax;
            }
            retval = ((float)Math.Round(graphformat.RangeMax / ratio)) * ratio;
            if (graph.EditMode == true) retval -= pandelta;
            return retval;
        }

        /// <summary>
        /// PaintToRangeFactor berechnen
        /// </summary>
        private void CalcPaintToRangeFactor()
        {
            // An empty range falls back to 1 so nothing divides by a zero range. Otherwise, for
            // example, 540 px over a range of 270 gives 2.
            if (graphformat.RangeMax == graphformat.RangeMin)
            {
                PaintToRangeFactor = 1;
                return;
            }
            PaintToRangeFactor = GetAxisDirectionPaintSize() / graphformat.GetRange();
        }

        /// <summary>
        /// Genauigkeit der Achsenaufteilung berechnen
        /// zwischn startpoint und endpunkt liegen 10 Werte
        /// das heißt: Genauigkeit ist 10er-Exponent von
        /// delta/10
        /// </summary>
        private void CalcPrecision()
        {
            double retlval;
            
            // Decimals are derived from the order of magnitude of the scaled delta. Example: 0.25
            // gives -log10 ≈ 0.602, plus 0.9 is 1.502, which rounds to 2 decimals. A delta of 5
            // gives 0.201, so 0. A delta of 50 gives -0.799, so -1, which is clamped to 0.
            retlval = Math.Round(-Math.Log10(this.delta * this.GraphFormat.ScaleFactor) + 0.9);
            if (retlval < 0)
                retlval = 0;
            this.precision = (int)retlval;
            if (this.FormatType == FormatType.DATETIME)
            {
                // Date axes add 5 to the computed value. The listed truncate modes then replace it
                // with a fixed 2 or 3. CalcDelta compares these values between passes.
                this.precision = this.precision + 5;
                GraphDateTimeFormat gdtf = (GraphDateTimeFormat)this.GraphFormat;
                switch (gdtf.TruncateMode)
                {
                    case TimeSpanType.Second:
                    case TimeSpanType.Minute:
                    case TimeSpanType.Hour:
                    case TimeSpanType.DayOfWeek:
                    case TimeSpanType.Day:
                        this.precision = 2;
                        break;
                    case TimeSpanType.Month:
                        this.precision = 3;
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// GetAxisDirectionPaintSize
        /// </summary>
        /// <returns></returns>
        private int GetAxisDirectionPaintSize()
        {
            // Usable axis length in pixels, truncated to int. Example: GraphSize 600, PaintSpace90
            // 50 and margin 10 give 540. The factor and all coordinate conversions are based on
            // it.
            return (int)(GraphSize - PaintSpace90 - margin);
        }

        /// <summary>
        /// Liefert GetPaintToRangeFactor
        /// </summary>
        /// <returns></returns>
        public double GetPaintToRangeFactor()
        {
            return PaintToRangeFactor;
        }

        /// <summary>
        /// neuen physikalischen Bereich festlegen
        /// </summary>
        /// <param name="RangeMin">double min Wert</param>
        /// <param name="RangeMax">double max Wert</param>
        /// <param name="ResetRange">true | false (sonst werden die Werte erweitert)</param>
        public void SetRange(double RangeMin, double RangeMax, bool ResetRange)
        {
            // A degenerate range is widened by 0.5 on each side. Example: 5..5 becomes 4.5..5.5,
            // and 8..3 becomes 7.5..8.5.
            if (RangeMin >= RangeMax)
            {
                RangeMax = RangeMin + 0.5;
                RangeMin = RangeMin - 0.5;
            }
            // With ResetRange the new bounds replace the old ones. Otherwise the range can only
            // grow. Example: a stored range of 0..100 combined with 20..150 becomes 0..150.
            if (ResetRange == true)
            {
                graphformat.RangeMin = RangeMin;
                graphformat.RangeMax = RangeMax;
            }
            else
            {
                if (graphformat.RangeMin > RangeMin)
                {
                    graphformat.RangeMin = RangeMin;
                }
                if (graphformat.RangeMax < RangeMax)
                {
                    graphformat.RangeMax = RangeMax;
                }
            }
            // Only the autoscale path outside edit mode checks the stored range for equality
            // before dividing. Both paths otherwise compute the same factor.
            if ((graphformat.AutoScale == true) && (EditMode == false))
            {
                if (graphformat.RangeMin == graphformat.RangeMax)
                {
                    PaintToRangeFactor = 1;
                }
                else
                {
                    PaintToRangeFactor = GetAxisDirectionPaintSize() / graphformat.GetRange();
                }
            }
            else
            {
                PaintToRangeFactor = GetAxisDirectionPaintSize() / graphformat.GetRange();
            }
        }

        /// <summary>
        /// neuen physikalischen Bereich festlegen
        /// </summary>
        /// <param name="RangeMin">double min Wert</param>
        /// <param name="RangeMax">double max Wert</param>
        /// <param name="ResetRange">true | false (sonst werden die Werte erweitert)</param>
        public void SetRange(DateTime RangeMin, DateTime RangeMax, bool ResetRange)
        {
            // Spans under 0.2 s are stretched to exactly 0.2 s after RangeMin. Example: equal min
            // and max give max = min + 200 ms. The cast below requires a date format.
            TimeSpan span = RangeMax.Subtract(RangeMin);
            double mindelta = 0.2;
            if (span.TotalSeconds < mindelta)
            {
                RangeMax = RangeMin.AddSeconds(mindelta);
            }
            GraphDateTimeFormat gdtf = (GraphDateTimeFormat)graphformat;
            if (ResetRange == true)
            {
                gdtf.Min = RangeMin;
                gdtf.Max = RangeMax;
            }
            else
            {
                if (gdtf.Min > RangeMin)
                {
                    gdtf.Min = RangeMin;
                }
                if (gdtf.Max < RangeMax)
                {
                    gdtf.Max = RangeMax;
                }
            }
            // The factor is taken from graphformat.GetRange() after Min and Max have been stored.
            PaintToRangeFactor = GetAxisDirectionPaintSize() / graphformat.GetRange();
        }

        /// <summary>
        /// gibt den PaintOffset
        /// </summary>
        /// <returns></returns>
        public int GetPaintOffset()
        {
            // Pixel where value positions are measured from. For a horizontal axis it is the left
            // start. For a vertical axis it is the bottom end, GraphSize - PaintSpace90.
            if (horizontal)
            {
                return (int)PaintSpace90;
            }
            else
            {
                return (int)(GraphSize - PaintSpace90);
            }
        }

        /// <summary>
        /// berechnet PaintSpace = Breite der Achse
        /// </summary>
        /// <returns></returns>
        public float CalcPaintSpace()
        {
            // Measures the labels at the rounded start and end points and keeps the wider one. A
            // horizontal axis reserves the label height plus 5, and one more height each for the
            // second row and the milliseconds row. A vertical axis reserves the label width plus
            // 5. A title adds one more height. Example: height 15 with both extra rows gives 50,
            // plus the title gives 65.
            if (graph == null) return 0;
            Graphics g = graph.Graphics;
            CalcRoundedStartPoint();
            SizeF startsize = g.MeasureString(GetPrecisionString(GetRoundedStartPoint()), axisfont);
            SizeF endsize = g.MeasureString(GetPrecisionString(GetRoundedEndPoint()), axisfont);
            if (endsize.Width > startsize.Width) startsize.Width = endsize.Width;
            if (horizontal == true)
            {
                PaintSpace = startsize.Height + 5;
                if (HasOneMoreRow() == true)
                {
                    PaintSpace += startsize.Height;
                }
                if (HasMilliSeconds() == true)
                {
                    PaintSpace += startsize.Height;
                }
            }
            else
            {
                PaintSpace = startsize.Width + 5;
            }
            if (title != string.Empty)
            {
                PaintSpace += startsize.Height;
            }
            // If the labels would take more than half of the cross-axis size, no space is
            // reserved. The horizontal axis line then sits at GraphSize90, and Draw skips the
            // title.
            if (PaintSpace * 2 > GraphSize90)
            {
                PaintSpace = 0;
            }
            return PaintSpace;
        }

        /// <summary>
        /// teilt das physikalische Koordinatensystem gleichmäßig in eine große
        /// Anzahl von kleinen Streifen auf von denen jeder größer als ein Pixel ist.
        /// Die gesuchte Einheit ist das Vielfache davon, das der Nutzer als Delta
        /// verlangt hat.
        /// </summary>
        public void CalcDelta()
        {
            // Chooses a tick spacing so that labels do not overlap. It starts from a tenth
            // (horizontal) or a twentieth (vertical) of the range as a guess for formatting
            // labels. It then measures those labels, converts the needed pixel spacing into
            // physical units and lets AxisDivisions round it. An empty range or a missing graph
            // leaves delta unchanged.
            if (graph == null) return;
            if (graphformat.RangeMax <= graphformat.RangeMin) return;
            double deltax;
            Graphics g = graph.Graphics;
            CalcPaintToRangeFactor();
            // Anzahl Pixel von Achsenbeschriftung
            if (horizontal == true)
            {
                // Spacing multiplier: horizontal ticks are 2.5 × 1.2 = 3 label widths apart, and
                // vertical ticks 1.5 label heights per label row.
                deltax = 2.5;
                this.delta = (graphformat.RangeMax - graphformat.RangeMin) / 10.0;
            }
            else
            {
                deltax = 1.5;
                this.delta = (graphformat.RangeMax - graphformat.RangeMin) / 20.0;
                if (this.FormatType == FormatType.DATETIME)
                {
                    // On vertical date axes, the font height in pixels is added to the millisecond
                    // starting guess.
                    delta = delta + axisfont.Height;
                }
            }
            CalcPrecision();
            int oldprecision = precision;
            // Two passes are made because label width depends on delta, so the second pass
            // re-measures the labels formatted with the refined delta. Precision never drops below
            // the value from the first CalcPrecision.
            for (int l = 0; l < 2; l++)
            {
                CalcPrecision();
                // verwendet den größeren Genauigkeitswert
                // manche Lösungen verwendeten den berechneten.
                if (precision < oldprecision)
                    precision = oldprecision;
                double startpoint = GetRoundedStartPoint();
                double endpoint = GetRoundedEndPoint();
                SizeF startsize = g.MeasureString(GetPrecisionString(startpoint), axisfont);
                SizeF endsize = g.MeasureString(GetPrecisionString(endpoint), axisfont);
                if (endsize.Width > startsize.Width) startsize.Width = endsize.Width;
                // Example: a 40 px wide label needs 40 × 2.5 × 1.2 = 120 px between ticks. At 2 px
                // per unit, that becomes 60 units once divided by PaintToRangeFactor below.
                if (horizontal == true)
                    delta = startsize.Width * deltax * 1.2;
                else
                {
                    // Vertical spacing counts label rows: 6, 3, 2 or 1 heights depending on which
                    // extra rows are drawn.
                    if (this.HasMicroSeconds())
                    {
                        delta = 6 * startsize.Height * deltax;
                    }
                    else if (this.HasMilliSeconds())
                    {
                        delta = 3 * startsize.Height * deltax;
                    }
                    else if (this.HasOneMoreRow())
                    {
                        delta = 2 * startsize.Height * deltax;
                    }
                    else
                    {
                        delta = startsize.Height * deltax;
                    }
                }
                delta = delta / PaintToRangeFactor;
                if (this.FormatType == FormatType.DATETIME)
                    delta = AxisDivisions.CalcRoundDateTimeDelta(this.Delta, ref deltax, (GraphDateTimeFormat)graphformat);
                else
                    Delta = AxisDivisions.CalcRoundedDelta(this.Delta, ref deltax);
            }
            // Run last so that PaintSpace matches the labels for the final delta.
            CalcPaintSpace();
        }

        /// <summary>
        /// Advances a tick value by one step. For a GraphDateTimeFormat in Month mode, the step is
        /// converted into whole months via MilliSecPerMonth and added as calendar months, so ticks
        /// stay on the same day of the month despite differing month lengths. Example: a step of 3
        /// × MilliSecPerMonth calls AddMonths(3). All other cases add linearly. The exact type
        /// comparison sends subclasses of GraphDateTimeFormat down the linear path.
        /// </summary>
        private void IncrementDelta(ref double PhysPoint, ref double PhysDelta)
        {
            if (graphformat.GetType() == typeof(GraphDateTimeFormat))
            {
                GraphDateTimeFormat gdfmt = (GraphDateTimeFormat)graphformat;
                DateTime testdt = graphformat.GetDateTimeFromMilliSeconds(PhysPoint);
                switch (gdfmt.TruncateMode)
                {
                    case TimeSpanType.Month:
                        long cdelta = (long)PhysDelta / EnhancedDateTime.MilliSecPerMonth;
                        testdt = testdt.AddMonths((int)cdelta);
                        PhysPoint = gdfmt.GetMilliSecondsFromDateTime(testdt);
                        break;
                    default:
                        PhysPoint = PhysPoint + PhysDelta;
                        break;
                }
            }
            else
            {
                PhysPoint = PhysPoint + PhysDelta;
            }
        }

        /// <summary>
        /// zeichnet die Achse, wenn möglich
        /// </summary>
        public void Draw()
        {
            // wurde der Graph schon zugewiesen,
            // wenn nein, dann einfach wieder verlassen
            if (graph == null) return;
            // ist ein positiver virtueller Raum vorhanden?
            if (graphformat.GetType() == typeof(GraphDateTimeFormat))
            {
                GraphDateTimeFormat dfmt = (GraphDateTimeFormat)graphformat;
                // Nothing is drawn for an empty or inverted range.
                if (dfmt.Min >= dfmt.Max) return;
            }
            else
            {
                if (graphformat.RangeMin >= graphformat.RangeMax) return;
            }
            Graphics g = graph.Graphics;
            // The factor is refreshed so that tick pixels match the current size and range.
            CalcPaintToRangeFactor();
            PointF pnt = new PointF();
            // von wo bis wo ist Platz für die Bezeichnung?
            // wo muß der Text für die Achsenbezeichnung anfangen?
            SizeF textsize = g.MeasureString(title, axisfont);
            // linie zeichnen
            Pen anypen = new Pen(axiscolor, 1);
            Pen gridpen = grid.Grid.CreatePen();
            double phys = GetRoundedStartPoint();
            // Pixel offset of the first tick, measured from the format's rounded minimum.
            double pos = (double)((phys - graphformat.GetRoundedMinValue()) * PaintToRangeFactor);
            // This placeholder instance is only read when the axis is not DATETIME. Date axes
            // replace it with the real format.
            GraphDateTimeFormat dtfmt = new GraphDateTimeFormat();
            if (this.FormatType == FormatType.DATETIME)
            {
                dtfmt = (GraphDateTimeFormat)this.GraphFormat;
                minshoweddatetime = graphformat.GetDateTimeFromMilliSeconds(this.GraphFormat.RangeMin);
                maxshoweddatetime = graphformat.GetDateTimeFromMilliSeconds(this.GraphFormat.RangeMax);
            }
            if (horizontal)
            {
                pos += (double)GetPaintOffset();
            }
            else
            {
                // Flips a vertical axis so values grow upward. Example: GraphSize 400,
                // PaintSpace90 30 and margin 10 give a length of 360. An offset of 0 then maps to
                // 370, the bottom end.
                pos = (double)GetAxisDirectionPaintSize() - pos + margin;
            }
            // The pixel step stays constant even when IncrementDelta adds calendar months, so
            // pixel steps and value steps are advanced separately.
            double deltapos = (double)(delta * PaintToRangeFactor);
            g.ResetTransform();
            if (horizontal == true)
            {
                // The title is centered along the axis and placed at the bottom edge of the
                // cross-axis area.
                pnt.X = (float)((GraphSize - PaintSpace90) / 2.0 + PaintSpace90 - textsize.Width / 2.0);
                pnt.Y = (float) GraphSize90 - textsize.Height;

                // Horizontale Linie
                g.DrawLine(anypen, (float) PaintSpace90, (float) GraphSize90 - PaintSpace,
                    (float) GraphSize, (float) GraphSize90 - PaintSpace);
                // Horizontal centre of the axis. Date rows and millisecond-mode labels are
                // centered here instead of at a tick.
                float middlepos = (float) ((GraphSize - PaintSpace90) / 2.0 + PaintSpace90);
                // Set once a date row has been drawn, so that in most truncate modes the date row
                // appears only once per Draw, centered on the axis.
                bool hastimebefore = false;
                // Shared between the first-row label and the date row. Text equal to the last
                // drawn text is skipped, which suppresses repeated labels.
                string lastvalue = string.Empty;
                string formattedForDisplay = string.Empty;
                // Ticks continue until they pass the far margin.
                while (pos <= (GraphSize - margin))
                {
                    string str = GetPrecisionString(phys);
                    SizeF strSize = g.MeasureString(str, axisfont);
                    PointF pntstr = new PointF((float)(pos - strSize.Width / 2.0),
                        (float)GraphSize90 - PaintSpace + 10);
                    // Ticks at or before the axis start advance without drawing. This happens when
                    // the rounded start lies below the minimum.
                    if (pos > PaintSpace90)
                    {
                        if (grid.Visible == true)
                        {
                            // Grid lines run from the tick up to the vertical axis's margin, read
                            // from graph.yAxis.
                            g.DrawLine(gridpen, (float)pos, (float)GraphSize90 - PaintSpace - 5,
                                (float)pos, graph.yAxis.Margin);
                        }
                        // Senkrechte
                        g.DrawLine(anypen, (float)pos, (float)GraphSize90 - PaintSpace - 5,
                            (float)pos, (float)GraphSize90 - PaintSpace + 5);
                        if (lastvalue != str)
                        {
                            // Auf Wunsch Millisekunden anzeigen
                            if (this.HasMilliSeconds() == true)
                            {
                                // When milliseconds are shown, the first-row text is centered on
                                // the axis, and the per-tick detail comes from the milliseconds
                                // row.
                                strSize = g.MeasureString(str, axisfont);
                                pntstr.X = middlepos - strSize.Width / 2;
                            }
                            g.DrawString(str, axisfont, new SolidBrush(axiscolor), pntstr);
                            lastvalue = str;
                        }
                        // Restores X to the tick centre for any following rows.
                        pntstr.X = (float)pos - strSize.Width / 2;
                        if ((this.HasOneMoreRow() == true) && (hastimebefore == false))
                        {
                            pntstr.Y = pntstr.Y + axisfont.Height;
                            DateTime dt = graphformat.GetDateTimeFromMilliSeconds(phys);
                            switch (dtfmt.TruncateMode)
                            {
                                case TimeSpanType.Second:
                                    formattedForDisplay = this.graphformat.GetDateString(dt);
                                    formattedForDisplay = formattedForDisplay + "  " + dt.Hour + ":" + dt.Minute + ":00";
                                    strSize = g.MeasureString(formattedForDisplay, axisfont);
                                    pntstr.X = (float)middlepos - strSize.Width / 2;
                                    hastimebefore = true;
                                    break;
                                case TimeSpanType.Minute:
                                    formattedForDisplay = this.graphformat.GetDateString(dt);
                                    formattedForDisplay = formattedForDisplay + "  " + dt.Hour + ":00:00";
                                    strSize = g.MeasureString(formattedForDisplay, axisfont);
                                    pntstr.X = (float)middlepos - strSize.Width / 2;
                                    hastimebefore = true;
                                    break;
                                case TimeSpanType.Hour:
                                    formattedForDisplay = this.graphformat.GetDateString(dt);
                                    strSize = g.MeasureString(formattedForDisplay, axisfont);
                                    pntstr.X = (float)middlepos - strSize.Width / 2;
                                    hastimebefore = true;
                                    break;
                                case TimeSpanType.DayOfWeek:
                                    formattedForDisplay = this.graphformat.GetDateString(dt);
                                    hastimebefore = true;
                                    break;
                                case TimeSpanType.Day:
                                    formattedForDisplay = EnhancedDateTime.DetermineMonthOfYear(dt.Month, this.graph.Language) + " " +
                                        dt.Year.ToString(); 
                                    strSize = g.MeasureString(formattedForDisplay, axisfont);
                                    pntstr.X = (float)middlepos - strSize.Width / 2;
                                    hastimebefore = true;
                                    break;
                                case TimeSpanType.Month:
                                    formattedForDisplay = dt.Year.ToString();
                                    strSize = g.MeasureString(formattedForDisplay, axisfont);
                                    pntstr.X = (float)middlepos - strSize.Width / 2;
                                    hastimebefore = true;
                                    break;
                                default:
                                    // The default mode leaves hastimebefore false, so a time
                                    // string is attempted at every tick, at that tick's position.
                                    formattedForDisplay = this.graphformat.GetTimeString(dt);
                                    break;
                            }
                            if (lastvalue != formattedForDisplay)
                            {
                                g.DrawString(formattedForDisplay, axisfont, new SolidBrush(axiscolor), pntstr);
                                lastvalue = formattedForDisplay;
                            }
                        }
                        // The milliseconds or microseconds row goes one font height below the
                        // current Y of pntstr.
                        if (HasMilliSeconds() == true)
                        {
                            string str2;
                            // Auf Wunsch Millisekunden anzeigen
                            if (HasMicroSeconds() == true)
                            {
                                str2 = graphformat.GetMicroSecondsString(phys);
                            }
                            else
                            {
                                str2 = graphformat.GetMilliSecondsString((long)phys);
                            }
                            strSize = g.MeasureString(str2, axisfont);
                            pntstr.X = (float)pos - strSize.Width / 2;
                            pntstr.Y = pntstr.Y + axisfont.Height;
                            g.DrawString(str2, axisfont, new SolidBrush(axiscolor), pntstr);
                        }
                    }
                    // The value step may be calendar-based while the pixel step stays linear.
                    IncrementDelta(ref phys, ref delta);
                    pos = pos + deltapos;
                }
            }
            else
            {
                pnt.Y = 0;
                // The title point is given in rotated coordinates. After RotateTransform(-90),
                // this X lands vertically centred along the left edge, with the text reading
                // bottom to top.
                pnt.X = (float)(-((GraphSize - PaintSpace90) / 2.0) - (textsize.Width / 2.0));

                // Vertikale
                g.DrawLine(anypen, (float)PaintSpace, (float)0, (float)PaintSpace, (float)(GraphSize - PaintSpace90));

                // A vertical axis walks upward until it reaches the top margin. The value advances
                // linearly here, without the month handling of IncrementDelta.
                while (pos >= margin)
                {
                    string str = GetPrecisionString(phys);
                    SizeF strSize = g.MeasureString(str, axisfont);
                    PointF pntCoord = new PointF((float)PaintSpace, (float)pos);
                    PointF pntstr = new PointF(pntCoord.X - (float)(strSize.Width + 5),
                        pntCoord.Y - strSize.Height / 2);
                    // Ticks at or below the bottom end of the axis are skipped.
                    if (pos < (GraphSize - PaintSpace90))
                    {
                        if (grid.Visible == true)
                        {
                            // Grid lines extend across to GraphSize90 minus margin.
                            g.DrawLine(gridpen, (float)(pntCoord.X - 5), pntCoord.Y,
                                (float)GraphSize90 - margin, pntCoord.Y);
                        }
                        g.DrawLine(anypen, (float)(pntCoord.X - 5), pntCoord.Y, (float)(pntCoord.X + 5), pntCoord.Y);
                        g.DrawString(str, axisfont, new SolidBrush(axiscolor), pntstr);
                        // Extra date and millisecond rows stack below the main label at the same
                        // X.
                        if (HasOneMoreRow() == true)
                        {
                            str = graphformat.GetTimeString((long)phys);
                            pntstr.Y = pntstr.Y + axisfont.Height;
                            g.DrawString(str, axisfont, new SolidBrush(axiscolor), pntstr);
                        }
                        if (HasMilliSeconds() == true)
                        {
                            str = graphformat.GetMilliSecondsString((long)phys);
                            pntstr.Y = pntstr.Y + axisfont.Height;
                            g.DrawString(str, axisfont, new SolidBrush(axiscolor), pntstr);
                        }
                    }
                    pos = pos - deltapos;
                    phys = phys + delta;
                }
                // Rotation is applied only now, so the loop above draws unrotated and only the
                // title below is rotated.
                g.RotateTransform(-90);
            }
            if (PaintSpace > 0)
            {
                g.DrawString(title, axisfont, new SolidBrush(axiscolor), pnt);
            }
            // Resetting keeps later drawing on the same Graphics from inheriting the rotation.
            g.ResetTransform();
        }

        /// <summary>
        /// Leinwandkoordinaten in physikalische Werte umwandeln
        /// </summary>
        /// <param name="ScreenLocation">x-Koordinate in Leinwandpixel</param>
        /// <returns>die Koordinate in physikalische Einheiten</returns>
        public double CalcPhysicalCoordinate(double ScreenLocation)
        {
            // Inverse of CalcScreenCoordinate, using RangeMin/RangeMax. Example (horizontal,
            // PaintSpace90 50, length 540, range 0..270): screen 320 gives 270 / 540 = 0.5, so
            // 135. On a vertical axis, screen y = margin gives position 0, flipped to 1, so
            // RangeMax.
            double retval = 0;
            double position;
            if (horizontal == true)
                position = (ScreenLocation - PaintSpace90) / GetAxisDirectionPaintSize();
            else
                position = ((double)ScreenLocation - margin) / GetAxisDirectionPaintSize();

            if (horizontal == false)
                position = 1 - position;

            retval = position * (graphformat.RangeMax - graphformat.RangeMin) + graphformat.RangeMin;
            return retval;
        }

        /// <summary>
        /// umgekehrt: Leinwandkoordinate wird aus physikalischem Wert berechnet
        /// </summary>
        /// <param name="PhysicalLocation">Koordinate in physikalischen Einheiten</param>
        /// <returns>Leinwandkoordinaten in Pixel</returns>
        public double CalcScreenCoordinate(double PhysicalLocation)
        {
            double retval = 0;
            double position;
            // Fraction of the range, scaled to pixels. Example: 135 in 0..270 gives 0.5 × 540 + 50
            // = 320 on a horizontal axis. On a vertical axis it gives (1 - 0.5) × length + margin.
            position = (PhysicalLocation - graphformat.RangeMin) / graphformat.GetRange();
            if (horizontal == true)
            {
                retval = position * GetAxisDirectionPaintSize() + PaintSpace90;
            }
            else
            {
                retval = (1 - position) * GetAxisDirectionPaintSize() + margin;
            }
            return retval;
        }

        /// <summary>
        /// Leinwandkoordinaten in physikalische Werte umwandeln
        /// deltaversion
        /// </summary>
        /// <param name="ScreenDeltaLocation">x-Koordinate in Leinwandpixel</param>
        /// <returns>die Koordinate in physikalische Einheiten</returns>
        public double CalcPhysicalDeltaCoordinate(double ScreenDeltaLocation)
        {
            double retval = 0;
            double deltaposition;
            // Converts a distance, not a position, so no offset is applied. Example: 54 px of a
            // 540 px axis over a range of 270 gives 27.
            deltaposition = ScreenDeltaLocation / GetAxisDirectionPaintSize();
            retval = deltaposition * (graphformat.RangeMax - graphformat.RangeMin);
            return retval;
        }

        /// <summary>
        /// Leinwandkoordinaten in physikalische Werte umwandeln
        /// ausgehend von Graphlimits
        /// </summary>
        /// <param name="ScreenDeltaLocation">x-Koordinate in Leinwandpixel</param>
        /// <returns>die Koordinate in physikalische Einheiten</returns>
        public double CalcPhysicalDeltaCoordinate(double ScreenDeltaLocation, double yMin, double yMax)
        {
            double retval = 0;
            double deltaposition;
            // Uses this axis's pixel length together with a caller-supplied range instead of the
            // stored one.
            deltaposition = ScreenDeltaLocation / GetAxisDirectionPaintSize();
            retval = deltaposition * (yMax - yMin);
            return retval;
        }

        #endregion
        #region overwrite

        /// <summary>
        /// ToString-Ausgabe
        /// </summary>
        /// <returns>"Axis"</returns>
        public override string ToString()
        {
            // Property grids and other callers of ToString always see the fixed text "Axis",
            // whatever Title holds.
            return "Axis";
        }

        #endregion
    }
}
