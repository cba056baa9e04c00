/*
 * Describes one chart curve: a point array, a matching array of event indices, and drawing
 * settings such as color, width, curve type and gap handling. CreateNewPlotCurves rebuilds a set
 * of curves and sizes each one from its entry in CurvePoints. It gives slot i the color remembered
 * for that slot in a static list shared by every call. It then copies settings from the previous
 * set by position, but not point data, so rebuilt curves start with zeroed arrays.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;

#endregion

namespace RennoMex.AlsaRa
{
    /// <summary>
    /// Description of a curve for the chart
    /// </summary>
    public class PlotCurve
        {

        private PointF[] curve;
        private int[] eventindex;
        /// <summary>
        /// Shared by every PlotCurve, index i holds the color first given to curve slot i, so a
        /// slot keeps its color across rebuilds; the list only grows.
        /// </summary>
        private static List<GraphColor> ColorList = new List<GraphColor>();
        private List<string> eventlist = new List<string>(); // event items, only if type == EVENT
        private int linewidth = 1;
        private bool enabled = true;
        private GraphColor curvecolor;
        private string description = string.Empty;
        private CurveType curvetype;
        private SourceValueType sourcetype;
        private bool disableinterrupted = false;
        private TimeSpan mininterruptdelay;
        /// <summary>
        /// Points (x,y)
        /// </summary>
        public PointF[] Points { get; set; }

        public PointF[] Curve
            {
            get { return curve; }
            set { curve = value; }
            }

        public int[] EventIndex
          {
          get { return eventindex; }
          set { eventindex = value; }
          }

        public int LineWidth
            {
            get { return linewidth; }
            set { linewidth = value; }
            }

        public bool Enabled
            {
            get { return enabled; }
            set { enabled = value; }
            }

        public GraphColor CurveColor
            {
            get { return curvecolor; }
            set { curvecolor = value; }
            }

        public string Description
            {
            get { return description; }
            set { description = value; }
            }

        public CurveType CurveType
            {
            get { return curvetype; }
            set { curvetype = value; }
            }

    public SourceValueType SourceType
    {
      get { return sourcetype; }
      set { sourcetype = value; }
    }

        public List<string> EventList
        {
            get { return eventlist; }
            set { eventlist = value; }
        }

        public bool DisableInterrupted
        {
            get { return disableinterrupted; }
            set { disableinterrupted = value; }
        }

        public TimeSpan MinInterruptDelay
        {
            get { return mininterruptdelay; }
            set { mininterruptdelay = value; }
        }

        /// <summary>
        /// Plotcurve with evenly spaced datapoints
        /// </summary>
        /// <param name="NumPoints">Size of the array</param>
        public PlotCurve(int NumPoints)
            {
            // Arrays never have fewer than two slots: a request for 0 or 1 points gives length 2,
            // while 5 gives 5, and Curve and EventIndex always have equal lengths.
            if (NumPoints < 2)
                {
                curve = new PointF[2];
                eventindex = new int[2];
                }
            else
                {
                curve = new PointF[NumPoints];
                eventindex = new int[NumPoints];
                }
            enabled = true;
            curvecolor = new GraphColor();
            }

        public static PlotCurve[] CreateNewPlotCurves(PlotCurve[] OldCurves, List<int> CurvePoints)
            {
            int nc = CurvePoints.Count;
            PlotCurve[] curves = new PlotCurve[nc];
            for (int i = 0; i < nc; i++)
                {
                curves[i] = new PlotCurve(CurvePoints[i]);
                // The first time slot i is seen, the new curve's default color is recorded for it,
                // and later calls reuse that color; a first call with 2 slots records 2 colors,
                // and a later call with 3 reuses them and records a third.
                if (i >= ColorList.Count)
                    ColorList.Add(curves[i].curvecolor);
                else
                    curves[i].curvecolor = ColorList[i];

                }

            if (OldCurves == null)
                return curves;

            // Only the overlapping slots inherit settings: 3 new curves and 5 old ones copy slots
            // 0 to 2, while 4 new and 2 old copy slots 0 and 1.
            int ncc = nc;
            if (ncc > OldCurves.Length) ncc = OldCurves.Length;

            for (int i = 0; i < ncc; i++)
                {

                // A null old entry ends the copying, so later slots keep their defaults even if
                // later old curves exist.
                if (OldCurves[i] == null)
                    break;
                curves[i].enabled = OldCurves[i].enabled;
                curves[i].linewidth = OldCurves[i].linewidth;
                // The old color replaces the slot color here but is not written back to ColorList.
                curves[i].curvecolor = OldCurves[i].curvecolor;
                curves[i].curvetype = OldCurves[i].curvetype;
                curves[i].disableinterrupted = OldCurves[i].disableinterrupted;
                curves[i].mininterruptdelay = OldCurves[i].mininterruptdelay;
                }
            return curves;
            }

        /// <summary>
        /// type of numeric source curve
        /// </summary>
        public enum SourceValueType : int { VALUE = 0, EVENT = 1, DISTURB = 2};


        }

    }
