/*
 * An MDI child window that shows logger measurements as a local RDLC report. The constructor only
 * stores the source table, root node, content type, scaling flag and selected delta. The report is
 * built on Load: UpdateData fills a fresh MeasGroupSet through AnalyzeMeter's min/max,
 * scale-factor, scaling and matrix-conversion steps, then picks an embedded layout by column
 * count. It then binds four tables, sets localized header and column-name parameters, and
 * refreshes the viewer.
 */
namespace RennoMex.Analyzer
{
    using RennoMex.AlsaRa;
    using RennoMex.CommonLib;
    using RennoMex.Data;
    using RennoMex.Language;
    using Microsoft.Reporting.WinForms;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public class ReportMeterForm : MdiChild
    {
        private IContainer components;
        /// <summary>
        /// Replaced by the constructor argument and read by GetParameterTypeString.
        /// </summary>
        private ParameterGroupEnum subtype = ParameterGroupEnum.IMPULSEFREQUENCY;
        private bool scaleenable = true;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        /// <summary>
        /// Its TableName picks which table of the newly built MeasGroupSet is bound as the
        /// logger-values source, so it must name a table that exists in MeasGroupSet.
        /// </summary>
        private MeasGroupSet.LoggerValuesDataTable datasource;
        private MeasNode root;
        /// <summary>
        /// Passed unchanged to ConvertMatrixToTable together with the smallest delta found in the
        /// logger table.
        /// </summary>
        private TimeSpan selecteddelta;
        private MeasNode.ContentType ContentType;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The viewer is anchored on all four sides, so it grows with the form from its initial 740
        /// x 559 size inside a 773 x 604 client area. The Load handler wired here is what triggers
        /// building the report.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportMeterForm));
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            base.SuspendLayout();
            this.reportViewer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.reportViewer1.Location = new Point(13, 13);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new Size(0x2e4, 0x22f);
            this.reportViewer1.TabIndex = 0;
            this.reportViewer1.ReportError += new ReportErrorEventHandler(this.reportViewer1_ReportError);
            this.reportViewer1.Validating += new CancelEventHandler(this.reportViewer1_Validating);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x305, 0x25c);
            base.Controls.Add(this.reportViewer1);
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Name = "ReportMeterForm";
            this.Text = "ReportMeterForm";
            base.Load += new EventHandler(this.ReportMeterForm_Load);
            base.ResumeLayout(false);
        }

        public ParameterGroupEnum SubType
        {
            get
            {
                return this.subtype;
            }
            set
            {
                this.subtype = value;
            }
        }

        /// <summary>
        /// The fields are assigned before InitializeComponent and MdiChildInit, but nothing is read
        /// from them until the Load event runs UpdateData.
        /// </summary>
        public ReportMeterForm(MeasGroupSet.LoggerValuesDataTable DataSource, MdiParent ParentForm, ParameterGroupEnum ParameterType, MeasNode Root, TimeSpan SelectedDelta, bool ScaleEnable, MeasNode.ContentType cType, string ReportFile)
        {
            this.ContentType = cType;
            this.scaleenable = ScaleEnable;
            this.root = Root;
            this.subtype = ParameterType;
            this.datasource = DataSource;
            this.InitializeComponent();
            base.MdiChildInit(ParentForm);
            this.selecteddelta = SelectedDelta;
            this.reportViewer1.ReportExport += new ExportEventHandler(this.reportViewer1_ReportExport);
        }

        /// <summary>
        /// Resets the viewer to local processing and clears both the report path and the embedded
        /// resource, so only the named embedded report is used. Its data sources are cleared too,
        /// so any data the report needs must be added again before it renders meaningfully.
        /// </summary>
        public void GetReportSettings(string ReportFile)
        {
            this.reportViewer1.Clear();
            this.reportViewer1.ProcessingMode = ProcessingMode.Local;
            this.reportViewer1.LocalReport.DataSources.Clear();
            this.reportViewer1.LocalReport.ReportEmbeddedResource = null;
            this.reportViewer1.LocalReport.ReportPath = null;
            this.reportViewer1.LocalReport.EnableHyperlinks = true;
            this.reportViewer1.LocalReport.ReportEmbeddedResource = ReportFile;
            this.reportViewer1.RefreshReport();
        }

        public void CopyMeterDataTable(MeasGroupSet ds, MeasGroupSet.LoggerValuesDataTable DataSource, bool ScaleEnable, MeasNode.ContentType ContentType)
        {
            // Clearing first keeps a repeated call on the same data set from stacking rows.
            ds.LoggerValues.Rows.Clear();
            AnalyzeMeter.GetMinMaxTable(ds, DataSource, this.root, false);
            List<double> scaleFactors = new List<double>();
            List<string> unitStrings = new List<string>();
            // The two lists start empty and are passed in to be filled. They must be filled after
            // the min/max step and before ScaleLoggerTable consumes them.
            AnalyzeMeter.GetScaleFactors(ds, scaleFactors, unitStrings, ScaleEnable);
            AnalyzeMeter.ScaleLoggerTable(ds, this.root, scaleFactors, unitStrings, DataSource, ContentType);
        }

        /// <summary>
        /// Gives the localized label for the current subtype. METERS joins two words with " + ",
        /// and any other value yields an empty string.
        /// </summary>
        private string GetParameterTypeString()
        {
            switch (this.subtype)
            {
                case ParameterGroupEnum.METERS:
                    return (Sprache.GetWord(LanguageIds.MASS) + " + " + Sprache.GetWord(LanguageIds.BA));

                case ParameterGroupEnum.TEMPERATURE:
                    return Sprache.GetWord(LanguageIds.TEMPERATURE);

                case ParameterGroupEnum.IMPULSEFREQUENCY:
                    return Sprache.GetWord(LanguageIds.AS);
            }
            return string.Empty;
        }

        /// <summary>
        /// Forces the list to exactly NumColumns entries so every ColumnNameN parameter of the
        /// chosen layout gets a value. For example, 5 names with NumColumns 7 gain two " " entries,
        /// while 9 names with NumColumns 7 lose the entries at indices 8 and 7.
        /// </summary>
        private List<string> GetColumnNames(MeasNode Root, MeasNode.ContentType ContentType, int NumColumns)
        {
            List<string> list = MeasNode.GetColumnNames(Root, ContentType);
            int num = list.Count;
            while (num < NumColumns)
            {
                list.Add(" ");
                num++;
            }
            for (int i = list.Count - 1; i > (NumColumns - 1); i--)
            {
                list.RemoveAt(i);
            }
            return list;
        }

        private int GetNumberOfColumns(MeasNode Root, MeasNode.ContentType ContentType)
        {
            return MeasNode.GetNumberOfColumns(Root, ContentType);
        }

        public override string DetermineWindowTitle()
        {
            return Sprache.GetWord(LanguageIds.LangWerteReport);
        }

        /// <summary>
        /// UpdateData sets the report and data, then the viewer is refreshed to render it.
        /// </summary>
        private void ReportMeterForm_Load(object sender, EventArgs e)
        {
            this.UpdateData();
            this.reportViewer1.RefreshReport();
        }

        private void reportViewer1_ReportError(object sender, ReportErrorEventArgs e)
        {
        }

        private void reportViewer1_ReportExport(object sender, ReportExportEventArgs e)
        {
        }

        private void reportViewer1_Validating(object sender, CancelEventArgs e)
        {
        }

        private void UpdateData()
        {
            this.Text = Sprache.GetWord(LanguageIds.LangMessWerte);
            // Same reset as GetReportSettings, but the embedded resource is assigned only after
            // the data sources are added.
            this.reportViewer1.Clear();
            this.reportViewer1.ProcessingMode = ProcessingMode.Local;
            this.reportViewer1.LocalReport.DataSources.Clear();
            this.reportViewer1.LocalReport.ReportPath = null;
            this.reportViewer1.LocalReport.ReportEmbeddedResource = null;
            this.reportViewer1.LocalReport.EnableHyperlinks = true;
            // A new data set per call means each build starts from empty tables.
            MeasGroupSet ds = new MeasGroupSet();
            this.CopyMeterDataTable(ds, this.datasource, this.scaleenable, this.ContentType);
            this.root.GetTableInformation(ds.LoggerValues);
            // The smallest time step in the scaled logger table is computed before conversion and
            // passed to it alongside the user-selected delta.
            TimeSpan minDeltaTimeSpan = this.root.GetMinDeltaTimeSpan(ds.LoggerValues, false);
            AnalyzeMeter.ConvertMatrixToTable(ds.LoggerValues, ds.ValuesParallel, this.root, this.selecteddelta, false, this.ContentType, minDeltaTimeSpan);
            string reportFile = string.Empty;
            List<string> columnNames = new List<string>();
            int numberOfColumns = this.GetNumberOfColumns(this.root, this.ContentType);
            // Event content always uses the event layout with one column name. Other content gets
            // the smallest of the 3/7/11/15/19-column layouts that fits; for example, 9 columns
            // select Columns11Report with two blank names added. Above 15 the 19-column layout is
            // used and extra names are dropped.
            if (this.ContentType == MeasNode.ContentType.EVENTS)
            {
                reportFile = "RennoMex.Analyzer.AnalyzerEventReport.rdlc";
                columnNames = this.GetColumnNames(this.root, this.ContentType, 1);
            }
            else if (numberOfColumns <= 3)
            {
                reportFile = "RennoMex.Analyzer.Columns3Report.rdlc";
                columnNames = this.GetColumnNames(this.root, this.ContentType, 3);
            }
            else if (numberOfColumns <= 7)
            {
                reportFile = "RennoMex.Analyzer.Columns7Report.rdlc";
                columnNames = this.GetColumnNames(this.root, this.ContentType, 7);
            }
            else if (numberOfColumns <= 11)
            {
                reportFile = "RennoMex.Analyzer.Columns11Report.rdlc";
                columnNames = this.GetColumnNames(this.root, this.ContentType, 11);
            }
            else if (numberOfColumns <= 15)
            {
                reportFile = "RennoMex.Analyzer.Columns15Report.rdlc";
                columnNames = this.GetColumnNames(this.root, this.ContentType, 15);
            }
            else
            {
                reportFile = "RennoMex.Analyzer.Columns19Report.rdlc";
                columnNames = this.GetColumnNames(this.root, this.ContentType, 0x13);
            }
            // The four names given to ReportDataSource must match the dataset names declared in
            // the RDLC files.
            BindingSource dataSource = new BindingSource(ds, this.datasource.TableName);
            ReportDataSource item = new ReportDataSource("MeasGroupSet_LoggerValues", dataSource);
            this.reportViewer1.LocalReport.DataSources.Add(item);
            BindingSource source2 = new BindingSource(ds, ds.MaxValues.TableName);
            ReportDataSource source3 = new ReportDataSource("MeasGroupSet_MaxValues", source2);
            this.reportViewer1.LocalReport.DataSources.Add(source3);
            BindingSource source4 = new BindingSource(ds, ds.MinValues.TableName);
            ReportDataSource source5 = new ReportDataSource("MeasGroupSet_MinValues", source4);
            this.reportViewer1.LocalReport.DataSources.Add(source5);
            BindingSource source6 = new BindingSource(ds, ds.ValuesParallel.TableName);
            ReportDataSource source7 = new ReportDataSource("MeasGroupSet_ValuesParallel", source6);
            this.reportViewer1.LocalReport.DataSources.Add(source7);
            // The time-zone label stays "UTC" unless the global setting is local time, in which
            // case the localized word is used.
            string str4 = "UTC";
            if (TimeZoneClass.TimeZoneSetting == TimeZoneType.LocalTime)
            {
                str4 = Sprache.GetWord(LanguageIds.WORD_LOCAL);
            }
            // Event reports count logger rows; the other layouts count rows of the converted
            // parallel table.
            int count = (this.ContentType == MeasNode.ContentType.EVENTS) ? ds.LoggerValues.Rows.Count : ds.ValuesParallel.Rows.Count;
            // Formatted with the current culture's default DateTime format when passed as the
            // MaxUtc parameter.
            DateTime yesterday = DateTime.UtcNow.AddDays(-1);
            List<ReportParameter> list5 = new List<ReportParameter>();
            list5.Add(new ReportParameter("ParamType", Sprache.GetWord(LanguageIds.LangMessWerte)));
            list5.Add(new ReportParameter("Minimum", Sprache.GetWord(LanguageIds.LangMinimum)));
            list5.Add(new ReportParameter("Maximum", Sprache.GetWord(LanguageIds.LangMaximum)));
            list5.Add(new ReportParameter("NumSamples", Sprache.GetWord(LanguageIds.LangAnzSamples)));
            list5.Add(new ReportParameter("RowCount", count.ToString()));
            list5.Add(new ReportParameter("MaxUtc", yesterday.ToString()));
            list5.Add(new ReportParameter("TimeZone", str4));
            // Produces ColumnName1 through ColumnNameN; for example, the 7-column layout gets
            // ColumnName1 to ColumnName7.
            for (int i = 0; i < columnNames.Count; i++)
            {
                list5.Add(new ReportParameter("ColumnName" + (i + 1).ToString(), columnNames[i]));
            }
            // SetParameters checks names against the loaded report definition, so the embedded
            // resource has to be assigned before the parameters are set.
            this.reportViewer1.LocalReport.ReportEmbeddedResource = reportFile;
            this.reportViewer1.LocalReport.SetParameters(list5);
            this.reportViewer1.RefreshReport();
        }
    }
}
