/*
 * Gives callers one object for creating, reading, writing and removing device data tables, and for
 * reading time ranges from them. Work is passed to a RootInfo connection, the Tables helpers and
 * WhereClause. Nearly every method first calls InitRootConnection with the current settings, so a
 * change to DataBaseSettings applies to the next call. A DbCache keyed by table name holds table
 * existence, the largest ID and the last row. It is filled by CreateTable, TableExists,
 * UpdateConfigTable and WriteTable, and cleared by DropTable and DeleteTable, so reads can skip
 * the database when caching is on. Most failures are logged and rethrown as a DataBaseException
 * through ThrowDataBaseException.
 */
namespace RennoMex.Data
{
    #region Using
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;

    using RennoMex.CommonLib;
    #endregion
    #region DataBase
    [Serializable]
    public class DataBase
	{
		#region Fields
		/// <summary>
		/// The watches are static, so timings are shared by every DataBase instance. Each timed
		/// method calls Continue on its watch before its work and Stop after it.
		/// </summary>
		public static StopWatch WriteWatch = new StopWatch();
        public static StopWatch ReadWatch = new StopWatch();
		public static StopWatch ExistWatch = new StopWatch();
		public static StopWatch MaxIdWatch = new StopWatch();
		public static StopWatch LastRowWatch = new StopWatch();

        /// <summary>
        /// Holds the connection, the factories and the NewDeviceDataTable delegate. Most members
        /// below forward to it.
        /// </summary>
        private RootInfo rootinfo;
        private DataBaseSettings databasesettings;
		/// <summary>
		/// Per-table cache of existence, largest ID and last row. It is only consulted or updated
		/// while Enabled is true.
		/// </summary>
		private DbCache dbcache;

		#endregion
		#region Properties
		public ProviderTypeEnum ProviderType { get { return this.databasesettings.ProviderType; } }
		public MySqlAssemblyFactory AssemblyFactory
		{
			get { return this.rootinfo.AssemblyFactory; }
		}
        public RootInfo RootInfo
        {
            get { return rootinfo; }
        }

		public DataBaseFactory DataBaseFactory
		{
			get { return rootinfo.DataBaseFactory; }
		}

        public FactoryInterface FactoryInterface
        {
            get { return this.rootinfo.RootInterface; }
        }


        public DataBaseSettings DataBaseSettings
		{
			get { return this.databasesettings; }
			set { this.databasesettings = value; }
		}

		/// <summary>
		/// Forwards straight to the cache. Turning it off leaves the cached entries in place, and
		/// they are read again if it is turned back on.
		/// </summary>
		public bool CachingEnabled
		{
			get { return this.dbcache.Enabled;}
			set { this.dbcache.Enabled = value;}
		}
		#endregion
		#region Construction

