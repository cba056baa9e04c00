using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using RennoMex.Analyzer;
using RennoMex.Cam;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.Interface;
using Xunit;

namespace RennoMex.Tests
{
    /// <summary>
    /// Part Analyzer (001) on logger data of a CAM (two meters) and an APLUS (one meter) stored in
    /// MariaDB as DeviceBase stores a logger block: a row every 15 minutes for four hours.
    /// </summary>
    public class AnalyzerTests : IDisposable
    {
        private const uint CamId = 1001;
        private const uint AplusId = 2002;
        private static readonly DateTime T0 = new DateTime(2024, 3, 5, 9, 0, 0);
        private readonly List<string> databases = new List<string>();

        public AnalyzerTests()
        {
            // As EditMetersForm sets it for the whole process.
            MeasuredQuantityType.Create = AnalyzeMeter.CreateMeasuredQuantityType;
        }

        public void Dispose()
        {
            foreach (Form form in new List<Form>(OpenForms()))
                form.Dispose();
            foreach (string name in databases)
                TestDataBase.Drop(name);
        }

        private static IEnumerable<Form> OpenForms()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        /// <summary>
        /// The meter tables of both devices: CAM columns Meter1…, APLUS columns Value1….
        /// </summary>
        private static DataTable MeterTable(TableInfo tblInfo)
        {
            string prefix = tblInfo.DeviceType == DeviceTypeEnum.CAM ? "Meter" : "Value";
            DataTable table = new DataTable(tblInfo.GetTableNameFromInfo());
            DataColumn id = new DataColumn("ID", typeof(int));
            id.Unique = true;
            id.AllowDBNull = false;
            table.Columns.Add(id);
            table.Columns.Add(new DataColumn("UTC", typeof(DateTime)));
            for (int i = 1; i <= 2; i++)
                table.Columns.Add(new DataColumn(prefix + i, typeof(double)));
            return table;
        }

        private static TableInfo LoggerInfo(DeviceTypeEnum deviceType, uint id)
        {
            TableInfo tblInfo = new TableInfo();
            tblInfo.DeviceType = deviceType;
            tblInfo.ParameterType = DatenTypeEnum.LOG;
            tblInfo.DeviceSpecific = ParameterGroupEnum.METERS;
            tblInfo.Identification = id;
            tblInfo.Name = "LoggerData";
            tblInfo.DeviceDescription = deviceType + " " + id;
            return tblInfo;
        }

        /// <summary>
        /// Meter k of a device reads k * 100 + the minutes since T0 (CAM) or 500 + minutes (APLUS).
        /// </summary>
        private DataBase StoredData(string name)
        {
            databases.Add(name);
            DataBase db = new DataBase(TestDataBase.Create(name), MeterTable);
            foreach (DeviceTypeEnum deviceType in new[] { DeviceTypeEnum.CAM, DeviceTypeEnum.APLUS })
            {
                TableInfo tblInfo = LoggerInfo(deviceType, deviceType == DeviceTypeEnum.CAM ? CamId : AplusId);
                DataTable rows = MeterTable(tblInfo);
                for (int i = 0; i < 17; i++)
                {
                    double minutes = 15 * i;
                    if (deviceType == DeviceTypeEnum.CAM)
                        rows.Rows.Add(i + 1, T0.AddMinutes(minutes), 100 + minutes, 200 + minutes);
                    else
                        rows.Rows.Add(i + 1, T0.AddMinutes(minutes), 500 + minutes, 0.0);
                }
                db.CreateTable(tblInfo);
                db.ClearFirstIdRow(tblInfo, rows);
                db.WriteTable(tblInfo, rows);
                db.RootInfo.UpdateUtcInformation(tblInfo, rows);
            }
            return db;
        }

        private static MeasNode Meter(int rowId, DeviceTypeEnum deviceType, uint id, uint code)
        {
            MeasNode node = new MeasNode(ParameterGroupEnum.METERS);
            node.RowID = rowId;
            node.Description = "Meter " + rowId;
            node.DeviceType = deviceType;
            node.UniqueId = id;
            node.MeasType = code;
            node.UtcConfigRange = new ConfigRange(0, TimeZoneClass.DateTime1970, TimeZoneClass.DateTime3000);
            return node;
        }

