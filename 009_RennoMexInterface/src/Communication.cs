/*
 * Base class for talking to devices: CreateCommunication picks a concrete class by interface type,
 * and the base versions of ReadData, WriteData, GetSlaveIDs and the other virtual transfer members
 * do nothing, so real transfers depend on the class returned. The typed ReadData and WriteData
 * overloads turn values into byte buffers through explicit-layout overlay structs and pass them to
 * the raw virtual methods. Device discovery runs GetSlaveIDs, builds a DeviceInfoList from the raw
 * id table, then reads each device's description, unique id and hardware options with register
 * reads chosen by device type. Errors reach the static status event, the error logger and the
 * static NotifyException callback; these statics and the stopwatches are shared by every instance.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Serialization;

using RennoMex.CommonLib;
using RennoMex.DebugLib;
using RennoMex.Language;
using RennoMex.AlsaRa;

namespace RennoMex.Interface
{
    /// <summary>
    /// The XmlRoot attribute makes XmlSerializer use XmlDocRoot as the root element name when this
    /// type is serialized.
    /// </summary>
    [Serializable()]
    [XmlRoot("XmlDocRoot")]
    public class Communication
    {
        /// <summary>
        /// Static callback shared by all instances; importErrorMessage calls it with the built
        /// exception only when it is non-null.
        /// </summary>
        public static NotifyInterfaceExceptionDelegate NotifyException = null;
        /// <summary>
        /// Backing delegate for InterfaceStatusChanged; static, so one subscription list serves
        /// every Communication instance.
        /// </summary>
        private static InterfaceStatusChangedHandler h;
        public static event InterfaceStatusChangedHandler InterfaceStatusChanged
        {
            // Delegates are immutable, so adding a handler builds a new combined delegate.
            // CompareExchange stores it only if h still holds the value read; if another thread
            // changed h in between, the loop retries with the newer value and no subscription is
            // lost.
            add
            {
                InterfaceStatusChangedHandler lastHandler;
                InterfaceStatusChangedHandler currentHandler = h;
                do
                {
                    lastHandler = currentHandler;
                    currentHandler = Interlocked.CompareExchange<InterfaceStatusChangedHandler>(
                        ref h, lastHandler + value, lastHandler);
                } while (currentHandler != lastHandler);
            }
            // Same lock-free retry as add, but removes the handler; removing a handler that was
            // never added leaves the list unchanged.
            remove
            {
                InterfaceStatusChangedHandler lastHandler;
                InterfaceStatusChangedHandler currentHandler = h;
                do
                {
                    lastHandler = currentHandler;
                    currentHandler = Interlocked.CompareExchange<InterfaceStatusChangedHandler>(
                        ref h, lastHandler - value, lastHandler);
                } while (currentHandler != lastHandler);
            }
        }

        /// <summary>
        /// Static stopwatches are shared by every instance, and the setters replace the object for
        /// all of them at once.
        /// </summary>
        private static StopWatch readwatch = new StopWatch();
        public static StopWatch ReadWatch
        {
            get { return readwatch; }
            set { readwatch = value; }
        }
        private static StopWatch writewatch = new StopWatch();
        public static StopWatch WriteWatch
        {
            get { return writewatch; }
            set { writewatch = value; }
        }
        private static StopWatch readloggerwatch = new StopWatch();
        public static StopWatch ReadLoggerWatch
        {
            get { return readloggerwatch; }
            set { readloggerwatch = value; }
        }

        protected InterfaceImports imports;
        protected InterfaceImports Imports
        {
            get { return imports; }
            set { imports = value; }
        }

        /// <summary>
        /// Filled by GetSettings and saved by importSaveSettings under settings.FileName.
        /// </summary>
        protected InterfaceSettings settings;
        public InterfaceSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }
        /// <summary>
        /// Default file name; derived classes may override it.
        /// </summary>
        public virtual string SettingFileName
        {
            get { return "Settings.Xml"; }
        }

        public InterfaceType InterfType = InterfaceType.NONE;

        public byte[] DebugBuffer = new byte[300];
        public DateTime DebugDateTime = new DateTime();

        /// <summary>
        /// Wires the imports table: the error and save-settings callbacks point at this class's
        /// handlers, the language lookup defaults to Sprache.GetLanguageString, and the main panel,
        /// load and help entries stay null.
        /// </summary>
        public Communication()
        {
            InterfType = InterfaceType.NONE;
            imports = new InterfaceImports();
            settings = new InterfaceSettings();

            imports.GetMainPanelId = null;
            imports.ShowErrorMessage = importErrorMessage;
            imports.Getlanguagestring = Sprache.GetLanguageString;
            imports.LoadInterfaceSettings = null;
            imports.SaveInterfaceSettings = importSaveSettings;
            imports.ShowHelp = null;
        }

        /// <summary>
        /// Always reports that no thread marshalling is needed.
        /// </summary>
        protected bool InvokeRequired()
        {
            return false;
        }

        /// <summary>
        /// Replaces the default language lookup set in the constructor.
        /// </summary>
        public void SetImportLanguageStringFunc(GetLanguageString Func)
        {
            imports.Getlanguagestring = Func;
        }

        /// <summary>
        /// Maps the interface type to a new instance of the matching class; NONE and any other
        /// value give null, so callers must check the result.
        /// </summary>
        public static Communication CreateCommunication(Form ParentForm, InterfaceType InterfaceType)
        {
            switch (InterfaceType)
            {
                case InterfaceType.RS232:
                    return new Rs232Interface();
                case InterfaceType.USB:
                    return new UsbInterface();
                case InterfaceType.TCPIP:
                    return new TcpIpInterface();
                default:
                    return null;
            }
        }
        public virtual void SaveXmlFile(string FileName) { }
        public virtual void LoadXmlFile(string FileName) { }
        protected virtual void SettingsToBuffer(byte[] Buffer) { }
        protected virtual void BufferToSettings(byte[] Buffer) { }

        /// <summary>
        /// Base version reads nothing and returns 0.
        /// </summary>
        protected virtual int iReadLogger(int DeviceAddr, int Function, int Source, int DataId, int TimeStamp, int Time100, byte[] Buffer)
        {
            return 0;
        }

        /// <summary>
        /// Raises the shared status event only when at least one handler is subscribed.
        /// </summary>
        public static void NotifyInterfaceStatus(InterfaceExeption interfException, StatusLabelEnum interfaceStatus)
        {
            if (h != null)
            {
                h(interfException, new InterfaceStatusEventArgs(interfaceStatus));
            }
        }

        /// <summary>
        /// Non-negative codes mean success and return at once. A negative code is cast to
        /// ErrorCode, wrapped with the device name, reported as an Error status, handed to
        /// ThrowInterfaceException with the full context, and, if that call returns, thrown here.
        /// </summary>
        public void CheckInterfaceError(int Error, DeviceTypeEnum deviceType, int deviceAddr,
            ExceptionInfo exceptionInfo, byte[] responseBuffer, string errorData)
        {
            if (Error >= 0)
                return;
            ErrorCode errorCode = (ErrorCode)Error;
            InterfaceExeption interfException = new InterfaceExeption(errorCode);
            interfException.DeviceName = exceptionInfo.DeviceName;
            NotifyInterfaceStatus(interfException, StatusLabelEnum.Error);
            InterfaceExeption.ThrowInterfaceException(errorCode, deviceType, exceptionInfo, 
                responseBuffer, errorData);
            throw interfException;
        }
        public virtual void UpdateLanguage() { }
        public virtual string GetDeviceHostName(int DeviceAddr) { return string.Empty; }
        public virtual void Open(int ParentHwnd) { }
        public virtual void Close() { }

        public virtual void WriteData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer,
            string deviceDescription, DeviceTypeEnum deviceType) { }
        public virtual void ReadData(int DeviceAddr, ComFunction CommType, int Addr, int Anzahl, byte[] Buffer,
            string deviceDescription, DeviceTypeEnum deviceType) { }


        public virtual void GetSlaveIDs(int DeviceAddr, ref InterfaceDevices SlaveIDs,
            string deviceDescription, DeviceTypeEnum deviceType) { }

        public virtual void SlavesFound(int[] Buffer) { }
        public virtual void EditSettings() { }

        public virtual void GetSettings(ref int InterfaceId, ref InterfaceSettings Settings) { }

        public virtual void ChangeAddr(int NewAddr, int OldAddr, string deviceDescription, DeviceTypeEnum deviceType) { }
        public virtual void ReadLogger(int DeviceAddr, int Function, int Source, int DataId,
            DateTime datetime, byte[] Buffer, string deviceDescription, DeviceTypeEnum deviceType) { }

        public virtual void CloseDevice(DeviceInfo deviceinfo) { }
        public virtual int RemoveDevice(int DeviceAddr) { return 0; }

        /// <summary>
        /// The CopyToBuffer overloads write one value at StartIndex in the host's native byte
        /// order; an index running past the array end throws IndexOutOfRangeException.
        /// </summary>
        public static void CopyToBuffer(ref byte[] Buffer, int StartIndex, byte bValue)
        {
            Buffer[StartIndex] = bValue;
        }
        /// <summary>
        /// Writing UshortValue and reading the overlaid bytes gives the raw layout; on a
        /// little-endian host 0x1234 becomes Buffer[0] = 0x34, Buffer[1] = 0x12.
        /// </summary>
        public static unsafe void CopyToBuffer(ref byte[] Buffer, int StartIndex, ushort usValue)
        {
            Any2ByteBuffer r = new Any2ByteBuffer();
            r.UshortValue = usValue;
            Buffer[StartIndex] = r.Buffer[0];
            Buffer[StartIndex + 1] = r.Buffer[1];
        }
        public static unsafe void CopyToBuffer(ref byte[] Buffer, int StartIndex, uint uiValue)
        {
            Any4ByteBuffer r = new Any4ByteBuffer();
            r.UintValue = uiValue;
            Buffer[StartIndex] = r.Buffer[0];
            Buffer[StartIndex + 1] = r.Buffer[1];
            Buffer[StartIndex + 2] = r.Buffer[2];
            Buffer[StartIndex + 3] = r.Buffer[3];
        }
        public static unsafe void CopyToBuffer(ref byte[] Buffer, int StartIndex, int iValue)
        {
            Any4ByteBuffer r = new Any4ByteBuffer();
            r.IntValue = iValue;
            Buffer[StartIndex] = r.Buffer[0];
            Buffer[StartIndex + 1] = r.Buffer[1];
            Buffer[StartIndex + 2] = r.Buffer[2];
            Buffer[StartIndex + 3] = r.Buffer[3];
        }
        public static unsafe void CopyToBuffer(ref byte[] Buffer, int StartIndex, float fValue)
        {
            Any4ByteBuffer r = new Any4ByteBuffer();
            r.FloatValue = fValue;
            Buffer[StartIndex] = r.Buffer[0];
            Buffer[StartIndex + 1] = r.Buffer[1];
            Buffer[StartIndex + 2] = r.Buffer[2];
            Buffer[StartIndex + 3] = r.Buffer[3];
        }
        /// <summary>
        /// Each char is cut to its low byte and no terminating zero is written, so the caller's
        /// buffer keeps whatever followed the text.
        /// </summary>
        public static void CopyToBuffer(ref byte[] Buffer, int StartIndex, string sValue)
        {
            char[] cBuffer = sValue.ToCharArray();
            for (int i = 0; i < cBuffer.Length; i++)
                Buffer[StartIndex + i] = (byte)cBuffer[i];
        }
        /// <summary>
        /// Builds a managed image of the device list, then copies it to unmanaged memory.
        /// NumDevices is written at StartIndex, and the 256 Addr, DevIDs and Error entries go in
        /// three blocks at 4-byte strides starting at StartIndex + 4, + 1028 and + 2052. The whole
        /// array, including its StartIndex leading zero bytes, is copied to the start of Buffer,
        /// which must hold StartIndex + 3076 bytes.
        /// </summary>
        public static unsafe void CopyToBuffer(IntPtr Buffer, int StartIndex, ref InterfaceDevices DevList)
        {
            byte[] devPtr = new byte[StartIndex + 4 + 3 * 1024];

            CopyToBuffer(ref devPtr, StartIndex, DevList.NumDevices);
            for (int i = 0; i < 256; i++)
            {
                CopyToBuffer(ref devPtr, StartIndex + 4 + 4 * i, DevList.Addr[i]);
                CopyToBuffer(ref devPtr, StartIndex + 1024 + 4 + 4 * i, DevList.DevIDs[i]);
                CopyToBuffer(ref devPtr, StartIndex + 2048 + 4 + 4 * i, DevList.Error[i]);
            }
            Marshal.Copy(devPtr, 0, Buffer, devPtr.Length);
        }
        /// <summary>
        /// The CopyFromBuffer overloads read the value's bytes from StartIndex into the overlay
        /// struct and return the overlaid field, so byte order matches the CopyToBuffer overloads.
        /// </summary>
        public static unsafe void CopyFromBuffer(byte[] Buffer, int StartIndex, ref byte Result)
        {
            Result = (byte)Buffer[StartIndex];
        }
        public static unsafe void CopyFromBuffer(byte[] Buffer, int StartIndex, ref short Result)
        {
            Any2ByteBuffer r = new Any2ByteBuffer();
            r.ShortValue = 0;
            for (int i = 0; i < 2; i++)
                r.Buffer[i] = Buffer[i + StartIndex];
            Result = r.ShortValue;
        }
        public static unsafe void CopyFromBuffer(byte[] Buffer, int StartIndex, ref ushort Result)
        {
            Any2ByteBuffer r = new Any2ByteBuffer();
            r.UshortValue = 0;
            for (int i = 0; i < 2; i++)
                r.Buffer[i] = Buffer[i + StartIndex];
            Result = r.UshortValue;
        }
        public static unsafe void CopyFromBuffer(byte[] Buffer, int StartIndex, ref int Result)
        {
            Any4ByteBuffer r = new Any4ByteBuffer();
            r.IntValue = 0;
            for (int i = 0; i < 4; i++)
                r.Buffer[i] = Buffer[i + StartIndex];
            Result = r.IntValue;
        }
        public static unsafe void CopyFromBuffer(byte[] Buffer, int StartIndex, ref uint Result)
        {
            Any4ByteBuffer r = new Any4ByteBuffer();
            r.UintValue = 0;
            for (int i = 0; i < 4; i++)
                r.Buffer[i] = Buffer[i + StartIndex];
            Result = r.UintValue;
        }
        public static unsafe void CopyFromBuffer(byte[] Buffer, int StartIndex, ref float Result)
        {
            Any4ByteBuffer r = new Any4ByteBuffer();
            r.FloatValue = 0;
            for (int i = 0; i < 4; i++)
                r.Buffer[i] = Buffer[i + StartIndex];
            Result = r.FloatValue;
        }
        /// <summary>
        /// The length is cut at the first zero byte within Size; with no zero, all Size bytes are
        /// used. ASCIIEncoding turns bytes above 127 into '?'.
        /// </summary>
        public static void CopyFromBuffer(byte[] Buffer, int StartIndex, int Size, ref string Result)
        {
            int nSize = Size;
            for (int i = 0; i < Size; i++)
            {
                if (Buffer[StartIndex + i] == 0)
                {
                    nSize = i;
                    break;
                }
            }
            byte[] cBuffer = new byte[nSize];
            for (int i = 0; i < nSize; i++)
                cBuffer[i] = Buffer[StartIndex + i];
            ASCIIEncoding asc = new ASCIIEncoding();
            Result = asc.GetString(cBuffer);
        }

        /// <summary>
        /// The count passed to the raw ReadData is half the byte length: 4-byte values pass 2, a
        /// ushort passes 1.
        /// </summary>
        public void ReadData(int DeviceAddr, ComFunction CommType, int Addr, ref float fValue,
            string deviceDescription, DeviceTypeEnum deviceType)
        {
            byte[] Buffer = new byte[4];
            ReadData(DeviceAddr, CommType, Addr, 2, Buffer,deviceDescription, deviceType);
            CopyFromBuffer(Buffer, 0, ref fValue);
        }

        public void ReadData(int DeviceAddr, ComFunction CommType, int Addr, ref ushort usValue,
            string deviceDescription, DeviceTypeEnum deviceType)
        {
            byte[] Buffer = new byte[2];
            ReadData(DeviceAddr, CommType, Addr, 1, Buffer, deviceDescription, deviceType);
            CopyFromBuffer(Buffer, 0, ref usValue);
        }

        public void ReadData(int DeviceAddr, ComFunction CommType, int Addr, ref uint ulValue,
            string deviceDescription, DeviceTypeEnum deviceType)
        {
            byte[] Buffer = new byte[4];
            ReadData(DeviceAddr, CommType, Addr, 2, Buffer, deviceDescription, deviceType);
            CopyFromBuffer(Buffer, 0, ref ulValue);
        }

        /// <summary>
        /// Requests Size / 2 units, so an odd Size leaves the last byte as zero. Text stops at the
        /// first zero byte and each byte becomes a char directly, so bytes above 127 keep their
        /// code rather than turning into '?'.
        /// </summary>
        public void ReadData(int DeviceAddr, ComFunction CommType, int Addr, ref string sValue, int Size,
            string deviceDescription, DeviceTypeEnum deviceType)
        {
            byte[] Buffer = new byte[Size];
            ReadData(DeviceAddr, CommType, Addr, Size / 2, Buffer, deviceDescription, deviceType);
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < Size; i++)
            {
                if (Buffer[i] == 0)
                    break;
                stringBuilder.Append((char)Buffer[i]);
            }
            sValue = stringBuilder.ToString();
        }

        /// <summary>
        /// Same unit rule as the reads: 4 bytes are sent as a count of 2 and a ushort as 1.
        /// </summary>
        public void WriteData(int DeviceAddr, ComFunction CommType, int Addr, float fValue,
            string deviceDescription, DeviceTypeEnum deviceType)
        {
            byte[] Buffer = new byte[4];
            CopyToBuffer(ref Buffer, 0, fValue);
            WriteData(DeviceAddr, CommType, Addr, 2, Buffer, deviceDescription, deviceType);
        }

        public void WriteData(int DeviceAddr, ComFunction CommType, int Addr, ushort usValue,
            string deviceDescription, DeviceTypeEnum deviceType)
        {
            byte[] Buffer = new byte[2];
            CopyToBuffer(ref Buffer, 0, usValue);
            WriteData(DeviceAddr, CommType, Addr, 1, Buffer, deviceDescription, deviceType);
        }

        public void WriteData(int DeviceAddr, ComFunction CommType, int Addr, uint ulValue,
            string deviceDescription, DeviceTypeEnum deviceType)
        {
            byte[] Buffer = new byte[4];
            CopyToBuffer(ref Buffer, 0, ulValue);
            WriteData(DeviceAddr, CommType, Addr, 2, Buffer, deviceDescription, deviceType);
        }

        /// <summary>
        /// Scans from DeviceAddr with an empty description and device type 0, reads the details of
        /// each device found and closes it, then closes the interface and returns the first entry.
        /// </summary>
        public DeviceInfo GetSlaveID(int DeviceAddr)
        {
            InterfaceDevices SlaveIds = new InterfaceDevices();
            DeviceInfoList deviceList = new DeviceInfoList();

            GetSlaveIDs(DeviceAddr, ref SlaveIds, string.Empty, 0);
            deviceList.SetDeviceIDs(ref SlaveIds);
            for (int i = 0; i < deviceList.Count; i++)
            {
                DeviceInfo deviceinfo = (DeviceInfo)deviceList[i];
                ReadDeviceInfo(ref deviceinfo);
                CloseDevice(deviceinfo);
            }
            Close();
            return deviceList[0];
        }

        /// <summary>
        /// Register addresses and lengths depend on the device type. INTERFACE and CFI read only a
        /// description, so their UniqueID and HardwareOptions end up 0; any other type keeps all
        /// three defaults, and the description is then overwritten with an empty string.
        /// </summary>
        public void ReadDeviceInfo(ref DeviceInfo deviceinfo)
        {
            uint id = 0;
            string description = string.Empty;
            ushort HWOptions = 0;

            switch (deviceinfo.DeviceId)
            {
                case DeviceTypeEnum.INTERFACE:
                    // For a device behind a master, the read goes to the master and the address is
                    // shifted by the slave's slot; for Addr 3: 4608 + 2 * 512 / 2 + (515 - 512) =
                    // 5123.
                    int DescAddr = 515; //Name;
                    int DescriptionDevAddr = deviceinfo.IdAddr;

                    if (deviceinfo.Master != null)
                    {
                        DescriptionDevAddr = deviceinfo.Master.IdAddr;
                        DescAddr = 4608 + (deviceinfo.Addr - 1) * 512 / 2 + (DescAddr - 512);
                    }
                    // Pauses 100 ms before the description read.
                    Thread.Sleep(100);
                    ReadData(DescriptionDevAddr, ComFunction.REGISTER, DescAddr, ref description, 8,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    break;
                case DeviceTypeEnum.CFI:
                    ReadData(deviceinfo.IdAddr, ComFunction.REGISTER, 0x1003, ref description, 8,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    break;
                case DeviceTypeEnum.RMOT72:
                    // The old DeviceDescription is passed as context for these reads because it is
                    // only replaced after the switch.
                    ReadData(deviceinfo.IdAddr, ComFunction.REGISTER, 1999, ref id,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    // 48 bytes are requested as 24 units; the RMOT71 case below reads 32 bytes as
                    // 16.
                    ReadData(deviceinfo.IdAddr, ComFunction.REGISTER, 2094, ref description, 48,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    ReadData(deviceinfo.IdAddr, ComFunction.REGISTER, 3, ref HWOptions,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    break;
                case DeviceTypeEnum.RMOT71:
                    ReadData(deviceinfo.IdAddr, ComFunction.REGISTER, 21, ref id,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    ReadData(deviceinfo.IdAddr, ComFunction.REGISTER, 2121, ref description, 32,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    ReadData(deviceinfo.IdAddr, ComFunction.REGISTER, 6, ref HWOptions,
                        deviceinfo.DeviceDescription, deviceinfo.DeviceId);
                    break;
            }
            deviceinfo.DeviceDescription = description;
            deviceinfo.UniqueID = (int)id;
            deviceinfo.HardwareOptions = HWOptions;
        }

        /// <summary>
        /// Scans from address 0 with the placeholder description and builds the device list, then
        /// fills in each device's details and closes it. Unlike GetSlaveID, it does not close the
        /// interface.
        /// </summary>
        public unsafe DeviceInfoList GetSlaveIDs()
        {
            InterfaceDevices SlaveIds = new InterfaceDevices();
            DeviceInfoList deviceList = new DeviceInfoList();

            GetSlaveIDs(0, ref SlaveIds, "---", 0);
            deviceList.SetDeviceIDs(ref SlaveIds);
            for (int i = 0; i < deviceList.Count; i++)
            {
                DeviceInfo deviceinfo = (DeviceInfo)deviceList[i];

                // The same index i reads SlaveIds.Version and the list entry. Matching RMOT72
                // devices get a fixed description and UniqueID 1 without any register reads or
                // CloseDevice.
                if (deviceinfo.DeviceId == DeviceTypeEnum.RMOT72 && SlaveIds.Version[i] == 2)
                {
                    deviceinfo.DeviceDescription = "61850";
                    deviceinfo.UniqueID = 1;
                    continue;
                }
                ReadDeviceInfo(ref deviceinfo);
                CloseDevice(deviceinfo);
            }
            return deviceList;
        }

        /// <summary>
        /// Rescans the bus and checks it against the stored list: count, then address and device id
        /// at each index, so the order must match. Any difference goes to ThrowInterfaceException
        /// as ErrWrongSystem. Matching entries take the fresh UniqueID, and the list is then marked
        /// as not changed by the application.
        /// </summary>
        public void UpdateDeviceInfoList(ref DeviceInfoList DeviceList)
        {
            ExceptionInfo excInfo = new ExceptionInfo("---", ErrorAction.PollAbort, string.Empty);
            DeviceInfoList NewDeviceList = GetSlaveIDs();

            if (NewDeviceList.Count != DeviceList.Count)
            {
                InterfaceExeption.ThrowInterfaceException(ErrorCode.ErrWrongSystem, 0, excInfo,
                    null, string.Empty);
            }
            for (int i = 0; i < NewDeviceList.Count; i++)
            {
                if (NewDeviceList[i].Addr != DeviceList[i].Addr)
                {
                    InterfaceExeption.ThrowInterfaceException(ErrorCode.ErrWrongSystem, 0, excInfo,
                        null, string.Empty);
                }
                if (NewDeviceList[i].DeviceId != DeviceList[i].DeviceId)
                {
                    InterfaceExeption.ThrowInterfaceException(ErrorCode.ErrWrongSystem, 0, excInfo,
                        null, string.Empty);
                }
                DeviceList[i].UniqueID = NewDeviceList[i].UniqueID;
            }
            DeviceList.ChangedByApplication = false;
        }

        /// <summary>
        /// Registered as the save-settings callback; it fills settings through GetSettings, writes
        /// them to settings.FileName through SaveXmlFile and always returns 0. The base versions of
        /// both calls do nothing.
        /// </summary>
        public int importSaveSettings(int ApplicationID, IntPtr Buffer)
        {
            int InterfaceId;

            InterfaceId = 0;
            GetSettings(ref InterfaceId, ref settings);
            this.SaveXmlFile(settings.FileName);
            return 0;
        }

        /// <summary>
        /// Keeps the bytes before the first space; for "AB CD" it returns "AB". With no space, all
        /// bytes are decoded, including any zero bytes.
        /// </summary>
        private static string GetDescription(byte[] byteArray)
        {
            byte[] names = byteArray;
            for (int i = 0; i < byteArray.Length; i++)
            {
                if (byteArray[i] == ' ')
                {
                    names = new byte[i];
                    for (int j = 0; j < i; j++)
                        names[j] = byteArray[j];
                    break;
                }
            }
            string description = Encoding.ASCII.GetString(names);
            return description;
        }

        /// <summary>
        /// Native error callback: non-negative codes are ignored. Exactly 20 bytes are read from
        /// the description pointer, so it must point to at least that many. The exception is logged
        /// with PollAbort and then passed to NotifyException if it is set.
        /// </summary>
        public static void importErrorMessage(int deviceType, int Error, IntPtr deviceDescription)
        {
            if (Error >= 0)
                return;

            byte[] ptrDescription = new byte[20];
            Marshal.Copy(deviceDescription, ptrDescription, 0, 20);
            
            string description = GetDescription(ptrDescription);

            InterfaceExeption exc = new InterfaceExeption((ErrorCode)Error);
            exc.ErrorInfo = description;
            ErrorLogger.AppendErrorInfo(ErrorAction.PollAbort, exc, (DeviceTypeEnum)deviceType, description,
                string.Empty);

            if (NotifyException != null)
                NotifyException(exc);
        }

        /// <summary>
        /// All fields share offset 0, so writing one typed field and reading Buffer gives its raw
        /// bytes, and the other way round; the fixed buffer is why the struct is unsafe.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public unsafe struct Any2ByteBuffer
        {
            [FieldOffset(0)]
            public short ShortValue;
            [FieldOffset(0)]
            public ushort UshortValue;
            [FieldOffset(0)]
            public fixed byte Buffer[2];
        }

        /// <summary>
        /// Four-byte version of the same overlay for int, uint and float.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public unsafe struct Any4ByteBuffer
        {
            [FieldOffset(0)]
            public int IntValue;
            [FieldOffset(0)]
            public uint UintValue;
            [FieldOffset(0)]
            public float FloatValue;
            [FieldOffset(0)]
            public fixed byte Buffer[4];
        }

        /// <summary>
        /// Writes only when debug output is active; the address is shown in hex after an x, so
        /// DeviceAddr 26 appears as x1A.
        /// </summary>
        public static void AppendLoggerInfo(string interfType, int DeviceAddr, int Function, int Source,
            int DataId, DateTime datetime)
        {
            if (DebugInfo.Active)
            {
                string Buffer = interfType + ": interfaceReadLogger (x" + DeviceAddr.ToString("X") + " " +
                    Function.ToString() + " " + Source.ToString() + " " +
                    datetime.ToString() + ") ...";
                DebugInfo.AppendDebugInfo(Buffer, 0);
            }
        }
    }
}
