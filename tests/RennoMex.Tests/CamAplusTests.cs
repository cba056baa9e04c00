/*
 * Tests reading CAM and APLUS loggers into a database, end to end through the bus, the logger
 * thread and the database classes. CamAplusBench builds one device from bus entry 0 with a
 * database of its own and an error list, and ReadLogger runs that device's logger thread to its
 * end. CamFixture reads a CAM once and shares it with CamTests. CamBlockTests and the
 * malformed-line test drive DeviceTableCam and DeviceTableAplus directly; they flip the static
 * ThrowWrongData flag and restore it in finally. AplusTests writes MEAN1 and ALARMS files into a
 * temp folder and loads them either by import or over a local FTP server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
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
    /// A device on the stand-in bus (MODBUS unless told; only TCP/IP names the FTP host), created by DeviceFactories, with a
    /// database of its own; its logger thread is run as SystemLoggerThread runs it.
    /// </summary>
    public sealed class CamAplusBench : IDisposable
    {
        public readonly Form Form = new Form();
        public readonly BusSystem Bus;
        public readonly DataBase DataBase;
        public readonly DeviceBase Device;
        /// <summary>
        /// The logger thread reports exceptions from its own thread, so every add to this list
        /// happens under a lock on it.
        /// </summary>
        public readonly List<Exception> Errors = new List<Exception>();
        private readonly string dbName;

        public CamAplusBench(string dbName, string busDevice, InterfaceType busType = InterfaceType.RS232)
        {
            this.dbName = dbName;
            // The bus devices are static state, shared by every bench created afterwards until
            // they are set again.
            InterfaceTests.SetBusDevices(busDevice);
            Bus = BusSystem.CreateBusSystem(Form, busType, Thread.CurrentThread);
            // GetSlaveIDs fills DeviceInfoList; the bench's device is built from entry 0.
            Bus.GetSlaveIDs();
            DeviceInfo info = Bus.DeviceInfoList[0];
            // The database is created under dbName and dropped again in Dispose.
            DataBase = new DataBase(TestDataBase.Create(dbName), DeviceFactories.NewDeviceDataTable);
            Device = DeviceFactories.NewDevice(info.DeviceId, Form, DataBase, info, Bus);
            Device.ReadDeviceIdFromDevice(Bus);
            // STOP_ON_FIRST_READ ends the thread after one read pass, which is what ReadLogger
            // waits for.
            Device.LoggerThread.ServerMode = ServerReadMode.STOP_ON_FIRST_READ;
            Device.LoggerThread.StopOnError = true;
            Device.LoggerThread.NotifyException = ex => { lock (Errors) Errors.Add(ex); };
        }

        /// <summary>Starts the device's logger thread and waits until it has ended.</summary>
        public void ReadLogger(bool importFiles)
        {
            // FirstAccess is set on every call, so each read starts as a first access.
            Device.FirstAccess = true;
            Device.LoggerThread.ImportFiles = importFiles;
            Device.LoggerThread.StartLoggerThread();
            Stopwatch watch = Stopwatch.StartNew();
            // The wait is capped at 120 seconds; the assert then fails the test if the thread has
            // not ended.
            while (Device.LoggerThread.IsRunning && watch.Elapsed.TotalSeconds < 120)
                Thread.Sleep(50);
            Assert.False(Device.LoggerThread.IsRunning, "logger thread still running");
        }

        public TableInfo Info(DeviceTypeEnum type, DatenTypeEnum parType, ParameterGroupEnum group)
        {
            TableInfo tblInfo = new TableInfo();
            tblInfo.DeviceType = type;
            tblInfo.ParameterType = parType;
            tblInfo.DeviceSpecific = group;
            // The table is identified by the bench device's id, whatever device type is asked for.
            tblInfo.Identification = Device.DeviceId;
            tblInfo.Name = "LoggerData";
            return tblInfo;
        }

        public DataTable Rows(DeviceTypeEnum type, ParameterGroupEnum group)
        {
            return DataBase.ReadTable(Info(type, DatenTypeEnum.LOG, group), -1);
        }

        public void Dispose()
        {
            // The bus is closed and left to go idle before the form is disposed and the database
            // is dropped.
            Bus.Close();
            InterfaceTests.AbortWhenIdle(Bus);
            Form.Dispose();
            TestDataBase.Drop(dbName);
        }
    }

    /// <summary>One CAM (unique id 4711) whose logger has been read once.</summary>
    public sealed class CamFixture : IDisposable
    {
        public readonly CamAplusBench Bench = new CamAplusBench("camaplus_cam", "1 3 4711");

        public CamFixture()
        {
            Bench.ReadLogger(false);
        }

        public void Dispose()
        {
            Bench.Dispose();
        }
    }

    public class CamTests : IClassFixture<CamFixture>
    {
        private const uint Epoch = 1577836800;      // the stand-in's config start, 2020-01-01
        private readonly CamAplusBench bench;

        public CamTests(CamFixture fixture)
        {
            bench = fixture.Bench;
        }

        /// <summary>
        /// Converts a record id to its UTC time. For example, id 4 with a 900-second interval gives
        /// 3600 seconds after 1970.
        /// </summary>
        private static DateTime Utc(long id, int interval)
        {
            return TimeZoneClass.DateTime1970.AddSeconds(id * interval);
        }

        [Fact]
        public void LoggerReadStoresTheStandInValuesAndASecondReadOnlyAddsNewerRows()
        {
            Assert.Empty(bench.Errors);
            DataTable meters = bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.METERS);
            // The stand-in keeps two days of 15-minute records, up to now.
            Assert.InRange(meters.Rows.Count, 191, 193);
            foreach (DataRow row in meters.Rows)
            {
                long id = Convert.ToInt64(row["ID"]);
                DateTime utc = (DateTime)row["UTC"];
                Assert.Equal(Utc(id, 900), utc);
                double hours = (utc - TimeZoneClass.DateTime1970.AddSeconds(Epoch)).TotalHours;
                // Each meter holds the hours since the config start times its meter number: Meter1
                // counts hours, Meter12 twelve times that, and Meter13 stays 0.
                Assert.Equal(hours * 1, Convert.ToDouble(row["Meter1"]), 6);
                Assert.Equal(hours * 12, Convert.ToDouble(row["Meter12"]), 6);
                Assert.Equal(0.0, Convert.ToDouble(row["Meter13"]));
            }
            DateTime last = meters.Rows.Cast<DataRow>().Max(r => (DateTime)r["UTC"]);
            // The newest row lies at most 960 seconds in the past: one 900-second interval plus 60
            // seconds of slack.
            Assert.InRange(last, DateTime.UtcNow.AddSeconds(-960), DateTime.UtcNow);

            DataTable events = bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.EVENTS);
            // Events are hourly, about 48 over two days.
            Assert.InRange(events.Rows.Count, 47, 49);
            foreach (DataRow row in events.Rows)
            {
                long id = Convert.ToInt64(row["ID"]);
                Assert.Equal(Utc(id, 3600), (DateTime)row["UTC"]);
                // The event number cycles 1 to 4 and the state flips every four ids. For example,
                // id 5 gives Event 2 with state (5 / 4) % 2 = 1, text "ON Input 2".
                Assert.Equal(id % 4 + 1, Convert.ToInt64(row["Event"]));
                Assert.Equal((id / 4) % 2, Convert.ToInt64(row["State"]));
                Assert.Equal(((id / 4) % 2 == 1 ? "ON" : "OFF") + " Input " + (id % 4 + 1), row["EventStr"]);
            }

            DataTable minmax = bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.MINMAX);
            DataRow first = minmax.Rows[0];
            long firstId = Convert.ToInt64(first["ID"]);
            // Min6 is 105 - id % 5. For example, id 12 gives 103, and its time is 6 minutes after
            // the start of its 900-second record.
            Assert.Equal(100.0 + 5 - firstId % 5, Convert.ToDouble(first["Min6"]));
            Assert.Equal(Utc(firstId, 900).AddSeconds(-900 + 60 * 6), (DateTime)first["UtcMin6"]);

            List<long> before = meters.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ID"])).ToList();
            bench.ReadLogger(false);
            Assert.Empty(bench.Errors);
            List<long> after = bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.METERS).Rows.Cast<DataRow>()
                .Select(r => Convert.ToInt64(r["ID"])).ToList();
            // After the second read there are no duplicate ids, no ids lost, and every new id lies
            // above the old maximum.
            Assert.Equal(after.Count, after.Distinct().Count());
            Assert.Empty(before.Except(after));
            Assert.All(after.Except(before), id => Assert.True(id > before.Max()));
        }

        [Fact]
        public void DataBaseCamListsTheStoredGroupsConfigsAndQuantities()
        {
            Assert.Equal(new List<ParameterGroupEnum>(DeviceTableCam.LoggerGroups), DataBaseCam.GetParameterGroupList(bench.DataBase, 4711));

            List<ConfigRange> configs = DataBaseCam.GetConfigList(bench.DataBase, 4711, ParameterGroupEnum.METERS);
            Assert.Single(configs);
            Assert.Equal(0, configs[0].Index);
            Assert.Equal(TimeZoneClass.DateTime1970.AddSeconds(Epoch), configs[0].Start);
            // The single config runs from the start time to the newest stored meter row.
            Assert.Equal(bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.METERS).Rows.Cast<DataRow>().Max(r => (DateTime)r["UTC"]), configs[0].End);

            List<MeasValueInfo> meters = DataBaseCam.GetAvailableEnergyTypes(bench.DataBase, 4711, 0);
            // 36 energy quantities: the first is HtPin in kWh, and the third is in kVarh.
            Assert.Equal(36, meters.Count);
            Assert.Equal((uint)MeasVals.HtPin, meters[0].MeasuredQuantityType.MeasuredQuantityCode);
            Assert.Equal(UnitType.kWh, meters[0].MeasuredQuantityType.UnitCode);
            Assert.Equal(UnitType.kVarh, meters[2].MeasuredQuantityType.UnitCode);
            // Quantity 6 maps back to meter column 6.
            Assert.Equal(6, DeviceTableCam.GetMeterDataColumnIndex((CamMeasuredQuantityType.MeasuredQuantityCodeEnum)meters[6].MeasuredQuantityType.MeasuredQuantityCode));

            List<MeasValueInfo> means = DataBaseCam.GetAvailableMeanTypes(bench.DataBase, 4711, ParameterGroupEnum.MEAN1, 0);
            Assert.Equal(new[] { "U1N", "U2N", "U3N", "I1", "I2", "I3", "P", "Q", "S", "F", "PF", "THDU" },
                means.Select(m => m.MeasuredQuantityType.ShortDescription));
            Assert.Equal(UnitType.Voltage, means[0].MeasuredQuantityType.UnitCode);
            Assert.Equal(6, DataBaseCam.GetAvailableMinMaxTypes(bench.DataBase, 4711, 0).Count);

            List<MeasValueInfo> events = DataBaseCam.GetAvailableEventTypes(bench.DataBase, 4711, ParameterGroupEnum.EVENTS, 0);
            Assert.Equal(new[] { "ON Input 1 / OFF Input 1", "ON Input 2 / OFF Input 2", "ON Input 3 / OFF Input 3", "ON Input 4 / OFF Input 4" },
                events.Select(e => e.MeasuredQuantityType.FullDescription));
            // An id with no stored rows yields an empty config list.
            Assert.Empty(DataBaseCam.GetConfigList(bench.DataBase, 4712, ParameterGroupEnum.METERS));
        }

        [Fact]
        public void MenuReadsTheLoggerAndShowsATableAsTableSelectionFormHandsIt()
        {
            DeviceBase called = null;
            // The lambda records the device only when the call is not an import, so the click must
            // request a logger read.
            bench.Device.ReadLoggerData = (device, importData) => called = importData ? null : device;
            bench.Device.DeviceMenu.Items[0].PerformClick();
            Assert.Same(bench.Device, called);

            // Tables → MEAN1 of the device as a new search finds it, then OK in the selection form
            // over the table's whole range.
            DeviceBase found = DeviceFactories.NewDevice(DeviceTypeEnum.CAM, bench.Form, bench.DataBase, bench.Device.DeviceInfo, bench.Bus);
            ToolStripMenuItem tables = (ToolStripMenuItem)found.DeviceMenu.Items[1];
            // Single fails unless exactly one Tables entry is tagged MEAN1.
            tables.DropDownItems.Cast<ToolStripItem>().Single(i => ParameterGroupEnum.MEAN1.Equals(i.Tag)).PerformClick();
            Form selection = Application.OpenForms.OfType<TableSelectionForm>().Single();
            ((Button)selection.Controls.Find("cmOk", true)[0]).PerformClick();
            // The grid window is the one open form whose only control is a DataGridView.
            Form grid = Application.OpenForms.Cast<Form>().Single(f => f.Controls.Count == 1 && f.Controls[0] is DataGridView);
            DataTable shown = (DataTable)((DataGridView)grid.Controls[0]).DataSource;
            grid.Dispose();
            DataTable means = bench.Rows(DeviceTypeEnum.CAM, ParameterGroupEnum.MEAN1);
            // The logger rows and the one config row (its interval and the quantities of Mean1..12).
            Assert.Equal(means.Rows.Count + 1, shown.Rows.Count);
            // Exactly one row, the config row, has a value in Interv.
            DataRow config = shown.Rows.Cast<DataRow>().Single(r => !r.IsNull("Interv"));
            Assert.Equal(900, Convert.ToInt32(config["Interv"]));
            Assert.Equal((int)MeasVals.U1N, Convert.ToInt32(config["Type1"]));
        }
    }

    public class CamBlockTests
    {
        [Fact]
        public void RecordGoingBackInTimeIsRefusedWithThrowWrongDataAndSkippedWithout()
        {
            DeviceTableCam table = new DeviceTableCam();
            byte[] block = new byte[table.GetBufferSize(DatenTypeEnum.LOG, ParameterGroupEnum.MEAN1)];
            // Twelve 4-byte values give records of 57 bytes; the first record starts at byte 64
            // and the second at byte 121.
            int recordSize = 9 + 4 * 12, first = 16 + 4 * 12;
            BitConverter.GetBytes(2).CopyTo(block, 0);
            BitConverter.GetBytes(900).CopyTo(block, 12);
            // Record one has id 10 at time 9000 s; record two has id 11 at 8100 s, 900 s earlier.
            BitConverter.GetBytes(10u).CopyTo(block, first);
            BitConverter.GetBytes(9000u).CopyTo(block, first + 4);
            BitConverter.GetBytes(11u).CopyTo(block, first + recordSize);
            BitConverter.GetBytes(8100u).CopyTo(block, first + recordSize + 4);
            DeviceTable.NextInfo start = new DeviceTable.NextInfo();
            ExceptionInfo info = new ExceptionInfo("CAM", ErrorAction.ReadLogger, string.Empty);
            // ThrowWrongData is static and shared, so its old value is restored in finally even
            // when an assert fails.
            bool saved = DeviceTableCam.ThrowWrongData;
            try
            {
                DeviceTableCam.ThrowWrongData = true;
                DataTable rows = table.CreateDeviceTable(DatenTypeEnum.LOG, ParameterGroupEnum.MEAN1);
                LoggerException refused = Assert.Throws<LoggerException>(() =>
                    table.GetLoggerTableFromBuffer(start, DatenTypeEnum.LOG, ParameterGroupEnum.MEAN1, rows, block, info));
                Assert.Equal(ErrorCode.ErrWrongLoggerData, refused.ErrorCode);

                DeviceTableCam.ThrowWrongData = false;
                // A fresh table is used so the refused run leaves nothing in the rows checked
                // below.
                rows = table.CreateDeviceTable(DatenTypeEnum.LOG, ParameterGroupEnum.MEAN1);
                DeviceTable.NextInfo next = table.GetLoggerTableFromBuffer(start, DatenTypeEnum.LOG, ParameterGroupEnum.MEAN1, rows, block, info);
                // Only the first record is kept.
                Assert.Equal(10, (int)Assert.Single(rows.Rows.Cast<DataRow>())["ID"]);
                Assert.Equal(TimeZoneClass.DateTime1970.AddSeconds(9000), next.StartTime);
                // The returned NextInfo carries record one's time and the skipped record's id, 11.
                Assert.Equal(11u, next.DataId);
            }
            finally
            {
                DeviceTableCam.ThrowWrongData = saved;
            }
        }
    }

    public class CamThreadTests
    {
        [Fact]
        public void LoggerThreadStopsOnRequestAndReportsAVanishedDevice()
        {
            // Unique id 4712 and a database of its own keep this bench apart from the CamFixture.
            using (CamAplusBench bench = new CamAplusBench("camaplus_cam_stop", "1 3 4712"))
            {
                bench.Device.LoggerThread.StartLoggerThread();
                // The stop request follows the start at once; the thread must end within 30
                // seconds without reporting any error.
                bench.Device.LoggerThread.StopLoggerThread();
                Stopwatch watch = Stopwatch.StartNew();
                while (bench.Device.LoggerThread.IsRunning && watch.Elapsed.TotalSeconds < 30)
                    Thread.Sleep(20);
                Assert.False(bench.Device.LoggerThread.IsRunning);
                Assert.Empty(bench.Errors);

                // With the device gone from the bus, the next read must fail with one interface
                // timeout and set ErrorMessage.
                bench.Bus.RemoveDevice(bench.Device.DeviceInfo);
                bench.ReadLogger(false);
                ErrorExeption error = Assert.IsAssignableFrom<ErrorExeption>(Assert.Single(bench.Errors));
                Assert.Equal(ErrorCode.ErrIntTimeout, error.ErrorCode);
                Assert.False(string.IsNullOrEmpty(bench.Device.LoggerThread.ErrorMessage));
            }
        }
    }

    public class AplusTests : IDisposable
    {
        /// <summary>
        /// Each test gets a new instance, and so its own folder, which Dispose deletes.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "camaplus_aplus_" + Guid.NewGuid().ToString("N"));

        public AplusTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "MEAN1_001.txt"), new[] {
                "UTC;Microsec;U1N;I1;State;Event;Source",
                "2026-12-01 10:00:00;0;230.5;4.25;0;0;0",
                "2026-12-01 10:15:00;500;231;4.5;0;0;0" });
            File.WriteAllLines(Path.Combine(folder, "ALARMS_001.txt"), new[] {
                "UTC;Microsec;State;Event;Source",
                "2026-12-01 10:03:00;120;1;2;0",
                "2026-12-01 10:04:00;0;0;2;0" });
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static void AssertStored(CamAplusBench bench)
        {
            DataTable mean = bench.Rows(DeviceTypeEnum.APLUS, ParameterGroupEnum.MEAN1);
            Assert.Equal(2, mean.Rows.Count);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 15, 0), (DateTime)mean.Rows[1]["UTC"]);
            Assert.Equal(500, Convert.ToInt32(mean.Rows[1]["Microsec"]));
            // Value2 is the second quantity, I1.
            Assert.Equal(4.5, Convert.ToDouble(mean.Rows[1]["Value2"]));
            DataTable alarms = bench.Rows(DeviceTypeEnum.APLUS, ParameterGroupEnum.ALARMS);
            Assert.Equal(new long[] { 1, 0 }, alarms.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["State"])));

            // Only the groups that have files are listed, MEAN1 before ALARMS.
            Assert.Equal(new List<ParameterGroupEnum> { ParameterGroupEnum.MEAN1, ParameterGroupEnum.ALARMS }, DataBaseAplus.GetParameterGroupList(bench.DataBase, 815));
            // The mean quantities follow the file's header columns.
            Assert.Equal(new[] { "U1N", "I1" }, DataBaseAplus.GetAvailableMeanTypes(bench.DataBase, 815, ParameterGroupEnum.MEAN1, 0)
                .Select(m => m.MeasuredQuantityType.ShortDescription));
            List<string> events = DataBaseAplus.GetConfiguratedEvents(bench.DataBase, 815, ParameterGroupEnum.ALARMS, 0);
            Assert.Equal("OFF", events[2]);
            Assert.Equal("ON", events[3]);
        }

        [Fact]
        public void ImportedFilesLandAsRows()
        {
            using (CamAplusBench bench = new CamAplusBench("camaplus_aplus_import", "2 4 815"))
            {
                DeviceAplus aplus = (DeviceAplus)bench.Device;
                aplus.LogFiles.ImportFiles(Directory.GetFiles(folder));
                // Passing true sets LoggerThread.ImportFiles, so the thread stores the queued
                // files.
                bench.ReadLogger(true);
                Assert.Empty(bench.Errors);
                AssertStored(bench);
            }
        }

        [Fact]
        public void FilesFetchedOverFtpLandAsRowsOnce()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the system pick a free port; the listener is stopped again so the FTP
            // server can bind it.
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The FTP server serves the temp folder on loopback.
            Process ftp = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -d \"" + folder + "\"")
                { UseShellExecute = false, RedirectStandardError = true });
            try
            {
                WaitForPort(port);
                // Under TCP/IP the bus line also carries the host and port the device's files are
                // fetched from.
                using (CamAplusBench bench = new CamAplusBench("camaplus_aplus_ftp", "2 4 815 127.0.0.1:" + port, InterfaceType.TCPIP))
                {
                    bench.ReadLogger(false);
                    Assert.Empty(bench.Errors);
                    AssertStored(bench);
                    bench.ReadLogger(false);
                    Assert.Empty(bench.Errors);
                    // The second read leaves two MEAN1 rows, so files already fetched are not
                    // stored again.
                    Assert.Equal(2, bench.Rows(DeviceTypeEnum.APLUS, ParameterGroupEnum.MEAN1).Rows.Count);
                }
            }
            finally
            {
                // The server is killed in finally, even when an assert has failed.
                ftp.Kill();
                ftp.WaitForExit();
            }
        }

        private static void WaitForPort(int port)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    // A successful connect means the server is listening; the client is disposed
                    // at once.
                    using (TcpClient client = new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    // The connect is retried every 100 ms; after 20 seconds the last
                    // SocketException is rethrown.
                    if (watch.Elapsed.TotalSeconds > 20)
                        throw;
                    Thread.Sleep(100);
                }
            }
        }

        [Fact]
        public void MalformedLineIsRefusedWithThrowWrongDataAndSkippedWithout()
        {
            string file = Path.Combine(folder, "MEAN1_002.txt");
            File.WriteAllLines(file, new[] {
                "UTC;Microsec;U1N;State;Event;Source",
                "2026-12-01 11:00:00;0;230;0;0;0",
                "2026-12-01 11:15:00;0;2x0;0;0;0",
                "2026-12-01 11:30:00;0;232;0;0;0" });
            DeviceTableAplus table = new DeviceTableAplus();
            ExceptionInfo info = new ExceptionInfo("APLUS", ErrorAction.ReadLogger, string.Empty);
            bool saved = DeviceTableAplus.ThrowWrongData;
            try
            {
                DataTable rows = table.CreateDeviceTable(DatenTypeEnum.LOG, ParameterGroupEnum.MEAN1);
                // nextId is passed by ref, so it is reset to 1 before the second read.
                int nextId = 1;
                DeviceTableAplus.ThrowWrongData = true;
                LoggerException refused = Assert.Throws<LoggerException>(() =>
                    table.ReadLoggerFile(file, ParameterGroupEnum.MEAN1, rows, DateTime.MinValue, ref nextId, info));
                Assert.Equal(ErrorCode.ErrWrongLoggerData, refused.ErrorCode);

                rows.Clear();
                nextId = 1;
                DeviceTableAplus.ThrowWrongData = false;
                table.ReadLoggerFile(file, ParameterGroupEnum.MEAN1, rows, DateTime.MinValue, ref nextId, info);
                Assert.Equal(new[] { 230.0, 232.0 }, rows.Rows.Cast<DataRow>().Select(r => (double)r["Value1"]));
                // The kept rows get ids 1 and 2: the skipped line takes no id.
                Assert.Equal(new[] { 1, 2 }, rows.Rows.Cast<DataRow>().Select(r => (int)r["ID"]));
            }
            finally
            {
                DeviceTableAplus.ThrowWrongData = saved;
            }
        }
    }
}