		/// Data Information needed for Reading and Writing the Data Base
		/// <param name="DataBaseSettings">DataBaseSettings</param>
		/// 
		/// Delegate required by the DataBase to return a new empty Data Table.
		/// <param name="newDeviceDataTable">NewDeviceDataTable</param>
        public DataBase(DataBaseSettings DataBaseSettings, NewDeviceDataTable newDeviceDataTable)
		{
			// The settings are only stored here. No connection is opened until a method calls
			// InitRootConnection.
			this.databasesettings = DataBaseSettings;
			this.rootinfo = new RootInfo();
			this.rootinfo.NewDeviceDataTable = newDeviceDataTable;

			this.dbcache = new DbCache();
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Builds the empty table through the delegate given to the constructor, so the column
		/// layout comes from the caller.
		/// </summary>
		public DataTable NewDataTable(TableInfo tblInfo)
		{
			DataTable newdatatable = this.rootinfo.NewDeviceDataTable(tblInfo);
			return newdatatable;
		}

		/// <summary>
		/// Used for single-value results such as MIN(UTC) and MAX(UTC). An aggregate over an empty
		/// table yields one row whose UTC is DBNull, so both the no-row case and the DBNull case
		/// count as invalid. The table must have a UTC column.
		/// </summary>
		internal static bool IsFirstUtcRowValid(DataTable Table)
		{
			if (Table.Rows.Count == 0)
				return false;

			DataRow dr = Table.Rows[0];
			if (dr["UTC"] == null)
				return false;
			if (dr["UTC"].GetType() == typeof(System.DBNull))
				return false;
			return true;
		}
		
        /// <summary>
        /// This checks to see if the root table exists and creates it if it doesn't
        /// </summary>
        private void CheckRootAvailable()
        {
			// Opens the connection before checking for the root table. The root table is created
			// only when it does not already exist, so repeated calls are harmless.
			this.rootinfo.InitRootConnection(this.databasesettings);

            if (this.rootinfo.RootTableExists())
                return;

            this.rootinfo.CreateRootTable();
        }


        /// <summary>
        /// Checks to see if the table exists
        /// </summary>
        public bool TableExists(TableInfo tblInfo)
        {
            // A null TableInfo reports false instead of throwing.
            if (tblInfo == null)
                return false;

            // The flag must be set before the name is built, because GetTableNameFromInfo appends
            // ".csv" when CSV is true. Otherwise the cache key and the database lookup would use a
            // different name.
            if (this.ProviderType == ProviderTypeEnum.CSV)
                tblInfo.CSV = true;

            ExistWatch.Continue();
            string tablename = this.rootinfo.GetTableName(tblInfo);
			this.rootinfo.InitRootConnection(databasesettings);
			// A cache hit answers true without touching the database. A miss never answers false
			// by itself, because the database is always asked next.
			if (this.dbcache.Enabled)
            {
				if (this.dbcache.Exists(tablename))
                {
                    ExistWatch.Stop();
                    return true;
                }
            }

            bool ret = rootinfo.TableExists(tblInfo);
            if (this.dbcache.Enabled)
            {
                // Only existing tables are cached, so a table created later by other means is
                // still found.
                if (ret)
                    dbcache.AddTable(tablename);
            }
            ExistWatch.Stop();
            return ret;
        }

        /// <summary>
        /// The table counts as empty whenever GetTableMaxId returns a negative value. That includes
        /// -1 when the max-ID query fails, not only when the table has no rows.
        /// </summary>
        public bool IsTableEmpty(TableInfo tblInfo)
        {
            long id = this.GetTableMaxId(tblInfo);
            if (id < 0)
                return true;

            return false;
        }


        /// <summary>
		/// Creates a new table defined by the Table Info.
		/// 
		/// If the root table doesn't exist it will be created here first.
		/// </summary>
		/// <param name="tblInfo">TableInfo</param>
        public void CreateTable(TableInfo tblInfo)
        {
            try
            {
				// CheckRootAvailable opens the connection again. The root table must exist before
				// the device table is created in it.
				this.rootinfo.InitRootConnection(databasesettings);
                CheckRootAvailable();
                this.rootinfo.CreateTable(tblInfo);

                if (dbcache.Enabled)
                {
                    string tablename = this.rootinfo.GetTableName(tblInfo);
                    dbcache.AddTable(tablename);
                }
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Wraps any other exception, logs it with the "Create Table" label and throws it
                // as a DataBaseException. Exceptions that are already DataBaseException are
                // rethrown unchanged by the catch above.
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Create Table");
            }
        }


        public void DropTable(TableInfo tblInfo)
        {
            try
            {
                // The cache entry is removed before the drop is attempted, so it is gone even if
                // the drop then fails.
                if (this.dbcache.Enabled)
                {
                    string strTablename = this.rootinfo.GetTableName(tblInfo);
                    this.dbcache.DeleteTable(strTablename);
                }

                this.rootinfo.InitRootConnection(this.databasesettings);
              
                this.rootinfo.DropTable(tblInfo);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Drop table");
            }
        }

        public void DeleteTable(TableInfo tblInfo, ref WhereClause whereclause)
        {
            try
            {
                // The WHERE clause turns into a DELETE statement for this table. The cache entry
                // is removed afterwards, so the next TableExists, max-ID or last-row query goes to
                // the database.
                string strSqlDelete = whereclause.GetDataTableDeleteSqlString(tblInfo);

                this.rootinfo.InitRootConnection(this.databasesettings);
                Tables.DeleteTable(this.rootinfo.RootInterface, strSqlDelete);

				if (this.dbcache.Enabled)
				{
                    string tablename = this.rootinfo.GetTableName(tblInfo);
					this.dbcache.DeleteTable(tablename);
				}
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Delete Table");
            }
        }

        /// <summary>
        /// Exectues any sql types of commands, not used for inserting or returning a table
        /// </summary>
        /// <param name="SqlStr">Sql Command</param>
        public void SqlCommand(string SqlStr)
        {
            try
            {
                this.rootinfo.InitRootConnection(this.databasesettings);
                FactoryInterface factInterface = this.rootinfo.RootInterface;
                // Runs the text as given. The result of the command is not returned.
                Tables.SqlCommand(rootinfo.RootInterface, SqlStr);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                // No table is involved here, so a blank TableInfo is passed only to fill in the
                // exception and the log entry.
                TableInfo tblInfo = new TableInfo();
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Sql Command");
            }
        }

        /// <summary>
		/// Reads a table from a Sql Command
		/// </summary>
		/// <param name="SqlStr">Sql Command</param>
		/// <param name="TableName">Table Name</param>
		/// <param name="maxRows">Maxiumus number of rows returned (-1 = unlimited)</param>
		/// <returns>DataTable</returns>
		public DataTable ReadTable(string SqlStr, string TableName, int maxRows)
        {
            DataTable Table = null;

            try
            {
                ReadWatch.Continue();
                this.rootinfo.InitRootConnection(databasesettings);
                // maxRows is passed through to Tables.ReadTable. The doc comment above gives -1 as
                // no limit.
                Table = Tables.ReadTable(this.rootinfo.RootInterface, SqlStr, TableName, maxRows);
                ReadWatch.Stop();
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, new TableInfo(), "Read table");
            }

            return Table;
        }

