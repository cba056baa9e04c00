namespace RennoMex.Data
{
    #region Using
    using System;
    using System.Data;
    using System.IO;

    using RennoMex.CommonLib;
    #endregion
    #region RootInfo
    /// <summary>
    /// The root connection and the root table of the database. The root table (Directory) holds
    /// one row per table created through CreateTable: the TableInfo fields that name the table,
    /// the database version and the UTC range of the stored rows.
    /// </summary>
    public class RootInfo
    {
        #region Fields
        private NewDeviceDataTable newdevicedatatable;
        private DataBaseFactory databasefactory;
        private FactoryInterface rootinterface;
        /// <summary>
        /// Provider and connection string the root connection was built from. A change of either
        /// in the settings builds a new root connection.
        /// </summary>
        private ProviderTypeEnum providertype;
        private string connectionstring;
        #endregion
        #region Properties
        /// <summary>
        /// Delegate that returns the empty DataTable of a table, used to create it.
        /// </summary>
        public NewDeviceDataTable NewDeviceDataTable
        {
            get { return this.newdevicedatatable; }
            set { this.newdevicedatatable = value; }
        }

        public DataBaseFactory DataBaseFactory
        {
            get { return this.databasefactory; }
        }

        public MySqlAssemblyFactory AssemblyFactory
        {
            get { return this.databasefactory.AssemblyFactory; }
        }

        public FactoryInterface RootInterface
        {
            get { return this.rootinterface; }
        }
        #endregion
        #region Construction
        public RootInfo()
        {
            this.databasefactory = new DataBaseFactory();
        }
        #endregion
        #region Connection
        /// <summary>
        /// Builds the root connection and its command from the settings. The connection stays
        /// closed; Tables opens and closes it per call. It is built again only when the provider
        /// or the connection string changed since the last call.
        /// </summary>
        public void InitRootConnection(DataBaseSettings settings)
        {
            lock (Tables.ThreadLocker)
            {
                string connectionString = DataBaseFactory.GetConnectionString(settings);
                if (this.rootinterface != null && this.providertype == settings.ProviderType
                    && this.connectionstring == connectionString)
                {
                    return;
                }

                this.databasefactory.Settings = settings;
                if (this.rootinterface != null)
                {
                    Tables.CloseConnectionIfNotClosed(false, this.rootinterface);
                }

                FactoryInterface factInt = new FactoryInterface();
                factInt.Factory = this.databasefactory;
                factInt.Connection = this.databasefactory.CreateConnection();
                factInt.Connection.ConnectionString = connectionString;
                factInt.Command = factInt.Connection.CreateCommand();

                this.rootinterface = factInt;
                this.providertype = settings.ProviderType;
                this.connectionstring = connectionString;
            }
        }
        #endregion
        #region Root table
        /// <summary>
        /// The empty root table: the ID key, the TableInfo fields and the columns UpdateDataBase
        /// adds (Version, UtcMin, UtcMax, App).
        /// </summary>
        private static DataTable NewDirectoryTable()
        {
            DataTable directoryTable = new DataTable(UpdateDataBase.DirectoryName);
            DataColumn idColumn = new DataColumn("ID", typeof(int));
            idColumn.Unique = true;
            idColumn.AllowDBNull = false;
            directoryTable.Columns.Add(idColumn);
            directoryTable.Columns.Add(new DataColumn("DeviceType", typeof(int)));
            directoryTable.Columns.Add(new DataColumn("ParType", typeof(int)));
            directoryTable.Columns.Add(new DataColumn("DeviceSpecific", typeof(int)));
            directoryTable.Columns.Add(new DataColumn("Identification", typeof(int)));
            DataColumn descrColumn = new DataColumn("Descr", typeof(string));
            descrColumn.MaxLength = 64;
            directoryTable.Columns.Add(descrColumn);
            DataColumn fullNameColumn = new DataColumn("FullName", typeof(string));
            fullNameColumn.MaxLength = 255;
            directoryTable.Columns.Add(fullNameColumn);
            directoryTable.Columns.Add(new DataColumn(UpdateDataBase.VersionColumnName, typeof(int)));
            directoryTable.Columns.Add(new DataColumn(UpdateDataBase.UtcMinColumnName, typeof(DateTime)));
            directoryTable.Columns.Add(new DataColumn(UpdateDataBase.UtcMaxColumnName, typeof(DateTime)));
            directoryTable.Columns.Add(new DataColumn(UpdateDataBase.ApplicationColumnName, typeof(int)));
            return directoryTable;
        }

        /// <summary>
        /// The TableInfo a root table row names, with its application type.
        /// </summary>
        private static TableInfo GetInfoFromRootRow(DataRow row)
        {
            TableInfo rowInfo = new TableInfo();
            rowInfo.GetInfoFromRow(row);
            if (!row.IsNull(UpdateDataBase.ApplicationColumnName))
            {
                rowInfo.ApplicationType = (int)row[UpdateDataBase.ApplicationColumnName];
            }
            return rowInfo;
        }

        /// <summary>
        /// A field of tblInfo left at its "none" value (device type 0, NOD, NONE, identification 0,
        /// empty name, application 0) selects every row.
        /// </summary>
        private static bool IsSelected(TableInfo tblInfo, TableInfo rowInfo)
        {
            if (tblInfo.DeviceType != 0 && tblInfo.DeviceType != rowInfo.DeviceType)
                return false;
            if (tblInfo.ParameterType != DatenTypeEnum.NOD && tblInfo.ParameterType != rowInfo.ParameterType)
                return false;
            if (tblInfo.DeviceSpecific != ParameterGroupEnum.NONE && tblInfo.DeviceSpecific != rowInfo.DeviceSpecific)
                return false;
            if (tblInfo.Identification != 0 && tblInfo.Identification != rowInfo.Identification)
                return false;
            if (!string.IsNullOrEmpty(tblInfo.Name) && tblInfo.Name != rowInfo.Name)
                return false;
            if (tblInfo.ApplicationType != 0 && tblInfo.ApplicationType != rowInfo.ApplicationType)
                return false;
            return true;
        }

        public bool RootTableExists()
        {
            return this.TableExists(UpdateDataBase.DirectoryName);
        }

        public void CreateRootTable()
        {
            Tables.CreateTable(this.rootinterface, UpdateDataBase.DirectoryName, NewDirectoryTable());
        }

        /// <summary>
        /// The rows of the root table that tblInfo selects (see IsSelected); all rows for
        /// EveryThing. The rows are Unchanged, so changed rows can be written back with
        /// Tables.UpdateTable.
        /// </summary>
        public DataTable ReadRootTable(TableInfo tblInfo)
        {
            DataTable directoryTable = Tables.ReadTable(this.rootinterface,
                Tables.GetSelectTableString(UpdateDataBase.DirectoryName), UpdateDataBase.DirectoryName, -1);
            DataTable rootTable = directoryTable.Clone();
            foreach (DataRow row in directoryTable.Rows)
            {
                if (IsSelected(tblInfo, GetInfoFromRootRow(row)))
                {
                    rootTable.ImportRow(row);
                }
            }
            return rootTable;
        }

        /// <summary>
        /// The name of the first table in the root table that tblInfo selects, or an empty string.
        /// </summary>
        public string ReadTableName(TableInfo tblInfo)
        {
            DataTable rootTable = this.ReadRootTable(tblInfo);
            if (rootTable.Rows.Count == 0)
            {
                return string.Empty;
            }
            return this.GetTableName(GetInfoFromRootRow(rootTable.Rows[0]));
        }

        /// <summary>
        /// Widens the UTC range of the table's root row to the UTC values of the rows just written.
        /// A new table's range is empty (UtcMin 2106, UtcMax 1970).
        /// </summary>
        public void UpdateUtcInformation(TableInfo tblInfo, DataTable dataTable)
        {
            bool hasUtc = false;
            DateTime utcMin = TimeZoneClass.DateTime2106;
            DateTime utcMax = TimeZoneClass.DateTime1970;
            foreach (DataRow row in dataTable.Rows)
            {
                if (row.RowState == DataRowState.Deleted || row.IsNull(DataBaseDef.UTC))
                    continue;
                DateTime utc = (DateTime)row[DataBaseDef.UTC];
                if (utc < utcMin)
                    utcMin = utc;
                if (utc > utcMax)
                    utcMax = utc;
                hasUtc = true;
            }
            if (!hasUtc)
            {
                return;
            }

            lock (Tables.ThreadLocker)
            {
                DataTable rootTable = this.ReadRootTable(tblInfo);
                foreach (DataRow row in rootTable.Rows)
                {
                    if (utcMin < (DateTime)row[UpdateDataBase.UtcMinColumnName])
                        row[UpdateDataBase.UtcMinColumnName] = utcMin;
                    if (utcMax > (DateTime)row[UpdateDataBase.UtcMaxColumnName])
                        row[UpdateDataBase.UtcMaxColumnName] = utcMax;
                }
                Tables.UpdateTableNoLock(this.rootinterface, UpdateDataBase.DirectoryName, rootTable);
            }
        }
        #endregion
        #region Tables
        /// <summary>
        /// The table's name in the database. Under the CSV provider the info is marked CSV, so the
        /// name is the file name.
        /// </summary>
        public string GetTableName(TableInfo tblInfo)
        {
            if (this.databasefactory.ProviderType == ProviderTypeEnum.CSV)
            {
                tblInfo.CSV = true;
            }
            return tblInfo.GetTableNameFromInfo();
        }

        private bool TableExists(string tableName)
        {
            if (this.databasefactory.ProviderType == ProviderTypeEnum.CSV)
            {
                return DataCsv.Exists(this.rootinterface, tableName);
            }
            return Tables.TableExists(this.rootinterface, tableName);
        }

        public bool TableExists(TableInfo tblInfo)
        {
            return this.TableExists(this.GetTableName(tblInfo));
        }

        /// <summary>
        /// Creates the table from the empty DataTable NewDeviceDataTable gives for it, and adds its
        /// row to the root table.
        /// </summary>
        public void CreateTable(TableInfo tblInfo)
        {
            string tableName = this.GetTableName(tblInfo);
            DataTable dataTable = this.NewDeviceDataTable(tblInfo);
            Tables.CreateTable(this.rootinterface, tableName, dataTable);

            lock (Tables.ThreadLocker)
            {
                DataTable directoryTable = NewDirectoryTable();
                DataRow row = directoryTable.NewRow();
                row["ID"] = Tables.GetTableMaxId(this.rootinterface, UpdateDataBase.DirectoryName) + 1;
                row["DeviceType"] = (int)tblInfo.DeviceType;
                row["ParType"] = (int)tblInfo.ParameterType;
                row["DeviceSpecific"] = (int)tblInfo.DeviceSpecific;
                row["Identification"] = (int)tblInfo.Identification;
                row["Descr"] = tblInfo.Name;
                row["FullName"] = tblInfo.DeviceDescription;
                row[UpdateDataBase.VersionColumnName] = UpdateDataBase.DataBaseVersion;
                row[UpdateDataBase.UtcMinColumnName] = TimeZoneClass.DateTime2106;
                row[UpdateDataBase.UtcMaxColumnName] = TimeZoneClass.DateTime1970;
                row[UpdateDataBase.ApplicationColumnName] = tblInfo.ApplicationType;
                directoryTable.Rows.Add(row);
                Tables.InsertTable(this.rootinterface, UpdateDataBase.DirectoryName, directoryTable);
            }
        }

        /// <summary>
        /// Drops every table whose root row tblInfo selects (all LoggerData tables for EveryThing
        /// with that name) and removes those rows from the root table. Unless EveryThing, the
        /// identification is taken as it is: id 0 (a device added by hand) drops only id 0's tables.
        /// </summary>
        public void DropTable(TableInfo tblInfo)
        {
            lock (Tables.ThreadLocker)
            {
                DataTable rootTable = this.ReadRootTable(tblInfo);
                foreach (DataRow row in rootTable.Rows)
                {
                    TableInfo rowInfo = GetInfoFromRootRow(row);
                    if (!tblInfo.EveryThing && rowInfo.Identification != tblInfo.Identification)
                        continue;
                    string tableName = this.GetTableName(rowInfo);
                    if (this.TableExists(tableName))
                    {
                        if (this.databasefactory.ProviderType == ProviderTypeEnum.CSV)
                        {
                            File.Delete(DataCsv.GetFullFileName(this.rootinterface, tableName));
                        }
                        else
                        {
                            Tables.DropTableNoLock(this.rootinterface, tableName);
                        }
                    }
                    row.Delete();
                }
                Tables.UpdateTableNoLock(this.rootinterface, UpdateDataBase.DirectoryName, rootTable);
            }
        }

        /// <summary>
        /// Reads up to maxRows rows of the table (-1 = all), typed as the database gives them.
        /// </summary>
        public DataTable ReadTable(TableInfo tblInfo, int maxRows)
        {
            string tableName = this.GetTableName(tblInfo);
            return Tables.ReadTable(this.rootinterface, Tables.GetSelectTableString(tableName), tableName, maxRows);
        }

        public int ReadMaxID(string tableName)
        {
            return Tables.GetTableMaxId(this.rootinterface, tableName);
        }

        /// <summary>
        /// Appends the rows of dataTable to the table.
        /// </summary>
        public void AppendTable(TableInfo tblInfo, DataTable dataTable)
        {
            string tableName = this.GetTableName(tblInfo);
            if (this.databasefactory.ProviderType == ProviderTypeEnum.CSV)
            {
                DataCsv.AppendTable(this.rootinterface, tableName, dataTable);
                return;
            }
            Tables.InsertTable(this.rootinterface, tableName, dataTable);
        }

        /// <summary>
        /// Writes the changed rows of dataTable; a CSV file is rewritten directly.
        /// </summary>
        public void UpdateTableDirect(TableInfo tblInfo, DataTable dataTable)
        {
            string tableName = this.GetTableName(tblInfo);
            if (this.databasefactory.ProviderType == ProviderTypeEnum.CSV)
            {
                DataCsv.UpdateTable(this.rootinterface, tableName, dataTable);
                return;
            }
            Tables.UpdateTable(this.rootinterface, tableName, dataTable);
        }

        /// <summary>
        /// Writes the changed rows of dataTable through the data adapter under the table lock.
        /// </summary>
        public void UpdateTableWithLock(TableInfo tblInfo, DataTable dataTable)
        {
            Tables.UpdateTable(this.rootinterface, this.GetTableName(tblInfo), dataTable);
        }
        #endregion
    }
    #endregion
}
