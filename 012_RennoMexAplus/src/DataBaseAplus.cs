using System;
using System.Collections.Generic;
using System.Data;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;

namespace RennoMex.Aplus
{
    /// <summary>
    /// What the database holds of an APLUS: its logger groups, their configs, the quantities each
    /// config logged and the texts of its events.
    /// </summary>
    public static class DataBaseAplus
    {
        /// <summary>
        /// Codes of the event types: the low byte is the event number minus one.
        /// </summary>
        public const uint EventTypeBase = 0x100;

        private static readonly LoggerDataBase loggerData = new LoggerDataBase(DeviceTypeEnum.APLUS, new DeviceTableAplus(), DeviceTableAplus.LoggerGroups);

        public static List<ParameterGroupEnum> GetParameterGroupList(DataBase DataBase, uint UniqueId)
        {
            return loggerData.GetParameterGroupList(DataBase, UniqueId);
        }

        public static List<ConfigRange> GetConfigList(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup)
        {
            return loggerData.GetConfigList(DataBase, UniqueId, ParameterGroup);
        }

        private static MeasValueInfo NewMeasValueInfo(ParameterGroupEnum ParameterGroup, uint Code)
        {
            MeasValueInfo info = new MeasValueInfo(ParameterGroup);
            info.MeasuredQuantityType = new AplusMeasuredQuantityType();
            info.MeasuredQuantityType.MeasuredQuantityCode = Code;
            return info;
        }

        /// <summary>
        /// The quantities of the config's value columns in column order, up to the last used one.
        /// </summary>
        private static List<MeasValueInfo> GetValueTypes(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup, int ConfigIndex)
        {
            List<MeasValueInfo> list = new List<MeasValueInfo>();
            DataRow row = loggerData.GetConfigRow(DataBase, UniqueId, ParameterGroup, ConfigIndex);
            if (row == null)
            {
                return list;
            }
            for (int i = 0; i < DeviceTableAplus.NumValues; i++)
            {
                object value = row["Type" + (i + 1).ToString()];
                uint code = Convert.IsDBNull(value) ? 0 : (uint)Convert.ToInt32(value);
                if (code == 0)
                {
                    break;
                }
                list.Add(NewMeasValueInfo(ParameterGroup, code));
            }
            return list;
        }

        public static List<MeasValueInfo> GetAvailableEnergyTypes(DataBase DataBase, uint UniqueId, int ConfigIndex)
        {
            return GetValueTypes(DataBase, UniqueId, ParameterGroupEnum.METERS, ConfigIndex);
        }

        public static List<MeasValueInfo> GetAvailableMeanTypes(DataBase DataBase, uint UniqueId, ParameterGroupEnum SubType, int ConfigIndex)
        {
            return GetValueTypes(DataBase, UniqueId, SubType, ConfigIndex);
        }

        /// <summary>
        /// An APLUS has no min/max logger: the list is empty.
        /// </summary>
        public static List<MeasValueInfo> GetAvailableMinMaxTypes(DataBase DataBase, uint UniqueId, int ConfigIndex)
        {
            return GetValueTypes(DataBase, UniqueId, ParameterGroupEnum.MINMAX, ConfigIndex);
        }

        public static List<MeasValueInfo> GetAvailableDisturbTypes(DataBase DataBase, uint UniqueId, int ConfigIndex)
        {
            return GetValueTypes(DataBase, UniqueId, ParameterGroupEnum.DISTURB, ConfigIndex);
        }

        /// <summary>
        /// The events the config has texts for.
        /// </summary>
        public static List<MeasValueInfo> GetAvailableEventTypes(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup, int ConfigIndex)
        {
            List<MeasValueInfo> list = new List<MeasValueInfo>();
            DataRow row = loggerData.GetConfigRow(DataBase, UniqueId, ParameterGroup, ConfigIndex);
            if (row == null)
            {
                return list;
            }
            for (int i = 0; i < DeviceTableAplus.NumEvents; i++)
            {
                String on = row["ON" + (i + 1).ToString()].ToString();
                String off = row["OFF" + (i + 1).ToString()].ToString();
                if (on.Length == 0 && off.Length == 0)
                {
                    continue;
                }
                MeasValueInfo info = NewMeasValueInfo(ParameterGroup, EventTypeBase + (uint)i);
                info.MeasuredQuantityType.ShortDescription = (i + 1).ToString() + ": " + on + " / " + off;
                list.Add(info);
            }
            return list;
        }

        /// <summary>
        /// The config's event texts in the order the analysis looks them up: for event n (1..32)
        /// the OFF text at 2*(n-1) and the ON text at 2*(n-1)+1; empty without a config.
        /// </summary>
        public static List<string> GetConfiguratedEvents(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup, int ConfigIndex)
        {
            List<string> list = new List<string>();
            DataRow row = loggerData.GetConfigRow(DataBase, UniqueId, ParameterGroup, ConfigIndex);
            if (row == null)
            {
                return list;
            }
            for (int i = 0; i < DeviceTableAplus.NumEvents; i++)
            {
                list.Add(row["OFF" + (i + 1).ToString()].ToString());
                list.Add(row["ON" + (i + 1).ToString()].ToString());
            }
            return list;
        }
    }
}
