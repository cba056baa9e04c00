/*
 * Models one bus device as a node in a master/slave tree, with address, type, option and index
 * values, a parent link and a child list. IdAddr packs the device's own address, its master's
 * address and its index into one integer. The interface classes pass that integer to the driver
 * when closing a device. HasSameAddressRange compares two nodes by their addresses and by their
 * masters' addresses.
 */
namespace RennoMex.Interface
{
    #region Using directives

    using System.Collections.Generic;
    using RennoMex.CommonLib;

    #endregion
    [System.SerializableAttribute()]
    public class DeviceInfo
    {
        private int addr;

        private DeviceTypeEnum deviceid;

        private int uniqueid;

        private int deviceindex;

        private List<DeviceInfo> slaves;

        private DeviceInfo master;

        private string devicedescrption;

        private DeviceOptionEnum deviceoption;

        private int hardwareoptions;

        public int Addr
        {
            get
            {
                return this.addr;
            }
            set
            {
                this.addr = value;
            }
        }

        public DeviceTypeEnum DeviceId
        {
            get
            {
                return this.deviceid;
            }
            set
            {
                this.deviceid = value;
            }
        }

        public DeviceOptionEnum DeviceOption
        {
            get
            {
                return deviceoption;
            }
            set
            {
                this.deviceoption = value;
            }
        }

        public int HardwareOptions
        {
            get { return this.hardwareoptions; }
            set { this.hardwareoptions = value; }
        }

        /// <summary>
        /// The text is the enum member's name, so renaming a DeviceTypeEnum member changes what
        /// ToString shows.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return deviceid.ToString();
            }
        }

        public int UniqueID
        {
            get
            {
                return this.uniqueid;
            }
            set
            {
                this.uniqueid = value;
            }
        }

        public int DeviceIndex
        {
            get
            {
                return this.deviceindex;
            }
            set
            {
                this.deviceindex = value;
            }
        }

        /// <summary>
        /// Adds the own address, the master address shifted left by 8 (0 without a master) and
        /// deviceindex + 1 shifted left by 16. Example: addr 3, master addr 2, index 0 gives 3 +
        /// 512 + 65536 = 66051. The +1 keeps the index part non-zero even for index 0.
        /// </summary>
        public int IdAddr
        {
            get
            {
                int MasterAddr = 0;
                if (master != null)
                {
                    MasterAddr = master.addr;
                }
                return this.addr + (MasterAddr << 8) + ((deviceindex + 1) << 16);
            }
        }

        public List<DeviceInfo> Slaves
        {
            get
            {
                return this.slaves;
            }
            set
            {
                this.slaves = value;
            }
        }
        public DeviceInfo Master
        {
            get
            {
                return this.master;
            }
            set
            {
                this.master = value;
            }
        }

        public string DeviceDescription
        {
            get
            {
                return this.devicedescrption;
            }
            set
            {
                this.devicedescrption = value;
            }
        }

        /// <summary>
        /// Starts with address 1, no master and an empty, non-null slave list, so callers can add
        /// slaves without a null check.
        /// </summary>
        public DeviceInfo()
        {
            this.addr = 1;
            this.deviceid = DeviceTypeEnum.NONE;
            this.deviceoption = DeviceOptionEnum.None;
            this.uniqueid = 0;
            this.deviceindex = 0;
            this.slaves = new List<DeviceInfo>();
            this.master = null;
            this.devicedescrption = string.Empty;
            this.hardwareoptions = 0;
        }

        /// <summary>
        /// Address 0 yields the bare type name. Any other address is appended after a space, e.g.
        /// the type name followed by " 5".
        /// </summary>
        public override string ToString()
        {
            if (this.addr == 0)
            {
                return DeviceName;
            }
            else
            {
                return DeviceName + " " + this.addr.ToString();
            }
        }

        /// <summary>
        /// Equal addresses return false first, even when the masters match. Two devices without a
        /// master are in the same range, and two slaves are too if their masters share an address.
        /// A device without a master compared with a slave gives false. Example: addresses 3 and 4,
        /// both under masters with address 2, give true. A null OtherDevice throws
        /// NullReferenceException.
        /// </summary>
        public bool HasSameAddressRange(DeviceInfo OtherDevice)
        {
            if (Addr == OtherDevice.Addr)
            {
                return false;
            }

            if (Master == null && OtherDevice.Master == null)
            {
                return true;
            }

            if (Master != null && OtherDevice.Master != null)
            {
                if (Master.Addr == OtherDevice.Master.Addr)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
