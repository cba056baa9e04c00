using System;
using System.Collections.Generic;
using System.Data;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;

namespace RennoMex.Cam
{
    /// <summary>
    /// What the database holds of a CAM: its logger groups, their configs and the quantities each
    /// config logged.
    /// </summary>
    public static class DataBaseCam
    {
        /// <summary>
        /// Codes of the event types: the low byte is the output number minus one.
        /// </summary>
        public const uint EventTypeBase = 0x100;

        private static readonly LoggerDataBase loggerData = new LoggerDataBase(DeviceTypeEnum.CAM, new DeviceTableCam(), DeviceTableCam.LoggerGroups);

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
            info.MeasuredQuantityType = new CamMeasuredQuantityType();
            info.MeasuredQuantityType.MeasuredQuantityCode = Code;
            // The low tariff meters' names start with "Lt".
            info.Tariff = ((MeasVals)Code).ToString().StartsWith("Lt") ? TariffType.LO : TariffType.HI;
            return info;
        }

        /// <summary>
        /// The quantities of the config's value slots, slot by slot, so a list index is a column
        /// index. Slots the config left unused have code 0 unless skipUnused is set.
        /// </summary>
        private static List<MeasValueInfo> GetSlotTypes(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup, int ConfigIndex, Boolean skipUnused)
        {
            List<MeasValueInfo> list = new List<MeasValueInfo>();
            DataRow row = loggerData.GetConfigRow(DataBase, UniqueId, ParameterGroup, ConfigIndex);
            if (row == null)
            {
                return list;
            }
            for (int i = 0; i < DeviceTableCam.GetNumSlots(ParameterGroup); i++)
            {
                object value = row["Type" + (i + 1).ToString()];
                uint code = Convert.IsDBNull(value) ? 0 : (uint)Convert.ToInt32(value);
                if (code != 0 || !skipUnused)
                {
                    list.Add(NewMeasValueInfo(ParameterGroup, code));
                }
            }
            return list;
        }

        /// <summary>
        /// The meters the config logged; their column comes from DeviceTableCam.GetMeterDataColumnIndex.
        /// </summary>
        public static List<MeasValueInfo> GetAvailableEnergyTypes(DataBase DataBase, uint UniqueId, int ConfigIndex)
        {
            return GetSlotTypes(DataBase, UniqueId, ParameterGroupEnum.METERS, ConfigIndex, true);
        }

        public static List<MeasValueInfo> GetAvailableMeanTypes(DataBase DataBase, uint UniqueId, ParameterGroupEnum SubType, int ConfigIndex)
        {
            return GetSlotTypes(DataBase, UniqueId, SubType, ConfigIndex, false);
        }

        public static List<MeasValueInfo> GetAvailableMinMaxTypes(DataBase DataBase, uint UniqueId, int ConfigIndex)
        {
            return GetSlotTypes(DataBase, UniqueId, ParameterGroupEnum.MINMAX, ConfigIndex, false);
        }

        /// <summary>
        /// The outputs the config has texts for, named "ON text / OFF text".
        /// </summary>
        public static List<MeasValueInfo> GetAvailableEventTypes(DataBase DataBase, uint UniqueId, ParameterGroupEnum ParameterGroup, int ConfigIndex)
        {
            List<MeasValueInfo> list = new List<MeasValueInfo>();
            DataRow row = loggerData.GetConfigRow(DataBase, UniqueId, ParameterGroup, ConfigIndex);
            if (row == null)
            {
                return list;
            }
            for (int i = 0; i < DeviceTableCam.NumEvents; i++)
            {
                String on = row["ON" + (i + 1).ToString()].ToString();
                String off = row["OFF" + (i + 1).ToString()].ToString();
                if (on.Length == 0 && off.Length == 0)
                {
                    continue;
                }
                MeasValueInfo info = NewMeasValueInfo(ParameterGroup, EventTypeBase + (uint)i);
                info.MeasuredQuantityType.ShortDescription = on + " / " + off;
                list.Add(info);
            }
            return list;
        }
    }
}
