/*
 * Implements Communication on top of the native USBTreiber.dll exports. Most operations follow the
 * same pattern: signal TX, call the export, signal RX, then pass the return code to
 * CheckInterfaceError along with a description of the device and the operation. Some calls are
 * also timed with the shared stopwatches. Open serializes Settings into a byte buffer for the
 * driver, and GetSettings rebuilds a settings object from the driver's buffer. ReadLogger turns a
 * DateTime into whole seconds since 1970 plus hundredths of a second before calling the driver.
 */
using System;
using System.Runtime.InteropServices;
using RennoMex.CommonLib;


namespace RennoMex.Interface
{
	[Serializable()]
    public class UsbInterface : RennoMex.Interface.Communication
    {
        private const string DllName = "USBTreiber.dll";

        /// <summary>
        /// The settings byte array is marshalled as a pointer to its first element, and Imports is
        /// passed by reference, so the driver can write into it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceOpen")]
        private static extern int interfaceOpen(int ParentPanel, int ParentHwnd, ref InterfaceImports Imports, [MarshalAs(UnmanagedType.LPArray)]byte[] Settings);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceClose")]
        private static extern void interfaceClose();

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceWriteData")]
        private static extern int interfaceWriteData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer);

        /// <summary>
        /// A byte[] marshalled as LPArray lets the driver write the reply straight into the managed
        /// array.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceReadData")]
        private static extern int interfaceReadData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, [MarshalAs(UnmanagedType.LPArray)]byte[] Buffer);

        /// <summary>
        /// Passed by ref, so the driver fills the caller's InterfaceDevices in place.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceSlaveIDs")]
        private static extern int interfaceSlaveIDs(int DeviceAddr, ref InterfaceDevices SlaveIDs);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceSlavesFound")]
        private static extern int interfaceSlavesFound([MarshalAs(UnmanagedType.LPArray)]int[] Buffer);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceNewSettings")]
        private static extern void interfaceNewSettings();

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceGetSettings")]
        private static extern void interfaceGetSettings(ref int InterfaceId, [MarshalAs(UnmanagedType.LPArray)]byte[] Settings);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceChangeAddr")]
        private static extern int interfaceChangeAddr(int NewAddr, int OldAddr);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceReadLogger")]
        private static extern int interfaceReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100, [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceChangeLanguage")]
        private static extern void interfaceChangeLanguage();

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceRemoveDevice")]
        private static extern int interfaceRemoveDevice(int DeviceAddr);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceGetServerHostName")]
        private static extern void interfaceGetServerHostName(int DeviceAddr, int HostType, [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer);

        [System.Runtime.InteropServices.DllImport("USBTreiber.dll", EntryPoint = "interfaceCloseDevice")]
        private static extern int interfaceCloseDevice(int DeviceAddr);

        /// <summary>
        /// File name only; USBSettings puts the same name under Path.
        /// </summary>
        public override String SettingFileName { get { return "InterfaceUSB.Xml"; } }

        /// <summary>
        /// Marks the driver as USB and starts from a fresh USBSettings.
        /// </summary>
        public UsbInterface()
        {
            this.InterfType = InterfaceType.USB;
            this.Settings = new USBSettings();
        }

        /// <summary>
        /// Calls the export directly, with no status signals, no timing and no error check. The raw
        /// return code goes back to the caller.
        /// </summary>
        protected override int iReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100, byte[] Buffer)
        {
            return interfaceReadLogger(DeviceAddr, Function, Source, DataId, TimeStamp, Time100, Buffer);
        }
        public override void Open(int ParentHwnd)
        {
            // The buffer is sized by the settings object itself and filled from the current
            // settings before the driver sees it.
            byte[] buffer = new byte[Settings.GetBufferSize()];
            Settings.GetBufferFromSettings(buffer);

            try
            {
                int ret = interfaceOpen(0, ParentHwnd, ref imports, buffer);
                ExceptionInfo eInfo = new ExceptionInfo("---", ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
                // Any failing code is reported against the MASTER device at address 0 with the
                // description "---".
                CheckInterfaceError(ret, DeviceTypeEnum.MASTER, 0, eInfo, null, String.Empty);
            }

            catch (Exception)
            {
                throw;

            }
        }
        public override void Close()
        {
            interfaceClose();
        }
        public override void WriteData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            // Only the native call is timed by WriteWatch. ReadData also times the status signals
            // and the error check.
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.TX);

            Communication.WriteWatch.Continue();
            int ret = interfaceWriteData(DeviceAddr, CommType, Addr, Anzahl, Buffer);
            Communication.WriteWatch.Stop();
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.RX);
            ExceptionInfo eInfo = new ExceptionInfo(deviceDescription, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            // The buffer goes along with the return code, so the error report can include the data
            // that was sent.
            CheckInterfaceError(ret, deviceType, DeviceAddr, eInfo, Buffer, "Write Data");
        }

        public override void ReadData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.ReadWatch.Continue();
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.TX);

            int ret = interfaceReadData(DeviceAddr, CommType, Addr, Anzahl, Buffer);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.RX);
            ExceptionInfo eInfo = new ExceptionInfo(deviceDescription, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            CheckInterfaceError(ret, deviceType, DeviceAddr, eInfo, Buffer, "Read Data");

            Communication.ReadWatch.Stop();
        }

        public override void GetSlaveIDs(int DeviceAddr, ref InterfaceDevices SlaveIDs, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.TX);

            // SlaveIDs is filled in place by the driver, and the error check runs afterwards.
            int ret = interfaceSlaveIDs(DeviceAddr, ref SlaveIDs);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.RX);
            ExceptionInfo eInfo = new ExceptionInfo(deviceDescription, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            CheckInterfaceError(ret, deviceType, DeviceAddr, eInfo, null, "Get Slave IDs");
        }

        public override void SlavesFound(int[] Buffer)
        {
            // The driver writes into the caller's int array, and a failure is reported as MASTER
            // at address 0.
            int ret = interfaceSlavesFound(Buffer);
            ExceptionInfo eInfo = new ExceptionInfo("", CommonLib.ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            CheckInterfaceError(ret, CommonLib.DeviceTypeEnum.MASTER, 0, eInfo, null, "Slaves found");
        }

        public override void EditSettings()
        {
            interfaceNewSettings();
        }

        /// <summary>
        /// The driver fills the buffer, and the settings object is then rebuilt from it.
        /// </summary>
        public override void GetSettings(ref int InterfaceId, ref InterfaceSettings Settings)
        {
            // The parameter Settings hides the Settings property here, so the buffer size and the
            // rebuild both use the object the caller passed.
            byte[] psbuffer = new byte[Settings.GetBufferSize()];

            interfaceGetSettings(ref InterfaceId, psbuffer);
            Settings.SetBufferToSettings(psbuffer);
        }

        public override void ChangeAddr(int NewAddr, int OldAddr, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.TX);
            int ret = interfaceChangeAddr(NewAddr, OldAddr);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.RX);
            ExceptionInfo eInfo = new ExceptionInfo(deviceDescription, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            // An error is reported against OldAddr, the address the device had when the call
            // started.
            CheckInterfaceError(ret, deviceType, OldAddr, eInfo, null, "Change Addr");
        }

        public override void ReadLogger(int DeviceAddr, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.ReadLoggerWatch.Continue();
            // DateTime.Kind is ignored: the ticks are subtracted as they are, so the value is
            // counted from 1970-01-01 on whatever clock the caller used.
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime dt1 = datetime;
            TimeSpan ts = new TimeSpan(dt1.Ticks - dt.Ticks);

            this.DebugDateTime = datetime;

            int TimeStamp = (int)ts.TotalSeconds;
            long t1 = (long)ts.TotalMilliseconds - (long)1000 * (long)TimeStamp;
            // Example: 00:00:01.234 after the epoch gives TimeStamp 1, t1 = 1234 − 1000 = 234 ms,
            // and Time100 = 23, truncated hundredths. Before 1970 both parts come out negative, so
            // −0.5 s gives 0 and −50.
            int Time100 = (int)(t1) / 10;

            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.TX);

            // The request is logged with the "USB" tag before the driver is called, so it is
            // recorded even if the call fails.
            Communication.AppendLoggerInfo("USB", DeviceAddr, Function, Source, DataId, datetime);

            int ret = interfaceReadLogger(DeviceAddr, Function, Source, DataId, TimeStamp, Time100, Buffer);

            // DebugBuffer gets the reply before the error check, so it holds the bytes even when
            // the check throws.
            for (int i = 0; i < Buffer.Length; i++)
            {
                this.DebugBuffer[i] = Buffer[i];
            }

            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.RX);
            ExceptionInfo eInfo = new ExceptionInfo(deviceDescription, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            CheckInterfaceError(ret, deviceType, DeviceAddr, eInfo, Buffer, "Read Logger");
            Communication.ReadLoggerWatch.Stop();

        }

        public override void UpdateLanguage()
        {
            interfaceChangeLanguage();
        }

        /// <summary>
        /// Timed with ReadWatch like a read, and checked against the device's own type and IdAddr.
        /// </summary>
        public override void CloseDevice(DeviceInfo deviceinfo)
        {
            Communication.ReadWatch.Continue();
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.TX);
            int ret = interfaceCloseDevice(deviceinfo.IdAddr);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.RX);
            ExceptionInfo eInfo = new ExceptionInfo(deviceinfo.DeviceDescription, ErrorAction.ABORT_RETRY_IGNORE, String.Empty);
            CheckInterfaceError(ret, deviceinfo.DeviceId, deviceinfo.IdAddr, eInfo, null, "Close Device");
            Communication.ReadWatch.Stop();
        }

        /// <summary>
        /// The driver's return code is handed back unchecked, so deciding on failure is left to the
        /// caller.
        /// </summary>
        public override int RemoveDevice(int DeviceAddr)
        {
            int ret = interfaceRemoveDevice(DeviceAddr);

            return ret;
        }
    }
}
