/*
 * Shows the logged values of a meter tree as curves, as a table and as a report, all drawn from
 * one read of the database. The constructor stores the range, database, parameter group and root
 * node. It builds the controls, adds a TablePlot to the graph and reads the data once, so curves
 * exist before the graph first draws. The OK button turns the pickers' local times and the band
 * choice into startutc, stoputc and deltaview, then reads again. The Table and Report buttons and
 * colour changes all work on the last loggervalues and curves, so they show what was last read,
 * not what the pickers show now.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using RennoMex.AlsaRa;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Language;

namespace RennoMex.Analyzer
{
    /// <summary>
    /// MDI child that shows the logged values of a meter tree between two UTC times: one curve per
    /// meter with its colour in the colour list, the values per time step as a table, and the
    /// report of them. Start, stop and the view band can be changed within MinUtcDateTime and
    /// MaxUtcDateTime. The tree is read from the root node, which the editor's GroupTable mirrors.
    /// </summary>
    public class GraphForm : MdiChild
    {
        /// <summary>
        /// Range of the last read; only the constructor and cmUpdate_Click change it, and
        /// ShowTimeRange shows it in local time.
        /// </summary>
        private DateTime startutc;
        private DateTime stoputc;
        private RennoMex.Data.DataBase database;
        private ParameterGroupEnum parametergroup;
        private MeasNode rootnode;
        /// <summary>
        /// Result of the last UpdateData; the table, the report and the curve lookup all read from
        /// it.
        /// </summary>
        private MeasGroupSet.LoggerValuesDataTable loggervalues;
        private TablePlot tableplot;
        /// <summary>
        /// Width of one overview band; zero shows every logged sample.
        /// </summary>
        private TimeSpan deltaview = new TimeSpan(0);

        /// <summary>
        /// Earliest time with logged data; the start picker goes no earlier.
        /// </summary>
        public DateTime MinUtcDateTime { get; set; }

        /// <summary>
        /// Latest time with logged data; the stop picker goes no later.
        /// </summary>
        public DateTime MaxUtcDateTime { get; set; }

        public GraphForm(MdiParent ParentForm, DateTime StartUtc, DateTime StopUtc,
            MeasGroupSet.ValueTreeDataTable GroupTable, RennoMex.Data.DataBase DataBase,
            ParameterGroupEnum ParameterGroup, MeasNode RootNode)
        {
            startutc = StartUtc;
            stoputc = StopUtc;
            // The limits start as the given range; a caller that sets these properties before the
            // form loads widens the pickers, since ShowTimeRange first reads them on Load.
            MinUtcDateTime = StartUtc;
            MaxUtcDateTime = StopUtc;
            database = DataBase;
            parametergroup = ParameterGroup;
            rootnode = RootNode;

            this.InitializeComponent();

            // Needs graphControl, so it must follow InitializeComponent; once added to the graph's
            // object list, the plot is drawn with the graph.
            tableplot = new TablePlot(graphControl.Graph, new GraphInvalidate(graphControl.ControlInvalidateFunction));
            graphControl.Graph.GraphObjectList.Add(tableplot);
            // The graph control draws on its first Load, so the plot has its curves before.
            UpdateData();

            MdiChildInit(ParentForm);
        }

        public override string DetermineWindowTitle()
        {
            return Sprache.GetWord(LanguageIds.IDS_SHOW_GRAPH);
        }

        public override void UpdateTimeZone()
        {
            ShowTimeRange();
        }

        /// <summary>
        /// The pickers show local time; their limits are the range with logged data.
        /// </summary>
        private void ShowTimeRange()
        {
            // Opening the limits fully first means setting Value below cannot fall outside stale
            // limits, for example those left in the previous time zone's local time.
            startDateTime.MinDate = DateTimePicker.MinimumDateTime;
            startDateTime.MaxDate = DateTimePicker.MaximumDateTime;
            stopDateTime.MinDate = DateTimePicker.MinimumDateTime;
            stopDateTime.MaxDate = DateTimePicker.MaximumDateTime;
            startDateTime.Value = TimeZoneClass.GetLocalTime(startutc);
            stopDateTime.Value = TimeZoneClass.GetLocalTime(stoputc);
            // Narrowed only after the values are set; both pickers then share the same local-time
            // limits.
            startDateTime.MinDate = TimeZoneClass.GetLocalTime(MinUtcDateTime);
            startDateTime.MaxDate = TimeZoneClass.GetLocalTime(MaxUtcDateTime);
            stopDateTime.MinDate = startDateTime.MinDate;
            stopDateTime.MaxDate = startDateTime.MaxDate;
        }

        /// <summary>
        /// Reads the tree's values for the chosen range and band and draws one curve per
        /// description; events are drawn as points and disturbances marked.
        /// </summary>
        private void UpdateData()
        {
            // A zero band reads every sample; any positive band reads the overview instead.
            WhereClause.DisplayType dispType = WhereClause.DisplayType.Samples;
            if (deltaview.Ticks > 0)
            {
                dispType = WhereClause.DisplayType.Overview;
            }
            loggervalues = (MeasGroupSet.LoggerValuesDataTable)AnalyzeMeter.ReadMatrixTable(database, startutc, stoputc,
                parametergroup, rootnode, deltaview, dispType, MeasNode.ContentType.ALL);

            List<string> names = new List<string>();
            List<PlotCurve.SourceValueType> sourceTypes = new List<PlotCurve.SourceValueType>();
            List<TimeSpan> interruptDelays = new List<TimeSpan>();
            foreach (MeasGroupSet.LoggerValuesRow row in loggervalues)
            {
                // One entry per distinct description, in order of first appearance, so
                // sourceTypes[i] and interruptDelays[i] line up; rows "P1", "P1", "P2" give two
                // entries.
                if (names.IndexOf(row.Description) < 0)
                {
                    names.Add(row.Description);
                    // When no node matches, GetCurveNode returns the root, so the root's sub type
                    // and logger interval are used.
                    MeasNode node = GetCurveNode(row.Description);
                    sourceTypes.Add(GetSourceType(node.SubType));
                    interruptDelays.Add(node.LoggerInterval);
                }
            }

            tableplot.OverviewMode = dispType == WhereClause.DisplayType.Overview;
            tableplot.DataSource = loggervalues;
            tableplot.GenerateCurves(sourceTypes, interruptDelays);

            // Filled index by index, so colour-list entry i is curve i, which
            // colorList_ColorChanged relies on.
            colorList.Count = tableplot.CurvesNum;
            for (int i = 0; i < tableplot.CurvesNum; i++)
            {
                colorList.SetColor(i, tableplot.Curves[i].CurveColor.Color);
                colorList.SetDescription(i, tableplot.Curves[i].Description);
                colorList.SetEnabled(i, tableplot.Curves[i].Enabled);
            }
            graphControl.ReDraw();
        }

        /// <summary>
        /// The node a curve belongs to: its rows carry the node's description, or for a min/max
        /// node the description with " Max" or " Min".
        /// </summary>
        private MeasNode GetCurveNode(string Description)
        {
            // The first node that matches wins. A row "U Min" matches node "U" through the third
            // test, whereas "U Max" matches only when it equals the node's FullDescription.
            foreach (MeasNode node in rootnode.GetNextNode())
            {
                if (Description == node.Description || Description == node.FullDescription ||
                    Description == node.Description + " Min")
                {
                    return node;
                }
            }
            return rootnode;
        }

        private static PlotCurve.SourceValueType GetSourceType(ParameterGroupEnum SubType)
        {
            // EVENTS and ALARMS are both drawn as event points and DISTURB as disturbance marks;
            // every other group is drawn as a plain value curve.
            switch (SubType)
            {
                case ParameterGroupEnum.EVENTS:
                case ParameterGroupEnum.ALARMS:
                    return PlotCurve.SourceValueType.EVENT;
                case ParameterGroupEnum.DISTURB:
                    return PlotCurve.SourceValueType.DISTURB;
                default:
                    return PlotCurve.SourceValueType.VALUE;
            }
        }

        /// <summary>
        /// The values side by side per time step: maximum and minimum with their times when the
        /// tree holds only min/max meters, otherwise one value per meter.
        /// </summary>
        private DataTable GetValueTable()
        {
            MeasGroupSet ds = new MeasGroupSet();
            // Read from the global setting each time the table is built, so a later time-zone
            // change shows up on the next click.
            bool toLocalTime = TimeZoneClass.TimeZoneSetting == TimeZoneType.LocalTime;
            TimeSpan minInterruptedDelta = rootnode.GetMinDeltaTimeSpan(loggervalues, false);
            // A tree holding only min/max meters gets the Max/Min/UtcMax/UtcMin layout; any other
            // tree gets one value and unit per meter. Each call uses a new MeasGroupSet.
            if (rootnode.IsMinMaxOnly(false))
            {
                return AnalyzeMeter.ConvertMatrixToMinMaxTable(loggervalues, ds.ValuesMinMax, rootnode, deltaview,
                    toLocalTime, MeasNode.ContentType.VALUES, minInterruptedDelta);
            }
            return AnalyzeMeter.ConvertMatrixToTable(loggervalues, ds.ValuesParallel, rootnode, deltaview,
                toLocalTime, MeasNode.ContentType.VALUES, minInterruptedDelta);
        }

        private void GraphForm_Load(object sender, EventArgs e)
        {
            ShowTimeRange();
            // Index 0 is TimeSpanType.None, which matches the zero deltaview of the constructor's
            // first read.
            viewSpan.SelectedIndex = 0;
        }

        private void cmUpdate_Click(object sender, EventArgs e)
        {
            // The pickers hold local time, while the reads and limits are kept in UTC.
            startutc = TimeZoneClass.GetUniversalTime(startDateTime.Value);
            stoputc = TimeZoneClass.GetUniversalTime(stopDateTime.Value);
            // A band of one hour, day, week or month from the start, or none for all samples.
            TimeSpanType spanType = (TimeSpanType)viewSpan.SelectedItem;
            // Reset before the test, so choosing None goes back to all samples.
            deltaview = new TimeSpan(0);
            if (spanType != TimeSpanType.None)
            {
                // The band is the difference between the start and one unit added to it, so its
                // length is whatever EnhancedDateTime.Add gives for that start.
                deltaview = EnhancedDateTime.Add(spanType, startutc, 1) - startutc;
            }
            UpdateData();
        }

        private void cmTable_Click(object sender, EventArgs e)
        {
            // Built from the last read values, so picker changes take effect here only after OK.
            valuesGrid.DataSource = GetValueTable();
        }

        private void cmReport_Click(object sender, EventArgs e)
        {
            // Receives the current band and the last read values, the same data as the curves and
            // the table.
            ReportMeterForm report = new ReportMeterForm(loggervalues, MdiParentForm, parametergroup, rootnode,
                deltaview, true, MeasNode.ContentType.VALUES, string.Empty);
            report.Show();
        }

        private void colorList_ColorChanged(int Index, Color changedColor)
        {
            // Index is the colour-list index, which UpdateData made equal to the curve index.
            PlotCurve curve = tableplot.Curves[Index];
            curve.CurveColor = new GraphColor(changedColor);
            // The curve's visibility follows the entry's enabled state, so unchecking an entry
            // hides its curve on the redraw.
            curve.Enabled = colorList[Index].ControlEnabled;
            graphControl.ReDraw();
        }

        #region Designer

        private System.ComponentModel.IContainer components = null;
        private RennoMex.AlsaRa.GraphControl graphControl;
        private RennoMex.AlsaRa.CbColorListControl colorList;
        private System.Windows.Forms.Panel bottomPanel;
        private System.Windows.Forms.DateTimePicker startDateTime;
        private System.Windows.Forms.DateTimePicker stopDateTime;
        private System.Windows.Forms.ComboBox viewSpan;
        private System.Windows.Forms.Button cmUpdate;
        private System.Windows.Forms.Button cmTable;
        private System.Windows.Forms.Button cmReport;
        private System.Windows.Forms.DataGridView valuesGrid;

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container only when called from Dispose rather
            // than from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.graphControl = new RennoMex.AlsaRa.GraphControl();
            this.colorList = new RennoMex.AlsaRa.CbColorListControl();
            this.bottomPanel = new System.Windows.Forms.Panel();
            this.startDateTime = new System.Windows.Forms.DateTimePicker();
            this.stopDateTime = new System.Windows.Forms.DateTimePicker();
            this.viewSpan = new System.Windows.Forms.ComboBox();
            this.cmUpdate = new System.Windows.Forms.Button();
            this.cmTable = new System.Windows.Forms.Button();
            this.cmReport = new System.Windows.Forms.Button();
            this.valuesGrid = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.valuesGrid)).BeginInit();
            this.bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // graphControl
            // 
            this.graphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphControl.Name = "graphControl";
            this.graphControl.TabIndex = 0;
            // 
            // colorList
            // 
            this.colorList.Dock = System.Windows.Forms.DockStyle.Right;
            this.colorList.Name = "colorList";
            this.colorList.Size = new System.Drawing.Size(200, 400);
            this.colorList.TabIndex = 1;
            this.colorList.ColorChanged += new ColorValueChangedDelegate(this.colorList_ColorChanged);
            // 
            // startDateTime
            // 
            this.startDateTime.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            this.startDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startDateTime.Location = new System.Drawing.Point(8, 8);
            this.startDateTime.Name = "startDateTime";
            this.startDateTime.Size = new System.Drawing.Size(150, 20);
            this.startDateTime.TabIndex = 0;
            // 
            // stopDateTime
            // 
            this.stopDateTime.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            this.stopDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.stopDateTime.Location = new System.Drawing.Point(166, 8);
            this.stopDateTime.Name = "stopDateTime";
            this.stopDateTime.Size = new System.Drawing.Size(150, 20);
            this.stopDateTime.TabIndex = 1;
            // 
            // viewSpan
            // 
            this.viewSpan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.viewSpan.Items.AddRange(new object[] {
                TimeSpanType.None, TimeSpanType.Hour, TimeSpanType.Day, TimeSpanType.Week, TimeSpanType.Month});
            this.viewSpan.Location = new System.Drawing.Point(324, 8);
            this.viewSpan.Name = "viewSpan";
            this.viewSpan.Size = new System.Drawing.Size(90, 21);
            this.viewSpan.TabIndex = 2;
            // 
            // cmUpdate
            // 
            this.cmUpdate.Location = new System.Drawing.Point(422, 7);
            this.cmUpdate.Name = "cmUpdate";
            this.cmUpdate.Size = new System.Drawing.Size(75, 23);
            this.cmUpdate.TabIndex = 3;
            this.cmUpdate.Text = "OK";
            this.cmUpdate.Click += new System.EventHandler(this.cmUpdate_Click);
            // 
            // cmTable
            // 
            this.cmTable.Location = new System.Drawing.Point(505, 7);
            this.cmTable.Name = "cmTable";
            this.cmTable.Size = new System.Drawing.Size(75, 23);
            this.cmTable.TabIndex = 4;
            this.cmTable.Text = "Table";
            this.cmTable.Click += new System.EventHandler(this.cmTable_Click);
            // 
            // cmReport
            // 
            this.cmReport.Location = new System.Drawing.Point(588, 7);
            this.cmReport.Name = "cmReport";
            this.cmReport.Size = new System.Drawing.Size(75, 23);
            this.cmReport.TabIndex = 5;
            this.cmReport.Text = "Report";
            this.cmReport.Click += new System.EventHandler(this.cmReport_Click);
            // 
            // valuesGrid
            // 
            this.valuesGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.valuesGrid.Location = new System.Drawing.Point(8, 36);
            this.valuesGrid.Name = "valuesGrid";
            this.valuesGrid.ReadOnly = true;
            this.valuesGrid.Size = new System.Drawing.Size(784, 136);
            this.valuesGrid.TabIndex = 6;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.startDateTime);
            this.bottomPanel.Controls.Add(this.stopDateTime);
            this.bottomPanel.Controls.Add(this.viewSpan);
            this.bottomPanel.Controls.Add(this.cmUpdate);
            this.bottomPanel.Controls.Add(this.cmTable);
            this.bottomPanel.Controls.Add(this.cmReport);
            this.bottomPanel.Controls.Add(this.valuesGrid);
            this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomPanel.Name = "bottomPanel";
            this.bottomPanel.Size = new System.Drawing.Size(800, 180);
            this.bottomPanel.TabIndex = 2;
            // 
            // GraphForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.graphControl);
            this.Controls.Add(this.colorList);
            this.Controls.Add(this.bottomPanel);
            this.Name = "GraphForm";
            this.Text = "GraphForm";
            this.Load += new System.EventHandler(this.GraphForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.valuesGrid)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
