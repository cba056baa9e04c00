// Stand-in for Microsoft.Reporting.WinForms.ReportViewer, which no package registry serves here:
// a plain control with only the members the program uses. In local processing it shows what the
// program binds: one tab per report data source with its rows in a grid, and one tab with the
// report parameters; the report layout (ReportEmbeddedResource, ReportPath) is only kept.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode
    {
        Local,
        Remote
    }

    public class ReportViewer : UserControl
    {
        private TabControl pages = new TabControl();
        private LocalReport localreport = new LocalReport();

        public event ReportErrorEventHandler ReportError;
        public event ExportEventHandler ReportExport;

        public ReportViewer()
        {
            pages.Dock = DockStyle.Fill;
            Controls.Add(pages);
        }

        public ProcessingMode ProcessingMode { get; set; }

        public LocalReport LocalReport
        {
            get { return localreport; }
        }

        /// <summary>
        /// Empties the view; the report's data sources and parameters stay.
        /// </summary>
        public void Clear()
        {
            pages.TabPages.Clear();
        }

        /// <summary>
        /// Shows the bound data sources and the parameters. An error while binding is handed to
        /// ReportError and shown in place of the report.
        /// </summary>
        public void RefreshReport()
        {
            Clear();
            try
            {
                foreach (ReportDataSource source in localreport.DataSources)
                {
                    AddPage(source.Name, source.Value);
                }
                DataTable parameters = new DataTable("Parameters");
                parameters.Columns.Add("Name", typeof(string));
                parameters.Columns.Add("Value", typeof(string));
                foreach (ReportParameter parameter in localreport.Parameters)
                {
                    parameters.Rows.Add(parameter.Name, string.Join(", ", parameter.Values));
                }
                AddPage(parameters.TableName, parameters);
            }
            catch (Exception e)
            {
                Clear();
                ReportErrorEventArgs args = new ReportErrorEventArgs(e);
                if (ReportError != null)
                {
                    ReportError(this, args);
                }
                TabPage page = new TabPage("Error");
                page.Controls.Add(new Label { Text = e.Message, Dock = DockStyle.Fill });
                pages.TabPages.Add(page);
            }
        }

        private void AddPage(string name, object dataSource)
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.DataSource = dataSource;
            TabPage page = new TabPage(name);
            page.Name = name;
            page.Controls.Add(grid);
            pages.TabPages.Add(page);
        }
    }

    public class LocalReport
    {
        private ReportDataSourceCollection datasources = new ReportDataSourceCollection();
        private List<ReportParameter> parameters = new List<ReportParameter>();

        public ReportDataSourceCollection DataSources
        {
            get { return datasources; }
        }

        public string ReportEmbeddedResource { get; set; }

        public string ReportPath { get; set; }

        public bool EnableHyperlinks { get; set; }

        internal List<ReportParameter> Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// Sets the given parameters; a parameter set before under the same name is replaced.
        /// </summary>
        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                this.parameters.RemoveAll(p => p.Name == parameter.Name);
                this.parameters.Add(parameter);
            }
        }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ReportParameter
    {
        private List<string> values = new List<string>();

        public ReportParameter(string name, string value)
        {
            Name = name;
            values.Add(value);
        }

        public string Name { get; set; }

        public List<string> Values
        {
            get { return values; }
        }
    }

    public delegate void ReportErrorEventHandler(object sender, ReportErrorEventArgs e);

    public class ReportErrorEventArgs : EventArgs
    {
        public ReportErrorEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public delegate void ExportEventHandler(object sender, ReportExportEventArgs e);

    public class ReportExportEventArgs : EventArgs
    {
    }
}
