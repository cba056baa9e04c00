using System;
using System.Data;
using RennoMex.CommonLib;
using RennoMex.Data;

namespace RennoMex.Analyzer
{
	/// <summary>
	/// Reads what a meter node needs to know about its device's stored tables: whether logged
	/// values exist, the time span of a configuration and the logger interval within it.
	/// </summary>
	public class MeasDataBase
	{
		/// <summary>
		/// True when the logger table named by ti exists and holds at least one row.
		/// </summary>
		public static bool IsValueAvailable(TableInfo ti, DataBase database)
		{
			return database.TableExists(ti) && !database.IsTableEmpty(ti);
		}

		/// <summary>
		/// Start (UTC) and end (TimeEnd) of configuration ConfigIndex, the row of the config table
		/// named by ti whose ID it is (as the devices' GetConfigList number them). A configuration
		/// that is still running has no end yet and gets the open end of the year 3000; a device
		/// that keeps no config table has one configuration over all time.
		/// </summary>
		public static DateTimeRange GetConfigTimeRange(TableInfo ti, DataBase database, int ConfigIndex)
		{
			DateTimeRange range = new DateTimeRange();
			range.Start = TimeZoneClass.DateTime1970;
			range.End = TimeZoneClass.DateTime3000;
			if (!database.TableExists(ti))
			{
				return range;
			}
			DataRow row = database.ReadTable(ti, -1).Select("ID = " + ConfigIndex.ToString())[0];
			range.Start = (DateTime)row["UTC"];
			if (!row.IsNull("TimeEnd"))
			{
				range.End = (DateTime)row["TimeEnd"];
			}
			return range;
		}

		/// <summary>
		/// The smallest step between two consecutive logged times of the logger table named by ti
		/// within configuration ConfigIndex. Zero when the table is missing or fewer than two rows
		/// are logged there.
		/// </summary>
		public static TimeSpan GetLoggerInterval(TableInfo ti, DataBase database, int ConfigIndex)
		{
			TimeSpan interval = new TimeSpan(0);
			if (!database.TableExists(ti))
			{
				return interval;
			}
			TableInfo configInfo = new TableInfo(ti);
			configInfo.ParameterType = DatenTypeEnum.CFG;
			DateTimeRange range = GetConfigTimeRange(configInfo, database, ConfigIndex);

			SelectTableInfo selInfo = new SelectTableInfo();
			selInfo.BaseCopyPars(ti);
			DataTable utcTable = database.ReadUtcColumn(selInfo, range.Start, range.End);
			for (int i = 1; i < utcTable.Rows.Count; i++)
			{
				TimeSpan step = (DateTime)utcTable.Rows[i]["UTC"] - (DateTime)utcTable.Rows[i - 1]["UTC"];
				if (step.Ticks > 0 && (interval.Ticks == 0 || step < interval))
				{
					interval = step;
				}
			}
			return interval;
		}
	}
}
