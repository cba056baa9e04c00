/*
 * Builds SQL text that limits log and configuration tables to a time range, and reads the matching
 * rows into DataTables, either as raw rows or condensed per display interval.
 * ReadTableInfoForSelection fills a selection list of column/value pairs from the configuration
 * table. CreateTableFromSelectionList shows that list as a checkbox table, and
 * GetSelectionListFromTable prunes it. The start time, end time and end-time column name are
 * shared state: ReadTableInfoForSelection sets the times from the log table, GetDataTableSqlString
 * overwrites the end-time column, and every where string and AddTable read them. ReadMatrixColumn
 * and ReadMatrixColumnOverView fetch one parameter through ReadSingleColumn, walk its rows in
 * steps of a view interval and append summary rows to the caller's table.
 */
using System;
using System.Data;
using RennoMex.CommonLib;
using System.Collections;
using System.Collections.Generic;

namespace RennoMex.Data
{
    /// <summary>
    /// Holds the query range, the provider and the two selection lists; the nested SelectionInfo is
    /// also marked serializable so the list entries can be serialized along with it.
    /// </summary>
    [Serializable]
    public class WhereClause
    {
        /// <summary>
        /// Pairs a column name with one value read from that column; IsInSelectionList,
        /// GetSelectedValues and DeleteSelectedValue compare the two strings, never the objects.
        /// </summary>
        [Serializable]
        private class SelectionInfo
        {
            public string ColumnName;
            public string Selection;

            public SelectionInfo(string columnname, string selection)
            {
                ColumnName = columnname;
                Selection = selection;
            }
        }

        /// <summary>
        /// Provider used to format dates in every generated where string and, through GetTableName,
        /// to set the CSV flag on table infos.
        /// </summary>
        protected ProviderTypeEnum dbaseprovidertype;

        /// <summary>
        /// Chooses how ReadMatrixColumn condenses rows: Overview emits summary rows and Averaging
        /// emits a mean at the interval end. Samples and Difference fall to the default branch,
        /// which emits the interval's first value. ReadSingleColumn also passes the type to the
        /// where string, where DISTURB with Overview adds a Source filter.
        /// </summary>
        [Serializable]
        public enum DisplayType
        {
            Overview,
            Samples,
            Difference,
            Averaging
        }

        /// <summary>
        /// Inclusive time bounds read by both GetWhereString overloads, GetDataTableSqlString and
        /// the range filter in AddTable.
        /// </summary>
        private DateTime starttime;
        private DateTime endtime;
        /// <summary>
        /// Column compared with the end bound; GetDataTableSqlString replaces it, so later where
        /// strings follow the table type of the last SQL built there.
        /// </summary>
        private string endtimecolumnname = DataBaseDef.UTC;
        /// <summary>
        /// A negative value means ReadTableWithRestrictions keeps every row.
        /// </summary>
        private int maxrows = -1;
        /// <summary>
        /// ColumnList holds column names to scan and is emptied at the end of
        /// ReadTableInfoForSelection; WhereList holds SelectionInfo entries.
        /// </summary>
        private ArrayList ColumnList = new ArrayList();
        private ArrayList WhereList = new ArrayList();

        /// <summary>
        /// Starts with a range from the year 1753 to the year 9998, so the where strings span as
        /// wide as these two dates allow until StartTime and EndTime are set.
        /// </summary>
        public WhereClause()
            : base()
        {
            endtimecolumnname = DataBaseDef.UTC;
            starttime = new DateTime(1753, 1, 1); ;
            endtime = new DateTime(9998, 1, 1); ;
        }

        public DateTime StartTime
        {
            get { return starttime; }
            set { starttime = value; }
        }

        public DateTime EndTime
        {
            get { return endtime; }
            set { endtime = value; }
        }

        public string EndTimeColumnName
        {
            get { return endtimecolumnname; }
            set { endtimecolumnname = value; }
        }

        /// <summary>
        /// Counts entries in the selection list, duplicates included; it is not a count of data
        /// rows.
        /// </summary>
        public int RowCount
        {
            get { return WhereList.Count; }
        }

        /// <summary>
        /// Set this before building SQL: it selects the date formatting and, for CSV, makes
        /// GetTableName set the CSV flag on each table info.
        /// </summary>
        public ProviderTypeEnum ProviderType
        {
            get { return dbaseprovidertype; }
            set { dbaseprovidertype = value; }
        }

        /// <summary>
        /// Highest row index kept by ReadTableWithRestrictions; -1 turns trimming off.
        /// </summary>
        public int MaxRows
        {
            get { return maxrows; }
            set { maxrows = value; }
        }


        /// <summary>
        /// delete contents of column list
        /// </summary>
        public void ClearColumnList()
        {
            ColumnList.Clear();
        }

        /// <summary>
        /// delete contents of where list
        /// </summary>
        public void ClearSelectionList()
        {
            // ReadTableInfoForSelection calls this before filling, so every read starts from an
            // empty list.
            WhereList.Clear();
        }

        /// <summary>
        /// adds a colname to column list
        /// </summary>
        public void AddColumn(string colunmName)
        {
            // Names added here are only read by the next ReadTableInfoForSelection, which clears
            // the list after use; duplicates are kept.
            ColumnList.Add(colunmName);
        }

        /// <summary>
        /// Appends without a duplicate check; ReadTableInfoForSelection checks for duplicates
        /// itself, and only for configuration groups.
        /// </summary>
        public void AddSelection(string colunmName, string selectionName)
        {
            SelectionInfo slectionInfo = new SelectionInfo(colunmName, selectionName);

            WhereList.Add(slectionInfo);
        }

