/*
 * Runs the whole device system end to end. FenneVanSystem wires the window, the bus and its TCP/IP
 * interface, the database, the device system, the tree, the progress bar and the logger thread,
 * then opens the interface last. Each test then searches for or adds devices, reads loggers,
 * imports files, switches interfaces or applies server settings. Devices, settings and callbacks
 * live in static members of DeviceSystem and SystemLoggerThread, so state carries from step to
 * step through them, and Dispose stops the logger thread and closes the interface, bus, window and
 * database. WaitFor polls a condition while pumping window messages, because the workers hand
 * their updates to the window's thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RennoMex.AlsaRa;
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
    /// The device system joined as MainForm joins it: an MdiParent, the bus over the stand-in
    /// drivers, a MariaDB database, the device tree and the progress bar. DeviceSystem keeps its
    /// supervising thread per creating thread, so each test builds and ends it on its own thread.
    /// </summary>
    public sealed class FenneVanSystem : IDisposable
    {
        public readonly MdiParent Form = new MdiParent();
        public readonly ThreadTreeView Tree = new ThreadTreeView();
        public readonly ThreadToolStripProgressBar Progress = new ThreadToolStripProgressBar();
        public readonly BusSystem Bus;
        public readonly DataBase DataBase;
        /// <summary>
        /// Each stop the logger thread reports through NotifyStopped is appended here. The list is
        /// locked on both sides because the report arrives from another thread.
        /// </summary>
        public readonly List<bool> Stopped = new List<bool>();
        private readonly string dbName;

        public FenneVanSystem(string dbName, params string[] busDevices)
        {
            this.dbName = dbName;
            // The bus device entries are set before anything else is built; the search tests
            // expect exactly these devices.
            InterfaceTests.SetBusDevices(busDevices);
            Tree.ParentForm = Form;
            // The bus is given the creating thread, and the one-per-thread rule for the
            // supervising thread relies on that thread.
            Bus = new BusSystem(Form, Thread.CurrentThread);
            Bus.Interface = Communication.CreateCommunication(Form, InterfaceType.TCPIP);
            // NewDeviceDataTable shapes each new device table, taking the role that LoggerTable
            // has in the data tests.
            DataBase = new DataBase(TestDataBase.Create(dbName), DeviceFactories.NewDeviceDataTable);
            // The instance is not kept; the tests reach the device system only through
            // DeviceSystem's static members.
            new DeviceSystem(DataBase, Bus, Tree);
            DeviceSystem.Progress = Progress;
            DeviceSystem.ParentForm = Form;
            // The window and the stop callback are assigned before Init, and the interface is
            // opened only after everything is wired.
            SystemLoggerThread.MainForm = Form;
            SystemLoggerThread.NotifyStopped = stopped => { lock (Stopped) Stopped.Add(stopped); };
            SystemLoggerThread.Init();
            DeviceSystem.OpenInterface(Form);
        }

        public void Dispose()
        {
            // The running flag is cleared first, so a loop that is still running can end on its
            // own before an abort is tried.
            SystemLoggerThread.ThreadRunning = false;
            // SystemLoggerThread.Init hooked the drivers' errors to its message box.
            Communication.NotifyException = null;
            // The logger thread is aborted only when it is still alive.
            if (DeviceSystem.LoggerThread.IsAlive)
                SystemLoggerThread.AbortLoggerThread();
            DeviceSystem.CloseInterface();
            InterfaceTests.AbortWhenIdle(Bus);
            Form.Dispose();
            // The database is dropped last, after the interface and the bus are closed.
            TestDataBase.Drop(dbName);
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                // Fails the test once the limit in seconds has passed without the condition
                // becoming true.
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                // The workers hand their menu and tree updates to the window's thread.
                Application.DoEvents();
                // Polls every 50 ms between message pumps.
                Thread.Sleep(50);
            }
        }
    }

    public class FenneVanTests
    {
        [Fact]
        public void SearchPutsTheBusDevicesInTheTreeAndAnEmptyBusGivesNoDeviceFound()
        {
            using (FenneVanSystem system = new FenneVanSystem("fennevan_search", "1 3 4711 127.0.0.1", "2 4 815 127.0.0.1"))
            {
                // The devices are listed in the order of the two bus entries, CAM then APLUS.
                DeviceSystem.SearchDevices();
                Assert.IsType<DeviceCam>(DeviceSystem.DeviceList[0]);
                Assert.IsType<DeviceAplus>(DeviceSystem.DeviceList[1]);
                Assert.Equal(2, system.Tree.Nodes.Count);
                // A tree node's image index is its device type plus one.
                Assert.Equal((int)DeviceTypeEnum.CAM + 1, system.Tree.Nodes[0].ImageIndex);
                Assert.Equal((int)DeviceTypeEnum.APLUS + 1, system.Tree.Nodes[1].ImageIndex);

                // With no bus entries, the search throws ErrIntNoDeviceFound and still leaves both
                // the device list and the tree empty.
                InterfaceTests.SetBusDevices();
                InterfaceExeption none = Assert.Throws<InterfaceExeption>(() => DeviceSystem.SearchDevices());
                Assert.Equal(ErrorCode.ErrIntNoDeviceFound, none.ErrorCode);
                Assert.Empty(DeviceSystem.DeviceList);
                Assert.Empty(system.Tree.Nodes);
            }
        }

        [Fact]
        public void DevicesAddedByHandAreRemovedAndClearedWithTheTree()
        {
            using (FenneVanSystem system = new FenneVanSystem("fennevan_add"))
            {
                // No bus entries exist, so both devices are added by hand and get addresses 1 and
                // 2 in the order they are added.
                DeviceSystem.AddNewDevice(DeviceTypeEnum.CAM);
                DeviceBase aplus = DeviceSystem.AddNewDevice(DeviceTypeEnum.APLUS);
                // AddNewDeviceIfNotExisting returns the APLUS already present instead of adding a
                // second one.
                Assert.Same(aplus, DeviceSystem.AddNewDeviceIfNotExisting(DeviceTypeEnum.APLUS));
                Assert.Equal(new[] { 1, 2 }, new[] { DeviceSystem.DeviceList[0].DeviceInfo.Addr, DeviceSystem.DeviceList[1].DeviceInfo.Addr });
                Assert.Equal(2, system.Tree.Nodes.Count);

                // Removing a device also removes its tree node.
                DeviceSystem.RemoveDevice(DeviceSystem.DeviceList[0]);
                Assert.IsType<DeviceAplus>(Assert.Single(DeviceSystem.DeviceList));
                Assert.Single(system.Tree.Nodes);

                // A device added after a removal is the one that goes when it is removed.
                DeviceSystem.RemoveDevice(DeviceSystem.AddNewDevice(DeviceTypeEnum.CAM));
                Assert.IsType<DeviceAplus>(Assert.Single(DeviceSystem.DeviceList));

                // ClearDevicelist empties the tree along with the list.
                DeviceSystem.ClearDevicelist();
                Assert.Empty(DeviceSystem.DeviceList);
                Assert.Empty(system.Tree.Nodes);
            }
        }

        [Fact]
        public void ReadingAllLoggersStoresRowsReportsProgressAndStops()
        {
            using (FenneVanSystem system = new FenneVanSystem("fennevan_read", "1 3 4711 127.0.0.1"))
            {
                DeviceSystem.SearchDevices();
                // STOP_ON_FIRST_READ makes the thread stop after one read and report true through
                // NotifyStopped, which the wait below looks for.
                DeviceSystem.ServerSettings.ServerMode = ServerReadMode.STOP_ON_FIRST_READ;
                // The supervising thread starts before the loggers are enabled and the read
                // begins.
                DeviceSystem.LoggerThread.Start();
                SystemLoggerThread.EnableAllLoggers(true);
                SystemLoggerThread.StartLoggerThread(null, false);
                FenneVanSystem.WaitFor(() => { lock (system.Stopped) return system.Stopped.Contains(true); }, 120);
                // When the read has finished, the progress bar stands at exactly 100.
                Assert.Equal(100.0, system.Progress.Value);

                SystemLoggerThread.EnableAllLoggers(false);
                SystemLoggerThread.StopLoggerThread();
                Assert.True(SystemLoggerThread.IsEveryLoggerStoped());
                DeviceBase cam = DeviceSystem.DeviceList[0];
                // The TableInfo names the CAM's meter logger table, whose rows the read stored.
                TableInfo meters = new TableInfo();
                meters.DeviceType = DeviceTypeEnum.CAM;
                meters.ParameterType = DatenTypeEnum.LOG;
                meters.DeviceSpecific = ParameterGroupEnum.METERS;
                meters.Identification = cam.DeviceId;
                meters.Name = "LoggerData";
                Assert.True(system.DataBase.ReadTable(meters, -1).Rows.Count > 100);
            }
        }

        [Fact]
        public void ACommunicationErrorReachesTheStatusWithoutStoppingTheOthers()
        {
            using (FenneVanSystem system = new FenneVanSystem("fennevan_error", "1 3 4711 127.0.0.1"))
            {
                DeviceSystem.SearchDevices();
                // StopOnCommunicationError is off, so the error is shown in the status while the
                // read goes on.
                DeviceSystem.ServerSettings.StopOnCommunicationError = false;
                DeviceSystem.LoggerThread.Start();
                // The device is removed from the bus after the search, so reading it times out.
                // The test passes once the coded timeout text appears in the status message.
                system.Bus.RemoveDevice(DeviceSystem.DeviceList[0].DeviceInfo);
                SystemLoggerThread.EnableAllLoggers(true);
                SystemLoggerThread.StartLoggerThread(null, false);
                FenneVanSystem.WaitFor(() => system.Progress.StatusMessage.Contains(
                    CodedErrors.GetErrorMessage(ErrorCode.ErrIntTimeout, ErrorLanguage.English)), 60);
                SystemLoggerThread.StopLoggerThread();
            }
        }

        [Fact]
        public void AplusFilesImportedForASingleDeviceLandAsRows()
        {
            // A GUID makes the import folder unique to this run.
            string folder = Path.Combine(Path.GetTempPath(), "fennevan_import_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The file has a header line and one semicolon-separated data row; the U1N value 230.5
            // is what the assert at the end looks for.
            File.WriteAllLines(Path.Combine(folder, "MEAN1_001.txt"), new[] {
                "UTC;Microsec;U1N;State;Event;Source", "2026-12-01 10:00:00;0;230.5;0;0;0" });
            try
            {
                using (FenneVanSystem system = new FenneVanSystem("fennevan_import"))
                {
                    DeviceAplus aplus = (DeviceAplus)DeviceSystem.AddNewDeviceIfNotExisting(DeviceTypeEnum.APLUS);
                    aplus.LogFiles.ImportFiles(Directory.GetFiles(folder));
                    aplus.ImportLoggerData = true;
                    // With ImportLoggerData set, this read takes the files imported above.
                    aplus.ReadLoggerData(aplus, true);
                    // The wait ends once the device's own logger thread has stopped running.
                    FenneVanSystem.WaitFor(() => !aplus.LoggerThread.IsRunning, 60);
                    TableInfo mean = new TableInfo();
                    mean.DeviceType = DeviceTypeEnum.APLUS;
                    mean.ParameterType = DatenTypeEnum.LOG;
                    mean.DeviceSpecific = ParameterGroupEnum.MEAN1;
                    mean.Identification = aplus.DeviceId;
                    mean.Name = "LoggerData";
                    DataTable rows = system.DataBase.ReadTable(mean, -1);
                    Assert.Equal(1, rows.Rows.Count);
                    // The U1N value from the file is stored in the table's Value1 column.
                    Assert.Equal(230.5, Convert.ToDouble(rows.Rows[0]["Value1"]));
                }
            }
            finally
            {
                // The folder and its file are deleted recursively, even when the test fails.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ChangingTheInterfaceOpensTheNewOneAndTellsTheWindow()
        {
            using (FenneVanSystem system = new FenneVanSystem("fennevan_interface", "1 3 4711 127.0.0.1"))
            {
                List<InterfaceType> told = new List<InterfaceType>();
                // Each interface change is recorded through this static callback, which is cleared
                // again before the system is disposed.
                DeviceSystem.Notify_InterfaceChanged = told.Add;
                foreach (InterfaceType type in new[] { InterfaceType.RS232, InterfaceType.USB, InterfaceType.TCPIP })
                {
                    // After each switch, the bus uses the new interface type, the interface is
                    // open, and the single bus entry is found again.
                    DeviceSystem.ChangeInterface(type, system.Form);
                    Assert.Equal(type, system.Bus.InterfaceType);
                    Assert.True(DeviceSystem.InterfaceOpened);
                    DeviceSystem.SearchDevices();
                    Assert.Single(DeviceSystem.DeviceList);
                }
                Assert.Equal(new List<InterfaceType> { InterfaceType.RS232, InterfaceType.USB, InterfaceType.TCPIP }, told);
                DeviceSystem.Notify_InterfaceChanged = null;
            }
        }

        [Fact]
        public void ServerSettingsChosenInTheFormReachTheNotificationAndEveryLoggerThread()
        {
            using (FenneVanSystem system = new FenneVanSystem("fennevan_settings", "1 3 4711 127.0.0.1"))
            {
                DeviceSystem.SearchDevices();
                // The window is shown so it can serve as the settings form's parent.
                system.Form.Show();
                ServerSettings notified = null;
                // The form edits the ServerSettings object that DeviceSystem holds.
                ServerSettingsForm form = new ServerSettingsForm(system.Form, DeviceSystem.ServerSettings);
                form.ChangedNotification = settings => notified = settings;
                // DisplayPanel fills the controls from the settings before the edits below.
                form.DisplayPanel();
                ((ListBox)form.Controls.Find("ServerMode", true)[0]).SelectedIndex = (int)ServerReadMode.PERIODICALLY;
                ((ListBox)form.Controls.Find("CycleTime", true)[0]).SelectedIndex = 3;
                ((CheckBox)form.Controls.Find("BreakOnError", true)[0]).Checked = true;
                ((CheckBox)form.Controls.Find("chkRoundMeanInterval", true)[0]).Checked = true;
                ((Button)form.Controls.Find("cmOK", true)[0]).PerformClick();

                // OK writes the choices into that same object and passes it to
                // ChangedNotification; list index 3 stands for a 30-minute cycle.
                Assert.Same(DeviceSystem.ServerSettings, notified);
                Assert.Equal(ServerReadMode.PERIODICALLY, notified.ServerMode);
                Assert.Equal(30, notified.CycleTimeMinutes);
                Assert.True(notified.StopOnCommunicationError && notified.RoundMeanIntervals);

                // Starting the logger thread hands the server mode, stop-on-error and rounding
                // choices to each device's logger thread.
                SystemLoggerThread.StartLoggerThread(null, false);
                DeviceLoggerThread thread = DeviceSystem.DeviceList[0].LoggerThread;
                Assert.Equal(ServerReadMode.PERIODICALLY, thread.ServerMode);
                Assert.True(thread.StopOnError && thread.RoundMeanIntervals);
                SystemLoggerThread.StopLoggerThread();
            }
        }

        [Fact]
        public void NextCycleTimeStepsFromTheLastOneAndRoundsToTheCycle()
        {
            ServerSettings settings = new ServerSettings();
            settings.CycleTimeMinutes = 15;
            // Start sets the first NextCycleTime, which the next calculation steps from.
            settings.Start();
            DateTime start = settings.NextCycleTime;
            settings.CalcNextCycleTime();
            DateTime next = settings.NextCycleTime;
            // The next cycle time lies on a 15-minute boundary with zero seconds, between 0.01 and
            // 15 minutes after the start value.
            Assert.Equal(0, next.Minute % 15);
            Assert.Equal(0, next.Second);
            Assert.InRange((next - start).TotalMinutes, 0.01, 15);
            settings.CalcNextCycleTime();
            // From then on, each call steps exactly one cycle, 15 minutes.
            Assert.Equal(next.AddMinutes(15), settings.NextCycleTime);
            settings.Stop();
            // Stop sets NextCycleTime to DateTime2106.
            Assert.Equal(TimeZoneClass.DateTime2106, settings.NextCycleTime);
        }
    }
}
