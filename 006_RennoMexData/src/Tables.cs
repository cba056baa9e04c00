namespace RennoMex.Data
{
    using RennoMex.CommonLib;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Data.OleDb;
    using System.Xml.Serialization;
    using System.Globalization;

    /// <summary>
    /// Dadatabases Tables with functions
    /// </summary>
    [Serializable]
    public static class Tables
    {
        /// <summary>
        /// Every public method below, except the NoLock variants and the open/close helpers,
        /// serializes on this one object. Replacing it while a method holds the old object lets a
        /// second caller enter with the new one at the same time.
        /// </summary>
        private static object threadlocker = new object();
        /// <summary>
        /// The setter lets callers share one lock object across helpers. Swap it only while no call
        /// is in progress.
        /// </summary>
        public static object ThreadLocker
        {
            get { return Tables.threadlocker; }
            set { Tables.threadlocker = value; }
        }

        /// <summary>
        /// Databases tables exists
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <returns>true, if Table Exists, else false</returns>
        public static bool TableExists(FactoryInterface factInt, string tableName)
        {
            // The table counts as present unless running the statement throws, so any failure
            // gives false, not just a missing table. This includes a failed Open or a bad
            // connection string.
            bool exists = true;
            lock (ThreadLocker)
            {
                // The table name is joined into the SQL text as it stands, so callers must pass a
                // name the provider accepts without quoting.
                factInt.Command.CommandText = "SELECT * FROM " + tableName;
                bool isControledByApp = false;
                try
                {
                    isControledByApp = OpenConnectionIfNotOpen(factInt);
                    factInt.Command.ExecuteNonQuery();
                }
                catch
                {
                    exists = false;
                } 
                finally
                {
                    // The connection is closed here only if this call opened it.
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }
            return exists;
        }

        /// <summary>
        /// Opens database if not open. 
        /// This are methods that can be used to open and close a connection with as few
        /// open/close operations as possible.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <returns></returns>
        public static bool OpenConnectionIfNotOpen(FactoryInterface factInt)
        {
            // The return value means "the connection was already open when we got here". True
            // tells the caller that someone else owns the connection and it must stay open. False
            // means this call opened it and should close it.
            ConnectionState state = factInt.Connection.State;
            if (state != ConnectionState.Open)
            {
                factInt.Connection.Open();
                // This call opened the connection, so it reports false and the matching
                // CloseConnectionIfNotClosed will close it.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes connection if not closed.
        /// </summary>
        /// <param name="isControledByApp">The is controled by Application.</param>
        /// <param name="factInt">The FactoryInterface.</param>
        public static void CloseConnectionIfNotClosed(bool isControledByApp, FactoryInterface factInt)
        {
            // When the caller's code opened the connection (the result of OpenConnectionIfNotOpen
            // was true), it is left open so a batch of calls or a transaction can keep using it.
            if (isControledByApp)
            {
                return;
            }
            ConnectionState state = factInt.Connection.State;
            // A connection that is already closed is not closed again, so this is a no-op after a
            // failed Open.
            if (state != ConnectionState.Closed)
            {
                factInt.Connection.Close();
            }
        }

        /// <summary>
        /// Executes the SQL query.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="sqlStr">The SQL string.</param>
        /// <exception cref="DataBaseException">if exception</exception>
        public static void ExecuteSqlQuery(FactoryInterface factInt, string sqlStr)
        {
            DataBaseException dbExeption = null;
            bool hasExeption = false;
            bool isControledByApp;

            // The command object on factInt is shared, so setting CommandText and executing must
            // happen under the lock. Otherwise another thread could replace the text between the
            // two steps.
            lock (ThreadLocker)
            {
                factInt.Command.CommandText = sqlStr;
                // The open happens outside the try, so a failed Open escapes as the provider's own
                // exception and is not wrapped in DataBaseException.
                isControledByApp = OpenConnectionIfNotOpen(factInt);
                try
                {
                    factInt.Command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Any provider error is wrapped with ErrorCode.ExecuteQuery and an empty
                    // message, and the original is kept as the inner exception.
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    // The connection is closed only if this call opened it, so a connection the
                    // caller opened for a transaction stays usable.
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
        }

        /// <summary>
        /// Executes the SQL query none thread locking.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="sqlStr">The SQL string.</param>
        /// <exception cref="DataBaseException">if exception</exception>
        public static void ExecuteSqlQueryNoLock(FactoryInterface factInt, string sqlStr)
        {
            // This has the same steps as ExecuteSqlQuery but takes no lock. It is for callers that
            // already hold ThreadLocker or otherwise own factInt exclusively.
            DataBaseException dbExeption = null;
            bool hasExeption = false;
            bool isControledByApp = false;

            factInt.Command.CommandText = sqlStr;
            isControledByApp = OpenConnectionIfNotOpen(factInt);
            try
            {
                factInt.Command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                hasExeption = true;
                throw dbExeption;
            }
            finally
            {
                CloseConnectionIfNotClosed(isControledByApp, factInt);
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
        }

        /// <summary>
        /// Gets the maximum Table Identifier.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <returns>maximum Identifier of Table</returns>
        public static int GetTableMaxId(FactoryInterface factInt, string tableName)
        {
            // The return is -1 when the row exists but MAX(ID) is NULL, for example on an empty
            // table. It is 0 only if no row comes back at all.
            int maxId = -1;

            string strMaxId = "SELECT MAX(ID) AS ID FROM " + tableName;
            // This passes -1 as maxRows, and since the counter never reaches -1, every row is
            // read.
            DataTable dtMaxId = ReadTable(factInt, strMaxId, tableName, -1);
            if (dtMaxId.Rows.Count == 0)
            {
                return 0;
            }

            DataRow rowMaxId = dtMaxId.Rows[0];
            // The value goes through its string form so that any numeric type the provider returns
            // for MAX can be parsed, and DBNull becomes an empty string.
            string strId = rowMaxId["ID"].ToString();
            if (!string.IsNullOrEmpty(strId))
            {
                // The value is parsed with the current culture. This is harmless for plain
                // integers but would matter for formatted values.
                maxId = Convert.ToInt32(strId, CultureInfo.CurrentCulture);
            }

            return maxId;
        }

        /// <summary>
        /// Reads the last row.
        /// </summary>
        /// <param name="factInt">The fact interface.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="maxId">The maximum Table identifier.</param>
        /// <returns>Last result row of table</returns>
        public static DataRow ReadLastRow(FactoryInterface factInt, string tableName, int maxId)
        {
            // The ID is formatted with the current culture and joined into the SQL. For example,
            // maxId 42 gives "... WHERE ID=42".
            string strLastRow = "SELECT * FROM " + tableName + " WHERE ID=" + maxId.ToString(CultureInfo.CurrentCulture);
            DataTable dtLastRow = ReadTable(factInt, strLastRow, tableName, -1);
            DataRow lastRow = null;
            // This returns null unless exactly one row matches. Both zero rows and duplicate IDs
            // give null.
            if (dtLastRow.Rows.Count == 1)
            {
                lastRow = dtLastRow.Rows[0];
            }
            return lastRow;
        }

        /// <summary>
        /// Creates the new Table.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <param name="datatable">The DataTable.</param>
        /// <exception cref="CatchDataBaseException">If Error</exception>
        public static void CreateTable(FactoryInterface factInt, string tableName, DataTable datatable)
        {
            string pk = string.Empty;
            // This flag marks the first column so that ", " is written only before the second and
            // later columns.
            int first = 1;

            bool supportsNotNullClauseWhenCreateTable = true;
            bool supportsPrimaryKeyClauseWhenCreateTable = true;

            // For the CSV provider, NOT NULL and PRIMARY KEY are left out of the CREATE TABLE
            // text.
            if (factInt.Factory.ProviderType == ProviderTypeEnum.CSV)
            {
                supportsNotNullClauseWhenCreateTable = false;
                supportsPrimaryKeyClauseWhenCreateTable = false;
            }

            // now instead build is being built
            string createTableStr = "CREATE TABLE " + tableName + "(";

            ProviderTypeEnum prodType;
            // The SQL type names come from Settings.ProviderType, while the CSV check above reads
            // Factory.ProviderType.
            prodType = factInt.Factory.Settings.ProviderType;

            foreach (DataColumn dc in datatable.Columns)
            {
                string col = dc.ColumnName;
                // The key is taken from any unique column. If several columns are unique, the last
                // one wins and only that one becomes the primary key.
                if (dc.Unique)
                {
                    pk = dc.ColumnName;
                }

                // MaxLength is passed so string columns can map to a sized type. It is -1 when the
                // DataColumn has no limit set.
                string sqlType = DataBaseFactory.GetSqlTypeStr(prodType, dc.DataType, dc.MaxLength);

                if (first == 0)
                {
                    createTableStr = createTableStr + ", ";
                }

                first = 0;
                // For example, columns ID(int, not null, unique) and Name give "CREATE TABLE T(ID
                // <type> NOT NULL , Name <type>, PRIMARY KEY(ID))".
                createTableStr += col + " " + sqlType;
                if (!dc.AllowDBNull)
                {
                    if (supportsNotNullClauseWhenCreateTable)
                    {
                        createTableStr += " NOT NULL ";
                    }
                }
            }

            if (!string.IsNullOrEmpty(pk))
            {
                if (supportsPrimaryKeyClauseWhenCreateTable)
                {
                    createTableStr = createTableStr + ", PRIMARY KEY(" + pk + ")";
                }
            }

            createTableStr += ")";
            // CommandText on factInt is set as a record of the last statement. ExecuteSqlQuery
            // sets the command's own text separately.
            factInt.CommandText = createTableStr;
            Tables.ExecuteSqlQuery(factInt, createTableStr);
        }
        
        /// <summary>
        /// Adds an add column.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <param name="column">The Column object.</param>
        public static void AddColumn(FactoryInterface factInt, string tableName, DataColumn column)
        {
            ProviderTypeEnum prodType = factInt.Factory.Settings.ProviderType;
            string addColumnStr = "ALTER TABLE " + tableName + " ADD " + column.ColumnName;
            string sqlType = DataBaseFactory.GetSqlTypeStr(prodType, column.DataType, column.MaxLength);
            addColumnStr = addColumnStr + " " + sqlType;
            if (!column.AllowDBNull)
            {
                // Unlike CreateTable, NOT NULL is added here for every provider, CSV included.
                addColumnStr += " NOT NULL ";
            }
            factInt.CommandText = addColumnStr;
            Tables.ExecuteSqlQuery(factInt, addColumnStr);
        }

        /// <summary>
        /// Removes a column.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <param name="columnName">Name of the column.</param>
        public static void RemoveColumn(FactoryInterface factInt, string tableName, string columnName)
        {
            string removeColumnStr = "ALTER TABLE " + tableName + " DROP " + columnName;
            factInt.CommandText = removeColumnStr;
            Tables.ExecuteSqlQuery(factInt, removeColumnStr);
        }

        /// <summary>
        /// Check if table has a column.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <param name="columnName">Name of the Column.</param>
        /// <returns>true if has column else false</returns>
        public static bool HasColumn(FactoryInterface factInt, string tableName, string columnName)
        {
            string selectstr = "SELECT * FROM " + tableName;
            // Only one row is requested, because only the column list from the reader schema is
            // needed.
            DataTable dt = ReadTable(factInt, selectstr, tableName, 1);
            foreach (DataColumn dc in dt.Columns)
            {
                // The name comparison is exact and case-sensitive.
                if (columnName == dc.ColumnName)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Drops (deletes) a table.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        public static void DropTable(FactoryInterface factInt, string tableName)
        {
            string dropTableStr = "DROP TABLE " + tableName;
            factInt.CommandText = dropTableStr;
            Tables.ExecuteSqlQuery(factInt, dropTableStr);
        }

        /// <summary>
        /// Drops (deletes) a table, Non thrread locking.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        public static void DropTableNoLock(FactoryInterface factInt, string tableName)
        {
            // This calls the lock-free executor, so the caller must already hold ThreadLocker or
            // own factInt exclusively.
            string dropTableStr = "DROP TABLE " + tableName;
            factInt.CommandText = dropTableStr;
            Tables.ExecuteSqlQueryNoLock(factInt, dropTableStr);
        }

        /// <summary>
        /// Deletes the contents of the table.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="selectStr">The SELECT string.</param>
        public static void DeleteTable(FactoryInterface factInt, string selectStr)
        {
            // Despite the parameter name, selectStr is run as-is with ExecuteNonQuery. The caller
            // supplies the full statement, such as a DELETE.
            DataBaseException dbExeption = null;
            bool hasExeption = false;
            bool isControledByApp = false;

            lock (ThreadLocker)
            {
                factInt.Command.CommandText = selectStr;
                
                try
                {
                    // The connection is opened only if needed, and the finally closes it only if
                    // this call opened it.
                    isControledByApp = OpenConnectionIfNotOpen(factInt);
                    factInt.Command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
        }

        /// <summary>
        /// Updates the table contents with data.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <param name="datatable">The DataTable.</param>
        public static void UpdateTable(FactoryInterface factInt, string tableName, DataTable datatable)
        {
            // An empty DataTable returns before any connection or adapter work.
            if (datatable.Rows.Count == 0)
            {
                return;
            }

            DataBaseException dbExeption = null;
            bool hasExeption = false;

            string selectStr = "SELECT * FROM " + tableName;
            DbDataAdapter da = null;
            bool isControledByApp = false;

            lock (ThreadLocker)
            {
                try
                {
                    da = factInt.Factory.CreateDataAdapter(selectStr, factInt.Connection);
                    // The builder is not used by name. Creating it attaches it to the adapter,
                    // which then generates the INSERT, UPDATE and DELETE commands when Update
                    // runs.
                    DbCommandBuilder bld = factInt.Factory.CreateCommandBuilder(da);
                    isControledByApp = OpenConnectionIfNotOpen(factInt);

                    // Rows are accepted after they are written, so the same rows are not sent
                    // again on a later call.
                    da.AcceptChangesDuringUpdate = true;

                    factInt.Command.CommandText = selectStr;
                    factInt.CommandText = factInt.Command.CommandText;
                    // The select runs in the caller's transaction, if any, so the generated
                    // commands use the same transaction as factInt.Command.
                    da.SelectCommand.Transaction = factInt.Command.Transaction;

                    if (factInt.Factory.ProviderType == ProviderTypeEnum.CSV)
                    { 
                        // For CSV, the generated update command is replaced with one built from
                        // the table and its columns.
                        da.UpdateCommand = DataCsv.CreateUpdateCommand(tableName, datatable);
                    }

                    // Only rows whose RowState is Added, Modified or Deleted are sent to the
                    // database.
                    da.Update(datatable);
                }
                catch (DBConcurrencyException DbEx)
                {
                    // looks like it is a bug in SQL CE, since row still updated 
                    DbEx.ToString();
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
        }

        /// <summary>
        /// Updates the table contents with data, non thread locking.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <param name="datatable">The DataTable.</param>
        public static void UpdateTableNoLock(FactoryInterface factInt, string tableName, DataTable datatable)
        {
            if (datatable.Rows.Count == 0)
            {
                return;
            }

            DataBaseException dbExeption = null;
            bool hasExeption = false;

            string selectStr = "SELECT * FROM " + tableName;
            DbDataAdapter da = null;
            bool isControledByApp = false;

            try
            {
                // This is the same as UpdateTable without the lock and without the CSV update
                // command. It also does not set factInt.Command.CommandText first.
                da = factInt.Factory.CreateDataAdapter(selectStr, factInt.Connection);
                DbCommandBuilder bld = factInt.Factory.CreateCommandBuilder(da);
                isControledByApp = OpenConnectionIfNotOpen(factInt);
                da.AcceptChangesDuringUpdate = true;
                
                factInt.CommandText = factInt.Command.CommandText;
                da.SelectCommand.Transaction = factInt.Command.Transaction;
                da.Update(datatable); 
            }
            catch (DBConcurrencyException DbEx)
            {
                // looks like it is a bug in SQL CE, since row still updated 
                DbEx.ToString();
            }
            catch (Exception ex)
            {
                dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                hasExeption = true;
                throw dbExeption;
            }
            finally
            {
                CloseConnectionIfNotClosed(isControledByApp, factInt);
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
        }

        /// <summary>
        /// Inserts the contents of the DataTable into Table.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="tableName">Name of the Table.</param>
        /// <param name="datatable">The DataTable.</param>
        public static void InsertTable(FactoryInterface factInt, string tableName, DataTable datatable)
        {
            // An empty DataTable returns before the INI and text-table setup and before any
            // connection work.
            if (datatable.Rows.Count == 0)
            {
                return;
            }

            DataBaseException dbExeption = null;
            bool hasExeption = false;

            bool isControledByApp = false;
            DbDataAdapter da = null;
            DbCommandBuilder bld = null;
            DbCommand cmd = null;
            ProviderTypeEnum prodType;

            lock (ThreadLocker)
            {
                prodType = factInt.Factory.ProviderType;
                string selectStr = "SELECT * FROM " + tableName;
                try
                {
                    // These two steps run before the adapter is built, so that for the providers
                    // that need it the file schema exists when the SELECT is prepared.
                    AccessSql.CreateIniFile(prodType, datatable);
                    AccessSql.CreateTextTable(prodType, datatable);
                    da = factInt.Factory.CreateDataAdapter(selectStr, factInt.Connection);
                    bld = factInt.Factory.CreateCommandBuilder(da);
                    // OverwriteChanges keeps the WHERE clauses of the generated commands to the
                    // key only, and SetAllValues writes every column.
                    bld.ConflictOption = ConflictOption.OverwriteChanges;
                    bld.SetAllValues = true;
                    // The insert command is taken from the builder once and reused for every row.
                    cmd = bld.GetInsertCommand();
                    // The insert joins the caller's transaction, if there is one.
                    cmd.Transaction = factInt.Command.Transaction;
                    CultureInfo ci = CultureInfo.CurrentCulture;

                    // needed since decimal constant has no postfix;
                    bool breakAndSendPost = false;

                    if (DataBaseFactory.IsOleProvider(prodType) && !breakAndSendPost)
                    {
                        // For OLE providers the generated INSERT text is rewritten, and then it
                        // runs once as-is with no per-row parameter values.
                        cmd.CommandText = AccessSql.ConvertInsertString(prodType, cmd.CommandText);
                    }

                    isControledByApp = OpenConnectionIfNotOpen(factInt);
                    
                    factInt.CommandText = cmd.CommandText;

                    if (DataBaseFactory.IsOleProvider(prodType) && !breakAndSendPost)
                    {
                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        // Otherwise each row is sent separately. Parameters are filled by column
                        // position, so the DataTable columns must be in the same order as the
                        // table's columns in the database.
                        foreach (DataRow dataRow in datatable.Rows)
                        {
                            for (int i = 0; i < datatable.Columns.Count; i++)
                            {
                                cmd.Parameters[i].Value = dataRow[i];
                            }
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (DBConcurrencyException DbEx)
                {
                    // looks like it is a bug in SQL CE, since row still updated 
                    DbEx.ToString();
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    // Only InsertTable writes the error to ErrorLogger before rethrowing. The
                    // other methods only wrap the exception.
                    ErrorLogger.AppendErrorInfo(ErrorAction.Database, dbExeption, DeviceTypeEnum.DataBase, "Data Base", string.Empty);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
        }


        /// <summary>
        /// Reads the table.
        /// </summary>
        ///  <param name="factInt">The FactoryInterface.</param>
        /// <param name="selectStr">The SELECT string.</param>
        /// <param name="datatable">The DataTable, if null new one is allocated.</param>
        /// <returns>the data table from read table select string</returns>
        /// <exception cref="DataBaseException">if exception</exception>
        public static DataTable ReadTable(FactoryInterface factInt, string selectStr, DataTable datatable)
        {
            // The caller's table is filled in place when one is given, and rows are appended to
            // any rows it already holds.
            DataTable resultTable = datatable;

            if (datatable == null)
            {
                resultTable = new DataTable();
            }

            // The locale is set to invariant so that value formatting and comparisons inside the
            // DataTable do not depend on the machine's culture.
            resultTable.Locale = CultureInfo.InvariantCulture;

            bool hasExeption = false;
            DataBaseException dbExeption = null;
            bool isControledByApp = false;

            lock (ThreadLocker)
            {
                try
                {
                    // Without a table name, the given DataTable's TableName is used for the
                    // replacement.
                    selectStr = factInt.Factory.ReplaceSqlTableName(selectStr, resultTable.TableName);
                    factInt.CommandText = selectStr;
                    factInt.Command.CommandText = selectStr;

                    isControledByApp = OpenConnectionIfNotOpen(factInt);

                    DbDataReader r = factInt.Command.ExecuteReader();
                    if (datatable == null)
                    {
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            resultTable.Columns.Add(r.GetName(i), r.GetFieldType(i));
                        }
                    }
                    while (r.Read())
                    {
                        DataRow dr = resultTable.NewRow();
                        // Values are copied by position, so the given DataTable must already have
                        // at least as many columns as the reader returns, in the same order. A new
                        // table gets its columns from the reader.
                        object[] values = new object[r.FieldCount];
                        r.GetValues(values);
                        for (int i = 0; i < values.Length; i++)
                        {
                            dr[i] = values[i];
                        }
                        resultTable.Rows.Add(dr);
                        // Read rows are marked Unchanged, so a later Update on this table does not
                        // insert them again.
                        dr.AcceptChanges();
                    }
                    // The reader is closed on success only. On an exception it is left to the
                    // connection close in finally.
                    r.Close();
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }

            return resultTable;
        }

        /// <summary>
        /// Queries Table using the string.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="sqlstring">The SQL string.</param>
        public static void SqlCommand(FactoryInterface factInt, string sqlstring)
        {
            DataBaseException dbExeption = null;
            bool hasExeption = false;
            bool isControledByApp = false;

            lock (ThreadLocker)
            {
                try
                {
                    factInt.CommandText = sqlstring;
                    factInt.Command.CommandText = sqlstring;

                    isControledByApp = OpenConnectionIfNotOpen(factInt);
                    factInt.Command.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
        }

        /// <summary>
        /// Reads the table returning up to max rows. Defult is -1 which means everything
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        ///  <param name="selectStr">The SELECT string.</param>
        ///  <param name="dataTableName">Name of the data table.</param>
        ///  <param name="maxRows">The maximum Rows.</param>
        ///  <returns>DataTable read from table</returns>
        /// <exception cref="DataBaseException">if exception</exception>
        public static DataTable ReadTable(FactoryInterface factInt, string selectStr, string dataTableName, int maxRows)
        {
            // A new table with no columns is created. Its columns are built below from the reader
            // schema.
            DataTable selectInTable = new DataTable(dataTableName);
            selectInTable.Locale = CultureInfo.InvariantCulture;
            DataBaseException dbExeption = null;
            bool hasExeption = false;
            bool isControledByApp = false;

            lock (ThreadLocker)
            {
                try
                {
                    // The table name in the SQL is replaced only when a data table name is given.
                    if (!string.IsNullOrEmpty(dataTableName))
                    {
                        selectStr = factInt.Factory.ReplaceSqlTableName(selectStr, dataTableName);
                    }

                    factInt.CommandText = selectStr;
                    factInt.Command.CommandText = selectStr;
                    DbDataReader r;
                    isControledByApp = OpenConnectionIfNotOpen(factInt);
                    r = factInt.Command.ExecuteReader();

                    DataTable tempSchemaTable = r.GetSchemaTable();
                    if (tempSchemaTable != null)
                    {
                        for (int i = 0; i < tempSchemaTable.Rows.Count; i++)
                        {
                            DataRow dataRow0 = tempSchemaTable.Rows[i];
                            string columnName = (string)dataRow0["ColumnName"];
                            // Only name and type are copied from the schema. Keys, lengths and
                            // null rules are not copied.
                            DataColumn dataColumn = new DataColumn(columnName, (Type)dataRow0["DataType"]);
                            selectInTable.Columns.Add(dataColumn);
                        }
                    }

                    // maxRows is checked after Read, so one row more is read than is kept. Any
                    // negative value, such as -1, never equals k, so all rows are returned. A
                    // value of 0 returns no rows but still gives the columns.
                    for (int k = 0; r.Read() && k != maxRows; k++)
                    {
                        DataRow dr = selectInTable.NewRow();
                        for (int i = 0; i < r.FieldCount; i++)
                        {
                            dr[i] = r.GetValue(i);
                        }
                        selectInTable.Rows.Add(dr);
                        // Rows are marked Unchanged so that the returned table can be edited and
                        // then passed to UpdateTable.
                        dr.AcceptChanges();
                    }
                    r.Close();
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }
            return selectInTable;
        }

        /// <summary>
        /// Gets the schema from connection table.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="schemaStr">The schema string.</param>
        /// <returns>Table Schema</returns>
        /// <exception cref="DataBaseException">if exception</exception>
        public static DataTable GetSchema(FactoryInterface factInt, string schemaStr)
        {
            DataBaseException dbExeption = null;
            DataTable newTable = null;
            bool hasExeption = false;
            bool isControledByApp = false;

            lock (ThreadLocker)
            {
                // The connection is opened before the try, because GetSchema needs an open
                // connection. A failed Open is not wrapped.
                isControledByApp = OpenConnectionIfNotOpen(factInt);
                try
                {
                    // An empty or null name returns the provider's list of metadata collections.
                    if (!string.IsNullOrEmpty(schemaStr))
                    {
                        newTable = factInt.Connection.GetSchema(schemaStr);
                    }
                    else
                    {
                        newTable = factInt.Connection.GetSchema();
                    }
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }

            return newTable;
        }

        /// <summary>
        /// Gets the table schema.
        /// </summary>
        /// <param name="factInt">The FactoryInterface.</param>
        /// <param name="schemaStr">The schema string.</param>
        /// <returns>Table Schema</returns>
        /// <exception cref="DataBaseException">if exception</exception>
        public static DataTable GetTableSchema(FactoryInterface factInt, string schemaStr)
        {
            DataBaseException dbExeption = null;
            DataTable newTable = new DataTable();
            newTable.Locale = CultureInfo.InvariantCulture;
            bool hasExeption = false;
            DbDataAdapter da = null;
            bool isControledByApp = false;

            lock (ThreadLocker)
            {
                try
                {
                    da = factInt.Factory.CreateDataAdapter(schemaStr, factInt.Connection);
                    // The builder is created for the adapter but is not used afterwards.
                    DbCommandBuilder bld = factInt.Factory.CreateCommandBuilder(da);
                    isControledByApp = OpenConnectionIfNotOpen(factInt);

                    // only columns
                    da.FillSchema(newTable, SchemaType.Mapped);
                }
                catch (Exception ex)
                {
                    dbExeption = new DataBaseException(ErrorCode.ExecuteQuery, string.Empty, ex);
                    hasExeption = true;
                    throw dbExeption;
                }
                finally
                {
                    CloseConnectionIfNotClosed(isControledByApp, factInt);
                }
            }

            if (hasExeption)
            {
                throw dbExeption;
            }

            return newTable;
        }

        /// <summary>
        /// Gets the string to select(0 rows)  the table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>Sql Table name to select 0 rows</returns>
        public static string GetSelectTableString(string tableName)
        {
            // The statement has no row limit, so callers that want only the columns must cap the
            // read, as HasColumn does with maxRows 1.
            string selectStr = "SELECT * FROM " + tableName;
            return selectStr;
        }
    }
}
