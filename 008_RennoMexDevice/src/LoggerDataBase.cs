using System;
using System.Collections.Generic;
using System.Data;
using RennoMex.CommonLib;
using RennoMex.Data;

namespace RennoMex.Device
{
    /// <summary>
    /// What the database holds of one kind of logger device: its logger groups and their configs.
    /// </summary>
    public class LoggerDataBase
    {
        /// <summary>
        /// The name the logger data is stored and analysed under.
        /// </summary>
        public const String LoggerTableName = "LoggerData";

        private DeviceTypeEnum deviceType;
        private DeviceTable deviceTable;
        private ParameterGroupEnum[] loggerGroups;

        public LoggerDataBase(DeviceTypeEnum DeviceType, DeviceTable DeviceTable, ParameterGroupEnum[] LoggerGroups)
        {
            this.deviceType = DeviceType;
            this.deviceTable = DeviceTable;
            this.loggerGroups = LoggerGroups;
        }

        private TableInfo GetTableInfo(uint UniqueId, DatenTypeEnum ParType, ParameterGroupEnum ParameterGroup)
        {
            TableInfo tblInfo = new TableInfo();
            tblInfo.DeviceType = deviceType;
            tblInfo.ParameterType = ParType;
            tblInfo.DeviceSpecific = ParameterGroup;
            tblInfo.Identification = UniqueId;
            tblInfo.Name = LoggerTableName;
            return tblInfo;
        }

        /// <summary>
        /// The groups of which the device's logger data is stored.
        /// </summary>
        public List<ParameterGroupEnum> GetParameterGroupList(DataBase DataBase, uint UniqueId)
        {
            List<ParameterGroupEnum> list = new List<ParameterGroupEnum>();
            foreach (ParameterGroupEnum group in loggerGroups)
            {
                if (DataBase.TableExists(GetTableInfo(UniqueId, DatenTypeEnum.LOG, group)))
                {
                    list.Add(group);
                }
            }
            return list;
        }

        /// <summary>
        /// The group's config table; empty when none is stored.
        /// </summary>
        private DataTable ReadConfigTable(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup)
        {
            TableInfo tblInfo = GetTableInfo(UniqueId, DatenTypeEnum.CFG, ParameterGroup);
            DataTable table = deviceTable.CreateDeviceTable(DatenTypeEnum.CFG, ParameterGroup);
            if (!DataBase.TableExists(tblInfo))
            {
                return table;
            }
            return DataBase.ReadTable(tblInfo, table);
        }

        /// <summary>
        /// One range per stored config, the config id as index, so list[id] is config id.
        /// </summary>
        public List<ConfigRange> GetConfigList(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup)
        {
            List<ConfigRange> list = new List<ConfigRange>();
            foreach (DataRow row in ReadConfigTable(DataBase, UniqueId, ParameterGroup).Select(String.Empty, "ID"))
            {
                list.Add(new ConfigRange((int)row["ID"], (DateTime)row["UTC"], (DateTime)row["TimeEnd"]));
            }
            return list;
        }

        /// <summary>
        /// The row of config ConfigIndex; null when it is not stored.
        /// </summary>
        public DataRow GetConfigRow(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup, int ConfigIndex)
        {
            DataRow[] rows = ReadConfigTable(DataBase, UniqueId, ParameterGroup).Select("ID = " + ConfigIndex.ToString());
            return rows.Length > 0 ? rows[0] : null;
        }
    }
}