        /// <summary>
        /// Reads a table based on the tablename in a Table Info.
        /// </summary>
        /// <param name="tblInfo">Tbale Info, enough information to read a data base table</param>
        /// <returns>DataTable</returns>
        public DataTable ReadTable(TableInfo tblInfo, int maxRows)
        {
            DataTable Table = null;

            try
            {
                ReadWatch.Continue();
                string TableName = this.rootinfo.GetTableName(tblInfo);
                // The table name is joined straight into the SQL text.
                string SqlStr = "SELECT * FROM " + TableName;
                this.rootinfo.InitRootConnection(databasesettings);
                Table = Tables.ReadTable(this.rootinfo.RootInterface, SqlStr, TableName, -1);
                ReadWatch.Stop();
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read table");
            }

            return Table;
        }

        public DataTable ReadTable(TableInfo tblInfo, DataTable Table)
        {
            DataTable Table2 = null;

            try
            {
                ReadWatch.Continue();
                string TableName = this.rootinfo.GetTableName(tblInfo);
                string SqlStr = "SELECT * FROM " + TableName;
                this.rootinfo.InitRootConnection(databasesettings);
                // This overload passes the caller's DataTable to Tables.ReadTable, so the rows are
                // read into that table's layout.
                Table2 = Tables.ReadTable(this.rootinfo.RootInterface, SqlStr, Table);
                ReadWatch.Stop();
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read table");
            }

            return Table2;
        }

        /// <summary>
        /// Gets the DataBase Max ID which is inherent in the database
        /// </summary>
		private int GetTableMaxId(TableInfo tblInfo)
		{
			// -1 is the value meaning "no ID". It is returned when the lookup fails, and a cache
			// value below 0 is treated as not cached.
			int Maxid = -1;
			
			try
			{
										
				MaxIdWatch.Continue();
				
				string tablename = this.rootinfo.GetTableName(tblInfo);
				int Current = 0;

				this.rootinfo.InitRootConnection(databasesettings);
				if (this.dbcache.Enabled)
				{
					// A cached value of 0 or more is returned at once. A negative value falls
					// through to the database query.
					Maxid = this.dbcache.GetMaxId(tablename);
					Current = Maxid;
					if (Maxid >= 0)
					{
						MaxIdWatch.Stop();
						return Maxid;
					}
				}
                try
                {
                    // Any failure of this query, including a missing table, returns -1 instead of
                    // being wrapped. IsTableEmpty and ReadLastRow rely on that value.
                    Maxid = Tables.GetTableMaxId(this.rootinfo.RootInterface, tablename);
                }
                catch (Exception)
                {
                    return -1;
                }

				if (Maxid != Current)
				{
					if (Current >= 0)
						Current = Maxid;
				}
				MaxIdWatch.Stop();
			}
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Get max ID");
            }

