/*
 * Migrates an Access database to the current layout and reports progress through a caller-supplied
 * handler. UpdateTheDataBase opens the connection and reads the Directory table. It adds version
 * and UTC-range columns if they are absent, runs the camera-table update steps in a fixed order,
 * and finally writes version 1 into every Directory row. Any failure is rethrown wrapped with the
 * data source name, and the connection is closed whether the steps succeed or fail. LimitTimeSpan
 * is a separate helper that snaps an interval to a standard value.
 */
namespace RennoMex.Data
{
    using RennoMex.CommonLib;
    using System;
    using System.Data;

    public static class UpdateDataBase
    {
        #region Public Fields

        public const int DataBaseVersion = 1;
        /// <summary>
        /// The Directory table name is also written out literally in the SELECT statements below,
        /// so both must change together.
        /// </summary>
        public const string DirectoryName = "Directory";
        public const string VersionColumnName = "Version";
        public const string UtcMinColumnName = "UtcMin";
        public const string UtcMaxColumnName = "UtcMax";
        public const string ApplicationColumnName = "App";

        #endregion

        #region Private Methods

        /// <summary>
        /// Static, so every progress report goes to the handler set by the latest UpdateTheDataBase
        /// call.
        /// </summary>
        private static EventHandler showprogress;
        
        /// <summary>
        /// The percentage is boxed and passed as the sender argument, so handlers must unbox sender
        /// as a double; the EventArgs carries nothing.
        /// </summary>
        private static void ShowPercent(double percentValue)
        {
            if (showprogress != null)
                showprogress((object)percentValue, new EventArgs());
        }
        
        /// <summary>
        /// Sets Version in every row in memory, then writes the whole table back through
        /// Tables.UpdateTable.
        /// </summary>
        private static void UpdateDirectoryVersions(FactoryInterface factInt, DataTable directoryTable, int updateVersion)
        {
            foreach (DataRow directoryRow in directoryTable.Rows)
            {
                directoryRow[UpdateDataBase.VersionColumnName] = updateVersion;
            }
            Tables.UpdateTable(factInt, UpdateDataBase.DirectoryName, directoryTable);
        }

