/*
 * Checks the AlsaRa graph and interface controls: time-axis steps, the curves TablePlot builds
 * from data rows and draws into a BitmapGraph, the cursor readout, the status strip's queued
 * images and the colour list. LoggerRows makes alternating U1 and I1 rows whose values cycle, so
 * each expected point can be worked out from its row index. PlotOnGraph hangs a TablePlot on a
 * graph and draws it twice. The status strip test pumps the message loop so that queued states get
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using RennoMex.AlsaRa;
using RennoMex.AlsaRa.Graph;
using RennoMex.CommonLib;
using RennoMex.Interface;
using Xunit;

namespace RennoMex.Tests
{
    public class AlsaRaTests
    {
        /// <summary>
        /// Two curves (U1 in V, I1 in A) of n rows from start, one row per step, in the columns
        /// TablePlot reads.
        /// </summary>
        private static DataTable LoggerRows(DateTime start, TimeSpan step, int n)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Description", typeof(string));
            table.Columns.Add("Unit", typeof(string));
            table.Columns.Add("UTC", typeof(DateTime));
            table.Columns.Add("Value", typeof(double));
            table.Columns.Add("Event", typeof(short));
            for (int i = 0; i < n; i++)
            {
                // Row i sits i steps after start, and both curves share each time stamp.
                DateTime utc = start + TimeSpan.FromTicks(step.Ticks * i);
                // U1 cycles through 230..234 and I1 through 5..7: row 3 gives U1 233, and row 8
                // gives I1 5 + 8 % 3 = 7.
                table.Rows.Add("U1", "V", utc, 230.0 + i % 5, (short)0);
                table.Rows.Add("I1", "A", utc, 5.0 + i % 3, (short)0);
            }
            return table;
        }

        private static TablePlot PlotOnGraph(BitmapGraph graph, DataTable rows, TimeSpan loggerInterval)
        {
            // The plot is put in the graph's object list so that graph.Draw and the cursor readout
            // reach it.
            TablePlot plot = new TablePlot(graph, null);
            graph.GraphObjectList.Add(plot);
            plot.DataSource = rows;
            // One source value type and one logger interval per curve, both in curve order.
            plot.GenerateCurves(
                new List<PlotCurve.SourceValueType> { PlotCurve.SourceValueType.VALUE, PlotCurve.SourceValueType.VALUE },
                new List<TimeSpan> { loggerInterval, loggerInterval });
            // The first draw places the axis labels; the second draws the curves in the final margins.
            graph.Draw();
            graph.Draw();
            return plot;
        }

        [Fact]
        public void TimeAxisDividesADayInHoursAndAMonthInDays()
        {
            double spacefactor = 0;
            // A tenth of a day is 8,640,000 ms (2.4 h) and rounds to 2 h; a tenth of 30 days, 3
            // days, rounds to 2 days. spacefactor is passed by ref but not checked.
            Assert.Equal(2 * 3600000.0, AxisDivisions.CalcRoundDateTimeDelta(TimeSpan.FromDays(1).TotalMilliseconds / 10, ref spacefactor, new GraphDateTimeFormat()));
            Assert.Equal(2 * 86400000.0, AxisDivisions.CalcRoundDateTimeDelta(TimeSpan.FromDays(30).TotalMilliseconds / 10, ref spacefactor, new GraphDateTimeFormat()));

            DateTime start = new DateTime(2026, 3, 1);
            BitmapGraph day = new BitmapGraph(600, 400, null);
            // 49 half-hour rows span exactly 24 hours.
            PlotOnGraph(day, LoggerRows(start, TimeSpan.FromMinutes(30), 49), TimeSpan.FromMinutes(30));
            double hours = day.xAxis.Delta / 3600000.0;
            Assert.True(hours >= 1 && hours <= 12 && hours == Math.Floor(hours), "day axis step " + hours + " h");

            BitmapGraph month = new BitmapGraph(600, 400, null);
            // 49 rows 15 hours apart span 720 hours, or 30 days.
            PlotOnGraph(month, LoggerRows(start, TimeSpan.FromHours(15), 49), TimeSpan.FromHours(15));
            double days = month.xAxis.Delta / 86400000.0;
            Assert.True(days >= 1 && days <= 15 && days == Math.Floor(days), "month axis step " + days + " days");
            GraphDateTimeFormat shown = (GraphDateTimeFormat)month.xAxis.GraphFormat;
            // The shown range runs from the first row to the last, 720 hours after start, with no
            // rounding outward.
            Assert.Equal(start, shown.Min);
            Assert.Equal(start.AddHours(15 * 48), shown.Max);
        }

        [Fact]
        public void TablePlotBuildsCurvesFromRowsAndDrawsThem()
        {
            DateTime start = new DateTime(2026, 3, 1, 6, 0, 0);
            BitmapGraph graph = new BitmapGraph(600, 400, null);
            // Nine rows 15 minutes apart span two hours, from 06:00 to 08:00.
            TablePlot plot = PlotOnGraph(graph, LoggerRows(start, TimeSpan.FromMinutes(15), 9), TimeSpan.FromMinutes(15));

            // There is one curve per Description, U1 first and then I1.
            Assert.Equal(2, plot.CurvesNum);
            Assert.Equal("U1", plot.Curves[0].Description);
            Assert.Equal("I1", plot.Curves[1].Description);
            // X is milliseconds after the earliest UTC, Y the value.
            Assert.Equal(new PointF(0, 230), plot.Curves[0].Curve[0]);
            // Row 3 lies at 3 × 15 min = 2,700,000 ms with U1 230 + 3 = 233; row 8 lies at
            // 7,200,000 ms.
            Assert.Equal(new PointF(3 * 15 * 60000, 233), plot.Curves[0].Curve[3]);
            Assert.Equal(new PointF(8 * 15 * 60000, 7), plot.Curves[1].Curve[8]);
            // The X axis zero is the earliest row time.
            Assert.Equal(start, graph.xAxis.GraphFormat.ZeroDateTime);

            // Both curves are drawn into the graph's bitmap in their own colours.
            foreach (PlotCurve curve in plot.Curves)
            {
                // Pixels matching the curve's exact ARGB are counted over the whole bitmap, and
                // each curve needs more than 100.
                int argb = curve.CurveColor.Color.ToArgb();
                int found = 0;
                for (int x = 0; x < graph.Width; x++)
                    for (int y = 0; y < graph.Height; y++)
                        if (graph.Image.GetPixel(x, y).ToArgb() == argb)
                            found++;
                Assert.True(found > 100, curve.Description + ": " + found + " pixels");
            }

            // The cursor readout gives each curve's value at the cursor, then the time.
            double screenX = graph.xAxis.CalcScreenCoordinate(4 * 15 * 60000 + 1000);
            List<GraphCursorInformation> info = graph.GraphObjectList.GetVerticalCursorInformation(screenX, 200, "0.0");
            Assert.Equal("234.0", info[0].Description);
            Assert.Equal("6.0", info[1].Description);
            Assert.StartsWith(start.AddSeconds(3601).ToString("dd/MM/yyyy HH:mm:ss"), info[2].Description);
        }

        /// <summary>
        /// Records every Image set on the strip in order, and exposes the protected mouse enter and
        /// leave handlers.
        /// </summary>
        private class WatchedStatusStrip : InterfaceStatusToolStrip
        {
            public List<Image> Shown = new List<Image>();

            public override Image Image
            {
                get { return base.Image; }
                // Each image is logged before the base setter runs.
                set { Shown.Add(value); base.Image = value; }
            }

            public void Hover(bool enter)
            {
                if (enter)
                    OnMouseEnter(EventArgs.Empty);
                else
                    OnMouseLeave(EventArgs.Empty);
            }
        }

        [Fact]
        public void StatusStripShowsEachStateItIsSent()
        {
            WatchedStatusStrip strip = new WatchedStatusStrip();
            // Queued states are shown one per clock tick, oldest first, ending on the newest: the
            // constructor's Stopped, then Running, Error and Stopped.
            strip.OnStatus = StatusLabelEnum.Running;
            strip.OnStatus = StatusLabelEnum.Error;
            strip.OnStatus = StatusLabelEnum.Stopped;
            // OnStatus returns the newest state at once, before its image is shown.
            Assert.Equal(StatusLabelEnum.Stopped, strip.OnStatus);
            Stopwatch clock = Stopwatch.StartNew();
            // Pumping the message loop for a second lets the queued clock ticks run on this
            // thread; Sleep keeps the loop from spinning.
            while (clock.ElapsedMilliseconds < 1000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // Four images: the constructor's Stopped plus the three states sent.
            Assert.Equal(4, strip.Shown.Count);
            Assert.DoesNotContain(null, strip.Shown);

            // In direct mode the image changes at once; bus traffic states leave it as it is.
            strip.DirectUpdate = true;
            strip.OnStatus = StatusLabelEnum.Error;
            Assert.Equal(5, strip.Shown.Count);
            strip.OnStatus = StatusLabelEnum.TX;
            // TX changes OnStatus but sets no image.
            Assert.Equal(5, strip.Shown.Count);
            Assert.Equal(StatusLabelEnum.TX, strip.OnStatus);

            // The error shows as tool tip and, while the mouse is over the strip, as its text.
            ErrorExeption error = new ErrorExeption { ErrorCode = ErrorCode.ErrIntTimeout, DeviceName = "CAM 1" };
            strip.Exception = error;
            Assert.Equal(error.Message, strip.ToolTipText);
            strip.Hover(true);
            Assert.Equal(error.Message, strip.Text);
            strip.Hover(false);
            // Leaving restores the strip's own text.
            Assert.Equal("Interface", strip.Text);
        }

        [Fact]
        public void ColorListKeepsEachCurvesColor()
        {
            CbColorListControl list = new CbColorListControl();
            list.Count = 3;
            list.SetColor(0, Color.Red);
            list.SetColor(2, Color.Green);
            List<KeyValuePair<int, Color>> changes = new List<KeyValuePair<int, Color>>();
            // The handler is subscribed after the SetColor calls, so only the SetEnabled change is
            // recorded: row 2 with its Green.
            list.ColorChanged += (index, color) => changes.Add(new KeyValuePair<int, Color>(index, color));
            list.SetEnabled(2, true);
            Assert.Equal(new[] { new KeyValuePair<int, Color>(2, Color.Green) }, changes);

            // Adding and removing rows and resizing keep the colours of the rows that stay.
            list.Count = 5;
            list.Size = new Size(200, 60);
            list.Count = 3;
            Assert.Equal(Color.Red, list[0].SelectedColor);
            Assert.Equal(Color.Green, list[2].SelectedColor);
            // Row 2's enabled state from SetEnabled survives as well.
            Assert.True(list[2].ControlEnabled);

            // Each curve type of the row's image list can be chosen.
            list[1].CurveType = CurveType.XY_STEP;
            Assert.Equal(CurveType.XY_STEP, list[1].CurveType);
        }
    }
}