        /// <summary>
        /// Two meters of the CAM (quantity codes 1 and 2) and one of the APLUS, as EditMetersForm
        /// puts them under its root.
        /// </summary>
        private static MeasNode Tree()
        {
            MeasNode root = MeasNode.CreateRoot(typeof(MeasNode), ParameterGroupEnum.METERS);
            root.Insert(Meter(1, DeviceTypeEnum.CAM, CamId, 1));
            root.Insert(Meter(2, DeviceTypeEnum.CAM, CamId, 2));
            root.Insert(Meter(3, DeviceTypeEnum.APLUS, AplusId, 1));
            return root;
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private GraphForm OpenGraph(DataBase db, MeasNode root)
        {
            MeasNode.CheckValidity(root, db);
            GraphForm graph = new GraphForm(null, T0, T0.AddHours(4), MeasNode.GetTable(root), db, ParameterGroupEnum.METERS, root);
            graph.MinUtcDateTime = T0;
            graph.MaxUtcDateTime = T0.AddHours(4);
            graph.Show();
            return graph;
        }

        [Fact]
        public void DeviceListComesFromTheStoredTables()
        {
            DataBase db = StoredData("analyzer_devices");

            DeviceInfoList devices = AnalyzeUtils.GetDeviceListFromDataBase(db);

            Assert.Equal(2, devices.Count);
            Assert.Equal(new object[] { DeviceTypeEnum.CAM, CamId, 0 },
                new object[] { devices[0].DeviceId, (uint)devices[0].UniqueID, devices[0].DeviceIndex });
            Assert.Equal(new object[] { DeviceTypeEnum.APLUS, AplusId, 1 },
                new object[] { devices[1].DeviceId, (uint)devices[1].UniqueID, devices[1].DeviceIndex });
        }

        [Fact]
        public void EditorOpensWithItsImagesAndOffersTheStoredDevices()
        {
            DataBase db = StoredData("analyzer_editor");
            EditMetersForm editor = new EditMetersForm(db, null, ParameterGroupEnum.METERS);
            editor.Show();

            Assert.Equal(7, Field<ImageList>(editor, "imageList1").Images.Count);
            ContextMenuStrip deviceMenu = Field<ContextMenuStrip>(editor, "deviceMenu");
            Assert.Equal(new[] { "NONE", "CAM", "APLUS" },
                new[] { deviceMenu.Items[0].Text, deviceMenu.Items[1].Text, deviceMenu.Items[2].Text });
            ToolStripItem cam = ((ToolStripMenuItem)deviceMenu.Items[1]).DropDownItems[0];
            Assert.Equal(CamId, ((DeviceTypeAndId)cam.Tag).UniqueId);
        }

        [Fact]
        public void MeterTreeIsValidAndComesBackFromXml()
        {
            DataBase db = StoredData("analyzer_tree");
            MeasNode root = Tree();
            MeasNode.CheckValidity(root, db);
            Assert.True(MeasNode.IsValid(root));
            Assert.Equal(TimeSpan.FromMinutes(15), root.ChildNodes[0].LoggerInterval);

            // As cmSave_Click and cmLoad_Click write and read the tree.
            string file = Path.Combine(Path.GetTempPath(), "analyzer_tree.xml");
            MeasGroupSet.ValueTreeDataTable saved = MeasNode.GetTable(root);
            saved.WriteXml(file);
            MeasGroupSet.ValueTreeDataTable loaded = new MeasGroupSet.ValueTreeDataTable();
            loaded.ReadXml(file);
            File.Delete(file);
            MeasNode back = MeasNode.CreateMeterRoot(loaded, typeof(MeasNode));

            Assert.True(MeasNode.IsTableValid(loaded, typeof(MeasNode)));
            Assert.Equal(new[] { "CAM Meter 1", "CAM Meter 2", "APLUS Meter 3" },
                back.ChildNodes.ConvertAll(n => n.ToString()).ToArray());
            Assert.Equal(ParameterGroupEnum.METERS, back.ChildNodes[2].SubType);
            Assert.Equal(2u, back.ChildNodes[1].MeasType);
        }

        [Fact]
        public void MeterOfAnUnknownDeviceMakesTheTreeInvalid()
        {
            DataBase db = StoredData("analyzer_invalid");
            MeasNode root = Tree();
            root.ChildNodes[2].UniqueId = 3003;

            MeasNode.CheckValidity(root, db);

            Assert.False(MeasNode.IsValid(root));
        }

        [Fact]
        public void GraphShowsOneCurvePerMeterAndTheValueTable()
        {
            DataBase db = StoredData("analyzer_graph");
            GraphForm graph = OpenGraph(db, Tree());

            Assert.Equal(3, Field<RennoMex.AlsaRa.TablePlot>(graph, "tableplot").CurvesNum);
            Assert.Equal(3, Field<RennoMex.AlsaRa.CbColorListControl>(graph, "colorList").Count);

            Field<Button>(graph, "cmTable").PerformClick();
            MeasGroupSet.ValuesParallelDataTable values =
                (MeasGroupSet.ValuesParallelDataTable)Field<DataGridView>(graph, "valuesGrid").DataSource;
            Assert.Equal(17, values.Rows.Count);
            DataRow at30 = values.Rows[2];
            Assert.Equal(T0.AddMinutes(30), (DateTime)at30["UTC"]);
            Assert.Equal(new object[] { 130.0, 230.0, 530.0 }, new[] { at30["Value1"], at30["Value2"], at30["Value3"] });
        }

        [Fact]
        public void ReportShowsMinMaxTablesAndParametersOfTheTree()
        {
            DataBase db = StoredData("analyzer_report");
            GraphForm graph = OpenGraph(db, Tree());

            Field<Button>(graph, "cmReport").PerformClick();
            ReportMeterForm report = null;
            foreach (Form form in OpenForms())
                if (form is ReportMeterForm)
                    report = (ReportMeterForm)form;
            TabControl pages = (TabControl)Field<ReportViewer>(report, "reportViewer1").Controls[0];

            BindingSource maxValues = (BindingSource)((DataGridView)pages.TabPages["MeasGroupSet_MaxValues"].Controls[0]).DataSource;
            DataRowView meter2 = (DataRowView)maxValues[1];
            Assert.Equal("Meter 2", meter2["Description"]);
            Assert.Equal(440.0, meter2["Value"]);
            Assert.Equal(T0.AddHours(4), meter2["UTC"]);

            DataTable parameters = (DataTable)((DataGridView)pages.TabPages["Parameters"].Controls[0]).DataSource;
            Dictionary<string, string> byName = new Dictionary<string, string>();
            foreach (DataRow row in parameters.Rows)
                byName[(string)row["Name"]] = (string)row["Value"];
            Assert.Equal("17", byName["RowCount"]);
            Assert.Equal("Meter 3", byName["ColumnName3"]);
        }

        [Fact]
        public void HelpWithoutHelpFileDoesNothing()
        {
            Assert.False(File.Exists(@"Doku\Help_ENGLISH.chm"));
            AnalyzeUtils.HelpEvent(new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0), AnalyzeHelpID.IDH_TELLARIA_GRAPH);
        }
    }
}