        /// <summary>
        /// Returns one entry per distinct key and keeps the first occurrence in list order. For
        /// configuration groups the key is the value, otherwise the column name. With entries
        /// (A,1), (A,2), (B,1), a normal group yields (A,1),(B,1) while a configuration group
        /// yields (A,1),(A,2). Each new entry is compared with every kept one.
        /// </summary>
        public ArrayList GetSelectedValues(ParameterGroupEnum paramGroup)
        {
            ArrayList selectedValues = new ArrayList();
            foreach (SelectionInfo newInfo in WhereList)
            {
                bool isInList = false;
                foreach (SelectionInfo selInfo in selectedValues)
                {
                    if (HasConfigParameterType(paramGroup))
                    {
                        if (selInfo.Selection == newInfo.Selection)
                        {
                            isInList = true;
                            break;
                        }
                    }
                    else
                    {
                        if (selInfo.ColumnName == newInfo.ColumnName)
                        {
                            isInList = true;
                            break;
                        }
                    }
                }
                if (!isInList)
                {
                    selectedValues.Add(newInfo);
                }
            }
            return selectedValues;
        }

        /// <summary>
        /// delete contents of column or selection list
        /// </summary>
        /// <param name="columnName">true = columnname,false=selectionname</param>
        /// <param name="parameterValue">columnname or selectionname</param>
        private void DeleteSelectedValue(bool columnName, string parameterValue)
        {
            // Walks backwards so removing an entry does not shift the entries still to be checked;
            // every matching entry is removed, not only the first.
            for (int i = WhereList.Count - 1; i >= 0; i--)
            {
                SelectionInfo selInfo = (SelectionInfo)WhereList[i];
                if (columnName)
                {
                    if (selInfo.ColumnName == parameterValue)
                    {
                        // Remove finds this exact entry, because SelectionInfo does not override
                        // Equals and ArrayList compares by reference.
                        WhereList.Remove(WhereList[i]);
                    }
                }
                else
                {
                    if (selInfo.Selection == parameterValue)
                    {
                        WhereList.Remove(WhereList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Matches only when both column name and value are equal.
        /// </summary>
        private bool IsInSelectionList(SelectionInfo newItem)
        {
            foreach (SelectionInfo selInfo in WhereList)
            {
                if (selInfo.ColumnName == newItem.ColumnName && selInfo.Selection == newItem.Selection)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sql statement having the configuration of the log file and the min utc / max utc value
        /// </summary>
        /// <param name="dataTableName">log file table name</param>
        /// <returns>sql string</returns>
        private string GetUTCRangeSqlStr(string dataTableName)
        {
            // The start comes from the UTC column and the stop from endtimecolumnname, so the
            // reported range depends on the last value set there.
            string selection = "SELECT MIN(" + DataBaseDef.UTC + ") AS Start,MAX(" + endtimecolumnname + ") AS " + DataBaseDef.Stop + " FROM " + dataTableName;
            return selection;
        }

        /// <summary>
        /// Sql statement for selecting the entries of a column
        /// </summary>
        /// <param name="dataTableName">table name from which the entries are built</param>
        /// <param name="columnName">column name from which the entries are built</param>
        private static string GetSelection(string dataTableName, string columnName)
        {
            // Values come back sorted by the column, and ReadTableInfoForSelection adds them in
            // that order.
            string selection = "SELECT " + columnName + " FROM " + dataTableName + " ORDER BY " + columnName;
            return selection;
        }

        /// <summary>
        /// Data file has configuration information, CFG values have syntax "Value1,Value2,Unit"
        /// For a configuration column this function returns true
        /// </summary>
        /// <param name="paramGroup">data file config information</param>
        /// <returns>true or false</returns>
        public virtual bool HasConfigParameterType(ParameterGroupEnum paramGroup)
        {
            // The base class answers false. A true answer switches the dedupe key in
            // GetSelectedValues, the caption in CreateTableFromSelectionList, the match field in
            // GetSelectionListFromTable and the duplicate check in ReadTableInfoForSelection.
            return false;
        }

        /// <summary>
        /// Hook called by ReadTableInfoForSelection with the table's parameter group before the
        /// column list is scanned; it does nothing here.
        /// </summary>
        public virtual void GetConfigColumnNameList(ParameterGroupEnum paramGroup)
        {
        }

        /// <summary>
        /// Builds a two-column table, a bool Selected and a string Parameter, with one row per
        /// distinct selection and every box checked. The caption is the value for configuration
        /// groups and the column name otherwise, the same field GetSelectionListFromTable later
        /// matches on.
        /// </summary>
        public virtual DataTable CreateTableFromSelectionList(ParameterGroupEnum paramGroup)
        {
            DataColumn selectedColumn = new DataColumn("Selected", typeof(bool));
            DataTable datatable = new DataTable();
            datatable.Columns.Add(selectedColumn);
            selectedColumn = new DataColumn("Parameter", typeof(string));
            datatable.Columns.Add(selectedColumn);

            ArrayList selectedValues = GetSelectedValues(paramGroup);
            foreach (SelectionInfo selInfo in selectedValues)
            {
                string caption;
                if (HasConfigParameterType(paramGroup))
                {
                    caption = selInfo.Selection;
                }
                else
                {
                    caption = selInfo.ColumnName;
                }
                DataRow newRow = datatable.NewRow();
                newRow[0] = true;
                newRow[1] = caption;
                datatable.Rows.Add(newRow);
            }
            return datatable;
        }

        /// <summary>
        /// Reads back a table shaped like CreateTableFromSelectionList's output: column 0 must hold
        /// a bool and column 1 a string, or the casts throw. Checked rows change nothing; each
        /// unchecked caption deletes every matching WhereList entry.
        /// </summary>
        public virtual void GetSelectionListFromTable(ParameterGroupEnum paramGroup, DataTable table)
        {
            bool hasConfigParameterType = HasConfigParameterType(paramGroup);
            foreach (DataRow dataRow in table.Rows)
            {
                bool selectedValue = (bool)dataRow[0];
                string captionValue = (string)dataRow[1];
                string parameterValue = captionValue;
                if (!selectedValue)
                {
                    // Passing the negated flag matches on the column name for normal groups and on
                    // the value for configuration groups, mirroring the caption choice.
                    DeleteSelectedValue(!hasConfigParameterType, parameterValue);
                }
            }
        }

        /// <summary>
        /// fills the selection list with the entries of the listed columns
        /// </summary>
        public bool ReadTableInfoForSelection(FactoryInterface factInt, TableInfo tblInfo)
        {
            // The caller's table info is changed: first to LOG to address the log table, later to
            // CFG, and it is left as CFG when the method succeeds.
            tblInfo.ParameterType = DatenTypeEnum.LOG;        // Log

            string tableName = GetTableName(tblInfo);
            GetConfigColumnNameList(tblInfo.DeviceSpecific);

            //**************************************************************************
            //  read time range of the log file
            //**************************************************************************
            string selection = GetUTCRangeSqlStr(tableName);
            DataTable logInfoTable = Tables.ReadTable(factInt, selection, tableName, -1); // get log info (time range)
            // An aggregate over an empty table still returns one row of nulls, so a null start or
            // stop clears the rows and the log is then treated as empty.
            if (logInfoTable.Rows.Count == 1)
            {
                DataRow timeRow = logInfoTable.Rows[0];
                if (timeRow[DataBaseDef.Start] == DBNull.Value || timeRow[DataBaseDef.Stop] == DBNull.Value)
                    logInfoTable.Rows.Clear();
            }

            // The selection list is cleared before the empty check, so a false result also leaves
            // no selections.
            ClearSelectionList();
            if (logInfoTable.Rows.Count == 0)
            {
                // log file empty
                return false;
            }
            DataRow tableTimeLineRow = logInfoTable.Rows[0];
            // The query range is narrowed to the log's own first and last times, which all later
            // where strings use.
            StartTime = (DateTime)tableTimeLineRow[DataBaseDef.Start];
            EndTime = (DateTime)tableTimeLineRow[DataBaseDef.Stop];

            //**************************************************************************
            // read selection criteria for log file
            //**************************************************************************
            tblInfo.ParameterType = DatenTypeEnum.CFG;    // Config
            tableName = GetTableName(tblInfo);
            // get all selection critria from columnnamlist
            foreach (string columnName in ColumnList)
            {
                selection = GetSelection(tableName, columnName);
                DataTable valuesTable = Tables.ReadTable(factInt, selection, tableName, -1);

                foreach (DataRow dataRow in valuesTable.Rows)
                {
                    string values = dataRow[columnName].ToString();

                    // ToString turns DBNull into an empty string, so null cells are skipped along
                    // with empty ones.
                    if (!String.IsNullOrEmpty(values))
                    {
                        SelectionInfo newInfo = new SelectionInfo(columnName, dataRow[columnName].ToString());
                        // Normal groups keep every value, repeats included; configuration groups
                        // add a column/value pair only once. GetSelectedValues later reduces the
                        // list per group.
                        if (!HasConfigParameterType(tblInfo.DeviceSpecific))
                        {
                            AddSelection(columnName, values);
                        }
                        else if (!IsInSelectionList(newInfo))
                        {
                            AddSelection(columnName, values);
                        }
                    }
                }
            }

            // The column list is consumed, so a repeat call needs AddColumn again.
            ClearColumnList();

            return true;
        }

        /// <summary>
        /// Produces " WHERE (&lt;UTC column&gt; &gt;= start AND &lt;end column&gt; &lt;= end)" with
        /// provider-formatted dates and both bounds inclusive; callers append it directly after the
        /// FROM clause.
        /// </summary>
        public string GetWhereString()
        {
            string wherestring = String.Empty;
            // start
            string strStart = DataBaseFactory.GetSqlDateTime(StartTime, dbaseprovidertype);
            string strEnd = DataBaseFactory.GetSqlDateTime(EndTime, dbaseprovidertype);

            //  wherestring = start
            wherestring = " WHERE (" + DataBaseDef.UTC + " >= " + strStart;
            //  wherestring = start & ende
            wherestring = wherestring + " AND " + endtimecolumnname + " <= " + strEnd + ")";
            return wherestring;
        }

        /// <summary>
        /// Intersects the stored range with the view range of tblInfo, taking the later start and
        /// the earlier stop. A stored range of 08:00–18:00 with a view of 10:00–20:00 queries
        /// 10:00–18:00. The closing parenthesis is added in each branch, so an extra condition
        /// stays inside it.
        /// </summary>
        public string GetWhereString(SelectTableInfo tblInfo, DisplayType dispType)
        {
            // start
            DateTime localStartTime = StartTime;
            if (tblInfo.StartDateTime > localStartTime) // View time range can overwrite query range
                localStartTime = tblInfo.StartDateTime;
            // end
            DateTime localEndTime = EndTime;
            if (tblInfo.StopDateTime < localEndTime)    // View time range can overwrite query range
                localEndTime = tblInfo.StopDateTime;

            string wherestring = String.Empty;
            string strStart = DataBaseFactory.GetSqlDateTime(localStartTime, dbaseprovidertype);
            string strEnd = DataBaseFactory.GetSqlDateTime(localEndTime, dbaseprovidertype);

            //  wherestring = start
            wherestring = " WHERE (" + DataBaseDef.UTC + " >= " + strStart;

            //  wherestring = start & ende
            wherestring = wherestring + " AND " + endtimecolumnname + " <= " + strEnd;

            // A positive logic number limits the rows to that Event value and wins over the
            // DISTURB rule; DISTURB with Overview keeps only rows whose Source is above zero.
            if (tblInfo.LogicNumber > 0)
            {
                // read only values with "Event" number specified for "Alarms"/"Events"
                wherestring += " AND [Event] =" + tblInfo.LogicNumber.ToString() + ")";
            }
            else if (tblInfo.DeviceSpecific == ParameterGroupEnum.DISTURB && dispType == DisplayType.Overview)
            {
                wherestring += " AND [Source] > 0)";
            }
            else
            {
                wherestring += ")";
            }
            return wherestring;
        }

        /// <summary>
        /// Return a SQL string to create a new log file
        /// </summary>
        /// <param name="tblInfo"></param>
        /// <param name="columnList">List of columns from the original LogFile</param>
        /// <param name="delete">true = delete string, false=select string</param>
        /// <returns>A valid select string</returns>
        public string GetDataTableSqlString(TableInfo tblInfo, List<string> columnList, bool delete)
        {
            string logfileSqlStr;

            // Builds either a select or a delete over the whole stored range; only the select
            // lists columns and orders by ID.
            string tableName = GetTableName(tblInfo);
            string selParamStr = GetSelectParameterString(columnList, tableName);

            // Changes shared state: configuration tables compare the end bound with the TimeEnd
            // column and all others with "UTC", and this choice persists for later GetWhereString
            // and range queries.
            if (tblInfo.ParameterType == DatenTypeEnum.CFG)        // Config files: End End only in config file
                endtimecolumnname = DataBaseDef.TimeEnd;
            else
                endtimecolumnname = "UTC";

            if (delete)
                logfileSqlStr = "DELETE * FROM " + tableName;
            else
                logfileSqlStr = "SELECT " + selParamStr + " FROM " + tableName;

            // Where 
            bool hasColumnList = true;

            if (!hasColumnList)
            {
                logfileSqlStr += " WHERE ";
            }
            else
            {
                logfileSqlStr += " WHERE ";
            }

            // start und ende
            string utcStartTime = DataBaseFactory.GetSqlDateTime(StartTime, dbaseprovidertype);
            string utcEndTime = DataBaseFactory.GetSqlDateTime(EndTime, dbaseprovidertype);
            //  wherestring = start
            if (!hasColumnList)
            {
                logfileSqlStr += " AND ";
            }
            // Both bounds are inclusive, as in GetWhereString.
            logfileSqlStr += "(" + DataBaseDef.UTC + " >= " + utcStartTime;

            //  wherestring = start & ende
            logfileSqlStr += " AND " + endtimecolumnname + " <= " + utcEndTime + ")";

            // Selected rows come back in ID order; the delete gets no ORDER BY.
            if (!delete)
                logfileSqlStr += " ORDER BY ID";

            return logfileSqlStr;
        }

        /// <summary>
        /// Returns "*" for a null or empty list. Otherwise each name is bracketed and qualified
        /// with the table: names a and b on table T give "T.[a],T.[b]", with no trailing comma.
        /// </summary>
        public static string GetSelectParameterString(List<string> columnNames, string tableName)
        {
            string selParameterString = String.Empty;
            if (columnNames == null)
            {
                return "*";
            }

            if (columnNames.Count == 0)
            {
                return "*";
            }

            for (int i = 0; i < columnNames.Count; i++)
            {
                selParameterString += tableName + ".[" + columnNames[i] + "]";

                if (i + 1 < columnNames.Count)
                {
                    selParameterString += ",";
                }
            }
            return selParameterString;
        }

        public string GetDataTableSelectSqlString(TableInfo tblInfo, List<string> columnList)
        {
            return GetDataTableSqlString(tblInfo, columnList, false);
        }

        public string GetDataTableDeleteSqlString(TableInfo tblInfo)
        {
            // The delete passes no column list, so its column part is "*".
            return GetDataTableSqlString(tblInfo, null, true);
        }

        /// <summary>
        /// Only an object whose runtime type is exactly SelectTableInfo supplies column names; any
        /// other type, subclasses included, selects all columns.
        /// </summary>
        public DataTable ReadTableWithRestrictions(FactoryInterface factInt, TableInfo tblInfo, DataTable datatable)
        {
            List<string> columnList = null;
            if (tblInfo.GetType() == typeof(SelectTableInfo))
            {
                SelectTableInfo selInfo = (SelectTableInfo)tblInfo;
                columnList = selInfo.ColumnNames;
            }

            string selString = GetDataTableSelectSqlString(tblInfo, columnList);
            DataTable resultTable = Tables.ReadTable(factInt, selString, datatable);

            // normally Max 100.000 rows to display
            if (maxrows >= 0)
            {
                // Trimming deletes from the end down to index maxrows + 1 and accepts each
                // deletion, so maxrows + 1 rows remain. With 10 rows and maxrows 5, rows 9 to 6 go
                // and 6 stay; MaxRows 0 keeps one row.
                int endindex = resultTable.Rows.Count - 1;
                if (maxrows < resultTable.Rows.Count)       // MaxRows filled?
                {
                    for (int i = endindex; i > maxrows; i--)
                    {
                        resultTable.Rows[i].Delete();
                        resultTable.Rows[i].AcceptChanges();
                    }
                }
            }

            return resultTable;
        }

        /// <summary>
        /// Static, so it takes the provider from the factory instead of ProviderType; when the
        /// first result row is not a valid UTC row it returns TimeZoneClass.DateTime1970.
        /// </summary>
        public static DateTime ReadMinDateTime(FactoryInterface factInt , TableInfo tblInfo)
        {
            string tableName = GetTableName(factInt.Factory.ProviderType, tblInfo);
            string selString = "SELECT MIN(" + DataBaseDef.UTC + ") AS " + DataBaseDef.UTC + " FROM " + tableName;
            DataTable resultTable = Tables.ReadTable(factInt, selString, tableName,-1);
            if (!DataBase.IsFirstUtcRowValid(resultTable))
            {
                return TimeZoneClass.DateTime1970;
            }
            DataRow datatow = resultTable.Rows[0];
            DateTime dateTime = (DateTime)datatow[DataBaseDef.UTC];
            return dateTime;
        }

        /// <summary>
        /// Mirrors ReadMinDateTime with MAX, including the DateTime1970 result when the first row
        /// is not valid.
        /// </summary>
        public static DateTime ReadMaxDateTime(FactoryInterface factInt, TableInfo tblInfo)
        {
            string tableName = GetTableName(factInt.Factory.ProviderType , tblInfo);
            string selString = "SELECT MAX(" + DataBaseDef.UTC + ") AS " + DataBaseDef.UTC + " FROM " + tableName;
            DataTable resultTable = Tables.ReadTable(factInt, selString, tableName , -1);
            if (!DataBase.IsFirstUtcRowValid(resultTable))
            {
                return TimeZoneClass.DateTime1970;
            }
            DataRow datatow = resultTable.Rows[0];
            DateTime dateTime = (DateTime)datatow[DataBaseDef.UTC];
            return dateTime;
        }

        /// <summary>
        /// Builds one SELECT per table info, joined by UNION. Each part returns the description as
        /// a quoted literal plus the minimum of every other listed column, limited by the stored
        /// range through GetWhereString(). All parts are read in one query into datatable.
        /// </summary>
        public DataTable ReadMatrixTableOverViewToDelete(FactoryInterface factInt, List<SelectTableInfo> tblInfos, DataTable datatable)
        {
            string selectString = string.Empty;
            DataTable resultTable = null;
            // make selcet string of description and min(UTC), min(id)
            bool first = true;
            foreach(SelectTableInfo info in tblInfos )
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    selectString += " UNION ";
                }
                // Single quotes in the description are doubled so the literal stays one SQL
                // string; a null description becomes empty.
                string colString = "'" + (info.Description ?? string.Empty).Replace("'", "''") + "' AS Description, ";
                bool firstCol = true;
                foreach(String column in info.ColumnNames )
                {
                    // Description is skipped because it is already emitted as the literal.
                    if (column == "Description")
                        continue;

                    if (firstCol)
                        firstCol = false;
                    else
                        colString += ",";

                    colString += "Min(["+column+"])";
                }

                selectString = selectString + "SELECT " + colString + " FROM " + GetTableName(info);
                // where clause
                selectString = selectString + GetWhereString();
             }
            resultTable = Tables.ReadTable(factInt, selectString, datatable);

            return resultTable;
        }

        /// <summary>
        /// Combines the whole-second UTC column with the fraction in column 2 when hasFraction is
        /// set. TimCenW40x multiplies the fraction by 10, so 45 becomes 450 ms. WPD300XREC divides
        /// by 1000 and truncates, so 250000 becomes 250 ms. Other devices use it as milliseconds.
        /// Column 2 must hold an int or the cast throws; any exception is rethrown unchanged.
        /// </summary>
        private static DateTime GetFullDateTime(DataRow dataRow, DeviceTypeEnum deviceType, bool hasFraction)
        {
            DateTime utc;
            int millisec;
            try
            {
                utc = (DateTime)dataRow[DataBaseDef.UTC];
                if (hasFraction)
                {
                    millisec = (int)dataRow[2];

                    if (deviceType == DeviceTypeEnum.TimCenW40x)
                    {
                        millisec = (int)(millisec * 10.0);
                    }
                    else if (deviceType == DeviceTypeEnum.WPD300XREC)
                    {
                        millisec = (int)(millisec / 1000.0);
                    }
                    TimeSpan ts = new TimeSpan(0, 0, 0, 0, millisec);
                    utc = utc.Add(ts);
                    return utc;
                }
                else
                {
                    return utc;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Appends a row copying Description, Event, Unit and UTC0 from dataRow, with the given
        /// value and the source row's time plus its scaled fraction from GetFullDateTime.
        /// </summary>
        private static void AddNewRow(DataTable dataTable, DataRow dataRow, double dataValue, DeviceTypeEnum deviceType, bool hasFraction)
        {
            DataRow newRow = dataTable.NewRow();
            newRow["Description"] = dataRow["Description"];
            newRow[DataBaseDef.UTC] = GetFullDateTime(dataRow, deviceType, hasFraction);
            newRow["Value"] = dataValue;
            newRow[DataBaseDef.Event] = dataRow[DataBaseDef.Event];
            newRow[DataBaseDef.Unit] = dataRow[DataBaseDef.Unit];
            newRow[DataBaseDef.UTC0] = dataRow[DataBaseDef.UTC0];
            dataTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Variant with an explicit time: the UTC column gets it truncated to whole seconds and,
        /// when hasFraction is set, column 2 gets its unscaled millisecond part. Event is not
        /// copied in this variant.
        /// </summary>
        private static void AddNewRow(DataTable dataTable, DataRow dataRow,DateTime utc, double dataValue, DeviceTypeEnum deviceType, bool hasFraction)
        {
            DataRow newRow = dataTable.NewRow();
            newRow["Description"] = dataRow["Description"];
            newRow[DataBaseDef.UTC] = new DateTime(utc.Year, utc.Month, utc.Day, utc.Hour, utc.Minute, utc.Second );
            if (hasFraction)
                newRow[2] = utc.Millisecond;
            newRow["Value"] = dataValue;
            newRow[DataBaseDef.Unit] = dataRow[DataBaseDef.Unit];
            newRow[DataBaseDef.UTC0] = dataRow[DataBaseDef.UTC0];
            dataTable.Rows.Add(newRow);
        }

        private string GetTableName(TableInfo tblInfo)
        {
            return GetTableName(ProviderType, tblInfo);
        }

        /// <summary>
        /// Static so the min and max readers can share it; a CSV provider sets the info's CSV flag
        /// before the name is built, and nothing here clears that flag.
        /// </summary>
        private static string GetTableName(ProviderTypeEnum providerType, TableInfo tblInfo)
        {
            if (providerType == ProviderTypeEnum.CSV)
            {
                tblInfo.CSV = true;
            }
            return tblInfo.GetTableNameFromInfo();
        }

        /// <summary>
        /// Reads one parameter's rows: the description literal first, then every other listed
        /// column in order. Callers index the result by position, taking the time from column 1,
        /// the fraction from column 2 and the value from column 3. Rows are filtered by
        /// GetWhereString(tblInfo, dispType) and sorted by tblInfo.OrderBy.
        /// </summary>
        public DataTable ReadSingleColumn(FactoryInterface factInt, SelectTableInfo tblInfo
                                        , DataTable matrixTable, DisplayType dispType)
        {
            string selString = string.Empty;
            string selectErlString = "'" + (tblInfo.Description ?? string.Empty).Replace("'", "''") + "' AS Description, ";
            bool first = true;
            for( int i=0;i<tblInfo.ColumnNames.Count;i++)
            {
                string columnName = tblInfo.ColumnNames[i];
                if ( columnName == "Description")
                    continue;
                if (first)
                    first = false;
                else
                    selectErlString += ",";
                selectErlString += " " + columnName;
            }

                string tableName = GetTableName(tblInfo);
            tableName = GetTableName(tblInfo);
            selString = "SELECT " + selectErlString + " FROM " + tableName;
            // make where clause
            selString += GetWhereString(tblInfo, dispType);
            selString = selString + " ORDER BY " + tblInfo.OrderBy;
            matrixTable = Tables.ReadTable(factInt, selString, matrixTable);
            // fill Unit column

            if (tblInfo.DeviceSpecific == ParameterGroupEnum.ALARMS || tblInfo.DeviceSpecific == ParameterGroupEnum.EVENTS)
            {
                // For alarms and events the Unit column is replaced by a config text chosen by
                // index 2*(Event-1)+Value, so event 3 with value 1 picks entry 5. Event must be a
                // short, Value a double, and the index must fall inside ConfigList.
                if (tblInfo.ConfigList.Count > 0)
                {
                    foreach (DataRow newRow in matrixTable.Rows)
                    {
                        short ev = (short)newRow[DataBaseDef.Event];
                        int val = (int)((double)newRow["Value"]);
                        int newIndex = 2 * (ev - 1) + val;
                        newRow[DataBaseDef.Unit] = tblInfo.ConfigList[newIndex];
                    }
                }
            }
            return matrixTable;
        }

        /// <summary>
        /// Returns the time in column 1 of the first row; the table must have at least one row.
        /// </summary>
        private static DateTime GetMatrixFirstUtc(DataTable matrixTable, TimeSpan deltaView)
        {
            DataRow newRow = matrixTable.Rows[0];
            DateTime utc = (DateTime)newRow[1];
            return utc;
        }

        /// <summary>
        /// Copies every source row into resultTable and keeps it only when its column 1 time lies
        /// within starttime and endtime inclusive. With addFraction, the scaled column 2 fraction
        /// is added first, using the same device factors as GetFullDateTime. A TimCenW40x row at
        /// 12:00:00 with fraction 5 becomes 12:00:00.050.
        /// </summary>
        private void AddTable(DeviceTypeEnum deviceType, System.Data.DataTable resultTable, DataTable dataTable,bool addFraction)
        {
            foreach (DataRow sourceRow in dataTable.Rows)
            {
                // Neue Zeile anlegen
                DataRow targetRow = resultTable.NewRow();
                // Datenwertezeile aus TimeList in die Tabelle kopieren
                targetRow.ItemArray = sourceRow.ItemArray;

                if (addFraction)
                {
                    int milli = (int)sourceRow[2];

                    if (deviceType == DeviceTypeEnum.TimCenW40x)
                    {
                        milli = (int)(milli * 10.0);
                    }
                    else if (deviceType == DeviceTypeEnum.WPD300XREC)
                    {
                        milli = (int)(milli / 1000.0);
                    }

                    TimeSpan ts = new TimeSpan(0, 0, 0, 0, milli);

                     DateTime dt = (DateTime)sourceRow[1];
                     targetRow[1] = dt.Add(ts);

                  }

                DateTime compareDate = (DateTime)targetRow[1];
                if (compareDate >= starttime && compareDate <= endtime)
                    resultTable.Rows.Add(targetRow);
            }
        }

        /// <summary>
        /// Reads one parameter and appends it to datatable, either row by row or condensed into
        /// deltaView intervals that start on a grid from startPoint and run while the interval
        /// start is before tblInfo.StopDateTime. Overview emits mean, min, max and mean per
        /// interval, or only the mean for DISTURB; Averaging emits the mean and other types emit
        /// the first value. The same datatable is returned.
        /// </summary>
        public DataTable ReadMatrixColumn(FactoryInterface factInt, SelectTableInfo tblInfo, DataTable datatable
                                        , DateTime startPoint, TimeSpan deltaView, DisplayType dispType, Boolean fillEmpty)
        {
            // The read goes into an empty clone with the same columns, so the caller's table only
            // receives the rows appended below.
            DataTable resultTable = datatable.Clone();
            DataTable matrixTable;

            try
            {
                // For DISTURB Overview with a logger interval at least as long as deltaView, rows
                // are read with the Samples where string, which drops the Source filter; dispType
                // itself stays Overview for the condensing below.
                if (tblInfo.DeviceSpecific == ParameterGroupEnum.DISTURB && dispType == DisplayType.Overview
                    && tblInfo.LoggerInterval.Ticks >= deltaView.Ticks)
                {
                    // If Disturb-Overview and LoggerInt < view Delta -> use samples display
                    resultTable = ReadSingleColumn(factInt, tblInfo, resultTable, DisplayType.Samples);
                }
                else
                {
                    resultTable = ReadSingleColumn(factInt, tblInfo, resultTable, dispType);
                }

                matrixTable = datatable;
                if (resultTable.Rows.Count == 0)
                {
                    return matrixTable;
                }

                // Alarms, events and disturbances carry a fraction in column 2 that is merged into
                // each time.
                bool addFraction = tblInfo.DeviceSpecific == ParameterGroupEnum.ALARMS || tblInfo.DeviceSpecific == ParameterGroupEnum.EVENTS
                                || tblInfo.DeviceSpecific == ParameterGroupEnum.DISTURB ;
                // A zero interval or fewer than two rows means no condensing: rows are copied by
                // AddTable, which also applies the stored range filter.
                if (deltaView.Ticks == 0 || resultTable.Rows.Count < 2)
                {
                    AddTable(tblInfo.DeviceType , matrixTable, resultTable , addFraction);
                    return matrixTable;
                }
                
                DataRow dataRow = resultTable.Rows[0];

                // Initialise
                int datatableIndex = 0;
                int difference = 0;

                DataRow newRow = resultTable.Rows[datatableIndex];

                DateTime dispUtc = startPoint ;
                DateTime nextUtc = GetFullDateTime(newRow, tblInfo.DeviceType, addFraction);
                DateTime newUtc;

                // Steps the interval start from startPoint until it is no longer before the first
                // row's time minus one interval. With startPoint 10:00, deltaView 1 min and a
                // first row at 10:05:30, dispUtc stops at 10:05, keeping the grid aligned to
                // startPoint.
                for (newUtc = nextUtc.Subtract(deltaView); dispUtc < newUtc; dispUtc = dispUtc.Add(deltaView))
                {

                }

                double powerdata;
                DateTime utcDate;
                double data, maxdata, mindata, lastData, actMean;
                // Successive rows insert
                while (dispUtc < tblInfo.StopDateTime)
                {
                    // actual row
                    dataRow = resultTable.Rows[datatableIndex];
                    newRow = dataRow;
                    powerdata = 0;
                    // A null value marks a gap: one interval and one row are skipped, and at the
                    // last row the loop ends.
                    if (newRow[3] == DBNull.Value)
                    {
                        dispUtc = dispUtc.Add(deltaView);
                        if (datatableIndex >= resultTable.Rows.Count - 1)
                            break;
                        datatableIndex += 1;
                        continue;
                    }
                    powerdata = (double)newRow[3];

                    utcDate = GetFullDateTime(newRow, tblInfo.DeviceType, addFraction);
                    nextUtc = utcDate;
                    // dispUtc now marks the end of the current interval; the first value seeds
                    // min, max and lastData, and the inner loop rereads the same row first, so it
                    // is also counted in the sum.
                    dispUtc = dispUtc.Add(deltaView);
                    data = 0;
                    difference = 0;
                    lastData = powerdata;
                    maxdata = lastData; mindata = lastData;

                    // Gathers the rows whose times are before the interval end: each is summed,
                    // counted in difference and folded into min and max. The index moves on only
                    // while the interval end is still past the row's time. At the last row the
                    // index steps past it and the loop stops.
                    while (dispUtc > nextUtc)
                    {
                        // Is there another row
                        if (datatableIndex < resultTable.Rows.Count - 1)
                        {
                            // read next row
                            newRow = resultTable.Rows[datatableIndex];
                            nextUtc = GetFullDateTime(newRow, tblInfo.DeviceType, addFraction);
                            // A new Value had arrived
                            // Long Distortion Time -> fill up gaps
                            if (newRow[3] == DBNull.Value) //  fill up gaps
                            {
                                datatableIndex += 1;    // get next row
                                continue;
                            }

                            powerdata = (double)newRow[3];
                            data += powerdata;
                            difference++;
                            if (powerdata < mindata)
                                mindata = powerdata;
                            if (powerdata > maxdata)
                                maxdata = powerdata;

                            if (dispUtc > nextUtc)
                            {
                                datatableIndex += 1;    // get next row
                            }
                            // no display of short disturbances as independent disturbance 
                            if (tblInfo.DeviceSpecific == ParameterGroupEnum.DISTURB)
                            {
                                // For DISTURB the interval end is set to the row's time, which
                                // ends this inner loop after the current value and shifts later
                                // intervals onto that time.
                                dispUtc = nextUtc;
                            }
                        }
                        else
                        {
                            datatableIndex += 1;    // there is no row for further proceeding, get next time range
                            // In dieser Zeiteinheit ist kein Messpunkt
                            break;
                        }
                    }

                    // An interval with no counted value emits nothing; the outer loop then tries
                    // the next interval with the same row.
                    if (difference != 0)
                    {
                        // difference counts the summed values, so the mean is data/difference:
                        // values 2, 4 and 9 give 5.
                        actMean = lastData;
                        if (difference > 0)
                            actMean = data / difference;

                        switch (dispType)
                        {
                            // Overview writes the time of the interval's first row, fraction
                            // included, into the source row; hasFraction is passed as false so
                            // that fraction is not added twice.
                            case DisplayType.Overview:
                               // leave while() for displaying information with min/max
                                dataRow[1] = utcDate;
                                if (difference != 0)
                                {
                                    if (tblInfo.DeviceSpecific == ParameterGroupEnum.DISTURB)	// forget with min, max
                                    {
                                        AddNewRow(matrixTable, dataRow, actMean , tblInfo.DeviceType , false); // An die Matrix anhängen
                                    }
                                    else
                                    {
                                        AddNewRow(matrixTable, dataRow, actMean , tblInfo.DeviceType , false); // An die Matrix anhängen
                                        AddNewRow(matrixTable, dataRow, mindata, tblInfo.DeviceType , false); // An die Matrix anhängen
                                        AddNewRow(matrixTable, dataRow, maxdata, tblInfo.DeviceType , false); // An die Matrix anhängen
                                        AddNewRow(matrixTable, dataRow, actMean, tblInfo.DeviceType , false); // An die Matrix anhängen
                                    }
                                }
                                break;
                            // Averaging stamps the mean at the interval end, with the millisecond
                            // part written into column 2 when addFraction is set.
                            case DisplayType.Averaging:
                                if (difference > 0)
                                    AddNewRow(matrixTable, newRow, dispUtc, actMean, tblInfo.DeviceType, addFraction);
                                else
                                    AddNewRow(matrixTable, newRow, dispUtc, lastData, tblInfo.DeviceType, addFraction);
                                break;
                            default:
                                // Samples, Difference and any other type emit the interval's first
                                // value, stamped at the interval end.
                                AddNewRow(matrixTable, newRow, dispUtc, lastData, tblInfo.DeviceType, addFraction);
                                break;
                        }

                        // keine Zeilen mehr zu verarbeiten
                        if (datatableIndex >= resultTable.Rows.Count - 1)
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
            return matrixTable;
        }

        /// <summary>
        /// Overview variant that reduces each interval to its range: it emits the min/max midpoint,
        /// min, max and the midpoint again, stamped at the interval start. Intervals run on a grid
        /// from startPoint, aligned as in ReadMatrixColumn, up to the earlier of the last row's
        /// time and tblInfo.StopDateTime.
        /// </summary>
        public DataTable ReadMatrixColumnOverView(FactoryInterface factInt, SelectTableInfo tblInfo, DataTable datatable
                                                    , DateTime startPoint, TimeSpan deltaView)
        {
            DataTable resultTable = null;
            DataTable matrixTable = null;


            try
            {
                // The rows are read into a clone, so datatable only receives the appended summary
                // rows.
                resultTable = datatable.Clone();
                matrixTable = datatable;
                ReadSingleColumn(factInt , tblInfo, resultTable, DisplayType.Overview);
                if (resultTable.Rows.Count == 0)
                {
                    return matrixTable;
                }

                bool addFraction = tblInfo.DeviceSpecific == ParameterGroupEnum.ALARMS || tblInfo.DeviceSpecific == ParameterGroupEnum.EVENTS
                                || tblInfo.DeviceSpecific == ParameterGroupEnum.DISTURB;

                DataRow dataRow = resultTable.Rows[0];

                // Initialise
                int datatableIndex = 0;
                DataRow newRow = resultTable.Rows[datatableIndex];

                DateTime dispUTC = startPoint;
                DateTime nextUTC = (DateTime)newRow[1];
                DateTime fistUTC = nextUTC.Subtract(deltaView);
                DataRow lastRow = resultTable.Rows[resultTable.Rows.Count - 1];
                DateTime lastUtc = (DateTime)lastRow[1];
                if (tblInfo.StopDateTime < lastUtc)
                    lastUtc = tblInfo.StopDateTime;
                // Steps to the first grid point at or after the first row's time minus one
                // interval.
                while (dispUTC < fistUTC)
                {
                    dispUTC = dispUTC.Add(deltaView);
                }

                while (dispUTC < lastUtc)
                {
                    DateTime pointUTC = dispUTC;
                    // pointUTC keeps the interval start for the time stamp while dispUTC becomes
                    // the interval end.
                    dispUTC = dispUTC.Add(deltaView);
                    double data;

                    newRow = resultTable.Rows[datatableIndex];
                    // A null value skips the row without emitting anything; the interval has
                    // already advanced.
                    if (newRow[3] == DBNull.Value)
                    {
                        // a gap: no point for this interval, go on with the next row
                        if (datatableIndex >= resultTable.Rows.Count - 1)
                            break;
                        datatableIndex += 1;
                        continue;
                    }
                    data = (double)newRow[3];
                    double mindata = data, maxdata = data;
                    // Moves through rows while their times are not after the interval end or
                    // lastUtc, folding each non-null value into min and max; it stops once the
                    // index reaches the last row.
                    while (dispUTC >= nextUTC && nextUTC <= lastUtc)
                    {
                        datatableIndex += 1;

                        if (datatableIndex >= resultTable.Rows.Count - 1)
                            break;

                        dataRow = resultTable.Rows[datatableIndex];
                        newRow = resultTable.Rows[datatableIndex];
                        nextUTC = (DateTime)newRow[1];
                        if (newRow[3] == DBNull.Value) //  fill up gaps
                            continue;
                        data = (double)newRow[3];
                        if (data < mindata)
                            mindata = data;
                        if (data > maxdata)
                            maxdata = data;
                    }
                    // Mean value betwwen max and min
                    double mean = (mindata + maxdata) / 2.0;
                    // The midpoint is not an average of all values: a min of 2 and a max of 8 give
                    // 5 whatever lies between. The interval start is written into the source row
                    // so AddNewRow copies it, and with addFraction that row's column 2 fraction is
                    // added on top.
                    dataRow[1] = pointUTC;
                    AddNewRow(matrixTable, dataRow, mean , tblInfo.DeviceType , addFraction);
                    AddNewRow(matrixTable, dataRow, mindata , tblInfo.DeviceType , addFraction);
                    AddNewRow(matrixTable, dataRow, maxdata , tblInfo.DeviceType , addFraction);
                    AddNewRow(matrixTable, dataRow, mean , tblInfo.DeviceType , addFraction);
                }
            }
            catch
            {
                throw;
            }

            return matrixTable;
        }
        
    }
}
