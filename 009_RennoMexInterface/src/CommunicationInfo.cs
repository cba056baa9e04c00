/*
 * Holds the data passed between the interface layer and the devices on the line. CommunicationInfo
 * bundles one request: the target device, the function, the address, the count, the data buffer
 * and a callback. InterfaceSettings and its TCP/IP and RS232 subclasses keep connection settings,
 * which are stored in XML through their public properties and packed into fixed byte layouts for
 * exchange. GetBufferFromSettings and SetBufferToSettings use the same offsets, so a buffer of
 * GetBufferSize bytes written by one can be read back by the other. DeviceInfoList keeps the
 * ordered devices found on the line, fills list boxes, combo boxes and tree views from them, and
 * records in ChangedByApplication whether the list was edited after the last load from the line.
 */
using System;
using RennoMex.CommonLib;
using RennoMex.AlsaRa;

using System.Collections;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace RennoMex.Interface
{
    /// <summary>summary description for CommunicationInfo.
    /// </summary>
    public class CommunicationInfo
    {
        /// <summary>
        /// Every constructor leaves deviceinfo non-null, except the last two when they are passed a
        /// null DeviceInfo, because those store the argument as given.
        /// </summary>
        private DeviceInfo deviceinfo;
        private int parametertype;
        private CommunicationType comtype;
        private ComFunction comfunction;
        private Int32 address;
        private int count;
        /// <summary>
        /// Set once when the instance is created and not updated afterwards.
        /// </summary>
        private System.DateTime currentDateTime = System.DateTime.Now;
        private byte[] databuffer;
        private DeviceInfoList devicelist;
        private LoggerInfoStructure loggerinfo;
        /// <summary>
        /// Starts as IntPtr.Zero, and the full request constructor sets it to IntPtr.Zero again.
        /// </summary>
        private IntPtr cvibuffer = IntPtr.Zero;
        private ReadWriteDelegate readwritedelegate;
        private int parenthwnd;
        private InterfaceDevices slavelist;

        /// <summary>
        /// No constructor sets these two, so a new instance starts with IsFinished false and no
        /// CommunicationException; they change only through their setters.
        /// </summary>
        private bool finished;
        private InterfaceExeption communicationexception;

        public DeviceInfo DeviceInfo
        {
            get { return deviceinfo; }
            set { deviceinfo = value; }
        }

        public int ParameterType
        {
            get { return parametertype; }
            set { parametertype = value; }
        }

        public CommunicationType ComType
        {
            get { return comtype; }
            set { comtype = value; }
        }

        public ComFunction ComFunction
        {
            get { return comfunction; }
            set { comfunction = value; }
        }

        public Int32 Address
        {
            get { return address; }
            set { address = value; }
        }

        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public byte[] DataBuffer
        {
            get { return databuffer; }
            set { databuffer = value; }
        }

        public DeviceInfoList DeviceList
        {
            get { return devicelist; }
            set { devicelist = value; }
        }

        public LoggerInfoStructure LoggerInfo
        {
            get { return loggerinfo; }
            set { loggerinfo = value; }
        }

        public bool IsFinished
        {
            get { return finished; }
            set { finished = value; }
        }

        public IntPtr CviBuffer
        {
            get { return cvibuffer; }
            set { cvibuffer = value; }
        }

        public InterfaceExeption CommunicationException
        {
            get { return communicationexception; }
            set { communicationexception = value; }
        }

        public int ParentHwnd
        {
            get { return parenthwnd; }
            set { parenthwnd = value; }
        }

        public InterfaceDevices SlaveList
        {
            get { return slavelist; }
            set { slavelist = value; }
        }

        public ReadWriteDelegate ReadWriteDelegate
        {
            get { return readwritedelegate; }
            set { readwritedelegate = value; }
        }

        /// <summary>
        /// Creates only an empty DeviceInfo; every other member keeps its default, including a null
        /// DataBuffer.
        /// </summary>
        public CommunicationInfo()
        {
            deviceinfo = new DeviceInfo();
        }

        /// <summary>
        /// Keeps the parent window handle and the communication type; no buffer is allocated here.
        /// </summary>
        public CommunicationInfo(int ParentHWND, CommunicationType CType)
        {
            deviceinfo = new DeviceInfo();
            parenthwnd = ParentHWND;
            comtype = CType;
        }


        public CommunicationInfo(DeviceInfoList devList)
        {
            deviceinfo = new DeviceInfo();
            devicelist = devList;
        }

        /// <summary>
        /// When Buffer is null, a 256-byte array is allocated, so DataBuffer is never null
        /// afterwards. A passed array is stored by reference, so the caller sees whatever is later
        /// written into it.
        /// </summary>
        public CommunicationInfo(DeviceInfo DInfo, LoggerInfoStructure logInfo, byte[] Buffer, ReadWriteDelegate rdwrCallback)
        {
            deviceinfo = DInfo;
            loggerinfo = logInfo;
            databuffer = Buffer;
            if (Buffer == null)
                databuffer = new byte[256];
            ReadWriteDelegate = rdwrCallback;
        }

        /// <summary>Paremeters for Communication between PC and Device
        /// </summary>
        public CommunicationInfo(DeviceInfo dInfo, CommunicationType cType, ComFunction cFunction,
                                  Int32 Addr, int rCount, byte[] buffer, ReadWriteDelegate rdwrCallback)
        {
            deviceinfo = dInfo;
            comtype = cType;
            comfunction = cFunction;
            address = Addr;
            count = rCount;
            databuffer = buffer;
            // The allocation reads the field count, which is why count is assigned above. It gives
            // two bytes per counted item: Count 10 gives a 20-byte buffer, Count 0 gives an empty
            // array, and a negative count makes new byte[] throw OverflowException.
            if (buffer == null)
                databuffer = new byte[2 * count];

            ReadWriteDelegate = rdwrCallback;
            cvibuffer = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Base for settings stored as XML under the settings path. Its virtual members are empty
    /// defaults (size 0, no buffer copying), which the subclasses override with a fixed byte
    /// layout.
    /// </summary>
    [Serializable]
    [XmlRoot("XmlDocRoot")]
    public class InterfaceSettings
    {
        /// <summary>
        /// Initialised from AnalyzerPath.SettingsPath before any constructor body runs, so the
        /// subclass constructors can build FileName from Path.
        /// </summary>
        private string path = AnalyzerPath.SettingsPath;
        private string filename = string.Empty;

        public string FileName
        {
            get { return filename; }
            set { filename = value; }
        }
        protected string Path
        {
            get { return path; }
            set { path = value; }
        }

        public InterfaceSettings()
        {
        }



        /// <summary>
        /// Callers use this to size the array passed to GetBufferFromSettings and
        /// SetBufferToSettings; the base returns 0 and does nothing with the buffer.
        /// </summary>
        public virtual int GetBufferSize()
        {
            return 0;
        }

        public virtual void GetBufferFromSettings(byte[] Buffer)
        {
        }

        public virtual void SetBufferToSettings(byte[] Buffer)
        {
        }



        /// <summary>
        /// The overrides cast the source to their own type, so passing a different subclass throws
        /// InvalidCastException.
        /// </summary>
        protected virtual void CopyFrom(InterfaceSettings SourceSettings)
        {
        }
    }

    [XmlRoot("XmlDocRoot")]
    public class TcpIpSettings : InterfaceSettings
    {
        /// <summary>
        /// XmlSerializer writes public read/write properties, so the XML elements come from the
        /// properties below and not from these private fields.
        /// </summary>
        [XmlIgnore]
        private UInt32 portnumber = 502u, timeout = 1000u;
        [XmlIgnore]
        private UInt16 addra = 1, addre = 5, addr127, devicegroup = 1;
        [XmlIgnore]
        private Int32 baudrate = 19200;
        [XmlIgnore]
        private string servername = "Servername";

        public UInt32 PortNumber
        {
            get { return portnumber; }
            set { portnumber = value; }
        }
        public UInt32 Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }
        public UInt16 AddrA
        {
            get { return addra; }
            set { addra = value; }
        }
        public UInt16 AddrE
        {
            get { return addre; }
            set { addre = value; }
        }
        public UInt16 Addr127
        {
            get { return addr127; }
            set { addr127 = value; }
        }
        public UInt16 DeviceGroup
        {
            get { return devicegroup; }
            set { devicegroup = value; }
        }
        public int Baudrate
        {
            get { return baudrate; }
            set { baudrate = value; }
        }
        public string Servername
        {
            get { return servername; }
            set { servername = value; }
        }

        public TcpIpSettings()
        {
            // Path already holds the settings directory here, so FileName becomes that directory
            // plus \InterfaceTCPIP.Xml.
            FileName = this.Path + "\\InterfaceTCPIP.Xml";
        }

        public override int GetBufferSize()
        {
            // The layout is 20 bytes of numbers (two 4-byte values, four 2-byte values and one
            // 4-byte baud rate at offsets 0 to 19) followed by 32 bytes of server name at offset
            // 20: 20 + 32 = 52.
            return 52;
        }

        public override void GetBufferFromSettings(byte[] Buffer)
        {
            // The caller passes an array of at least GetBufferSize() bytes. The offsets here must
            // stay identical to those in SetBufferToSettings, or values read back land in the
            // wrong fields.
            Communication.CopyToBuffer(ref Buffer, 0, this.PortNumber);
            Communication.CopyToBuffer(ref Buffer, 4, this.Timeout);
            Communication.CopyToBuffer(ref Buffer, 8, AddrA);
            Communication.CopyToBuffer(ref Buffer, 10, AddrE);
            Communication.CopyToBuffer(ref Buffer, 12, Addr127);
            Communication.CopyToBuffer(ref Buffer, 14, devicegroup);
            Communication.CopyToBuffer(ref Buffer, 16, Baudrate);
            Communication.CopyToBuffer(ref Buffer, 20, Servername);
        }

        public override void SetBufferToSettings(byte[] Buffer)
        {
            // Values are read by ref straight into the private fields, so the property setters are
            // not involved.
            Communication.CopyFromBuffer(Buffer, 0, ref portnumber);
            Communication.CopyFromBuffer(Buffer, 4, ref timeout);
            Communication.CopyFromBuffer(Buffer, 8, ref addra);
            Communication.CopyFromBuffer(Buffer, 10, ref addre);
            Communication.CopyFromBuffer(Buffer, 12, ref addr127);
            Communication.CopyFromBuffer(Buffer, 14, ref devicegroup);
            Communication.CopyFromBuffer(Buffer, 16, ref baudrate);
            // The server name is read as a 32-byte field at offset 20, which ends exactly at byte
            // 52.
            Communication.CopyFromBuffer(Buffer, 20, 32, ref servername);
        }

        protected override void CopyFrom(InterfaceSettings SourceSettings)
        {
            // The cast throws InvalidCastException unless the source really is a TcpIpSettings.
            TcpIpSettings from = (TcpIpSettings)(object)SourceSettings;

            this.PortNumber = from.PortNumber;
            this.Timeout = from.Timeout;
            this.AddrA = from.AddrA;
            this.AddrE = from.AddrE;
            this.Addr127 = from.Addr127;
            this.Baudrate = from.Baudrate;
            this.Servername = from.Servername;
            // devicegroup is copied through the field because both objects are of the same class.
            this.devicegroup = from.devicegroup;
        }
    }

    [XmlRoot("XmlDocRoot")]
    public class RS232Settings : InterfaceSettings
    {
        /// <summary>
        /// All of these except timeout get their defaults in the constructor below.
        /// </summary>
        [XmlIgnore]
        private int comport, baudrate, parity, databits, stopbits, rs485, enablemask, strictmodbus;
        [XmlIgnore]
        private float timeout;
        [XmlIgnore]
        private byte startaddr, endaddr;

        public int ComPort
        {
            get { return comport; }
            set { comport = value; }
        }
        public int Baudrate
        {
            get { return baudrate; }
            set { baudrate = value; }
        }
        public int Parity
        {
            get { return parity; }
            set { parity = value; }
        }
        public int DataBits
        {
            get { return databits; }
            set { databits = value; }
        }
        public int StopBits
        {
            get { return stopbits; }
            set { stopbits = value; }
        }
        public int RS485
        {
            get { return rs485; }
            set { rs485 = value; }
        }
        public int EnableMask
        {
            get { return enablemask; }
            set { enablemask = value; }
        }
        public int StrictModbus
        {
            get { return strictmodbus; }
            set { strictmodbus = value; }
        }
        public float Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }
        public byte StartAddr
        {
            get { return startaddr; }
            set { startaddr = value; }
        }
        public byte EndAddr
        {
            get { return endaddr; }
            set { endaddr = value; }
        }

        public RS232Settings()
        {
            // Defaults: COM1, 19200 baud, 8 data bits, no parity, 1 stop bit, addresses 1 to 5,
            // EnableMask 0xffff, and RS485 and StrictModbus set to 1; Timeout stays 0.
            this.ComPort = 1;
            this.Baudrate = 19200;
            this.DataBits = 8;
            this.Parity = 0;    // none
            this.StopBits = 1;
            StartAddr = 1;
            EndAddr = 5;
            EnableMask = 0xffff;
            RS485 = 1;
            StrictModbus = 1;

            FileName = Path + "\\InterfaceRS232.Xml";
        }

        protected override void CopyFrom(InterfaceSettings Source)
        {
            RS232Settings from = (RS232Settings)(object)Source;

            this.Baudrate = from.Baudrate;
            this.ComPort = from.ComPort;
            this.DataBits = from.DataBits;
            this.EnableMask = from.EnableMask;
            this.EndAddr = from.EndAddr;
            this.Parity = from.Parity;
            this.RS485 = from.RS485;
            this.StartAddr = from.StartAddr;
            this.StopBits = from.StopBits;
            this.StrictModbus = from.StrictModbus;
            this.Timeout = from.Timeout;
        }

        public override int GetBufferSize()
        {
            // Nine 4-byte values (eight ints and the float timeout) fill offsets 0 to 35, then
            // StartAddr and EndAddr take one byte each at 36 and 37: 36 + 2 = 38.
            return 38;
        }

        public override void SetBufferToSettings(byte[] Buffer)
        {
            Communication.CopyFromBuffer(Buffer, 0, ref comport);
            Communication.CopyFromBuffer(Buffer, 4, ref baudrate);
            Communication.CopyFromBuffer(Buffer, 8, ref parity);
            Communication.CopyFromBuffer(Buffer, 12, ref databits);
            Communication.CopyFromBuffer(Buffer, 16, ref stopbits);
            Communication.CopyFromBuffer(Buffer, 20, ref rs485);
            Communication.CopyFromBuffer(Buffer, 24, ref enablemask);
            Communication.CopyFromBuffer(Buffer, 28, ref strictmodbus);
            // The timeout is read as a 4-byte float at offset 32, the same place
            // GetBufferFromSettings writes it.
            Communication.CopyFromBuffer(Buffer, 32, ref timeout);
            Communication.CopyFromBuffer(Buffer, 36, ref startaddr);
            Communication.CopyFromBuffer(Buffer, 37, ref endaddr);
        }

        public override void GetBufferFromSettings(byte[] Buffer)
        {
            // Uses the same offsets as SetBufferToSettings, so this and that method are exact
            // inverses of each other.
            Communication.CopyToBuffer(ref Buffer, 0, this.ComPort);
            Communication.CopyToBuffer(ref Buffer, 4, this.Baudrate);
            Communication.CopyToBuffer(ref Buffer, 8, this.Parity);
            Communication.CopyToBuffer(ref Buffer, 12, this.DataBits);
            Communication.CopyToBuffer(ref Buffer, 16, this.StopBits);
            Communication.CopyToBuffer(ref Buffer, 20, this.RS485);
            Communication.CopyToBuffer(ref Buffer, 24, this.EnableMask);
            Communication.CopyToBuffer(ref Buffer, 28, this.StrictModbus);
            Communication.CopyToBuffer(ref Buffer, 32, this.Timeout);
            Communication.CopyToBuffer(ref Buffer, 36, this.StartAddr);
            Communication.CopyToBuffer(ref Buffer, 37, this.EndAddr);
        }
    }

    // Class keeping a list of device IDs currently connected to the RS232 line.
    // This class manages the list of device IDs by providing methods
    // to determine the Device IDs present on the RS232 line.
    [Serializable]
    [XmlRoot("XmlDocRoot")]
    [XmlInclude(typeof(DeviceInfo))]
    public class DeviceInfoList
    {
        /// <summary>
        /// Holds DeviceInfo objects in list order. The indexer casts each item it reads, so
        /// anything else placed in the list through DeviceList throws InvalidCastException when
        /// read.
        /// </summary>
        private ArrayList devicelist;
        /// <summary>
        /// Set to true by the indexer setter, Add, both Insert paths and Clear; SetDeviceIDs resets
        /// it to false; RemoveDevice leaves it as it was.
        /// </summary>
        private bool changedbyapplication;
        public DeviceInfo this[int Index]
        {
            get { return (DeviceInfo)devicelist[Index]; }
            set
            {
                devicelist[Index] = value;
                changedbyapplication = true;
            }
        }

        public int Count
        {
            get { return devicelist.Count; }
        }

        public ArrayList DeviceList
        {
            // Returns the inner ArrayList itself, so changes made through it do not touch
            // ChangedByApplication.
            get { return devicelist; }
        }

        public bool ChangedByApplication
        {
            get { return changedbyapplication; }
            set { changedbyapplication = value; }
        }

        public DeviceInfoList()
        {
            devicelist = new ArrayList();
            ChangedByApplication = false;
        }

        public int GetIndex(DeviceInfo DeviceInfo)
        {
            // Linear search that returns the position of the first entry equal to the argument
            // under ==, or -1 if there is none.
            for (int i = 0; i < Count; i++)
            {
                if (this[i] == DeviceInfo)
                    return i;
            }
            return -1;
        }

        public void Add(DeviceInfo DeviceInfo)
        {
            devicelist.Add(DeviceInfo);
            ChangedByApplication = true;
        }

        public void Insert(int Index, DeviceInfo NewDeviceInfo)
        {
            devicelist.Insert(Index, NewDeviceInfo);
            ChangedByApplication = true;
        }
        public void Insert(DeviceInfo Position, DeviceInfo NewDeviceInfo)
        {
            // A device that is not in the list raises a plain Exception. Otherwise the new device
            // takes Position's index, so it is placed before Position, which moves one place up.
            int idx = GetIndex(Position);
            if (idx < 0)
                throw new Exception("Geraet in Geraeteliste nicht gefunden");

            Insert(idx, NewDeviceInfo);
        }

        public void Insert(DeviceInfo Position, DeviceTypeEnum DeviceType)
        {
            // Example: if Position.Addr is 3, the new device gets Addr 4 and is inserted at
            // Position's index; its DeviceIndex is left at its default.
            DeviceInfo NewDevice = new DeviceInfo();
            NewDevice.Addr = Position.Addr + 1;
            NewDevice.DeviceId = DeviceType;

            Insert(Position, NewDevice);
        }

        public void Clear()
        {
            devicelist.Clear();
            ChangedByApplication = true;
        }

        public unsafe void SetDeviceIDs(ref InterfaceDevices DeviceList)
        {
            // Rebuilds the list from the NumDevices entries of the parallel Addr and DevIDs
            // arrays, with DeviceIndex equal to the list position. Clear and Add set the flag, so
            // it is reset at the end to mark the list as matching what the line reported.
            Clear();
            for (int i = 0; i < DeviceList.NumDevices; i++)
            {
                DeviceInfo DInfo = new DeviceInfo();
                DInfo.Addr = DeviceList.Addr[i];
                DInfo.DeviceId = (DeviceTypeEnum)DeviceList.DevIDs[i];
                if (DInfo.DeviceId == (DeviceTypeEnum)259)
                {
                    // Sonderbehandelung BC635ED-Linie, die sich als BC8-X2 meldet
                    DInfo.DeviceOption = DeviceOptionEnum.Dual;
                    DInfo.DeviceId = DeviceTypeEnum.FTC201;
                }
                DInfo.DeviceIndex = i;
                Add(DInfo);
            }
            ChangedByApplication = false;
        }

        public void SetListboxItems(ListBox listbox)
        {
            // Replaces all existing items; the DeviceInfo objects themselves are added, so the
            // control shows their ToString text.
            listbox.Items.Clear();
            foreach (DeviceInfo DInfo in devicelist)
                listbox.Items.Add(DInfo);
        }

        public void SetToolStripComboBoxItems(ToolStripComboBox toolstrcomb)
        {
            toolstrcomb.Items.Clear();
            foreach (DeviceInfo DInfo in devicelist)
                toolstrcomb.Items.Add(DInfo);
        }

        public TreeNode GetDeviceNode(DeviceInfo Device)
        {
            // The text is the device's ToString followed by its UniqueID in parentheses, for
            // example "Name (12)". Tag keeps the DeviceInfo so GetSelectedDevice can map a node
            // back to its device.
            String Text = Device.ToString() + " (" + Device.UniqueID.ToString() + ")";
            TreeNode DeviceNode = new TreeNode(Text);
            DeviceNode.Tag = Device;
            return DeviceNode;
        }

        public void SetTreeItems(ThreadTreeView tree)
        {
            tree.ClearNodes();
            foreach (DeviceInfo DInfo in devicelist)
            {
                TreeNode DeviceNode = GetDeviceNode(DInfo);
                // Image indices are shifted by one against DeviceId; the FTC201 Dual case
                // overrides this with image 1.
                DeviceNode.ImageIndex = (int)DInfo.DeviceId + 1;
                if (DInfo.DeviceId == DeviceTypeEnum.FTC201 & DInfo.DeviceOption == DeviceOptionEnum.Dual)
                    DeviceNode.ImageIndex = 1;
                DeviceNode.SelectedImageIndex = DeviceNode.ImageIndex;

                tree.AddNode(DeviceNode);

                // Slaves are added one level below their device, with the same +1 image shift but
                // without the Dual special case.
                if (DInfo.Slaves != null)
                {
                    foreach (DeviceInfo Slave in DInfo.Slaves)
                    {
                        TreeNode SlaveNode = GetDeviceNode(Slave);
                        SlaveNode.ImageIndex = (int)Slave.DeviceId + 1;
                        SlaveNode.SelectedImageIndex = SlaveNode.ImageIndex;
                        DeviceNode.Nodes.Add(SlaveNode);
                    }
                }
            }
        }

        public void SetTreeItems(TreeView tree)
        {
            tree.Nodes.Clear();
            foreach (DeviceInfo DInfo in devicelist)
            {
                TreeNode DeviceNode = GetDeviceNode(DInfo);
                // Unlike the ThreadTreeView overload, this uses DeviceId without the +1 shift and
                // adds no slave nodes.
                DeviceNode.ImageIndex = (int)DInfo.DeviceId;
                DeviceNode.SelectedImageIndex = (int)DInfo.DeviceId;
                tree.Nodes.Add(DeviceNode);
            }
        }

        public DeviceInfo GetSelectedDevice(TreeView tree)
        {
            // Throws NullReferenceException when no node is selected; the Tag must hold a
            // DeviceInfo, as it does for nodes built by GetDeviceNode.
            DeviceInfo DInfo = (DeviceInfo)tree.SelectedNode.Tag;
            return DInfo;
        }

        // Remove a device from the list.
        public void RemoveDevice(DeviceInfo devInfoToRemove)
        {
            // remove device from list
            this.DeviceList.RemoveAt(GetIndex(devInfoToRemove));

            // re-number the device indices
            for (int i = 0; i < Count; i++)
            {
                // Keeps each DeviceIndex equal to the list position, as SetDeviceIDs sets it. If
                // the device was not in the list, GetIndex returned -1 and RemoveAt threw
                // ArgumentOutOfRangeException before this loop runs.
                this[i].DeviceIndex = i;
            }
        }

    }
}