			return Maxid;
		}
		public DataRow ReadLastRow(TableInfo tblInfo)
		{
			DataRow Row = null;

			try
			{
				LastRowWatch.Continue();
                string TableName = this.rootinfo.GetTableName(tblInfo);

                // A cached last row avoids both the max-ID query and the row read.
                if (this.dbcache.Enabled)
                {
                    Row = this.dbcache.GetLastRow(TableName);
                    if (Row != null)
                    {
                        LastRowWatch.Stop();
                        return Row;
                    }
                }

                // The row is fetched by its ID. When the max-ID lookup returns -1, that value is
                // passed on to Tables.ReadLastRow unchanged.
                int maxid = this.GetTableMaxId(tblInfo);

                
                this.rootinfo.InitRootConnection(databasesettings);
                Row = Tables.ReadLastRow(this.rootinfo.RootInterface, TableName, maxid);
				LastRowWatch.Stop();
			}
			catch (DataBaseException)
			{
				throw;
			}
			catch (Exception e)
			{
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read last row");
			}

			return Row;
		}

        public DateTime GetUtcFromLastRow(DataRow lastRow, TableInfo tblInfo)
        {
            // A missing UTC throws a DataBaseException with ErrorCode.InvalidTable. Otherwise the
            // value is cast straight to DateTime.
            if (lastRow.IsNull("UTC"))
            {
                DataBaseException.ThrowDataBaseException(tblInfo, ErrorCode.InvalidTable, "UTC");
                return new DateTime(3000, 1, 1);
            }
            return (DateTime)lastRow["UTC"];
        }

        /// <summary>
        /// This routine returns all of the Utc column information from a table.  It is meant for time crunching only.
        /// </summary>
        public DataTable ReadUtcColumn(SelectTableInfo tblInfo, DateTime UtcMin, DateTime UtcMax)
        {
            // Replaces any column list the caller set, so only ID and UTC are selected. The local
            // table's column types match: ID as Int32 and UTC as DateTime.
            tblInfo.ColumnNames = new List<string>();
            tblInfo.ColumnNames.Add("ID");
			tblInfo.ColumnNames.Add("UTC");
            // This call is outside the try block, so a connection failure here is not wrapped as a
            // DataBaseException.
            this.rootinfo.InitRootConnection(this.databasesettings);

			DataTable Table = new DataTable();
			DataColumn cId = new DataColumn("ID", typeof(System.Int32));
			DataColumn cUtc = new DataColumn("UTC", typeof(DateTime));
			Table.Columns.Add(cId);
			Table.Columns.Add(cUtc);

            try
            {
			    WhereClause whereclause = new WhereClause();
				whereclause.EndTime = UtcMax;
				whereclause.StartTime = UtcMin;
			    whereclause.ProviderType = this.ProviderType;

			    // The time limits go into the WhereClause together with the provider type, so the
			    // SQL is built for that provider.
			    Table = whereclause.ReadTableWithRestrictions(this.rootinfo.RootInterface, tblInfo, Table);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read Utc column");
            }


            return Table;
        }

        public DateTime ReadMinDateTime(TableInfo tblInfo)
        {
            DateTime dt = new DateTime();

            string tablename = this.rootinfo.GetTableName(tblInfo);
            // The table name is joined into the SQL, and the result column is aliased to UTC so
            // IsFirstUtcRowValid can check it.
            string SqlStr = "SELECT MIN(UTC) AS UTC FROM " + tablename;

            this.rootinfo.InitRootConnection(databasesettings);

            try
            {
                DataTable Table = Tables.ReadTable(this.rootinfo.RootInterface, SqlStr, tablename, -1);
                // An empty table, or one whose UTC values are all null, returns
                // TimeZoneClass.DateTime1970 instead of throwing.
                if (!IsFirstUtcRowValid(Table))
                    return TimeZoneClass.DateTime1970;

                DataRow dr = Table.Rows[0];
                dt = (DateTime)dr["UTC"];
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read Min DateTime");
            }

            return dt;
        }

