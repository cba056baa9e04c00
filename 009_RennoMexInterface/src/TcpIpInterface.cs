/*
 * Drives devices over a network link through a second native driver library with the same export
 * set as the serial one. Each device operation announces STOP, makes the native call, announces
 * CONTINUE and passes the return code to CheckInterfaceError. Settings travel as byte buffers
 * between the driver and a TcpIpSettings object, and as XML between that object and disk. This
 * class can also read a device's host name by decoding a zero-terminated byte buffer that the
 * driver fills.
 */
namespace RennoMex.Interface
{
    #region Using directives

    using System;
    using System.Text;
    using System.Xml.Serialization;
    using System.IO;
    using System.Runtime.InteropServices;
    using RennoMex.DebugLib;
    using RennoMex.CommonLib;

    #endregion

    [Serializable()]
    public class TcpIpInterface : Communication
    {
        /// <summary>
        /// All imports in this class bind to this library name, so each entry-point name must match
        /// one of its exports exactly.
        /// </summary>
        private const string DllName = "TCPTreiber.dll";

        [DllImport(DllName, EntryPoint = "interfaceOpen")]
        static extern int interfaceOpen(int ParentPanel, int ParentHwnd,
                            ref InterfaceImports Imports,
                            [MarshalAs(UnmanagedType.LPArray)] byte[] Settings);

        [DllImport(DllName, EntryPoint = "interfaceClose")]
        private static extern void interfaceClose();

        [DllImport(DllName, EntryPoint = "interfaceWriteData")]
        private static extern int interfaceWriteData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl,
                                  byte[] Buffer);

        [DllImport(DllName, EntryPoint = "interfaceReadData")]
        private static extern int interfaceReadData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl,
                                     [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer);


        [DllImport(DllName, EntryPoint = "interfaceSlaveIDs")]
        static extern int interfaceSlaveIDs(int DeviceAddr, ref InterfaceDevices SlaveIDs);

        [DllImport(DllName, EntryPoint = "interfaceSlavesFound")]
        static extern int interfaceSlavesFound([MarshalAs(UnmanagedType.LPArray)] int[] Buffer);

        [DllImport(DllName, EntryPoint = "interfaceNewSettings")]
        static extern void interfaceNewSettings();

        [DllImport(DllName, EntryPoint = "interfaceGetSettings")]
        static extern void interfaceGetSettings(ref int InterfaceId, [MarshalAs(UnmanagedType.LPArray)] byte[] Settings);

        [DllImport(DllName, EntryPoint = "interfaceChangeAddr")]
        static extern int interfaceChangeAddr(int NewAddr, int OldAddr);

        [DllImport(DllName, EntryPoint = "interfaceReadLogger")]
        private static extern int interfaceReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100,
                                   [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer);


        [DllImport(DllName, EntryPoint = "interfaceChangeLanguage")]
        private static extern void interfaceChangeLanguage();

        [DllImport(DllName, EntryPoint = "interfaceRemoveDevice")]
        static extern int interfaceRemoveDevice(int DeviceAddr);

        [DllImport(DllName, EntryPoint = "interfaceGetServerHostName")]
        static extern void interfaceGetServerHostName(int DeviceAddr, int HostType, [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer);
    
        [DllImport(DllName, EntryPoint = "interfaceCloseDevice")]
        static extern int interfaceCloseDevice(int DeviceAddr);


        /// <summary>
        /// TcpIpSettings is set here, and SaveXmlFile and LoadXmlFile later cast Settings back to
        /// that type.
        /// </summary>
        public TcpIpInterface()
        {
            this.InterfType = InterfaceType.TCPIP;
            this.Settings = new TcpIpSettings();
        }

        #region implemented abstract members of RennoMex.Interface.Communication


        public override string SettingFileName
        {
            get
            {
                return "InterfaceTCPIP.Xml";
            }
        }

        /// <summary>
        /// Called from the base class with timestamps already split. There is no status
        /// notification or error check.
        /// </summary>
        protected override int iReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100, byte[] Buffer)
        {
            return interfaceReadLogger(DeviceAddr, Function, Source, DataId, TimeStamp, Time100, Buffer);
        }

