using System;
using System.Data;
using System.Text;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;

namespace RennoMex.Cam
{
    /// <summary>
    /// The logger tables of a CAM and the layout of its logger blocks. A block starts with the
    /// record count (0: no more data), the config id, the config's start (seconds since 1970), its
    /// interval in seconds and one quantity code per value slot (none for the meters, whose slots
    /// are CamMeasuredQuantityType's meters in column order); then follow as many records of id,
    /// UTC (seconds since 1970), hundredths and the group's values (single floats) as the block
    /// holds. All numbers are little endian.
    /// </summary>
    public class DeviceTableCam : DeviceTable
    {
        /// <summary>
        /// Wrong records are thrown as LoggerException when set, and skipped otherwise.
        /// </summary>
        public static Boolean ThrowWrongData = true;

        /// <summary>
        /// Mean records are stored at the start of their interval (the data server's "round
        /// timestamp to interval"). Rounded down, so the next read still starts at the last record.
        /// </summary>
        public Boolean RoundMeanIntervals;

        /// <summary>
        /// The logger groups a CAM has, in the order they are read.
        /// </summary>
        public static readonly ParameterGroupEnum[] LoggerGroups =
            { ParameterGroupEnum.METERS, ParameterGroupEnum.MEAN1, ParameterGroupEnum.MINMAX, ParameterGroupEnum.EVENTS };

        /// <summary>
        /// The interface copies each block into its 300-byte Communication.DebugBuffer, so no
        /// block is longer.
        /// </summary>
        public const int BlockSize = 300;
        public const int NumMeters = 36;
        public const int NumMeans = 12;
        public const int NumMinMax = 6;
        public const int NumEvents = 32;
        public const int EventTextLength = 20;
        private const int HeaderSize = 16;
        private const int RecordHeaderSize = 9;

        /// <summary>
        /// Config rows of the blocks read since the last TakeConfigRows, per group.
        /// </summary>
        private DataTable[] configrows = new DataTable[LoggerGroups.Length];

        /// <summary>
        /// Zero-based column slot of a meter: Meter1 is slot 0.
        /// </summary>
        public static int GetMeterDataColumnIndex(CamMeasuredQuantityType.MeasuredQuantityCodeEnum code)
        {
            return Array.IndexOf(Enum.GetValues(typeof(CamMeasuredQuantityType.MeasuredQuantityCodeEnum)), code);
        }

        /// <summary>
        /// Number of value slots (and quantity codes in the block header) of a group.
        /// </summary>
        public static int GetNumSlots(ParameterGroupEnum ParameterGroup)
        {
            switch (ParameterGroup)
            {
                case ParameterGroupEnum.METERS: return NumMeters;
                case ParameterGroupEnum.MEAN1: return NumMeans;
                case ParameterGroupEnum.MINMAX: return NumMinMax;
                default: return 0;
            }
        }

        private static int GetBlockHeaderSize(ParameterGroupEnum ParameterGroup)
        {
            return ParameterGroup == ParameterGroupEnum.METERS ? HeaderSize : HeaderSize + 4 * GetNumSlots(ParameterGroup);
        }

        /// <summary>
        /// Records a block of the group holds at most.
        /// </summary>
        private static int GetMaxRecords(ParameterGroupEnum ParameterGroup)
        {
            return (BlockSize - GetBlockHeaderSize(ParameterGroup)) / GetRecordSize(ParameterGroup);
        }

        private static int GetRecordSize(ParameterGroupEnum ParameterGroup)
        {
            switch (ParameterGroup)
            {
                case ParameterGroupEnum.METERS:
                case ParameterGroupEnum.MEAN1:
                    return RecordHeaderSize + 4 * GetNumSlots(ParameterGroup);
                case ParameterGroupEnum.MINMAX:
                    return RecordHeaderSize + 16 * NumMinMax;
                case ParameterGroupEnum.EVENTS:
                    return RecordHeaderSize + 2 + EventTextLength;
                default:
                    return 0;
            }
        }

        public override int GetBufferSize(DatenTypeEnum ParType, ParameterGroupEnum ParameterGroup)
        {
            return BlockSize;
        }

        public override Boolean HasConfigTable(ParameterGroupEnum ParameterGroup)
        {
            return Array.IndexOf(LoggerGroups, ParameterGroup) >= 0;
        }