        public bool ReadUtcRange(TableInfo tblInfo, ref DateTime UtcMin, ref DateTime UtcMax)
        {
            // The range comes from the table's entry in the root table, not from the data rows.
            // With no entry, false is returned and both ref arguments keep the caller's values.
            DataTable Rng = this.rootinfo.ReadRootTable(tblInfo);
            if (Rng.Rows.Count == 0)
                return false;

            DataRow dr = Rng.Rows[0];
            UtcMin = (DateTime)dr["UtcMin"];
            UtcMax = (DateTime)dr["UtcMax"];
            return true;
        }

        public void UpdateOperatorConfigTable(TableInfo tblInfo, DataTable newCfgTable, int lastSeqNumber)
        {
             string tablename = this.rootinfo.GetTableName(tblInfo);
            // This read happens outside the try block, so its failures are not wrapped.
            DataTable cfgTable = this.rootinfo.ReadTable(tblInfo, -1);

            // With no stored rows, newCfgTable is written as the whole configuration. Otherwise
            // newCfgTable is not used, and only FileId on the last stored row changes.
            if (cfgTable.Rows.Count == 0)
            {
                this.WriteTable(tblInfo, newCfgTable);
                return;
            }

            DataRow dr = cfgTable.Rows[cfgTable.Rows.Count - 1];
            dr["FileId"] = lastSeqNumber;

            try
            {
                this.rootinfo.UpdateTableDirect(tblInfo, cfgTable);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Update operator config table");
            }
        }

        public void UpdateConfigTable(TableInfo tblInfo, DateTime lastLoggedDateTime, int lastSeqNumber)
        {
            try
            {
                string strTablename = this.rootinfo.GetTableName(tblInfo);
                DataTable cfgTable = this.rootinfo.ReadTable(tblInfo, -1);
                // Closes each row's period one second before the next row starts. For example, if
                // row 2 has UTC 10:00:00, row 1 gets TimeEnd 09:59:59. The loop starts at 1, so a
                // single row skips it.
                for (int i = 1; i < cfgTable.Rows.Count; i++)
                {
                    DataRow dr1 = cfgTable.Rows[i - 1];
                    DataRow dr2 = cfgTable.Rows[i];
                    DateTime dtutc = (DateTime)dr2["UTC"];
                    dr1["TimeEnd"] = dtutc.AddSeconds(-1);
                }

                // The last row ends at the last logged time. An empty table makes this index -1,
                // and the resulting exception is rethrown as a DataBaseException.
                DataRow dr = cfgTable.Rows[cfgTable.Rows.Count - 1];
                dr["TimeEnd"] = lastLoggedDateTime;
                dr["FileId"] = lastSeqNumber;
                this.rootinfo.UpdateTableDirect(tblInfo, cfgTable);

                // After the update, the cache is set from the last row, so later max-ID and
                // last-row queries see it. ID must hold an Int32 for this cast.
                int maxid = (int)dr["ID"];
                if (dbcache.Enabled)
                {
                    dbcache.SetMaxId(strTablename, maxid);
                    dbcache.SetLastRow(strTablename, dr);
                }
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Update config table");
            }
        }

		/// <param name="tblInfo">Table Info which contains the Table Name</param>
		public int ReadMaxID(TableInfo tblInfo)
		{
			// Builds the name from TableInfo itself rather than through rootinfo, so the CSV flag
			// set by TableExists affects it only if it was already set on this object.
			string tablename = tblInfo.GetTableNameFromInfo();
			int numOfRows = -1;

			// The cache is read even when caching is off, but its value is used only when caching
			// is on and the value is 0 or more.
			int currentcacheval = dbcache.GetMaxId(tablename);
			if (dbcache.Enabled && currentcacheval >= 0)
				numOfRows = currentcacheval;
			else
			{
				numOfRows = this.rootinfo.ReadMaxID(tablename);
			}

			return numOfRows;
		}
        
        public void UpdateTable(TableInfo tblInfo, DataTable Table)
        {
            try
            {
				this.rootinfo.InitRootConnection(databasesettings);

				// Updates through RootInfo's locked update, unlike UpdateConfigTable and
				// UpdateOperatorConfigTable, which call UpdateTableDirect.
				this.rootinfo.UpdateTableWithLock(tblInfo, Table);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Update table");
            }
        }

