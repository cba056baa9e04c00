/*
 * Runs the data layer against a real database, one per test. Each test creates its database
 * through TestDataBase and wraps it in DataBase, with LoggerTable as the delegate that shapes new
 * tables; Dispose drops every database the test created. Tables are identified by TableInfo. Store
 * copies the write sequence used for logger blocks. The reads that follow check row counts, the
 * UTC range, the highest ID and the table list held in the root table. Further tests cover
 * settings saved to XML, the exceptions the layer raises, a second provider reaching the same
 * database, and the settings form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Data;
using Xunit;

namespace RennoMex.Tests
{
    /// <summary>
    /// Part Data (006) against MariaDB: each test has a database of its own, reached through
    /// DataBase as the program joins it.
    /// </summary>
    public class DataTests : IDisposable
    {
        /// <summary>
        /// NewDataBase records each name here. xUnit builds a new class instance for every test and
        /// disposes it afterwards, so each Dispose drops only that test's databases.
        /// </summary>
        private readonly List<string> databases = new List<string>();
        /// <summary>
        /// Base time for all row UTC values; Rows adds minute offsets to it.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2024, 3, 5, 9, 7, 0);

        public void Dispose()
        {
            foreach (string name in databases)
                TestDataBase.Drop(name);
        }

        /// <summary>
        /// The name is recorded before the database is created, so Dispose also tries to drop it
        /// when creation throws partway.
        /// </summary>
        private DataBase NewDataBase(string name)
        {
            databases.Add(name);
            return new DataBase(TestDataBase.Create(name), LoggerTable);
        }

        /// <summary>
        /// The NewDeviceDataTable delegate: a logger table with the ID key, UTC and one value.
        /// </summary>
        private static DataTable LoggerTable(TableInfo tblInfo)
        {
            // The name comes from the TableInfo; for CAM, LOG, MEAS, identification 7 and name T1
            // it reads CAM_LOG_MEAS_7_T1, as the first test asserts.
            DataTable table = new DataTable(tblInfo.GetTableNameFromInfo());
            DataColumn id = new DataColumn("ID", typeof(int));
            // ID is unique and non-null so that it can serve as the table's key.
            id.Unique = true;
            id.AllowDBNull = false;
            table.Columns.Add(id);
            table.Columns.Add(new DataColumn("UTC", typeof(DateTime)));
            table.Columns.Add(new DataColumn("Value", typeof(double)));
            return table;
        }

        /// <summary>
        /// DeviceDescription joins the enum name and the identification, for example "CAM 8"; the
        /// FullName column asserted in the table-list test takes this form.
        /// </summary>
        private static TableInfo Info(DeviceTypeEnum deviceType, uint identification, string name)
        {
            TableInfo tblInfo = new TableInfo();
            tblInfo.DeviceType = deviceType;
            tblInfo.ParameterType = DatenTypeEnum.LOG;
            tblInfo.DeviceSpecific = ParameterGroupEnum.MEAS;
            tblInfo.Identification = identification;
            tblInfo.Name = name;
            tblInfo.DeviceDescription = deviceType + " " + identification;
            return tblInfo;
        }

        /// <summary>
        /// Row i gets ID firstId + i, UTC T0 plus minutes[i], and Value minutes[i] * 1.5. For
        /// firstId 1 and minutes 20, 30, 40 this gives IDs 1 to 3 with values 30, 45 and 60.
        /// </summary>
        private static DataTable Rows(TableInfo tblInfo, int firstId, params int[] minutes)
        {
            DataTable table = LoggerTable(tblInfo);
            for (int i = 0; i < minutes.Length; i++)
                table.Rows.Add(firstId + i, T0.AddMinutes(minutes[i]), minutes[i] * 1.5);
            return table;
        }

        /// <summary>
        /// As DeviceBase stores a logger block: write it, then widen the root row's UTC range.
        /// </summary>
        private static void Store(DataBase db, TableInfo tblInfo, DataTable rows)
        {
            // ClearFirstIdRow runs before the write. The write test's second block starts again at
            // ID 1, and the table still ends with four rows for IDs 0 to 3.
            db.ClearFirstIdRow(tblInfo, rows);
            db.WriteTable(tblInfo, rows);
            // The root row's range is widened only after the rows are stored; after both blocks in
            // the write test it spans minute 10 to minute 40.
            db.RootInfo.UpdateUtcInformation(tblInfo, rows);
        }

        [Fact]
        public void FirstTableCreatesTheRootTable()
        {
            DataBase db = NewDataBase("data_first");
            // A fresh database is empty and not yet valid; the first CreateTable adds the root
            // table, which makes it both non-empty and valid.
            Assert.True(db.IsEmpty());
            Assert.False(db.IsDataBaseValid());

            TableInfo tblInfo = Info(DeviceTypeEnum.CAM, 7, "T1");
            db.CreateTable(tblInfo);

            Assert.False(db.IsEmpty());
            Assert.True(db.IsDataBaseValid());
            Assert.True(db.TableExists(tblInfo));
            // The lookup's Name is empty and it still returns the T1 table, so ReadTableName
            // matches on the other fields when no name is given.
            Assert.Equal("CAM_LOG_MEAS_7_T1", db.ReadTableName(Info(DeviceTypeEnum.CAM, 7, string.Empty)));
        }

        [Fact]
        public void LoggerTableIsWrittenAndReadBackWithUtcRangeAndMaxId()
        {
            DataBase db = NewDataBase("data_write");
            TableInfo tblInfo = Info(DeviceTypeEnum.CAM, 7, "T1");
            db.CreateTable(tblInfo);
            // Both values are overwritten by ReadUtcRange; MinValue only gives the ref arguments a
            // start.
            DateTime utcMin = DateTime.MinValue, utcMax = DateTime.MinValue;
            Assert.True(db.ReadUtcRange(tblInfo, ref utcMin, ref utcMax));
            // For a table without rows the range comes back inverted, with min later than max, and
            // ReadMaxID reports -1.
            Assert.True(utcMin > utcMax);
            Assert.Equal(-1, db.ReadMaxID(tblInfo));

            // The two blocks overlap at ID 1, minute 20.
            Store(db, tblInfo, Rows(tblInfo, 0, 10, 20));
            // The next block starts with the last stored row again, which is not written twice.
            Store(db, tblInfo, Rows(tblInfo, 1, 20, 30, 40));

            // Passing -1 here returns all four stored rows.
            DataTable read = db.ReadTable(tblInfo, -1);
            Assert.Equal(4, read.Rows.Count);
            Assert.Equal(T0.AddMinutes(20), (DateTime)read.Select("ID = 1")[0]["UTC"]);
            // ID 2 was stored at minute 30, so its Value is 30 * 1.5 = 45.
            Assert.Equal(45.0, (double)read.Select("ID = 2")[0]["Value"]);

            // The range now covers both blocks, from minute 10 of the first to minute 40 of the
            // second.
            Assert.True(db.ReadUtcRange(tblInfo, ref utcMin, ref utcMax));
            Assert.Equal(T0.AddMinutes(10), utcMin);
            Assert.Equal(T0.AddMinutes(40), utcMax);
            Assert.Equal(T0.AddMinutes(10), db.ReadMinDateTime(tblInfo));
            Assert.Equal(T0.AddMinutes(40), db.ReadMaxDateTime(tblInfo));
            // The highest ID is 3, and the last row's Value is 40 * 1.5 = 60.
            Assert.Equal(3, db.ReadMaxID(tblInfo));
            Assert.Equal(60.0, (double)db.ReadLastRow(tblInfo)["Value"]);

            // A time range, read with the given SQL's bracketed column names (sql_mode MSSQL).
            SelectTableInfo selInfo = new SelectTableInfo();
            // BaseCopyPars copies the fields that identify the table, so selInfo points at the
            // same table as tblInfo.
            selInfo.BaseCopyPars(tblInfo);
            // The window from minute 15 to minute 35 holds the rows at minutes 20 and 30, which
            // are IDs 1 and 2 in time order.
            DataTable range = db.ReadUtcColumn(selInfo, T0.AddMinutes(15), T0.AddMinutes(35));
            Assert.Equal(2, range.Rows.Count);
            Assert.Equal(1, (int)range.Rows[0]["ID"]);
            Assert.Equal(T0.AddMinutes(30), (DateTime)range.Rows[1]["UTC"]);
        }

        [Fact]
        public void TableListSelectsByTheFieldsSet()
        {
            DataBase db = NewDataBase("data_list");
            db.CreateTable(Info(DeviceTypeEnum.CAM, 7, "T1"));
            db.CreateTable(Info(DeviceTypeEnum.CAM, 8, "T1"));
            db.CreateTable(Info(DeviceTypeEnum.APLUS, 9, "T2"));

            // A TableInfo with no fields set selects every table: all three.
            Assert.Equal(3, db.GetTableList(new TableInfo()).Rows.Count);
            TableInfo cam = new TableInfo();
            cam.DeviceType = DeviceTypeEnum.CAM;
            // Only DeviceType is set, so only the two CAM tables match; fields left unset do not
            // filter.
            DataTable camTables = db.GetTableList(cam);
            Assert.Equal(2, camTables.Rows.Count);
            Assert.Equal("CAM 8", camTables.Select("Identification = 8")[0]["FullName"]);
            TableInfo aplus9 = Info(DeviceTypeEnum.APLUS, 9, string.Empty);
            // Descr holds the table's Name, here T2.
            Assert.Equal("T2", db.GetTableList(aplus9).Rows[0]["Descr"]);
            // APLUS with identification 7 matches no table, so the set fields filter together.
            Assert.Equal(0, db.GetTableList(Info(DeviceTypeEnum.APLUS, 7, string.Empty)).Rows.Count);
        }

        [Fact]
        public void DropTableDropsTheSelectedTablesAndTheirRootRows()
        {
            DataBase db = NewDataBase("data_drop");
            TableInfo cam7 = Info(DeviceTypeEnum.CAM, 7, "LoggerData");
            TableInfo aplus9 = Info(DeviceTypeEnum.APLUS, 9, "LoggerData");
            TableInfo other = Info(DeviceTypeEnum.CAM, 7, "Other");
            TableInfo cam8 = Info(DeviceTypeEnum.CAM, 8, "Other");
            TableInfo cam0 = Info(DeviceTypeEnum.CAM, 0, "Other");
            // Five tables: CAM ids 0, 7 and 8, plus APLUS 9, with the names LoggerData and Other
            // mixed across them.
            foreach (TableInfo tblInfo in new[] { cam7, aplus9, other, cam8, cam0 })
                db.CreateTable(tblInfo);

            // A device added by hand keeps id 0: its group's drop leaves the other ids' tables.
            db.DropTable(cam0);
            // Dropping id 0 removes only that table; CAM 8 "Other" survives and four tables are
            // listed.
            Assert.False(db.TableExists(cam0));
            Assert.True(db.TableExists(cam8));
            Assert.Equal(4, db.GetTableList(new TableInfo()).Rows.Count);

            // Dropping CAM 8 removes its table and its root row, so three remain.
            db.DropTable(cam8);
            Assert.False(db.TableExists(cam8));
            Assert.Equal(3, db.GetTableList(new TableInfo()).Rows.Count);

            // The RootInfoForm's "every LoggerData table".
            TableInfo every = new TableInfo();
            every.Name = "LoggerData";
            // EveryThing with a Name selects that name across all device types and ids, so both
            // LoggerData tables go and CAM 7 "Other" stays.
            every.EveryThing = true;
            db.DropTable(every);

            Assert.False(db.TableExists(cam7));
            Assert.False(db.TableExists(aplus9));
            Assert.True(db.TableExists(other));
            DataTable left = db.GetTableList(new TableInfo());
            // The root table now lists only the surviving table, so the dropped tables' root rows
            // went with them.
            Assert.Equal(1, left.Rows.Count);
            Assert.Equal("Other", left.Rows[0]["Descr"]);
        }

        [Fact]
        public void UpdateToNewestVersionLeavesACurrentDataBaseAsItIs()
        {
            DataBase db = NewDataBase("data_update");
            TableInfo tblInfo = Info(DeviceTypeEnum.CAM, 7, "T1");
            db.CreateTable(tblInfo);
            Store(db, tblInfo, Rows(tblInfo, 0, 10));

            List<double> progress = new List<double>();
            // The update reports progress through the sender, which is cast to double here.
            db.UpdateToNewestVersion((sender, e) => progress.Add((double)sender));

            // On a database that is already current, progress is reported once, at 0.
            Assert.Equal(new[] { 0.0 }, progress);
            DataRow root = db.GetTableList(new TableInfo()).Rows[0];
            // The root row keeps the current version, and the stored row below is still readable.
            Assert.Equal(UpdateDataBase.DataBaseVersion, (int)root["Version"]);
            Assert.Equal(1, db.ReadTable(tblInfo, -1).Rows.Count);
        }

        [Fact]
        public void SettingsAreSavedToXmlWithTheirPasswordEncrypted()
        {
            DataBaseSettings settings = new DataBaseSettings();
            settings.ProviderType = ProviderTypeEnum.MySql_Odbc;
            settings.User = "tellaria";
            settings.PassWord = "Geheim-42";
            settings.DataBaseName = "data_settings";
            // A GUID in the temp file name keeps concurrent runs from sharing the file.
            string file = Path.Combine(Path.GetTempPath(), "data_settings_" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                settings.SaveXmlFile(file);
                string xml = File.ReadAllText(file);
                // The password does not appear in plain text; it is written to an
                // EncryptedPassWord element instead.
                Assert.DoesNotContain("Geheim-42", xml);
                Assert.Contains("<EncryptedPassWord>", xml);

                DataBaseSettings loaded = new DataBaseSettings();
                // Loading decrypts the password back to its plain value and restores the other
                // fields.
                loaded.LoadXmlFile(file);
                Assert.Equal("Geheim-42", loaded.PassWord);
                Assert.Equal("tellaria", loaded.User);
                Assert.Equal(ProviderTypeEnum.MySql_Odbc, loaded.ProviderType);
                Assert.Equal("data_settings", loaded.DataBaseName);
            }
            finally
            {
                // The file is deleted even when an assert fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void ErrorsComeOutAsDataBaseExceptionsWithTheirCodedMessage()
        {
            DataBase db = NewDataBase("data_error");
            TableInfo missing = Info(DeviceTypeEnum.CAM, 7, "Missing");
            db.CreateTable(Info(DeviceTypeEnum.CAM, 7, "T1"));

            Assert.False(db.TableExists(missing));
            // Reading a table that does not exist fails in ODBC. The error comes out as a
            // DataBaseException with code ExecuteQuery, the ODBC exception in LowLewelException,
            // and the coded English text as its Message.
            DataBaseException e = Assert.Throws<DataBaseException>(() => db.ReadTable(missing, -1));
            Assert.Equal(ErrorCode.ExecuteQuery, e.ErrorCode);
            Assert.IsType<OdbcException>(e.LowLewelException);
            Assert.Equal("Error while executing the database query", e.Message);

            // A row without UTC is reported with the device and the table name.
            DataRow row = LoggerTable(missing).NewRow();
            e = Assert.Throws<DataBaseException>(() => db.GetUtcFromLastRow(row, missing));
            Assert.Equal(ErrorCode.InvalidTable, e.ErrorCode);
            Assert.Equal(ErrorAction.ExitApplication, e.Action);
            // The message starts with the TableInfo's DeviceDescription and ends with the name
            // GetTableNameFromInfo builds, around the coded text for InvalidTable.
            Assert.Equal("CAM 7: Invalid table: CAM_LOG_MEAS_7_Missing", e.Message);
        }

        [Fact]
        public void MySqlProviderReadsThroughItsWrapperAssembly()
        {
            // The start loads the wrapper before the first DataBase, as MySqlAssemblyFactory expects.
            System.Reflection.Assembly.Load("DataBase");
            // Rows are written through the ODBC connection of NewDataBase and read back through
            // the second provider, both on the same database name.
            DataBase odbc = NewDataBase("data_mysql");
            TableInfo tblInfo = Info(DeviceTypeEnum.CAM, 7, "T1");
            // The test credentials let this second DataBase join the database that NewDataBase
            // created. It is not recorded, so Dispose drops that database once.
            DataBaseSettings settings = new DataBaseSettings();
            settings.ProviderType = ProviderTypeEnum.MySql;
            settings.User = TestDataBase.User;
            settings.PassWord = TestDataBase.PassWord;
            settings.DataBaseName = "data_mysql";
            DataBase mysql = new DataBase(settings, LoggerTable);
            // The factory must report the wrapper as available before the reads below can go
            // through it.
            Assert.True(mysql.AssemblyFactory.HasMySql);
            Assert.True(mysql.IsEmpty());

            odbc.CreateTable(tblInfo);
            Store(odbc, tblInfo, Rows(tblInfo, 0, 10, 20));

            // The block written over ODBC is visible to the other provider: two rows, with the
            // highest ID 1.
            Assert.False(mysql.IsEmpty());
            Assert.Equal(2, mysql.ReadTable(tblInfo, -1).Rows.Count);
            Assert.Equal(1, mysql.ReadMaxID(tblInfo));
            // The connection object is the wrapper's own type, so the reads really went through
            // it.
            Assert.Equal("RennoMex.Data.MySql.OurSqlConnection", mysql.FactoryInterface.Connection.GetType().FullName);
        }

        [Fact]
        public void SettingFormWritesTheFieldsIntoTheSettingsAndNotifiesOnOk()
        {
            // The settings start as Access, so choosing MySql_Odbc in the form is an actual
            // change.
            DataBaseSettings settings = new DataBaseSettings();
            settings.ProviderType = ProviderTypeEnum.Access;
            DataBaseSettings notified = null;
            DataBaseSettingsChangedNotification handler = s => notified = s;
            // SettingsChangedNotification is static, so the handler is removed in finally to keep
            // it from firing in other tests.
            DataBaseSettingForm.SettingsChangedNotification += handler;
            try
            {
                using (Form main = new Form())
                {
                    DataBaseSettingForm form = new DataBaseSettingForm(main, settings, new MySqlAssemblyFactory());
                    // An open form registers itself as FirstInstance; after OK this is cleared to
                    // null.
                    Assert.Same(form, DataBaseSettingForm.FirstInstance);
                    // The form is shown before its controls are edited by name.
                    form.Show();
                    ((ComboBox)form.Controls["provider"]).SelectedItem = ProviderTypeEnum.MySql_Odbc;
                    form.Controls["database"].Text = "data_form";
                    form.Controls["user"].Text = "tellaria";
                    form.Controls["password"].Text = "Geheim-42";
                    ((Button)form.Controls["ok"]).PerformClick();

                    // OK writes the fields into the settings object the form was given and passes
                    // that same object to the notification, with the password in plain form.
                    Assert.Same(settings, notified);
                    Assert.Equal(ProviderTypeEnum.MySql_Odbc, settings.ProviderType);
                    Assert.Equal("data_form", settings.DataBaseName);
                    Assert.Equal("Geheim-42", settings.PassWord);
                    Assert.Null(DataBaseSettingForm.FirstInstance);
                }
            }
            finally
            {
                // Removing the handler ends the test's subscription to the static event.
                DataBaseSettingForm.SettingsChangedNotification -= handler;
            }
        }
    }
}