        public override DataTable CreateDeviceTable(DatenTypeEnum ParType, ParameterGroupEnum ParameterGroup)
        {
            DataTable table = new DataTable();
            DataColumn idColumn = new DataColumn("ID", typeof(int));
            idColumn.Unique = true;
            table.Columns.Add(idColumn);
            table.Columns.Add("UTC", typeof(DateTime));
            int num = GetNumSlots(ParameterGroup);
            if (ParType == DatenTypeEnum.CFG)
            {
                table.Columns.Add("TimeEnd", typeof(DateTime));
                table.Columns.Add("FileId", typeof(int));
                if (ParameterGroup == ParameterGroupEnum.EVENTS)
                {
                    // The shape UpdateCamTables keeps for event configs.
                    for (int i = 0; i < NumEvents; i++)
                        table.Columns.Add("ON" + (i + 1).ToString(), typeof(string)).MaxLength = EventTextLength;
                    for (int i = 0; i < NumEvents; i++)
                        table.Columns.Add("OFF" + (i + 1).ToString(), typeof(string)).MaxLength = EventTextLength;
                    table.Columns.Add("Async", typeof(bool));
                    return table;
                }
                table.Columns.Add("Interv", typeof(int));
                table.Columns.Add("Async", typeof(bool));
                for (int i = 0; i < num; i++)
                    table.Columns.Add("Type" + (i + 1).ToString(), typeof(int));
                return table;
            }

            table.Columns.Add("Centi", typeof(byte));
            switch (ParameterGroup)
            {
                case ParameterGroupEnum.METERS:
                    for (int i = 0; i < num; i++)
                        table.Columns.Add("Meter" + (i + 1).ToString(), typeof(double));
                    table.Columns.Add("Valid", typeof(bool));
                    break;
                case ParameterGroupEnum.MEAN1:
                    for (int i = 0; i < num; i++)
                        table.Columns.Add("Mean" + (i + 1).ToString(), typeof(double));
                    table.Columns.Add("Valid", typeof(bool));
                    break;
                case ParameterGroupEnum.MINMAX:
                    for (int i = 0; i < num; i++)
                    {
                        table.Columns.Add("Min" + (i + 1).ToString(), typeof(double));
                        table.Columns.Add("UtcMin" + (i + 1).ToString(), typeof(DateTime));
                        table.Columns.Add("Max" + (i + 1).ToString(), typeof(double));
                        table.Columns.Add("UtcMax" + (i + 1).ToString(), typeof(DateTime));
                    }
                    table.Columns.Add("Valid", typeof(bool));
                    break;
                case ParameterGroupEnum.EVENTS:
                    table.Columns.Add("Event", typeof(byte));
                    table.Columns.Add("EventStr", typeof(string)).MaxLength = EventTextLength;
                    table.Columns.Add("State", typeof(short));
                    break;
            }
            return table;
        }

        /// <summary>
        /// A single float as the device means it: its seven digits, 230.7 rather than
        /// 230.699996948242.
        /// </summary>
        private static double ToDouble(byte[] Buffer, int offset)
        {
            return (double)(decimal)BitConverter.ToSingle(Buffer, offset);
        }

        private static DateTime FromUnix(uint seconds)
        {
            return TimeZoneClass.DateTime1970.AddSeconds(seconds);
        }

        /// <summary>
        /// Fills DatTable with the block's records and returns where the next block starts: just
        /// after the last record. A block without records means no more data.
        /// </summary>
        public override NextInfo GetLoggerTableFromBuffer(NextInfo StartInfo, DatenTypeEnum ParType, ParameterGroupEnum ParamGroup, DataTable DatTable, byte[] Buffer, ExceptionInfo exceptionInfo)
        {
            NextInfo next = new NextInfo();
            int count = BitConverter.ToInt32(Buffer, 0);
            if (count <= 0)
            {
                return next;
            }
            int num = GetNumSlots(ParamGroup);
            if (count > GetMaxRecords(ParamGroup))
            {
                WrongData(ParamGroup, "record count " + count.ToString(), exceptionInfo);
                return next;
            }
            AddConfigRow(ParamGroup, Buffer, num);

            int offset = GetBlockHeaderSize(ParamGroup);
            int recordSize = GetRecordSize(ParamGroup);
            DateTime lastTime = StartInfo.StartTime;
            UInt32 lastId = 0;
            Boolean first = true;
            for (int n = 0; n < count; n++, offset += recordSize)
            {
                UInt32 id = BitConverter.ToUInt32(Buffer, offset);
                DateTime utc = FromUnix(BitConverter.ToUInt32(Buffer, offset + 4));
                byte centi = Buffer[offset + 8];
                DateTime time = utc.AddMilliseconds(centi * 10);
                // Records run forward in time and id; one that goes back is wrong data.
                if (time < lastTime || (!first && id <= lastId))
                {
                    WrongData(ParamGroup, "record " + id.ToString() + " at " + utc.ToString(), exceptionInfo);
                    continue;
                }
                DataRow row = DatTable.NewRow();
                row["ID"] = (int)id;
                int interval = BitConverter.ToInt32(Buffer, 12);
                if (RoundMeanIntervals && ParamGroup == ParameterGroupEnum.MEAN1 && interval > 0)
                {
                    utc = utc.AddSeconds(-((long)(utc - TimeZoneClass.DateTime1970).TotalSeconds % interval));
                }
                row["UTC"] = utc;
                row["Centi"] = centi;
                int pos = offset + RecordHeaderSize;
                switch (ParamGroup)
                {
                    case ParameterGroupEnum.METERS:
                    case ParameterGroupEnum.MEAN1:
                        String name = ParamGroup == ParameterGroupEnum.METERS ? "Meter" : "Mean";
                        for (int i = 0; i < num; i++)
                            row[name + (i + 1).ToString()] = ToDouble(Buffer, pos + 4 * i);
                        row["Valid"] = true;
                        break;
                    case ParameterGroupEnum.MINMAX:
                        for (int i = 0; i < num; i++, pos += 16)
                        {
                            row["Min" + (i + 1).ToString()] = ToDouble(Buffer, pos);
                            row["UtcMin" + (i + 1).ToString()] = FromUnix(BitConverter.ToUInt32(Buffer, pos + 4));
                            row["Max" + (i + 1).ToString()] = ToDouble(Buffer, pos + 8);
                            row["UtcMax" + (i + 1).ToString()] = FromUnix(BitConverter.ToUInt32(Buffer, pos + 12));
                        }
                        row["Valid"] = true;
                        break;
                    case ParameterGroupEnum.EVENTS:
                        row["Event"] = Buffer[pos];
                        row["State"] = (short)Buffer[pos + 1];
                        row["EventStr"] = Encoding.ASCII.GetString(Buffer, pos + 2, EventTextLength).TrimEnd('\0');
                        break;
                }
                DatTable.Rows.Add(row);
                lastTime = time;
                lastId = id;
                first = false;
            }
            if (first)
            {
                return next;
            }
            // The next request starts one hundredth after the last record.
            next.StartTime = lastTime.AddMilliseconds(-(lastTime.Millisecond));
            next.CentiTime = (byte)(lastTime.Millisecond / 10 + 1);
            next.DataId = lastId + 1;
            return next;
        }