        public DateTime ReadMaxDateTime(TableInfo tblInfo)
        {
            DateTime dt = new DateTime();
            string tablename = this.rootinfo.GetTableName(tblInfo);
            string SqlStr = "SELECT MAX(UTC) AS UTC FROM " + tablename;

            this.rootinfo.InitRootConnection(databasesettings);

            try
            {
                DataTable Table = Tables.ReadTable(this.rootinfo.RootInterface, SqlStr, tablename, -1);
                // Like ReadMinDateTime, a table with no valid UTC returns
                // TimeZoneClass.DateTime1970.
                if (!IsFirstUtcRowValid(Table))
                    return TimeZoneClass.DateTime1970;

                DataRow dr = Table.Rows[0];
                dt = (DateTime)dr["UTC"];
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read Max DateTime");
            }

            return dt;
        }

        public int ReadNumOfRows(TableInfo tblInfo, DateTime MinUtc, DateTime MaxUtc)
        {
            int numOfRows = 0;
            try
            {
                string tablename = this.rootinfo.GetTableName(tblInfo);
                string strMinUtc = DataBaseFactory.GetSqlDateTime(MinUtc, this.ProviderType);
                string strMaxUtc = DataBaseFactory.GetSqlDateTime(MaxUtc, this.ProviderType);
                // The bounds are turned into date literals for the current provider, and both ends
                // are inclusive.
                string SqlStr = ("SELECT MIN(ID) AS MinID, MAX(ID) AS MaxId FROM " + tablename + " WHERE (UTC >= " + strMinUtc + " AND UTC <= " + strMaxUtc + ")");

                this.rootinfo.InitRootConnection(this.databasesettings);

                DataTable Table = Tables.ReadTable(this.rootinfo.RootInterface, SqlStr, tablename, -1);
                if (Table.Rows.Count == 0)
                    return 0;

                DataRow dr = Table.Rows[0];
                // When no row falls in the range, MIN and MAX come back as DBNull and the count is
                // 0.
                if (dr.IsNull(0) || dr.IsNull(1))
                    return 0;

                // The result is the ID span, not a row count. For example, matching IDs 5 to 12
                // give 12 - 5 = 7, and one matching row gives 0. Both columns must be Int32.
                numOfRows = (int)dr[1] - (int)dr[0];
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read num of rows");
            }

            return numOfRows;
        }

		

        public void WriteTable(TableInfo tblInfo, DataTable Table)
        {
            try
            {
                WriteWatch.Continue();
                string tablename = this.rootinfo.GetTableName(tblInfo);
                // The cache is updated from the incoming table's last row before the append, so it
                // changes even if the append later fails. An empty table leaves the cache as it
                // was. The last row's ID must be an Int32.
                if (this.dbcache.Enabled)
                {
                    int currentmaxid = 0;
                    int maxrows = Table.Rows.Count - 1;
                    if (maxrows >= 0)
                    {
                        DataRow dr = Table.Rows[maxrows];
                        currentmaxid = (int)dr["ID"];
                        this.dbcache.SetMaxId(tablename, currentmaxid);
                        this.dbcache.SetLastRow(tablename, dr);
                    }
                }

                this.rootinfo.InitRootConnection(this.databasesettings);
                this.rootinfo.AppendTable(tblInfo, Table);
                WriteWatch.Stop();
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Write table");
            }
        }
        
        public bool GetTableInfoForSelection(TableInfo tblInfo, ref WhereClause whereclause)
        {
            bool read = false;
            try
            {
                this.rootinfo.InitRootConnection(this.databasesettings);

                // The WhereClause reads the selection information for tblInfo. The method returns
                // its result, which stays false if an exception is thrown.
                read = whereclause.ReadTableInfoForSelection(this.rootinfo.RootInterface, tblInfo);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Get table info for selection");
            }

            return read;
        }

        public DataTable ReadTableWithRestrictions(TableInfo tblInfo, ref WhereClause whereclause, DataTable datatable)
        {
            DataTable Table = null;
            try
            {
                ReadWatch.Continue();
                this.rootinfo.InitRootConnection(this.databasesettings);

                Table = whereclause.ReadTableWithRestrictions(this.rootinfo.RootInterface, tblInfo, datatable);
                ReadWatch.Stop();
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read table");
            }

            return Table;
        }

