/*
 * Helpers for DataTable: a case-sensitive test for a column name, and an estimate of the usual
 * spacing between consecutive UTC timestamps. The estimate walks the rows in stored order, expects
 * ascending timestamps, and returns the most frequent gap inside a time window.
 */
namespace RennoMex.Data
{
    using System;
    using System.Data;
    using System.Collections.Generic;
    using RennoMex.CommonLib;

    public static class DataTableUtils
    {
        /// <summary>
        /// Compares names with ordinal string equality, so "utc" does not match a column named
        /// "Utc".
        /// </summary>
        public static bool HasColumn(DataTable dataTable, string columnName)
        {
            foreach (DataColumn column in dataTable.Columns)
            {
                if (columnName == column.ColumnName)
                    return true;
            }
            return false;
        }  

        /// <summary>
        /// Returns the most frequent gap between consecutive timestamps within [utcStart, utcEnd).
        /// The first gap runs from DateTime1970 to the first timestamp in range; it and any gap
        /// equal to it are never counted. Example: 10:00, 10:01, 10:02, 10:04 counts 1 min twice
        /// and 2 min once, so 1 min is returned.
        /// </summary>
        public static TimeSpan GetWeightedTimeSpan(DataTable dataTable, string utcColumnName, DateTime utcStart, DateTime utcEnd)
        {
            DateTime before = TimeZoneClass.DateTime1970;
            DateTime current = before;

            TimeSpan delta = current - before;
            bool isFirst = true;
            List<TimeSpan> testList = new List<TimeSpan>();
            List<int> freqList = new List<int>();
             
            // A utcEnd of DateTime1970 means no upper limit and is widened to DateTime2106.
            if (utcEnd == TimeZoneClass.DateTime1970)
            {
                 utcEnd = TimeZoneClass.DateTime2106;
            }

            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                DataRow dataRow = dataTable.Rows[i];
                // The cast requires a non-null DateTime in every row that is read.
                DateTime utc = (System.DateTime) dataRow[utcColumnName];

                if (utc < utcStart)
                {
                    continue;
                }

                // Break rather than continue: rows after the first one at or past utcEnd are never
                // read, which relies on ascending order.
                if (utc >= utcEnd)
                {
                    break;
                }

                before = current;
                current = utc;
                TimeSpan span = current - before;
                if (isFirst)
                {
                    isFirst = false;
                    delta = span;
                }
                else
                {
                    if (span != delta)
                    {
                        int pos = testList.IndexOf(span);
                        if (pos >= 0)
                            freqList[pos] = freqList[pos] + 1;
                        else
                        {
                            testList.Add(span);
                            freqList.Add(1);
                        }
                    }
                }
            }
            int max = 0;
            for (int j = 0; j < testList.Count; j++)
            {
                // Strict greater-than keeps the earliest gap among equal counts. If no gap was
                // counted, delta keeps the first gap, or zero when no row fell in range.
                if (freqList[j] > max)
                {
                    max = freqList[j];
                    delta = testList[j];
                }
            }
            return delta;
        } 
    }
}