        private static void WrongData(ParameterGroupEnum ParamGroup, String data, ExceptionInfo exceptionInfo)
        {
            if (ThrowWrongData)
            {
                LoggerException.ThrowLoggerDataError(DeviceTypeEnum.CAM, ParamGroup, data, null, ErrorCode.ErrWrongLoggerData, exceptionInfo);
            }
        }

        /// <summary>
        /// Keeps the block's config (id, start, interval, quantity codes) once per config id.
        /// Event groups keep their config from the event texts instead.
        /// </summary>
        private void AddConfigRow(ParameterGroupEnum ParamGroup, byte[] Buffer, int num)
        {
            int index = Array.IndexOf(LoggerGroups, ParamGroup);
            if (index < 0 || ParamGroup == ParameterGroupEnum.EVENTS)
            {
                return;
            }
            if (configrows[index] == null)
            {
                configrows[index] = CreateDeviceTable(DatenTypeEnum.CFG, ParamGroup);
            }
            int configId = BitConverter.ToInt32(Buffer, 4);
            DataTable table = configrows[index];
            if (table.Select("ID = " + configId.ToString()).Length > 0)
            {
                return;
            }
            DataRow row = table.NewRow();
            row["ID"] = configId;
            row["UTC"] = FromUnix(BitConverter.ToUInt32(Buffer, 8));
            row["TimeEnd"] = TimeZoneClass.DateTime1970;
            row["FileId"] = 0;
            row["Interv"] = BitConverter.ToInt32(Buffer, 12);
            row["Async"] = false;
            Array meters = Enum.GetValues(typeof(CamMeasuredQuantityType.MeasuredQuantityCodeEnum));
            for (int i = 0; i < num; i++)
                row["Type" + (i + 1).ToString()] = ParamGroup == ParameterGroupEnum.METERS ? (int)(uint)meters.GetValue(i) : BitConverter.ToInt32(Buffer, HeaderSize + 4 * i);
            table.Rows.Add(row);
        }

        /// <summary>
        /// Returns the config rows read since the last call and starts a new collection.
        /// </summary>
        public DataTable TakeConfigRows(ParameterGroupEnum ParamGroup)
        {
            int index = Array.IndexOf(LoggerGroups, ParamGroup);
            DataTable table = configrows[index] ?? CreateDeviceTable(DatenTypeEnum.CFG, ParamGroup);
            configrows[index] = null;
            return table;
        }

        /// <summary>
        /// Event configs: the ON/OFF texts of each output, as UpdateCamTables keeps them.
        /// </summary>
        public override int GetEventConfigTable(ParameterGroupEnum paramGroup, DataTable configTable, DataTable dataTable, int StartRow)
        {
            return UpdateCamTables.GetEventConfigTable(paramGroup, configTable, dataTable, StartRow);
        }
    }
}