        public DataTable ReadMatrixTable(List<SelectTableInfo> tblInfos, ref WhereClause whereclause, 
            DataTable datatable, DateTime StartPoint, TimeSpan DeltaView, WhereClause.DisplayType DispType)
        {
            DataTable Table = null;
            SelectTableInfo errorTableInfo = null;
            try
            {
                // Each SelectTableInfo is read by ReadMatrixColumn into the same datatable, and
                // the table returned by the last call is kept. An empty list returns null.
                // errorTableInfo records the entry being read, so a failure is reported against
                // that table.
                foreach (SelectTableInfo tblInfo in tblInfos)
                {
                    errorTableInfo = tblInfo;
                    Table = whereclause.ReadMatrixColumn(this.rootinfo.RootInterface, tblInfo, datatable, StartPoint, DeltaView, DispType, false);
                }
			}
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, errorTableInfo, "Read Table");
            }

            return Table;
        }

        public DataTable ReadMatrixTableOverView(List<SelectTableInfo> tblInfos, ref WhereClause whereclause,
         DataTable datatable, DateTime StartPoint, TimeSpan DeltaView)
        {
            DataTable Table = null;
            SelectTableInfo errorTableInfo = null;
            try
            {
                foreach (SelectTableInfo tblInfo in tblInfos)
                {
                    errorTableInfo = tblInfo;
                    //alarms and events always return actual data
                    switch (tblInfo.DeviceSpecific)
                    {
                        // Alarm and event columns use a zero span and Samples mode, so they show
                        // single entries even in the overview.
                        case ParameterGroupEnum.ALARMS:
                        case ParameterGroupEnum.EVENTS:
                            TimeSpan DeltaViewZero = new TimeSpan(0);
                            Table = whereclause.ReadMatrixColumn(this.rootinfo.RootInterface, tblInfo, 
                                datatable, StartPoint, DeltaViewZero, WhereClause.DisplayType.Samples, false);
                            break;
                        default:
                            Table = whereclause.ReadMatrixColumn(this.rootinfo.RootInterface, tblInfo, 
                                datatable, StartPoint, DeltaView, WhereClause.DisplayType.Overview, false);
                            break;
                    }
                }
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, errorTableInfo, "Read Table");
            }

            return Table;
        }

        public DataTable GetTableList(TableInfo tblInfo)
        {
            DataTable Table = null;
            try
            {
                this.rootinfo.InitRootConnection(this.databasesettings);
                Table = this.rootinfo.ReadRootTable(tblInfo);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Get Table list");
            }

            return Table;
        }


        public bool IsDataBaseValid()
        {
            try
            {
                // Any exception, including a failure to connect, is reported as false.
                this.rootinfo.InitRootConnection(this.databasesettings); //possible problem if it is the root table that is missing
                return this.rootinfo.RootTableExists();
            }
            catch (Exception)
            {
                return false;
            }
        }


        public ObservableCollection<string> GetDataBases(string Path)
        {
			// Lists the databases found under Path through the factory and the root interface.
			ObservableCollection<string> col = DataBaseFactory.GetDataBases(Path, this.FactoryInterface);
            return col;
        }

		/// <summary>
		/// Deletes the first row of the Table when the table already exists
		/// in the database and holds a last row.
		/// </summary>
		/// <param name="TableInfo"></param>
		/// <param name="Table"></param>
        public void ClearFirstIdRow(TableInfo TableInfo, DataTable Table)
        {
            // The first row is removed only when the stored table exists and has a last row,
            // whether from the cache or the database. Otherwise the table is left unchanged. The
            // Delete call acts on the caller's DataTable, not on the database.
            if (Table.Rows.Count == 0)
                return;

            if (!TableExists(TableInfo))
                return;

            DataRow drLastRow = ReadLastRow(TableInfo);
            if (drLastRow == null)
                return;

            Table.Rows[0].Delete();
        }

        /// <summary>
        /// Reads the table name
        /// </summary>
        /// <param name="tblInfo"></param>
        public string ReadTableName(TableInfo tblInfo)
        {
            string strTablename = string.Empty;
            try
            {
                this.rootinfo.InitRootConnection(this.databasesettings);
                strTablename = this.rootinfo.ReadTableName(tblInfo);
            }
            catch (DataBaseException)
            {
                throw;
            }
            catch (Exception e)
            {
                DataBaseException.ThrowDataBaseException(e, tblInfo, "Read table name");
            }
            return strTablename;
        }

		public void UpdateToNewestVersion(EventHandler showProgress)
		{
			this.rootinfo.InitRootConnection(this.databasesettings);
            // The connection is opened before this instance is handed to UpdateDataBase.
            UpdateDataBase.UpdateTheDataBase(this, showProgress);
		}

		public bool IsEmpty()
		{
			this.rootinfo.InitRootConnection(this.databasesettings);
			// The database counts as empty exactly when its root table is missing.
			return !this.rootinfo.RootTableExists();
		}

        #endregion
    }
	#endregion
	#region DataBaseException
	/// <summary>
	/// Carries an ErrorCode, text and the low-level exception in the base ErrorExeption fields. The
	/// static helpers fill in device details, log the error and throw.
	/// </summary>
	[Serializable]
    public class DataBaseException : CommonLib.ErrorExeption
	{
		public DataBaseException() {}

		public DataBaseException(ErrorCode errorNumber)
		{
			base.ErrorCode = errorNumber;
		}

		public DataBaseException(ErrorCode errorNumber, string errorInfo) 
		{
			base.ErrorCode = errorNumber;
			base.ErrorInfo = errorInfo;
		}

		public DataBaseException(ErrorCode errorNumber, string errorInfo, Exception innerException)
		{
			base.ErrorCode = errorNumber;
			base.ErrorInfo = errorInfo;
			base.LowLewelException = innerException;
		}

		/// <summary>
		/// The type checks are exact, so a subclass of ErrorExeption other than DataBaseException
		/// takes the last branch. In that branch its code and text are replaced by DataBaseError
		/// and a fresh inner exception. In every branch ErrorInfo is overwritten with the table
		/// name and Action is set to ExitApplication before logging.
		/// </summary>
		public static void ThrowDataBaseException(Exception lowLevelException, TableInfo tblInfo, string exceptionData)
		{
			DataBaseException dbe;
			if (lowLevelException.GetType() == typeof(DataBaseException))
			{
				dbe = lowLevelException as DataBaseException;
				dbe.DeviceName = tblInfo.DeviceDescription;
				dbe.ErrorInfo = tblInfo.GetTableNameFromInfo();
				dbe.Action = ErrorAction.ExitApplication;
			}
            else if (lowLevelException.GetType() == typeof(ErrorExeption))
			{
                ErrorExeption ee = lowLevelException as ErrorExeption;
				dbe = new DataBaseException(ee.ErrorCode, ee.ErrorInfo, ee.LowLewelException);
				dbe.DeviceName = tblInfo.DeviceDescription;
				dbe.ErrorInfo = tblInfo.GetTableNameFromInfo();
				dbe.Action = ErrorAction.ExitApplication;
			}
			else
			{
				dbe = new DataBaseException(ErrorCode.DataBaseError, string.Empty, new Exception("Data Base"));
				dbe.DeviceName = tblInfo.DeviceDescription;
				dbe.ErrorInfo = tblInfo.GetTableNameFromInfo();
				dbe.Action = ErrorAction.ExitApplication;
			}

			ErrorLogger.AppendErrorInfo(dbe.Action, dbe, tblInfo.DeviceType, 
				tblInfo.DeviceDescription, exceptionData);

			// Always throws, so a call to this helper never returns normally.
			throw dbe;
		}

		/// <summary>
		/// Used where there is no low-level exception, such as a missing UTC value. It logs and
		/// throws in the same way as the overload above.
		/// </summary>
		public static void ThrowDataBaseException(TableInfo tblInfo, 
			ErrorCode errorCode, string errorData)
		{
			DataBaseException dbe = new DataBaseException();
			dbe.ErrorCode = errorCode;
			dbe.DeviceName = tblInfo.DeviceDescription;
			dbe.ErrorInfo = tblInfo.GetTableNameFromInfo();
			dbe.Action = ErrorAction.ExitApplication;

			ErrorLogger.AppendErrorInfo(dbe.Action, dbe, tblInfo.DeviceType, 
				tblInfo.DeviceDescription, errorData);

			throw dbe;		
		}
	}
	#endregion
}
