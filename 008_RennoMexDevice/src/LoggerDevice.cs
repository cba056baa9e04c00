using System;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Interface;
using RennoMex.Language;

namespace RennoMex.Device
{
    /// <summary>
    /// A logger device on the bus (CAM, APLUS): its unique id and logger masks are registers, each
    /// logger group is stored in a table of its own, and its menu reads the logger and shows them.
    /// </summary>
    public class LoggerDevice : DeviceBase
    {
        /// <summary>
        /// Registers of the device: its unique id (32 bit) and the logger masks (one bit per group).
        /// </summary>
        private const int UniqueIdRegister = 1999;
        private const int LoggerEnabledRegister = 2001;
        private const int LoggerResetRegister = 2002;
        private const int LoggerStopRegister = 2003;

        private DeviceTypeEnum deviceType;

        /// <summary>
        /// The table name the logger thread reads into, kept for the menu's tables.
        /// </summary>
        public String TableName { get; protected set; }

        public LoggerDevice(Form Parent, DataBase DataBase, DeviceInfo devInfo, BusSystem BusSystem, DeviceTypeEnum DeviceType)
            : base(Parent, DataBase, devInfo)
        {
            this.deviceType = DeviceType;
            this.DeviceInfo = devInfo;
            this.TableName = String.Empty;
            this.BusSystem = BusSystem;
            this.TableConverter = new TableConverter();
            this.LoggerThread = new DeviceLoggerThread(this);
        }

        public override Boolean HasLogger()
        {
            return true;
        }

        public override void ReadDeviceIdFromDevice(BusSystem BusSystem)
        {
            UInt32 id = 0;
            BusSystem.ReadData(this.DeviceInfo, ComFunction.REGISTER, UniqueIdRegister, ref id);
            this.DeviceInfo.UniqueID = (int)id;
            this.DeviceId = id;
        }

        public override void WriteLoggerEnabledMask(int LoggerMask)
        {
            BusSystem.WriteData(this.DeviceInfo, ComFunction.REGISTER, LoggerEnabledRegister, (ushort)LoggerMask);
        }

        public override void WriteLoggerResetMask(int LoggerMask)
        {
            BusSystem.WriteData(this.DeviceInfo, ComFunction.REGISTER, LoggerResetRegister, (ushort)LoggerMask);
        }

        public override void WriteLoggerStopMask(int LoggerMask)
        {
            BusSystem.WriteData(this.DeviceInfo, ComFunction.REGISTER, LoggerStopRegister, (ushort)LoggerMask);
        }

        public override int ReadLoggerEnabledMask()
        {
            UInt16 mask = 0;
            BusSystem.ReadData(this.DeviceInfo, ComFunction.REGISTER, LoggerEnabledRegister, ref mask);
            return mask;
        }

        public override void UpdateLanguage(LanguageType LangType)
        {
            base.UpdateLanguage(LangType);
            ((LoggerDeviceMenu)this.DeviceMenu).UpdateLanguage();
        }

        /// <summary>
        /// The table of one logger group of this device.
        /// </summary>
        public TableInfo GetTableInfo(ParameterGroupEnum ParameterGroup, String TableName)
        {
            TableInfo tblInfo = new TableInfo();
            tblInfo.DeviceType = deviceType;
            tblInfo.ParameterType = DatenTypeEnum.LOG;
            tblInfo.DeviceSpecific = ParameterGroup;
            tblInfo.Identification = this.DeviceId;
            tblInfo.Name = TableName;
            tblInfo.DeviceDescription = this.DeviceInfo.DeviceDescription;
            return tblInfo;
        }
    }
}
