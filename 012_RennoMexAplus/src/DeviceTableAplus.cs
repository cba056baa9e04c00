/*
 * Builds the DataTable shapes for APLUS configs and logger records, maps a logger file to its
 * group by name, and reads a file's text records into a records table. ReadLoggerFile checks the
 * header first and takes the quantity codes from its value columns. It then parses each line,
 * drops those not later than the newest time already taken, and appends the rest with rising IDs.
 * The rows it adds fill the columns CreateDeviceTable makes for record tables, so the target table
 * needs that shape. A bad header or line goes through WrongData, where the static ThrowWrongData
 * switch chooses between throwing and skipping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;

namespace RennoMex.Aplus
{
    /// <summary>
    /// The logger tables of an APLUS and its logger files. A file is named after its group
    /// ("MEAN1_...", "ALARMS_...") and holds text lines separated by ';': a header
    /// "UTC;Microsec;&lt;quantity&gt;...;State;Event;Source" naming each value column by its MeasVals
    /// name, then one line per record, the time as yyyy-MM-dd HH:mm:ss and numbers in invariant
    /// format.
    /// </summary>
    public class DeviceTableAplus : DeviceTable
    {
        /// <summary>
        /// Malformed lines are thrown as LoggerException when set, and skipped otherwise.
        /// </summary>
        public static Boolean ThrowWrongData = true;

        /// <summary>
        /// The logger groups an APLUS has.
        /// </summary>
        public static readonly ParameterGroupEnum[] LoggerGroups =
            { ParameterGroupEnum.MEAN1, ParameterGroupEnum.METERS, ParameterGroupEnum.DISTURB, ParameterGroupEnum.ALARMS };

        /// <summary>
        /// The number of Value columns per record and Type columns per config; a header may name
        /// fewer, never more.
        /// </summary>
        public const int NumValues = 12;
        /// <summary>
        /// Event outputs are numbered 1 to 32: each has an ON and an OFF text column in the ALARMS
        /// config, and ALARMS records must carry an Event in this range.
        /// </summary>
        public const int NumEvents = 32;
        /// <summary>
        /// Parsed exactly with invariant culture, so other separators or a missing seconds part
        /// make the line malformed.
        /// </summary>
        public const String TimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// The first two of these lead the header and the last three close it, so the header length
        /// minus five gives the number of values.
        /// </summary>
        private static readonly String[] FixedColumns = { "UTC", "Microsec", "State", "Event", "Source" };

        public override Boolean HasConfigTable(ParameterGroupEnum ParameterGroup)
        {
            return Array.IndexOf(LoggerGroups, ParameterGroup) >= 0;
        }

        public override DataTable CreateDeviceTable(DatenTypeEnum ParType, ParameterGroupEnum ParameterGroup)
        {
            // There are three shapes. ALARMS configs get 69 columns (ID, UTC, TimeEnd, FileId,
            // ON1..ON32, OFF1..OFF32, Async), other configs get 16 (those four plus Type1..Type12)
            // and record tables get 18 (ID, UTC, Microsec, Value1..Value12, State, Event, Source);
            // any ParType but CFG gets the record shape.
            DataTable table = new DataTable();
            DataColumn idColumn = new DataColumn("ID", typeof(int));
            idColumn.Unique = true;
            table.Columns.Add(idColumn);
            table.Columns.Add("UTC", typeof(DateTime));
            if (ParType == DatenTypeEnum.CFG)
            {
                table.Columns.Add("TimeEnd", typeof(DateTime));
                table.Columns.Add("FileId", typeof(int));
                if (ParameterGroup == ParameterGroupEnum.ALARMS)
                {
                    // The shape UpdateCamTables keeps for event configs.
                    for (int i = 0; i < NumEvents; i++)
                        table.Columns.Add("ON" + (i + 1).ToString(), typeof(string)).MaxLength = 20;
                    for (int i = 0; i < NumEvents; i++)
                        table.Columns.Add("OFF" + (i + 1).ToString(), typeof(string)).MaxLength = 20;
                    table.Columns.Add("Async", typeof(bool));
                    return table;
                }
                for (int i = 0; i < NumValues; i++)
                    table.Columns.Add("Type" + (i + 1).ToString(), typeof(int));
                return table;
            }
            table.Columns.Add("Microsec", typeof(int));
            for (int i = 0; i < NumValues; i++)
                table.Columns.Add("Value" + (i + 1).ToString(), typeof(double));
            table.Columns.Add("State", typeof(short));
            table.Columns.Add("Event", typeof(short));
            table.Columns.Add("Source", typeof(int));
            return table;
        }

        /// <summary>
        /// The group a logger file belongs to, from the name's part before the first '_' or '.';
        /// NONE for files of no APLUS group.
        /// </summary>
        public static ParameterGroupEnum GetFileGroup(String FileName)
        {
            String name = Path.GetFileName(FileName);
            // For example "mean1_x.txt" gives "mean1", which matches MEAN1 because the compare
            // ignores case; with no separator, or one at position 0, the whole name is compared.
            int end = name.IndexOfAny(new char[] { '_', '.' });
            if (end > 0)
            {
                name = name.Substring(0, end);
            }
            foreach (ParameterGroupEnum group in LoggerGroups)
            {
                if (String.Compare(group.ToString(), name, true, CultureInfo.InvariantCulture) == 0)
                {
                    return group;
                }
            }
            return ParameterGroupEnum.NONE;
        }

        private static void WrongData(ParameterGroupEnum ParamGroup, String data, ExceptionInfo exceptionInfo)
        {
            // When it is off nothing happens here and the caller drops the header or line.
            if (ThrowWrongData)
            {
                LoggerException.ThrowLoggerDataError(DeviceTypeEnum.APLUS, ParamGroup, data, null, ErrorCode.ErrWrongLoggerData, exceptionInfo);
            }
        }

        /// <summary>
        /// Adds the file's records later than After (UTC plus microseconds) to DatTable, numbered
        /// from NextId on, and returns the quantity codes of its value columns; null when the
        /// header is wrong and ThrowWrongData is off.
        /// </summary>
        public uint[] ReadLoggerFile(String FileName, ParameterGroupEnum ParamGroup, DataTable DatTable, DateTime After, ref int NextId, ExceptionInfo exceptionInfo)
        {
            String[] lines = File.ReadAllLines(FileName);
            String[] header = lines.Length > 0 ? lines[0].Split(';') : new String[0];
            // A header of 8 fields has 3 values; an empty file or empty first line gives a
            // negative count, which fails the check below before any header index is read.
            int numValues = header.Length - FixedColumns.Length;
            List<uint> codes = new List<uint>();
            Boolean headerOk = numValues >= 0 && numValues <= NumValues && header[0] == "UTC" && header[1] == "Microsec" &&
                header[header.Length - 3] == "State" && header[header.Length - 2] == "Event" && header[header.Length - 1] == "Source";
            for (int i = 0; headerOk && i < numValues; i++)
            {
                MeasVals code;
                // IsDefined also rejects numeric text that TryParse accepts but that no MeasVals
                // member has; the loop stops at the first failure.
                headerOk = Enum.TryParse(header[2 + i], out code) && Enum.IsDefined(typeof(MeasVals), code);
                codes.Add((uint)code);
            }
            if (!headerOk)
            {
                WrongData(ParamGroup, FileName + ": " + (lines.Length > 0 ? lines[0] : String.Empty), exceptionInfo);
                return null;
            }

            CultureInfo invariant = CultureInfo.InvariantCulture;
            for (int n = 1; n < lines.Length; n++)
            {
                // Blank lines are skipped without being reported as malformed.
                if (lines[n].Trim().Length == 0)
                {
                    continue;
                }
                String[] fields = lines[n].Split(';');
                DateTime utc = DateTime.MinValue;
                int microsec = 0;
                short state = 0, ev = 0;
                int source = 0;
                double[] values = new double[numValues];
                // The field count is joined with && so no index runs past a short line; the parses
                // are joined with & so each of them runs and sets its out value.
                Boolean ok = fields.Length == header.Length &&
                    DateTime.TryParseExact(fields[0], TimeFormat, invariant, DateTimeStyles.None, out utc) &
                    Int32.TryParse(fields[1], NumberStyles.Integer, invariant, out microsec) &
                    Int16.TryParse(fields[header.Length - 3], NumberStyles.Integer, invariant, out state) &
                    Int16.TryParse(fields[header.Length - 2], NumberStyles.Integer, invariant, out ev) &
                    Int32.TryParse(fields[header.Length - 1], NumberStyles.Integer, invariant, out source);
                for (int i = 0; ok && i < numValues; i++)
                {
                    ok = Double.TryParse(fields[2 + i], NumberStyles.Float, invariant, out values[i]);
                }
                // Event records name their output, 1 .. NumEvents.
                if (ParamGroup == ParameterGroupEnum.ALARMS && (ev < 1 || ev > NumEvents))
                {
                    ok = false;
                }
                // Keeping microseconds in 0..999999 keeps UTC plus them below the next second.
                if (!ok || microsec < 0 || microsec > 999999)
                {
                    WrongData(ParamGroup, FileName + " line " + (n + 1).ToString() + ": " + lines[n], exceptionInfo);
                    continue;
                }
                // This is the record time with its sub-second part: 12:00:00 with 500000 µs is
                // 5,000,000 ticks later, 12:00:00.5.
                if (utc.AddTicks(microsec * 10L) <= After)
                {
                    continue;
                }
                DataRow row = DatTable.NewRow();
                // IDs continue from NextId, and the caller gets the next free one back through
                // ref; an ID already in the table makes Rows.Add fail on the unique column.
                row["ID"] = NextId++;
                row["UTC"] = utc;
                row["Microsec"] = microsec;
                for (int i = 0; i < numValues; i++)
                    row["Value" + (i + 1).ToString()] = values[i];
                row["State"] = state;
                row["Event"] = ev;
                row["Source"] = source;
                DatTable.Rows.Add(row);
                // After moves to each added record, so a later line with an equal or earlier time
                // is dropped as well; only records rising in time are kept.
                After = utc.AddTicks(microsec * 10L);
            }
            // Codes are in column order: codes[i] is the quantity of Value(i+1).
            return codes.ToArray();
        }
    }
}
