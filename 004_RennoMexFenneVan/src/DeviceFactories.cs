/*
 * Builds the device objects and their parameter tables from a device type. NewDevice creates the
 * device itself on the parent form's UI thread. NewDeviceTable picks the table class for a type,
 * and NewDeviceDataTable uses it to build a DataTable that may be cut down to the columns a
 * selection asks for.
 */
using System;
using System.Windows.Forms;
using System.Data;
using RennoMex.CommonLib;
using RennoMex.Cam;
using RennoMex.Aplus;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.Interface;

namespace RennoMex.FenneVan
{
    public class DeviceFactories
    {
        public delegate DeviceBase NewDeviceDelegate(DeviceTypeEnum DeviceType, Form Parent, DataBase DataBase, DeviceInfo devInfo, BusSystem BusSystem);

        /// <summary>
        /// If called from a worker thread, the call is re-run on Parent's UI thread with a blocking
        /// Invoke and that result is returned. Any type other than CAM or APLUS gets a plain
        /// DeviceBase, which is built without the BusSystem.
        /// </summary>
        public static DeviceBase NewDevice(DeviceTypeEnum DeviceType, Form Parent, DataBase DataBase, DeviceInfo devInfo, BusSystem BusSystem)
        {
            if (Parent.InvokeRequired)
                return (DeviceBase)Parent.Invoke(new NewDeviceDelegate(NewDevice), DeviceType, Parent, DataBase, devInfo, BusSystem);

            switch (DeviceType)
            {
                case DeviceTypeEnum.CAM:
                    return new DeviceCam(Parent, DataBase, devInfo, BusSystem);
                case DeviceTypeEnum.APLUS:
                    return new DeviceAplus(Parent, DataBase, devInfo, BusSystem);
                default:
                    return new DeviceBase(Parent, DataBase, devInfo);
            }
        }

        public static DeviceTable NewDeviceTable(DeviceTypeEnum DeviceType)
        {
            switch (DeviceType)
            {
                case DeviceTypeEnum.APLUS:
                    return new DeviceTableAplus();
                case DeviceTypeEnum.CAM:
                    return new DeviceTableCam();
                default:
                    return new DeviceTable();
            }
        }

        /// <summary>
        /// The type check is exact, so only a SelectTableInfo itself is filtered and a subclass
        /// keeps every column. A null or empty ColumnNames list also keeps every column.
        /// </summary>
        public static DataTable NewDeviceDataTable(TableInfo tableinfo)
        {
            DeviceTable deviceTable = NewDeviceTable(tableinfo.DeviceType);

            DataTable dataTable = deviceTable.CreateDeviceTable(tableinfo.ParameterType, tableinfo.DeviceSpecific);

            if (tableinfo.GetType() == typeof(SelectTableInfo))
            {
                SelectTableInfo stableinfo = (SelectTableInfo)tableinfo;

                if (stableinfo.ColumnNames == null)
                    return dataTable;

                if (stableinfo.ColumnNames.Count == 0)
                    return dataTable;

                // Columns are walked from the end so RemoveAt does not shift the ones not yet
                // checked. Names in ColumnNames that match no column are ignored.
                for (int n = dataTable.Columns.Count - 1; n >= 0; n--)
                {
                    String colName = dataTable.Columns[n].ColumnName;
                    Int32 idx = stableinfo.ColumnNames.IndexOf(colName);
                    if (idx < 0)
                        dataTable.Columns.RemoveAt(n);
                }
            }

            return dataTable;
        }
    }
}
