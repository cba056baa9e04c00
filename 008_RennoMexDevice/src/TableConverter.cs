using System;
using System.Collections.Generic;
using System.Data;

using RennoMex.Data;
using RennoMex.CommonLib;

namespace RennoMex.Device
  {
  /// <summary>
  /// Merges a device's config rows and logger rows into one table for display.
  /// </summary>
  public class TableConverter
    {
    /// <summary>
    /// Destination takes the logger's columns, then the config's own, and receives the logger rows
    /// in their order with each config row placed before the first logger row at or after its
    /// start. Only config rows whose UTC..TimeEnd range meets the where clause's range are taken;
    /// their times follow the time zone setting, as the logger rows' times already do. A row
    /// leaves the other table's columns empty. ConfigTable may be null.
    /// </summary>
    public virtual void SortTables (WhereClause WhereClause, DataTable ConfigTable, DataTable LoggerTable, ParameterGroupEnum ParameterGroup, DataTable Destination, LanguageType LangType)
      {
      AddColumns (LoggerTable, Destination);
      List<DataRow> configRows = new List<DataRow>();
      if (ConfigTable != null)
        {
        AddColumns (ConfigTable, Destination);
        Boolean hasEnd = ConfigTable.Columns.Contains (DataBaseDef.TimeEnd);
        foreach (DataRow row in ConfigTable.Rows)
          {
          if ((DateTime)row[DataBaseDef.UTC] <= WhereClause.EndTime &&
              (!hasEnd || (DateTime)row[DataBaseDef.TimeEnd] >= WhereClause.StartTime))
            {
            configRows.Add (row);
            }
          }
        configRows.Sort (delegate (DataRow a, DataRow b) { return ((DateTime)a[DataBaseDef.UTC]).CompareTo ((DateTime)b[DataBaseDef.UTC]); });
        }

      int configIndex = 0;
      foreach (DataRow loggerRow in LoggerTable.Rows)
        {
        DateTime utc = (DateTime)loggerRow[DataBaseDef.UTC];
        while (configIndex < configRows.Count && TimeZoneClass.GetLocalTime ((DateTime)configRows[configIndex][DataBaseDef.UTC]) <= utc)
          {
          AddConfigRow (configRows[configIndex++], Destination);
          }
        AddRow (loggerRow, Destination);
        }
      while (configIndex < configRows.Count)
        {
        AddConfigRow (configRows[configIndex++], Destination);
        }
      }

    private static void AddColumns (DataTable Source, DataTable Destination)
      {
      foreach (DataColumn column in Source.Columns)
        {
        if (!Destination.Columns.Contains (column.ColumnName))
          {
          Destination.Columns.Add (column.ColumnName, column.DataType);
          }
        }
      }

    private static DataRow AddRow (DataRow Source, DataTable Destination)
      {
      DataRow newRow = Destination.NewRow();
      foreach (DataColumn column in Source.Table.Columns)
        {
        newRow[column.ColumnName] = Source[column];
        }
      Destination.Rows.Add (newRow);
      return newRow;
      }

    private static void AddConfigRow (DataRow Source, DataTable Destination)
      {
      DataRow newRow = AddRow (Source, Destination);
      newRow[DataBaseDef.UTC] = TimeZoneClass.GetLocalTime ((DateTime)Source[DataBaseDef.UTC]);
      if (Source.Table.Columns.Contains (DataBaseDef.TimeEnd))
        {
        newRow[DataBaseDef.TimeEnd] = TimeZoneClass.GetLocalTime ((DateTime)Source[DataBaseDef.TimeEnd]);
        }
      }
    }
  }
