using System;
using System.Data;
using RennoMex.Data;
using RennoMex.Interface;
using RennoMex.CommonLib;
using System.Windows.Forms;
using RennoMex.DebugLib;

namespace RennoMex.Device
{
    public class DeviceTable
    {

        /// <summary>
        /// Resume point for reading a logger. The zero state with StartTime at 1970 means no
        /// further data.
        /// </summary>
        public class NextInfo
        {
            public DateTime StartTime;
            public byte CentiTime;
            public UInt32 DataId;
            public byte InfoIndex;
            public int SeqNumber;

            public NextInfo()
            {
                StartTime = TimeZoneClass.DateTime1970;
                CentiTime = 0;
                DataId = 0;
                InfoIndex = 0;
                SeqNumber = 0;
            }
        }

        /// <summary>
        /// Defaults target event data on bus address 1 with no parameter group.
        /// </summary>
        public class TableBlockParameter
        {
            public RennoMex.Interface.DeviceInfo DeviceInfo;
            public DatenTypeEnum ParType;
            public ParameterGroupEnum SubType;
            public Interface.BusSystem BusSystem;
            public UInt32 StartDataId;

            public TableBlockParameter()
            {
                ParType = DatenTypeEnum.LOG;
                SubType = ParameterGroupEnum.NONE;
                StartDataId = 0;
                DeviceInfo = new RennoMex.Interface.DeviceInfo();
                DeviceInfo.Addr = 1;
            }
        }

        public class TableConnBlockParameter
        {
            public DateTime CfgDateTime;
            public DateTime DatDateTime;
            public UInt32 CfgStartId;
            public UInt32 DatStartId;
            public RennoMex.Interface.DeviceInfo DeviceInfo;
            public ParameterGroupEnum SubType;
            public Interface.BusSystem BusSystem;

            public TableConnBlockParameter()
            {
                SubType = ParameterGroupEnum.NONE;
                CfgStartId = 0;
                DatStartId = 0;
            }
        }

        public DeviceTable()
        {

        }

        public virtual int GetBufferSize(DatenTypeEnum ParType, ParameterGroupEnum ParameterGroup)
        {
            return 0;
        }

        public virtual Boolean HasConfigTable(ParameterGroupEnum ParameterGroup)
        {
            return false;
        }

        public virtual System.Data.DataTable CreateDeviceTable(DatenTypeEnum ParType, ParameterGroupEnum ParameterGroup)
        {
            System.Data.DataTable table = new System.Data.DataTable();
            return table;
        }

        public virtual NextInfo GetLoggerTableFromBuffer(NextInfo StartInfo, DatenTypeEnum ParType, ParameterGroupEnum ParamGroup, DataTable DatTable, byte[] Buffer, ExceptionInfo exceptionInfo)
        {
            return new NextInfo();
        }

        /// <summary>
        /// Reads one block from the logger into DatTable and returns where the next block starts.
        /// </summary>
        public NextInfo ReadTableBlock(NextInfo StartInfo, TableBlockParameter CommPars, DataTable DatTable, ExceptionInfo exceptionInfo)
        {
            NextInfo Info = new NextInfo();

            // Daylight Saving Time
            // readings with date later than 01/01/3000 must to be ignored
            if (CommPars.ParType == DatenTypeEnum.LOGINT &&
                (CommPars.SubType == ParameterGroupEnum.LogIntDat ||
                 CommPars.SubType == ParameterGroupEnum.Dlst))
            {
                // Interval data and daylight-saving groups are not read. A start time of 1.1.3000
                // ends the loop in ReadLoggerData for any realistic end time, because that loop
                // needs a start time below the end time.
                Info.StartTime = new DateTime(3000, 1, 1); // will be ignored!
                return Info; //no more blocks
            };

            int NEFAbufSize = GetBufferSize(CommPars.ParType, CommPars.SubType);
            byte[] NEFAbuf = new byte[NEFAbufSize];

            RennoMex.Interface.DeviceInfo di = CommPars.DeviceInfo;
            int beginindex;
            // Interval logs use 66 as begin index and all other types use 67. The parameter group
            // then selects the end index 0..6, and unknown groups fall back to 0, the same as EVENTS.
            if (CommPars.ParType == DatenTypeEnum.LOGINT) beginindex = 66;
            else beginindex = 67;
            int endindex;
            switch (CommPars.SubType)
            {
                case ParameterGroupEnum.EVENTS: endindex = 0; break;
                case ParameterGroupEnum.LogDev: endindex = 1; break;
                case ParameterGroupEnum.LogIO: endindex = 2; break;
                case ParameterGroupEnum.LogParam: endindex = 3; break;
                case ParameterGroupEnum.LogIntDat: endindex = 4; break;
                case ParameterGroupEnum.Dlst: endindex = 5; break;
                case ParameterGroupEnum.DlstDat: endindex = 6; break;
                default: endindex = 0; break;
            }
            // Adds the hundredths to the start time, so CentiTime 25 adds 250 ms. This changes the
            // caller's StartInfo object itself.
            StartInfo.StartTime = StartInfo.StartTime.AddMilliseconds((double)StartInfo.CentiTime * 10);
            CommPars.BusSystem.ReadLogger(di, beginindex, endindex, (int)StartInfo.InfoIndex, StartInfo.StartTime, NEFAbuf);

            Info = GetLoggerTableFromBuffer(StartInfo, CommPars.ParType, CommPars.SubType, DatTable, NEFAbuf, exceptionInfo);
            return Info;
        }

        public virtual NextInfo ReadTableBlocks(NextInfo StartInfo, TableBlockParameter CommPars, DataTable DatTable, DataTable CfgTable)
        {
            return new NextInfo();
        }

        public virtual int GetEventConfigTable(ParameterGroupEnum paramGroup, DataTable configTable, DataTable dataTable, int StartRow)
        {
            return 0;
        }

        /// <summary>
        /// Reads blocks until the logger reports no more data, time stops advancing, the end time
        /// is reached, the row limit is passed or AbortTask is set. Table is replaced by a new
        /// table.
        /// </summary>
        public NextInfo ReadLoggerData(NextInfo StartInfo, TableBlockParameter CommPars, DateTime EndDateTime, ref DataTable Table, int MaxRows, ref Boolean AbortTask, ExceptionInfo exceptionInfo)
        {
            NextInfo Info = new NextInfo();
            Info.DataId = CommPars.StartDataId;

            Table = CreateDeviceTable(CommPars.ParType, CommPars.SubType);
            // 1. Durchlauf Info vom Logger holen
            Info = ReadTableBlock(StartInfo, CommPars, Table, exceptionInfo);

            // 2. Abbruchbedingungen
            if (Info.StartTime == TimeZoneClass.DateTime1970)
            {
                return Info;
            }

            // Continues only while the time moves past the original start, which stops a logger
            // that repeats its position. The check runs before each read, so the table can end up
            // one block above MaxRows. A negative MaxRows means no row limit.
            while (Info.StartTime > StartInfo.StartTime && Info.StartTime < EndDateTime &&
                (MaxRows >= Table.Rows.Count || MaxRows < 0))
            {
                // AbortTask is a ref flag that is checked once per block, so a cancel from another
                // thread takes effect at the next block.
                if (AbortTask) return Info;
                // 3. Durchlauf
                Info = ReadTableBlock(Info, CommPars, Table, exceptionInfo);
            }
            return Info;
        }
    }
}
