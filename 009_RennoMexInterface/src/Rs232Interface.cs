/*
 * Drives devices over a serial link by forwarding each operation to exported functions of a native
 * driver library. Most calls are wrapped in the shared Communication status notifications and
 * error checks. Open turns the current settings into a byte buffer and hands it, with the callback
 * table, to the driver. Data, slave-ID, address and logger calls then go straight through, and
 * CheckInterfaceError checks their return codes with the device description and an operation
 * label. Settings move between the driver and the settings object as byte buffers, and between the
 * settings object and disk as XML.
 */
namespace RennoMex.Interface
{
	#region Using directives

	using System;
	using System.Xml.Serialization;
	using System.IO;
    using System.Runtime.InteropServices;
    using RennoMex.CommonLib;
    #endregion

    [Serializable()]
    public class Rs232Interface : Communication
    {
        /// <summary>
        /// Every import below binds to this one library name, so each EntryPoint must match one of
        /// its exports exactly.
        /// </summary>
        private const string DllName = "RS232Treiber.dll";

        [DllImport(DllName, EntryPoint = "interfaceOpen")]
        static extern int interfaceOpen(int ParentPanel, int ParentHwnd,
                                        ref InterfaceImports Imports,
                                        [MarshalAs(UnmanagedType.LPArray)] byte[] Settings);

        [DllImport(DllName, EntryPoint="interfaceClose")]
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
        static extern void interfaceGetSettings(ref int InterfaceId, [MarshalAs(UnmanagedType.LPArray)] byte[] Buffer);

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


        public override string SettingFileName
        {
            get
            {
                return "InterfaceRS232.Xml";
            }
        }
        
        /// <summary>
        /// Sets a fresh RS232Settings object. Open and GetSettings size their buffers from it, and
        /// the XML methods cast Settings back to this type.
        /// </summary>
        public Rs232Interface()
		{
            this.InterfType = InterfaceType.RS232;
            this.Settings = new RS232Settings();
        }

        /// <summary>
        /// Called from the base class for raw logger access, with timestamps already split into
        /// seconds and hundredths. There is no status notification or error check here.
        /// </summary>
        protected override int iReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100, byte[] Buffer)
        {
            return interfaceReadLogger(DeviceAddr, Function, Source, DataId, TimeStamp, Time100, Buffer);
        }

