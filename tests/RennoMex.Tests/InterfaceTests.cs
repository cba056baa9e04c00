/*
 * Checks the bus layer, with a new Form and BusSystem for each test. Each test first writes
 * BusDevices.txt beside the test assembly to say which devices the bus holds. It then picks an
 * interface through Communication.CreateCommunication and runs the device search with GetSlaveIDs.
 * Only after the search does DeviceInfoList hold devices to address. From there the tests read,
 * write or remove devices, move settings through Open and the XML files, and follow a driver error
 * to the exception, the status event and the notify delegate. Dispose closes the bus, stops its
 * worker once it idles, and only then disposes the form.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Interface;
using RennoMex.Language;
using Xunit;

namespace RennoMex.Tests
{
    /// <summary>
    /// xunit builds one instance per test and calls Dispose after it, so every test starts with its
    /// own bus and worker and ends with them stopped.
    /// </summary>
    public class InterfaceTests : IDisposable
    {
        /// <summary>
        /// This form is handed to the bus and to every Communication the tests create. It is
        /// disposed last, after the worker is gone.
        /// </summary>
        private readonly Form form = new Form();
        private readonly BusSystem bus;

        public InterfaceTests()
        {
            // The bus is given the thread that builds this test instance, together with the form.
            bus = new BusSystem(form, Thread.CurrentThread);
        }

        public void Dispose()
        {
            // Close comes before the abort. After it, the interface refuses requests with
            // ErrIntInitialize, which EachInterfaceOpensSearchesAndCloses checks.
            bus.Close();
            AbortWhenIdle(bus);
            form.Dispose();
        }

        /// <summary>
        /// Aborts the bus worker, as the program does at its end, once the worker idles: aborted
        /// while it still registers itself, it can leave the registry's file open, and the next
        /// worker then dies on a sharing violation.
        /// </summary>
        internal static void AbortWhenIdle(BusSystem bus)
        {
            // ThreadSleeping is read by name through reflection. If the field were renamed,
            // GetField would return null and GetValue in the loop would throw a
            // NullReferenceException.
            FieldInfo sleeping = typeof(BusThread).GetField("ThreadSleeping", BindingFlags.NonPublic | BindingFlags.Instance);
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every millisecond until the worker reports that it sleeps, for at most ten
            // seconds. When the time runs out, the abort still happens.
            while (!(bool)sleeping.GetValue(bus.Busthread) && watch.Elapsed.TotalSeconds < 10)
                Thread.Sleep(1);
            bus.AbortThread();
        }

        /// <summary>Puts the devices on the bus, one "address device-id unique-id" a line.</summary>
        internal static void SetBusDevices(params string[] devices)
        {
            // Overwrites the file on every call. Called with no arguments it leaves an empty file,
            // which the search test uses for a bus with no devices.
            File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BusDevices.txt"), devices);
        }

        private void UseInterface(InterfaceType type)
        {
            // Replaces the bus's interface with a new Communication of the given type.
            // bus.InterfaceType then reports that type, as the first test asserts.
            bus.Interface = Communication.CreateCommunication(form, type);
        }

        [Theory]
        [InlineData(InterfaceType.RS232)]
        [InlineData(InterfaceType.USB)]
        [InlineData(InterfaceType.TCPIP)]
        public void EachInterfaceOpensSearchesAndCloses(InterfaceType type)
        {
            // One CAM at address 1 with unique id 1001. The fourth field is the host name, which
            // the search test reads back through GetDeviceHostName.
            SetBusDevices("1 " + (int)DeviceTypeEnum.CAM + " 1001 127.0.0.1");
            UseInterface(type);
            bus.GetSlaveIDs();
            Assert.Equal(DeviceTypeEnum.CAM, bus.DeviceInfoList[0].DeviceId);
            Assert.Equal(type, bus.InterfaceType);

            bus.Close();
            // The same read that would work before Close now fails at the interface with
            // ErrIntInitialize, for each of the three interface types.
            InterfaceExeption closed = Assert.Throws<InterfaceExeption>(() =>
                bus.Interface.ReadData(bus.DeviceInfoList[0].IdAddr, ComFunction.REGISTER, 0, 1, new byte[2], "CAM", DeviceTypeEnum.CAM));
            Assert.Equal(ErrorCode.ErrIntInitialize, closed.ErrorCode);
        }

        [Fact]
        public void SearchFindsTheConfiguredDevicesAndNoneOnAnEmptyBus()
        {
            // The line starting with '#' yields no device, so the two device lines give a count of
            // 2. They come out in file order: address 2 at index 0, address 5 at index 1.
            SetBusDevices("# address device unique-id host", "2 " + (int)DeviceTypeEnum.CAM + " 1002",
                "5 " + (int)DeviceTypeEnum.RMOT72 + " 4711 127.0.0.1");
            UseInterface(InterfaceType.TCPIP);
            bus.GetSlaveIDs();

            Assert.Equal(2, bus.DeviceInfoList.Count);
            Assert.Equal(2, bus.DeviceInfoList[0].Addr);
            Assert.Equal(DeviceTypeEnum.CAM, bus.DeviceInfoList[0].DeviceId);
            Assert.Equal(5, bus.DeviceInfoList[1].Addr);
            // The search reads the unique id of this kind from its registers 1999/2000.
            Assert.Equal(4711, bus.DeviceInfoList[1].UniqueID);
            // Only the second line gives a host, and the interface returns it for that device's
            // IdAddr.
            Assert.Equal("127.0.0.1", bus.Interface.GetDeviceHostName(bus.DeviceInfoList[1].IdAddr));

            // With the file now empty, the next search throws ErrIntNoDeviceFound. It also clears
            // the list instead of keeping the two devices from the last search.
            SetBusDevices();
            InterfaceExeption none = Assert.Throws<InterfaceExeption>(() => bus.GetSlaveIDs());
            Assert.Equal(ErrorCode.ErrIntNoDeviceFound, none.ErrorCode);
            Assert.Equal(0, bus.DeviceInfoList.Count);
        }

        [Fact]
        public void WrittenRegistersReadBack()
        {
            SetBusDevices("3 " + (int)DeviceTypeEnum.APLUS + " 1003");
            UseInterface(InterfaceType.USB);
            bus.GetSlaveIDs();
            DeviceInfo device = bus.DeviceInfoList[0];

            // A float takes registers 100 and 101 and a ushort takes one register. So 102 lies
            // between the two values, and writing it must leave both as read back below.
            bus.WriteData(device, ComFunction.REGISTER, 100, 12.5f);
            bus.WriteData(device, ComFunction.REGISTER, 103, (ushort)0xBEEF);
            // A ushort is one register: writing it at 102 leaves 103 as it was.
            bus.Interface.WriteData(device.IdAddr, ComFunction.REGISTER, 102, (ushort)7, device.DeviceDescription, device.DeviceId);

            // The worker is asleep by now; a request must wake it, not wait out its 5 s sleep.
            Thread.Sleep(200);
            // The 2 s bound is well under the worker's 5 s sleep, so the assertion fails if the
            // read waits for the sleep to end instead of waking the worker.
            Stopwatch watch = Stopwatch.StartNew();
            float f = 0;
            bus.ReadData(device, ComFunction.REGISTER, 100, ref f);
            Assert.True(watch.ElapsedMilliseconds < 2000);
            ushort us = 0;
            bus.ReadData(device, ComFunction.REGISTER, 103, ref us);
            Assert.Equal(12.5f, f);
            Assert.Equal(0xBEEF, us);

            // A fault that is not the driver's own reaches the caller as a software error and the
            // worker goes on: a logger buffer longer than the driver's debug copy, then an Open,
            // whose request carries no device.
            InterfaceExeption fault = Assert.Throws<InterfaceExeption>(() => bus.Busthread.ReadLogger(device, 0, 0, 0, DateTime.UtcNow, new byte[400]));
            // ErrSoftware marks a fault raised outside the driver's own error reporting; here the
            // cause is the 400-byte buffer.
            Assert.Equal(ErrorCode.ErrSoftware, fault.ErrorCode);
            // Open(0) goes through the worker and returns here without throwing. The read after it
            // shows that the worker still serves requests and that register 100 still holds 12.5.
            bus.Busthread.Open(0);
            bus.ReadData(device, ComFunction.REGISTER, 100, ref f);
            Assert.Equal(12.5f, f);
        }

        [Theory]
        [InlineData(InterfaceType.RS232)]
        [InlineData(InterfaceType.TCPIP)]
        public void SettingsGivenAtOpenComeBackAndGoThroughTheXmlFile(InterfaceType type)
        {
            SetBusDevices("1 " + (int)DeviceTypeEnum.CAM + " 1001");
            UseInterface(type);
            if (type == InterfaceType.RS232)
            {
                RS232Settings rs = (RS232Settings)bus.Interface.Settings;
                // StartAddr is left alone here and is expected to come back as 1 from both
                // GetSettings and the XML file.
                rs.ComPort = 3; rs.Baudrate = 9600; rs.Timeout = 1.5f; rs.EndAddr = 9;
            }
            else
            {
                TcpIpSettings tcp = (TcpIpSettings)bus.Interface.Settings;
                tcp.PortNumber = 5020; tcp.AddrE = 9; tcp.Servername = "127.0.0.1";
            }
            // Open(0) takes the values set just above on the interface's own settings object.
            bus.Open(0);

            int id = 0;
            // GetSettings fills an object passed by ref, so one of the matching concrete type is
            // handed in. id comes back as the interface type's number.
            InterfaceSettings back = type == InterfaceType.RS232 ? (InterfaceSettings)new RS232Settings() : new TcpIpSettings();
            bus.Interface.GetSettings(ref id, ref back);
            Assert.Equal((int)type, id);
            string file = Path.Combine(Path.GetTempPath(), "Interface_" + bus.Interface.SettingFileName);
            // The bus saves the file and a second, fresh Communication loads it, so the values
            // checked on other can only have come from the file.
            bus.SaveXmlFile(file);

            Communication other = Communication.CreateCommunication(form, type);
            other.LoadXmlFile(file);
            // The same checks run on what GetSettings returned and on what the XML file gave back.
            foreach (InterfaceSettings s in new[] { back, other.Settings })
            {
                if (type == InterfaceType.RS232)
                {
                    RS232Settings rs = (RS232Settings)s;
                    // Object arrays compare their boxed items with Equals, which needs the type to
                    // match as well. That is why EndAddr and StartAddr are given as bytes here.
                    Assert.Equal(new object[] { 3, 9600, 1.5f, (byte)9, (byte)1 }, new object[] { rs.ComPort, rs.Baudrate, rs.Timeout, rs.EndAddr, rs.StartAddr });
                }
                else
                {
                    TcpIpSettings tcp = (TcpIpSettings)s;
                    // For the same reason PortNumber is compared as uint (5020u) and AddrE as
                    // ushort. A boxed int against a boxed uint would never be equal.
                    Assert.Equal(new object[] { 5020u, (ushort)9, "127.0.0.1" }, new object[] { tcp.PortNumber, tcp.AddrE, tcp.Servername });
                }
            }
            File.Delete(file);
        }

        [Fact]
        public void RemovedDeviceLeavesTheListAndTheDriver()
        {
            SetBusDevices("1 " + (int)DeviceTypeEnum.CAM + " 1001", "2 " + (int)DeviceTypeEnum.APLUS + " 1002");
            UseInterface(InterfaceType.RS232);
            bus.GetSlaveIDs();
            DeviceInfo removed = bus.DeviceInfoList[0];

            // RemoveDevice drops the entry from DeviceInfoList and also releases the device in the
            // driver, as the asserts below show.
            bus.RemoveDevice(removed);

            Assert.Equal(1, bus.DeviceInfoList.Count);
            Assert.Equal(DeviceTypeEnum.APLUS, bus.DeviceInfoList[0].DeviceId);
            // The remaining APLUS moves to index 0, and its DeviceIndex is renumbered to match.
            Assert.Equal(0, bus.DeviceInfoList[0].DeviceIndex);
            ushort us = 0;
            // The remaining device still answers, so the removal touched only the removed one.
            bus.ReadData(bus.DeviceInfoList[0], ComFunction.REGISTER, 0, ref us);
            // Reading the removed device times out in the driver, so the driver no longer serves
            // it either.
            InterfaceExeption gone = Assert.Throws<InterfaceExeption>(() => bus.ReadData(removed, ComFunction.REGISTER, 0, ref us));
            Assert.Equal(ErrorCode.ErrIntTimeout, gone.ErrorCode);
        }

        [Fact]
        public void DriverErrorComesOutCodedInTheChosenLanguageAndReachesTheStatusStrip()
        {
            SetBusDevices("1 " + (int)DeviceTypeEnum.CAM + " 1001");
            UseInterface(InterfaceType.TCPIP);
            bus.GetSlaveIDs();
            // Built by hand at address 9, which BusDevices.txt does not list, so any read of it
            // times out in the driver.
            DeviceInfo missing = new DeviceInfo();
            missing.Addr = 9;
            missing.DeviceId = DeviceTypeEnum.CAM;
            missing.DeviceDescription = "CAM 9";

            InterfaceExeption reported = null;
            StatusLabelEnum status = StatusLabelEnum.Running;
            Exception notified = null;
            // Only Error events are kept. The sender is the exception itself, cast back to read
            // its message.
            InterfaceStatusChangedHandler handler = (sender, e) =>
            {
                if (e.InterfaceStatus == StatusLabelEnum.Error) { reported = (InterfaceExeption)sender; status = e.InterfaceStatus; }
            };
            // The notify delegate, the language and the status event are all static, so they are
            // saved here and put back in finally for the tests that follow.
            NotifyInterfaceExceptionDelegate previousNotify = Communication.NotifyException;
            LanguageType previousLanguage = Sprache.LanguageType;
            Communication.InterfaceStatusChanged += handler;
            Communication.NotifyException = ex => notified = ex;
            try
            {
                Sprache.LanguageType = LanguageType.German;
                uint ul = 0;
                // With the language set to German, the messages below must match CodedErrors'
                // German text for the timeout.
                InterfaceExeption error = Assert.Throws<InterfaceExeption>(() => bus.ReadData(missing, ComFunction.REGISTER, 0, ref ul));

                string german = CodedErrors.GetErrorMessage(ErrorCode.ErrIntTimeout, ErrorLanguage.German);
                Assert.Equal(ErrorCode.ErrIntTimeout, error.ErrorCode);
                // The exception and the status event carry the device description, a colon and the
                // text. The notified exception instead puts the address after the text.
                Assert.Equal("CAM 9: " + german, error.Message);
                Assert.Equal(StatusLabelEnum.Error, status);
                Assert.Equal("CAM 9: " + german, reported.Message);
                // The driver's own ShowErrorMessage call names the address it could not reach.
                Assert.Equal(german + ": ADDR9", notified.Message);
            }
            finally
            {
                Sprache.LanguageType = previousLanguage;
                Communication.NotifyException = previousNotify;
                Communication.InterfaceStatusChanged -= handler;
            }
        }
    }
}
