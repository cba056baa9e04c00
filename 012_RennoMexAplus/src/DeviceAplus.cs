/*
 * Reads an APLUS's logger files into the database, group by group. ImportLoggerFiles replaces the
 * file list with the user's files, sets ImportLoggerData and invokes ReadLoggerData.
 * ReadNextLoggerData then uses those files, or else downloads the device's files over FTP. For
 * each logger group it appends only records later than both the stored data and the start time.
 * Alarm files update event texts, and the other groups open a new config row when a file's
 * quantity codes change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using RennoMex.Aplus.Logger;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.Interface;
using RennoMex.Language;

namespace RennoMex.Aplus
{
    /// <summary>
    /// The APLUS logger device. It logs into files, which are fetched from its FTP server (or
    /// imported by the user) and stored group by group.
    /// </summary>
    public class DeviceAplus : LoggerDevice
    {
        public FtpLoggerFiles LogFiles { get; set; }

        public DeviceAplus(Form Parent, DataBase DataBase, DeviceInfo devInfo, BusSystem BusSystem)
            : base(Parent, DataBase, devInfo, BusSystem, DeviceTypeEnum.APLUS)
        {
            this.DeviceTable = new DeviceTableAplus();
            this.DeviceMenu = new AplusDeviceMenu(this);
            this.LogFiles = new FtpLoggerFiles();
            this.LogFiles.DeviceDescription = devInfo.DeviceDescription;
        }

        /// <summary>
        /// Lets the user choose logger files and reads them through the logger thread.
        /// </summary>
        public override void ImportLoggerFiles()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = true;
            dialog.Title = Sprache.GetWord(LanguageIds.WORD_IMPORTFILES);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // A fresh list, so earlier downloaded or imported paths are not read again with the
            // new ones.
            this.LogFiles = new FtpLoggerFiles();
            this.LogFiles.DeviceDescription = this.DeviceInfo.DeviceDescription;
            this.LogFiles.ImportFiles(dialog.FileNames);
            this.ImportLoggerData = true;
            if (this.ReadLoggerData != null)
            {
                this.ReadLoggerData(this, true);
            }
        }

        /// <summary>
        /// Stores the records of the imported files, or else of the files on the device's FTP
        /// server, that are newer than the stored ones and not before startTime. One call reads
        /// everything: it returns 100.
        /// </summary>
        public override Double ReadNextLoggerData(BusSystem BusSystem, DataBase DataBase, String TableName, ExceptionInfo exceptionInfo, Boolean roundMeanIntervals, DateTime startTime)
        {
            this.TableName = TableName;
            List<String> files = this.LogFiles.Files;
            if (!this.ImportLoggerData)
            {
                // DownloadFiles returns the file object's own list, which grows with every pass,
                // so files read before are offered again; the time cut-off below drops their old
                // records.
                files = this.LogFiles.DownloadFiles(BusSystem.Interface.GetDeviceHostName(this.DeviceInfo.IdAddr), exceptionInfo);
            }
            // Sorts in place, and files are read in name order; the cut-off moves forward file by
            // file, so this order decides which records count as new.
            files.Sort(StringComparer.Ordinal);

            DeviceTableAplus deviceTable = (DeviceTableAplus)this.DeviceTable;
            foreach (ParameterGroupEnum group in DeviceTableAplus.LoggerGroups)
            {
                if (LoggerThreadIsAborting)
                {
                    break;
                }
                List<String> groupFiles = files.FindAll(delegate(String f) { return DeviceTableAplus.GetFileGroup(f) == group; });
                if (groupFiles.Count == 0)
                {
                    continue;
                }
                TableInfo tblInfo = GetTableInfo(group, TableName);
                TableInfo cfgInfo = new TableInfo(tblInfo);
                cfgInfo.ParameterType = DatenTypeEnum.CFG;
                if (!DataBase.TableExists(tblInfo))
                {
                    DataBase.CreateTable(tblInfo);
                }
                if (!DataBase.TableExists(cfgInfo))
                {
                    DataBase.CreateTable(cfgInfo);
                }
                // Records before the data server's start time are not read.
                DateTime after = startTime.AddTicks(-1);
                int nextId = 1;
                DataRow lastRow = DataBase.ReadLastRow(tblInfo);
                if (lastRow != null)
                {
                    // Microsec times 10 gives ticks; with UTC 10:00:00 and Microsec 250 the last
                    // stored time is 10:00:00.00025.
                    DateTime lastStored = ((DateTime)lastRow["UTC"]).AddTicks(Convert.ToInt32(lastRow["Microsec"]) * 10L);
                    if (lastStored > after)
                    {
                        after = lastStored;
                    }
                    // IDs continue after the stored rows. nextId is passed by ref below so they
                    // run on across all files of the group.
                    nextId = (int)lastRow["ID"] + 1;
                }
                // Collects the rows of all the group's files; they are written once, after the
                // loop.
                DataTable table = deviceTable.CreateDeviceTable(DatenTypeEnum.LOG, group);
                DataTable cfgTable = DataBase.ReadTable(cfgInfo, deviceTable.CreateDeviceTable(DatenTypeEnum.CFG, group));
                foreach (String file in groupFiles)
                {
                    // This file's new rows are those from index first to the end.
                    int first = table.Rows.Count;
                    uint[] codes = deviceTable.ReadLoggerFile(file, group, table, after, ref nextId, exceptionInfo);
                    // No codes or no new rows leaves the cut-off and the configs as they were.
                    if (codes == null || table.Rows.Count == first)
                    {
                        continue;
                    }
                    if (group == ParameterGroupEnum.ALARMS)
                    {
                        for (int i = first; i < table.Rows.Count; i++)
                        {
                            DataRow row = table.Rows[i];
                            // State 1 records the event's ON text and any other state the OFF
                            // text, each at the row's time.
                            UpdateCamTables.SetEventString(cfgTable, (short)row["Event"], (short)row["State"] == 1 ? "ON" : "OFF", (DateTime)row["UTC"]);
                        }
                    }
                    else
                    {
                        // The config is stamped with the time of the file's first new row.
                        AddConfig(cfgTable, codes, (DateTime)table.Rows[first]["UTC"]);
                    }
                    DataRow last = table.Rows[table.Rows.Count - 1];
                    // Later files only add records after this file's last one.
                    after = ((DateTime)last["UTC"]).AddTicks((int)last["Microsec"] * 10L);
                }
                if (table.Rows.Count == 0)
                {
                    // A group without new rows writes nothing, not even its config table.
                    continue;
                }
                DataBase.WriteTable(tblInfo, table);
                DataBase.RootInfo.UpdateUtcInformation(tblInfo, table);
                DataBase.UpdateTable(cfgInfo, cfgTable);
                DataRow lastLogged = table.Rows[table.Rows.Count - 1];
                // Done last, with the UTC and ID of the final row written.
                DataBase.UpdateConfigTable(cfgInfo, (DateTime)lastLogged["UTC"], (int)lastLogged["ID"]);
            }
            // Set while the imported files are read (the menu shows it); a next pass reads the FTP
            // server.
            this.ImportLoggerData = false;
            // Progress percent: a single call reads everything.
            return 100.0;
        }

        /// <summary>
        /// Opens a new config when the file's quantities differ from the last config's.
        /// </summary>
        private static void AddConfig(DataTable cfgTable, uint[] codes, DateTime utc)
        {
            // An empty config table never matches, so the first file always opens a config with ID
            // 0.
            Boolean same = cfgTable.Rows.Count > 0;
            DataRow lastConfig = same ? cfgTable.Rows[cfgTable.Rows.Count - 1] : null;
            for (int i = 0; same && i < DeviceTableAplus.NumValues; i++)
            {
                object value = lastConfig["Type" + (i + 1).ToString()];
                int stored = Convert.IsDBNull(value) ? 0 : Convert.ToInt32(value);
                // Codes the file lacks count as 0. Codes {5, 7} match Type1 = 5, Type2 = 7 and the
                // rest 0 or null.
                same = stored == (i < codes.Length ? (int)codes[i] : 0);
            }
            if (same)
            {
                return;
            }
            DataRow row = cfgTable.NewRow();
            // The count before adding, so config IDs run 0, 1, 2, and so on.
            row["ID"] = cfgTable.Rows.Count;
            row["UTC"] = utc;
            row["TimeEnd"] = TimeZoneClass.DateTime1970;
            row["FileId"] = 0;
            for (int i = 0; i < DeviceTableAplus.NumValues; i++)
                row["Type" + (i + 1).ToString()] = i < codes.Length ? (int)codes[i] : 0;
            cfgTable.Rows.Add(row);
        }
    }
}