        /// <summary>
        /// Inclusive at both ends: with refValue 60 and deltaSeconds 5, every value from 55 to 65
        /// is in range.
        /// </summary>
        private static bool IsValueInRange(long seconds, long refValue, int deltaSeconds)
        {
            if (seconds < refValue - deltaSeconds)
            {
                return false;
            }

            if (seconds > refValue + deltaSeconds)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Snaps a measured interval to the first standard value in the list that lies within
        /// deltaSeconds of it, or returns the interval unchanged. Fractional seconds are truncated
        /// first. Example: 62.7 s with a delta of 5 becomes 62, which falls within 55 to 65, so 60
        /// s is returned. When ranges overlap, list order favours the smaller value.
        /// </summary>
        public static TimeSpan LimitTimeSpan(TimeSpan timespanValue, int deltaSeconds)
        {
            long[] refValues = {30, 60, 120, 180, 250, 300, 360, 600, 900, 1200, 1800, 3600, 7200, 10800};
            long seconds = (long)timespanValue.TotalSeconds;
            // TicksPerMillisecond times 1000 gives ticks per second (10,000,000), which is used to
            // build the returned TimeSpan.
            long ticksPerSecond = TimeSpan.TicksPerMillisecond * 1000;

            foreach (long refValue in refValues)
            {
                if (IsValueInRange(seconds, refValue, deltaSeconds))
                {
                    return new TimeSpan(refValue * ticksPerSecond);
                }
            }
            return timespanValue;
        }

        /// <summary>
        /// Runs only when the Directory table lacks the Version column. It adds Version, UtcMin,
        /// UtcMax and App both to the stored table and to the in-memory copy. It then re-reads the
        /// rows, gives them version 0 and the full 1970 to 2106 range, and writes them back.
        /// </summary>
        private static void UpdateDirectoryTable(DataBase database, DataTable directoryTable)
        {
            FactoryInterface factInt = database.FactoryInterface;

            if (!Tables.HasColumn(factInt, UpdateDataBase.DirectoryName, UpdateDataBase.VersionColumnName))
            {
                DataColumn dataColumn1 = new DataColumn(UpdateDataBase.VersionColumnName, typeof(int));
                Tables.AddColumn(factInt, UpdateDataBase.DirectoryName, dataColumn1);

                DataColumn dataColumn2 = new DataColumn(UpdateDataBase.UtcMinColumnName, typeof(DateTime));
                Tables.AddColumn(factInt, UpdateDataBase.DirectoryName, dataColumn2);

                DataColumn dataColumn3 = new DataColumn(UpdateDataBase.UtcMaxColumnName, typeof(DateTime));
                Tables.AddColumn(factInt, UpdateDataBase.DirectoryName, dataColumn3);

                DataColumn dataColumn4 = new DataColumn(UpdateDataBase.ApplicationColumnName, typeof(int));
                Tables.AddColumn(factInt, UpdateDataBase.DirectoryName, dataColumn4);

                directoryTable.Columns.Add(dataColumn1);
                directoryTable.Columns.Add(dataColumn2);
                directoryTable.Columns.Add(dataColumn3);
                directoryTable.Columns.Add(dataColumn4);

                directoryTable.Rows.Clear();
                Tables.ReadTable(factInt, "SELECT * FROM Directory", directoryTable);

                foreach (DataRow row in directoryTable.Rows)
                {
                    row[UpdateDataBase.VersionColumnName] = 0;
                    row[UpdateDataBase.UtcMinColumnName] = RennoMex.CommonLib.TimeZoneClass.DateTime1970;
                    row[UpdateDataBase.UtcMaxColumnName] = RennoMex.CommonLib.TimeZoneClass.DateTime2106;
                    row[dataColumn4] = 0;

                }
                UpdateDirectoryVersions(factInt, directoryTable, 0);
            }
        }
        #endregion

        #region Public Methods

        public static void UpdateTheDataBase(DataBase database, EventHandler showProgress)
        {
            showprogress = showProgress;
            ShowPercent(0);

            FactoryInterface factInt = database.FactoryInterface;
            // Only Access databases are migrated. Other providers return after the initial 0
            // percent report, without opening the connection.
            if (factInt.Factory.ProviderType != ProviderTypeEnum.Access)
            {
                return;
            }

            DataBaseException dataBaseException = null;
            try
            {
                // A database with no Directory table is left unchanged; the return happens before
                // Open, and the finally block still runs.
                if (!Tables.TableExists(factInt, UpdateDataBase.DirectoryName))
                {
                    return;
                }

                factInt.Connection.Open();

                DataTable directoryTable = Tables.ReadTable(factInt, "SELECT * FROM Directory", UpdateDataBase.DirectoryName, -1);
                UpdateDirectoryTable(database, directoryTable);
                // Progress values are fixed milestones, not measured work: 1 after the Directory
                // update, then 10 to 80 in steps of 10, and 100 after the final stamping.
                ShowPercent(1);

                UpdateCamTables.InsertDataColumns(database, directoryTable);
                ShowPercent(10);
                
                UpdateCamTables.InsertConfigTables(database, directoryTable);
                ShowPercent(20);

                // Directory is read again after the config-table steps, so the later steps start
                // from its stored contents rather than the copy read before.
                directoryTable = Tables.ReadTable(factInt, "SELECT * FROM Directory", UpdateDataBase.DirectoryName, -1);
                ShowPercent(30);

                UpdateCamTables.GetMinDataUtc(database, directoryTable);
                ShowPercent(40);

                UpdateCamTables.GetMaxDataUtc(database, directoryTable);
                ShowPercent(50);

                UpdateCamTables.InsertConfigColumns(database, directoryTable);
                ShowPercent(60);

                UpdateCamTables.UpdateConfigurationTables(database, directoryTable);
                ShowPercent(70);

                UpdateCamTables.RemoveUnitRows(database, directoryTable);
                ShowPercent(80);

                // Written last, so the Directory rows show version 1 only after every step above
                // has finished without an exception.
                UpdateDirectoryVersions(factInt, directoryTable, 1);
                ShowPercent(100);

            }
            catch (Exception exception)
            {
                String dataSource = factInt.Connection.DataSource;
                // Any exception from the steps is passed to a DataBaseException together with the
                // update error code and the data source name.
                dataBaseException = new DataBaseException(RennoMex.CommonLib.ErrorCode.DataBaseUpdateError, dataSource, exception);
                throw dataBaseException;
            }
            finally
            {
                // Runs on every exit from the try block, including the early return when Directory
                // is missing.
                factInt.Connection.Close();
            }
        }
        #endregion
    }
}
