/*
 * Tests the analyzer part against one database that holds a CAM logger read and an APLUS file
 * import. AnalyzerFixture builds that database once for the class: it reads the CAM logger, writes
 * eight mean values stamped with the times of CAM records 100 to 107 into a file, and runs the
 * APLUS logger thread to import them. The tests build a meter tree of two CAM meters and one APLUS
 * mean value. They set that tree into the meter editor's private fields by reflection and invoke
 * the editor's handlers to open the graph and report forms, whose private controls they then read.
 * After each test, Dispose closes the MdiChild forms that are still open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using RennoMex.AlsaRa;
using RennoMex.Analyzer;
using RennoMex.Aplus;
using RennoMex.Cam;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.FenneVan;
using RennoMex.Interface;
using Xunit;

namespace RennoMex.Tests
{
    /// <summary>
    /// A CAM (4711) whose logger is read from the stand-in bus and an APLUS (815) whose logger
    /// files are imported, both by their devices into one database.
    /// </summary>
    public sealed class AnalyzerFixture : IDisposable
    {
        /// <summary>
        /// The bus string holds two device lines. The bench builds its Device from bus entry 0,
        /// which is the CAM; the APLUS at entry 1 is created by hand in the constructor. Both share
        /// the bench's database.
        /// </summary>
        public readonly CamAplusBench Bench = new CamAplusBench("analyzer_data", "1 3 4711" + Environment.NewLine + "2 4 815");
        /// <summary>
        /// The GUID suffix gives each fixture its own folder under the temp path, so folders left
        /// from earlier runs cannot mix files into the import.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "analyzer_aplus_" + Guid.NewGuid().ToString("N"));

        public AnalyzerFixture()
        {
            // The CAM rows must be stored first, because the APLUS file below takes its timestamps
            // from them.
            Bench.ReadLogger(false);
            Directory.CreateDirectory(folder);
            // Eight mean values at eight of the CAM's record times.
            DataTable camMeters = Bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.METERS);
            // U1N is 230 + i, so record 101 (i = 1) carries 231.
            // GraphShowsOneCurvePerMeterAndTheValueTable expects that value as Value3.
            List<string> lines = new List<string> { "UTC;Microsec;U1N;I1;State;Event;Source" };
            for (int i = 0; i < 8; i++)
                lines.Add(((DateTime)camMeters.Rows[100 + i]["UTC"]).ToString("yyyy-MM-dd HH:mm:ss") + ";0;" + (230 + i) + ";4.5;0;0;0");
            File.WriteAllLines(Path.Combine(folder, "MEAN1_001.txt"), lines);
            DeviceInfo info = Bench.Bus.DeviceInfoList[1];
            // The APLUS is built on the bench's form, database and bus, so its rows land next to
            // the CAM's and AnalyzeUtils lists both devices.
            DeviceAplus aplus = (DeviceAplus)DeviceFactories.NewDevice(info.DeviceId, Bench.Form, Bench.DataBase, info, Bench.Bus);
            aplus.ReadDeviceIdFromDevice(Bench.Bus);
            // The files are only queued here; the logger thread stores them because ImportFiles is
            // set to true before it starts.
            aplus.LogFiles.ImportFiles(Directory.GetFiles(folder));
            aplus.FirstAccess = true;
            aplus.LoggerThread.ServerMode = ServerReadMode.STOP_ON_FIRST_READ;
            aplus.LoggerThread.ImportFiles = true;
            aplus.LoggerThread.StartLoggerThread();
            // The wait ends once the thread stops, or after 60 seconds at most. Unlike
            // CamAplusBench.ReadLogger, it asserts nothing about the outcome.
            Stopwatch watch = Stopwatch.StartNew();
            while (aplus.LoggerThread.IsRunning && watch.Elapsed.TotalSeconds < 60)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            // The import folder is removed before the bench closes the bus and drops the database.
            Directory.Delete(folder, true);
            Bench.Dispose();
        }
    }

    /// <summary>
    /// Part Analyzer (001) on what the CAM and the APLUS stored.
    /// </summary>
    public class AnalyzerTests : IClassFixture<AnalyzerFixture>, IDisposable
    {
        private const uint CamId = 4711;
        private const uint AplusId = 815;
        private readonly DataBase db;
        private readonly DataTable camMeters;

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs once per test, while the
        /// fixture and its database are shared by all of them.
        /// </summary>
        public AnalyzerTests(AnalyzerFixture fixture)
        {
            // As EditMetersForm sets it for the whole process.
            MeasuredQuantityType.Create = AnalyzeMeter.CreateMeasuredQuantityType;
            db = fixture.Bench.DataBase;
            // These CAM rows give the expected values; the APLUS rows came from CAM rows 100 to
            // 107.
            camMeters = fixture.Bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.METERS);
        }

        public void Dispose()
        {
            // Disposing a form takes it out of Application.OpenForms. Copying into a list first
            // keeps the loop from enumerating a changing collection.
            foreach (Form form in new List<Form>(OpenForms()))
                if (form is MdiChild)
                    form.Dispose();
        }

        private static IEnumerable<Form> OpenForms()
        {
            // Application.OpenForms is a non-generic collection; yielding each entry as a Form
            // lets callers use typed foreach and List construction.
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        /// <summary>
        /// A meter as the editor's menus set it: device, group, quantity and the device's stored
        /// configuration.
        /// </summary>
        private MeasNode Meter(int rowId, DeviceTypeEnum deviceType, uint id, ParameterGroupEnum group, MeasValueInfo quantity)
        {
            MeasNode node = new MeasNode(group);
            node.RowID = rowId;
            node.Description = "Meter " + rowId;
            node.DeviceType = deviceType;
            node.UniqueId = id;
            node.MeasType = quantity.MeasuredQuantityType.MeasuredQuantityCode;
            // A CAM meter takes its config range from DataBaseCam; any other device type uses
            // DataBaseAplus. Indexing [0] fails when the device has no stored config for the
            // group.
            node.UtcConfigRange = deviceType == DeviceTypeEnum.CAM
                ? DataBaseCam.GetConfigList(db, id, group)[0] : DataBaseAplus.GetConfigList(db, id, group)[0];
            return node;
        }

        /// <summary>
        /// The CAM's first two meters and the APLUS's first mean value under the editor's root.
        /// </summary>
        private MeasNode Tree()
        {
            // Both lists are for config index 0, the only config the fixture stores.
            List<MeasValueInfo> camTypes = DataBaseCam.GetAvailableEnergyTypes(db, CamId, 0);
            List<MeasValueInfo> aplusTypes = DataBaseAplus.GetAvailableMeanTypes(db, AplusId, ParameterGroupEnum.MEAN1, 0);
            MeasNode root = MeasNode.CreateRoot(typeof(MeasNode), ParameterGroupEnum.METERS);
            root.Insert(Meter(1, DeviceTypeEnum.CAM, CamId, ParameterGroupEnum.METERS, camTypes[0]));
            root.Insert(Meter(2, DeviceTypeEnum.CAM, CamId, ParameterGroupEnum.METERS, camTypes[1]));
            // The APLUS meter uses the first MEAN1 quantity, U1N in the fixture's file. Row ids 1
            // to 3 become the descriptions "Meter 1" to "Meter 3", which later tests compare
            // against.
            root.Insert(Meter(3, DeviceTypeEnum.APLUS, AplusId, ParameterGroupEnum.MEAN1, aplusTypes[0]));
            return root;
        }

        private static T Field<T>(object owner, string name)
        {
            // GetField returns null for an unknown name, in which case the GetValue call throws
            // instead of returning a default.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The editor with the tree in place, as after building it there, in a shown MDI window as
        /// in the program; its Graph button opens the graph over the stored range.
        /// </summary>
        private GraphForm OpenGraph(MeasNode root)
        {
            MdiParent parent = new MdiParent();
            // The parent gets a tab control before it is shown.
            parent.Tabcontrol = new TabControl();
            parent.Show();
            EditMetersForm editor = new EditMetersForm(db, parent, ParameterGroupEnum.METERS);
            editor.Show();
            // rootnode and GroupTable are set together, so the tree and its table describe the
            // same meters.
            typeof(EditMetersForm).GetField("rootnode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, root);
            typeof(EditMetersForm).GetField("GroupTable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, MeasNode.GetTable(root));
            // Validity is checked before the Graph handler runs, as it would be after building the
            // tree in the editor.
            MeasNode.CheckValidity(root, db);
            typeof(EditMetersForm).GetMethod("cmGraph_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(editor, new object[] { null, EventArgs.Empty });
            GraphForm graph = null;
            // If several GraphForms are open, the last one in OpenForms wins; the result is null
            // when none opened.
            foreach (Form form in OpenForms())
                if (form is GraphForm)
                    graph = (GraphForm)form;
            return graph;
        }

        [Fact]
        public void DeviceListComesFromTheStoredTables()
        {
            DeviceInfoList devices = AnalyzeUtils.GetDeviceListFromDataBase(db);

            // Devices come back in stored order: the CAM at index 0, the APLUS at index 1.
            // UniqueID is cast to uint to match the constants.
            Assert.Equal(2, devices.Count);
            Assert.Equal(new object[] { DeviceTypeEnum.CAM, CamId, 0 },
                new object[] { devices[0].DeviceId, (uint)devices[0].UniqueID, devices[0].DeviceIndex });
            Assert.Equal(new object[] { DeviceTypeEnum.APLUS, AplusId, 1 },
                new object[] { devices[1].DeviceId, (uint)devices[1].UniqueID, devices[1].DeviceIndex });
        }

        [Fact]
        public void EditorOpensWithItsImagesAndOffersTheStoredDevices()
        {
            EditMetersForm editor = new EditMetersForm(db, null, ParameterGroupEnum.METERS);
            editor.Show();

            // Seven images are expected in the editor's image list.
            Assert.Equal(7, Field<ImageList>(editor, "imageList1").Images.Count);
            ContextMenuStrip deviceMenu = Field<ContextMenuStrip>(editor, "deviceMenu");
            Assert.Equal(new[] { "NONE", "CAM", "APLUS" },
                new[] { deviceMenu.Items[0].Text, deviceMenu.Items[1].Text, deviceMenu.Items[2].Text });
            // The first entry under the CAM menu carries a DeviceTypeAndId tag for the stored CAM.
            ToolStripItem cam = ((ToolStripMenuItem)deviceMenu.Items[1]).DropDownItems[0];
            Assert.Equal(CamId, ((DeviceTypeAndId)cam.Tag).UniqueId);

            // Choosing the CAM for a meter named like another meter gives it a free name.
            MeasNode root = Tree();
            // Meter 3 now has the description "Meter 1", which clashes with the first meter.
            root.ChildNodes[2].Description = root.ChildNodes[0].Description;
            typeof(EditMetersForm).GetField("rootnode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, root);
            typeof(EditMetersForm).GetField("GroupTable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, MeasNode.GetTable(root));
            // The handler works on CurrentNode, so a TreeNode tagged with Meter 3 stands for the
            // selected tree node.
            typeof(EditMetersForm).GetField("CurrentNode", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, new TreeNode { Tag = root.ChildNodes[2] });
            typeof(EditMetersForm).GetMethod("uniqueIdMenu_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(editor, new object[] { cam, EventArgs.Empty });
            // Choosing the CAM renames the clashing "Meter 1" to "Meter 1_1" by adding a suffix.
            Assert.Equal("Meter 1_1", root.ChildNodes[2].Description);
        }

        [Fact]
        public void MeterTreeIsValidAndComesBackFromXml()
        {
            MeasNode root = Tree();
            MeasNode.CheckValidity(root, db);
            Assert.True(MeasNode.IsValid(root));
            // The CAM stores 900-second records, so its meter reports a logger interval of 15
            // minutes.
            Assert.Equal(TimeSpan.FromMinutes(15), root.ChildNodes[0].LoggerInterval);

            // As cmSave_Click and cmLoad_Click write and read the tree.
            string file = Path.Combine(Path.GetTempPath(), "analyzer_tree.xml");
            MeasNode.GetTable(root).WriteXml(file);
            MeasGroupSet.ValueTreeDataTable loaded = new MeasGroupSet.ValueTreeDataTable();
            loaded.ReadXml(file);
            File.Delete(file);
            // The tree is rebuilt from a fresh typed table read from the file, so the asserts
            // below compare only what survived XML.
            MeasNode back = MeasNode.CreateMeterRoot(loaded, typeof(MeasNode));

            Assert.True(MeasNode.IsTableValid(loaded, typeof(MeasNode)));
            // ToString puts the device type before the description.
            Assert.Equal(new[] { "CAM Meter 1", "CAM Meter 2", "APLUS Meter 3" },
                back.ChildNodes.ConvertAll(n => n.ToString()).ToArray());
            Assert.Equal(ParameterGroupEnum.MEAN1, back.ChildNodes[2].SubType);
            Assert.Equal(root.ChildNodes[1].MeasType, back.ChildNodes[1].MeasType);
            // The APLUS meter's config range must match the original after the round trip.
            Assert.True(root.ChildNodes[2].UtcConfigRange.EqualRange(back.ChildNodes[2].UtcConfigRange));
        }

        [Fact]
        public void MeterOfAnUnknownDeviceMakesTheTreeInvalid()
        {
            MeasNode root = Tree();
            // No device with id 3003 is stored in the database.
            root.ChildNodes[2].UniqueId = 3003;

            MeasNode.CheckValidity(root, db);

            Assert.False(MeasNode.IsValid(root));
        }

        [Fact]
        public void GraphShowsOneCurvePerMeterAndTheValueTable()
        {
            GraphForm graph = OpenGraph(Tree());

            // One curve and one colour entry per meter: three for the tree from Tree().
            Assert.Equal(3, Field<RennoMex.AlsaRa.TablePlot>(graph, "tableplot").CurvesNum);
            Assert.Equal(3, Field<RennoMex.AlsaRa.CbColorListControl>(graph, "colorList").Count);

            // The range is where all three meters have data: the APLUS's eight values.
            Field<Button>(graph, "cmTable").PerformClick();
            // The grid is filled by the cmTable click above, and its data source is read back as a
            // DataTable.
            DataTable values = (DataTable)Field<DataGridView>(graph, "valuesGrid").DataSource;
            Assert.Equal(8, values.Rows.Count);
            // Table row 1 pairs with CAM record 101, because the eight common rows start at record
            // 100. Its Value3 is 230 + 1 = 231.0 from the APLUS file.
            DataRow cam = camMeters.Rows[101];
            DataRow row = values.Rows[1];
            Assert.Equal((DateTime)cam["UTC"], (DateTime)row["UTC"]);
            Assert.Equal(new object[] { cam["Meter1"], cam["Meter2"], 231.0 }, new[] { row["Value1"], row["Value2"], row["Value3"] });

            // A range with no logged rows gives an empty min/max table.
            Assert.Equal(0, AnalyzeMeter.ConvertMatrixToMinMaxTable(new MeasGroupSet.LoggerValuesDataTable(), null, Tree(),
                TimeSpan.Zero, false, MeasNode.ContentType.VALUES, TimeSpan.Zero).Rows.Count);
        }

        [Fact]
        public void ReportShowsMinMaxTablesAndParametersOfTheTree()
        {
            GraphForm graph = OpenGraph(Tree());

            Field<Button>(graph, "cmReport").PerformClick();
            ReportMeterForm report = null;
            foreach (Form form in OpenForms())
                if (form is ReportMeterForm)
                    report = (ReportMeterForm)form;
            // The report viewer's first control is a TabControl whose pages are keyed by dataset
            // name.
            TabControl pages = (TabControl)Field<ReportViewer>(report, "reportViewer1").Controls[0];

            // Meter 2 rises, so its maximum is its last value, shown in thousands.
            BindingSource maxValues = (BindingSource)((DataGridView)pages.TabPages["MeasGroupSet_MaxValues"].Controls[0]).DataSource;
            // Entry 1 of the max-values binding is the second meter.
            DataRowView meter2 = (DataRowView)maxValues[1];
            DataRow last = camMeters.Rows[107];
            Assert.Equal("Meter 2", meter2["Description"]);
            // The expected value is truncated and then divided by 1000, because the report shows
            // the value in thousands; the comparison uses 3 decimal places.
            Assert.Equal(Math.Truncate((double)last["Meter2"]) / 1000, (double)meter2["Value"], 3);
            // The maximum's time is that of the last common record, 107.
            Assert.Equal(last["UTC"], meter2["UTC"]);
            Assert.StartsWith("k", (string)meter2["Unit"]);

            DataTable parameters = (DataTable)((DataGridView)pages.TabPages["Parameters"].Controls[0]).DataSource;
            Dictionary<string, string> byName = new Dictionary<string, string>();
            foreach (DataRow row in parameters.Rows)
                byName[(string)row["Name"]] = (string)row["Value"];
            // RowCount 8 matches the eight records where all three meters have data.
            Assert.Equal("8", byName["RowCount"]);
            Assert.Equal("Meter 3", byName["ColumnName3"]);
        }

        [Fact]
        public void HelpWithoutHelpFileDoesNothing()
        {
            // The test needs this relative help path to be absent; it passes if HelpEvent then
            // returns without throwing.
            Assert.False(File.Exists(@"Doku\Help_ENGLISH.chm"));
            AnalyzeUtils.HelpEvent(new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0), AnalyzeHelpID.IDH_TELLARIA_GRAPH);
        }
    }
}