        /// <summary>
        /// The settings object decides the buffer length and its byte layout. imports goes by ref
        /// so the driver receives the callback table. A failure is reported with description "---",
        /// device type NONE and address 0.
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
        /// STOP is announced before the driver call and CONTINUE right after it, and only then is
        /// the return code checked. Buffer is handed to the error check along with the code.
        /// </summary>
        public override void WriteData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            int errnr = interfaceWriteData(DeviceAddr, CommType, Addr, Anzahl, Buffer);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);
            
            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(errnr, deviceType, DeviceAddr, info, Buffer, "Write Data");
        }

        public override void ReadData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            int errnr = interfaceReadData(DeviceAddr, CommType, Addr, Anzahl, Buffer);
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);

            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(errnr, deviceType, DeviceAddr, info, Buffer, "Read Data");
        }


        /// <summary>
        /// The driver fills SlaveIDs in place through the ref struct, so the caller sees the
        /// results in its own variable. No buffer goes to the error check.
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
        /// The driver fills Buffer. Its integer result is not passed on and no error check is made.
        /// </summary>
        public override void SlavesFound(int[] Buffer)
        {
            interfaceSlavesFound(Buffer);
        }

        /// <summary>
        /// After interfaceNewSettings, the driver's current settings are read back into the
        /// settings field, so the managed copy matches the driver. The returned interface ID is
        /// thrown away.
        /// </summary>
        public override void EditSettings()
        {
            interfaceNewSettings();
            int DummyId = 0;    // Id wird gerade hier nicht gebraucht
            GetSettings(ref DummyId, ref settings);
        }

        /// <summary>
        /// The parameter named Settings hides the property, so the passed object sizes the buffer
        /// and parses it, not necessarily this.Settings. The driver writes both the ID and the raw
        /// bytes.
        /// </summary>
        public override void GetSettings(ref int InterfaceId, ref InterfaceSettings Settings)
        {
            byte[] buffer = new byte[Settings.GetBufferSize()];
            interfaceGetSettings(ref InterfaceId, buffer);
            Settings.SetBufferToSettings(buffer);
        }

        /// <summary>
        /// No STOP/CONTINUE notification here. A failure is reported against OldAddr, the address
        /// the device had before the change.
        /// </summary>
        public override void ChangeAddr(int NewAddr, int OldAddr, string deviceDescription, DeviceTypeEnum deviceType)
        {
            int retval = interfaceChangeAddr(NewAddr, OldAddr);

            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(retval, deviceType, OldAddr, info, null, "Change Addr");
        }

        /// <summary>
        /// Splits datetime by tick difference into whole seconds since 1970-01-01 (lo) and the
        /// leftover hundredths of a second (hi), ignoring DateTimeKind. Example: 1970-01-01
        /// 00:00:05.678 gives TotalMilliseconds 5678, lo 5, help 678, hi 67. Dates before 1970 give
        /// negative values.
        /// </summary>
        public override void ReadLogger(int DeviceAddr, int Function, int Source, int DataId, DateTime datetime, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType)
        {
            DateTime Jan01_1970 = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            DateTime argDatetime = datetime;
            TimeSpan Timediff = new TimeSpan(argDatetime.Ticks - Jan01_1970.Ticks);
            DebugDateTime = datetime;
            int lo = (int)Timediff.TotalSeconds;
            long help = (long)Timediff.TotalMilliseconds - 1000L * lo;
            int hi = (int)help / (int)10;

            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.STOP);
            // The request is recorded with the label "RS485" before the driver call, so it is
            // logged even if the call fails.
            Communication.AppendLoggerInfo("RS485", DeviceAddr, Function, Source, DataId, datetime);
            int retval = interfaceReadLogger(DeviceAddr, Function, Source, DataId, lo, hi, Buffer);

            // Copies the returned bytes index for index into DebugBuffer. DebugBuffer must
            // therefore hold at least Buffer.Length elements.
            int i;
            for (i= 0; i < Buffer.Length; i++)
            {
                DebugBuffer[i] = Buffer[i];
            }
            Communication.NotifyInterfaceStatus(null, StatusLabelEnum.CONTINUE);

            ExceptionInfo info = new ExceptionInfo(deviceDescription, ErrorAction.SHOW_MESSAGEBOX, string.Empty);
            this.CheckInterfaceError(retval, deviceType, DeviceAddr, info, Buffer, "Read Logger");
        }

        /// <summary>
        /// GetSettings refreshes the settings field from the driver before Settings is serialized
        /// as RS232Settings. The cast throws InvalidCastException if Settings holds another type.
        /// </summary>
        public override void SaveXmlFile(string FileName)
        {
            int DummyId = 0;    // Id wird gerade hier nicht gebraucht
            GetSettings(ref DummyId, ref settings);
            RS232Settings Setting = (RS232Settings)Settings;
            XmlSerializer ser = new XmlSerializer(typeof(RS232Settings));
            TextWriter writer = new StreamWriter(FileName);
            ser.Serialize(writer, Setting);
            writer.Close();
        }

        /// <summary>
        /// Replaces Settings with the deserialized object without calling the driver. Open builds
        /// its buffer from Settings.
        /// </summary>
        public override void LoadXmlFile(string FileName)
        {
            XmlSerializer ser = new XmlSerializer(typeof(RS232Settings));
            TextReader reader = new StreamReader(FileName);
            Settings = (RS232Settings)ser.Deserialize(reader);
            reader.Close();
        }

        public override void UpdateLanguage()
        {
            interfaceChangeLanguage();
        }


        /// <summary>
        /// ReadWatch is continued before the close and stopped after the error check, so it
        /// measures the driver call and the check. The driver gets the packed IdAddr, not Addr, and
        /// errors are reported against IdAddr too.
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
        /// Returns the driver's raw result with no status notification or error check. The caller
        /// has to interpret the code.
        /// </summary>
        public override int RemoveDevice(int DeviceAddr)
        {
            int retval = interfaceRemoveDevice(DeviceAddr);
            return retval;
        }
    }
}
