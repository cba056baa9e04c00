using System;
using System.Data;
using System.Windows.Forms;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.Interface;
using RennoMex.Language;

namespace RennoMex.Cam
{
    /// <summary>
    /// The CAM logger device. Each logger group is read block by block into its own table; the
    /// config of the blocks goes to the group's config table.
    /// </summary>
    public class DeviceCam : LoggerDevice
    {
        /// <summary>
        /// Rows read per group and call, so the thread can show progress and stop in between.
        /// </summary>
        public static int MaxRowsPerRead = 500;

        public DeviceCam(Form Parent, DataBase DataBase, DeviceInfo devInfo, BusSystem BusSystem)
            : base(Parent, DataBase, devInfo, BusSystem, DeviceTypeEnum.CAM)
        {
            this.DeviceTable = new DeviceTableCam();
            this.DeviceMenu = new LoggerDeviceMenu(this, DeviceTableCam.LoggerGroups);
            loggerinfos.Add(new DeviceLoggerInfo(DeviceTableCam.LoggerGroups.Length));
        }

        /// <summary>
        /// Reads up to MaxRowsPerRead new rows of every group not yet finished in this run, stores
        /// them with their config and returns the percentage read; 100 once every group has
        /// reported no more data.
        /// </summary>
        public override Double ReadNextLoggerData(BusSystem BusSystem, DataBase DataBase, String TableName, ExceptionInfo exceptionInfo, Boolean roundMeanIntervals, DateTime startTime)
        {
            ParameterGroupEnum[] groups = DeviceTableCam.LoggerGroups;
            this.TableName = TableName;
            ((DeviceTableCam)this.DeviceTable).RoundMeanIntervals = roundMeanIntervals;
            DeviceLoggerInfo loggerinfo = loggerinfos[0];
            if (FirstAccess)
            {
                loggerinfo = new DeviceLoggerInfo(groups.Length);
                loggerinfo.UniqueId = (int)this.DeviceId;
                int[] memory = new int[groups.Length];
                for (int i = 0; i < groups.Length; i++)
                {
                    memory[i] = 1;
                    loggerinfo.SetLastLoggedTime(i, DateTime.UtcNow);
                }
                loggerinfo.MemoryUsed = memory;
                loggerinfos[0] = loggerinfo;
                FirstAccess = false;
            }

            for (int i = 0; i < groups.Length && !LoggerThreadIsAborting; i++)
            {
                if (loggerinfo.HasFinished(i))
                {
                    continue;
                }
                TableInfo tblInfo = GetTableInfo(groups[i], TableName);
                if (!DataBase.TableExists(tblInfo))
                {
                    DataBase.CreateTable(tblInfo);
                }
                DataTable table = ReadNextLoggerDataFromDevice(DataBase, tblInfo, BusSystem, MaxRowsPerRead, ref loggerthreadisaborting);
                if (LoggerThreadIsAborting)
                {
                    break;
                }
                DataTable newRows = table.Clone();
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        newRows.ImportRow(row);
                    }
                }
                if (newRows.Rows.Count > 0)
                {
                    DataRow last = newRows.Rows[newRows.Rows.Count - 1];
                    WriteConfig(DataBase, tblInfo, newRows, (DateTime)last["UTC"], (int)last["ID"]);
                    loggerinfo.SetActualTime(i, (DateTime)last["UTC"]);
                }
                // ReadLoggerData stops above MaxRows only when the logger still has data.
                if (table.Rows.Count <= MaxRowsPerRead)
                {
                    loggerinfo.SetFinished(i);
                }
            }
            return loggerinfo.GetTotalTimePercent(1);
        }

        /// <summary>
        /// Appends the configs of the blocks read to the config table (event groups: the event
        /// texts of the new rows) and ends the last config at the last row read.
        /// </summary>
        private void WriteConfig(DataBase DataBase, TableInfo dataInfo, DataTable newRows, DateTime lastUtc, int lastId)
        {
            TableInfo cfgInfo = new TableInfo(dataInfo);
            cfgInfo.ParameterType = DatenTypeEnum.CFG;
            if (!DataBase.TableExists(cfgInfo))
            {
                DataBase.CreateTable(cfgInfo);
            }
            DataTable cfgTable = DataBase.ReadTable(cfgInfo, this.DeviceTable.CreateDeviceTable(DatenTypeEnum.CFG, cfgInfo.DeviceSpecific));
            DataTable blockConfigs = ((DeviceTableCam)this.DeviceTable).TakeConfigRows(cfgInfo.DeviceSpecific);
            if (cfgInfo.DeviceSpecific == ParameterGroupEnum.EVENTS)
            {
                this.DeviceTable.GetEventConfigTable(cfgInfo.DeviceSpecific, cfgTable, newRows, 0);
                DataBase.UpdateTable(cfgInfo, cfgTable);
            }
            else
            {
                int lastConfigId = -1;
                foreach (DataRow row in cfgTable.Rows)
                {
                    lastConfigId = Math.Max(lastConfigId, (int)row["ID"]);
                }
                DataTable added = blockConfigs.Clone();
                foreach (DataRow row in blockConfigs.Rows)
                {
                    if ((int)row["ID"] > lastConfigId)
                    {
                        added.ImportRow(row);
                    }
                }
                if (added.Rows.Count > 0)
                {
                    DataBase.WriteTable(cfgInfo, added);
                }
                if (cfgTable.Rows.Count + added.Rows.Count == 0)
                {
                    return;
                }
            }
            DataBase.UpdateConfigTable(cfgInfo, lastUtc, lastId);
        }
    }
}