        /// <summary>
        /// The settings object decides the buffer length and fills it. The driver gets the buffer
        /// together with the callback table passed by ref. A failure is reported with description
        /// "---", device type NONE and address 0.
        /// </summary>
        public override void Open(int ParentHwnd)
        {
            byte[] buffer = new byte[Settings.GetBufferSize()];
            Settings.GetBufferFromSettings(buffer);
            int retval = interfaceOpen(0, ParentHwnd, ref imports, buffer);
            ExceptionInfo info = new ExceptionInfo("---", ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(retval, DeviceTypeEnum.NONE, 0, info, null, string.Empty);
        }

        public override void Close()
        {
            interfaceClose();
        }

        /// <summary>
        /// The STOP/CONTINUE pair brackets only the driver call. Buffer also goes to the error
        /// check afterwards.
        /// </summary>
        public override void WriteData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            int errnr = interfaceWriteData(DeviceAddr, CommType, Addr, Anzahl, Buffer);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);

            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(errnr, deviceType, DeviceAddr, info, Buffer, "Write Data");
        }

        /// <summary>
        /// The driver writes into Buffer in place. The return code is checked only after CONTINUE
        /// has been announced.
        /// </summary>
        public override void ReadData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            int errnr = interfaceReadData(DeviceAddr, CommType, Addr, Anzahl, Buffer);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);

            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(errnr, deviceType, DeviceAddr, info, Buffer, "Read Data");
        }


        /// <summary>
        /// SlaveIDs is filled through the ref struct. The error check gets no buffer.
        /// </summary>
        public override void GetSlaveIDs(int DeviceAddr, ref InterfaceDevices SlaveIDs, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            int errnr = interfaceSlaveIDs(DeviceAddr, ref SlaveIDs);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);

            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(errnr, deviceType, DeviceAddr, info, null, "Get Slave IDs");
        }

        /// <summary>
        /// The driver fills Buffer, and its result is neither returned nor checked.
        /// </summary>
        public override void SlavesFound(int[] Buffer)
        {
            interfaceSlavesFound(Buffer);
        }

        /// <summary>
        /// Reads the driver's settings back into the settings field right after
        /// interfaceNewSettings. The interface ID it returns is not used.
        /// </summary>
        public override void EditSettings()
        {
            interfaceNewSettings();
            int DummyId = 0;    // Id wird gerade hier nicht gebraucht
            GetSettings(ref DummyId, ref settings);
        }

        /// <summary>
        /// Sizes the buffer from the passed object, which hides the Settings property. The driver
        /// then fills the ID and the bytes, and that same object parses them.
        /// </summary>
        public override void GetSettings(ref int InterfaceId, ref InterfaceSettings Settings)
        {
            byte[] buffer = new byte[Settings.GetBufferSize()];
            interfaceGetSettings(ref InterfaceId, buffer);
            Settings.SetBufferToSettings(buffer);
        }

        /// <summary>
        /// Reports a failure against OldAddr and raises no STOP/CONTINUE.
        /// </summary>
        public override void ChangeAddr(int NewAddr, int OldAddr, string deviceDescription, DeviceTypeEnum deviceType)
        {
            int retval = interfaceChangeAddr(NewAddr, OldAddr);

            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(retval, deviceType, OldAddr, info, null, "Change Addr");
        }


        /// <summary>
        /// Uses the same timestamp split as the serial class: whole seconds since 1970-01-01 in lo,
        /// and leftover milliseconds divided by 10 in hi. Example: 1970-01-02 00:00:00.250 gives lo
        /// 86400, help 250, hi 25.
        /// </summary>
        public override void ReadLogger(int DeviceAddr, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            DateTime Jan01_1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime argDatetime = datetime;
            TimeSpan Timediff = new TimeSpan(argDatetime.Ticks - Jan01_1970.Ticks);
            int lo = (int)Timediff.TotalSeconds;
            long help = (long)Timediff.TotalMilliseconds - 1000L * lo;
            int hi = (int)help / (int)10;

            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            Buffer.Initialize();
            // The request is logged with the label "TCP" before the call. Unlike the serial class,
            // nothing is copied into DebugBuffer or DebugDateTime.
            Communication.AppendLoggerInfo("TCP", DeviceAddr, Function, Source, DataId, datetime);
            int retval = interfaceReadLogger(DeviceAddr, Function, Source, DataId, lo, hi, Buffer);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);


            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(retval, deviceType, DeviceAddr, info, Buffer, "Read Logger");
        }

        /// <summary>
        /// Refreshes the settings field from the driver, then writes Settings as TcpIpSettings. Any
        /// other runtime type throws on the cast.
        /// </summary>
        public override void SaveXmlFile(string FileName)
        {
            int DummyId = 0;    // Id wird gerade hier nicht gebraucht
            GetSettings(ref DummyId, ref settings);
            TcpIpSettings Setting = (TcpIpSettings)Settings;
            XmlSerializer ser = new XmlSerializer(typeof(TcpIpSettings));
            TextWriter writer = new StreamWriter(FileName);
            ser.Serialize(writer, Setting);
            writer.Close();
        }

        /// <summary>
        /// Deserializes into TcpIpSettings and replaces Settings. The driver is not called here.
        /// </summary>
        public override void LoadXmlFile(string FileName)
        {
            XmlSerializer ser = new XmlSerializer(typeof(TcpIpSettings));
            TextReader reader = new StreamReader(FileName);
            Settings = (TcpIpSettings)ser.Deserialize(reader);
            reader.Close();
        }

        public override void UpdateLanguage()
        {
            interfaceChangeLanguage();
        }
        #endregion

        /// <summary>
        /// Returns the index of the first zero byte, or the full length when there is none. An
        /// empty array gives 0. Example: bytes 'h','o','s','t',0 give 4.
        /// </summary>
        private int ByteArrayStrLen(byte[] byteArray)
        {
            for (int Index = 0; Index < byteArray.Length; Index++)
            {
                if (byteArray[Index] == 0)
                {
                    return Index;
                }
            }
            return byteArray.Length;
        }

        /// <summary>
        /// The driver writes into a fixed 200-byte buffer, called with HostType 1. Only bytes
        /// before the first zero are decoded as ASCII. A name without a terminator uses all 200
        /// bytes, and non-ASCII bytes become '?'.
        /// </summary>
        public override string GetDeviceHostName(int DeviceAddr)
        {
            byte[] buffer = new byte[200];
            interfaceGetServerHostName(DeviceAddr, 1, buffer);
            ASCIIEncoding iso88591 = new ASCIIEncoding();
            int lenght = ByteArrayStrLen(buffer);
            return iso88591.GetString(buffer, 0, lenght);
        }

        /// <summary>
        /// ReadWatch runs from before the close until after the error check. The driver call and
        /// the error report both use the packed IdAddr.
        /// </summary>
        public override void CloseDevice(DeviceInfo deviceinfo)
        {
            Communication.ReadWatch.Continue();
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            int retval = interfaceCloseDevice(deviceinfo.IdAddr);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);
            ExceptionInfo info = new ExceptionInfo(deviceinfo.DeviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(retval, deviceinfo.DeviceId, deviceinfo.IdAddr, info, null, "Close Device");
            Communication.ReadWatch.Stop();
        }

        /// <summary>
        /// Passes the driver's raw result straight back, with no status notification or error
        /// check.
        /// </summary>
        public override int RemoveDevice(int DeviceAddr)
        {
            int retval = interfaceRemoveDevice(DeviceAddr);
            return retval;
        }

        private delegate void ReadDataDelegate(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer);

        private delegate void ReadLoggerDelegate(int DeviceAddr, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer);

        private delegate void WriteDataDelegate(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer);
    }
}
