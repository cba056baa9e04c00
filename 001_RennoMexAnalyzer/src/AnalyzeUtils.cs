/*
 * Builds and maintains the Windows Forms context menus an analyzer view uses to pick a measurement
 * source, and opens help and XML file dialogs. The device and unique-id menus come from rows that
 * DataBase.GetTableList returns, with duplicates dropped. Sub-type, configuration and value-type
 * menus come from DataBaseCam or DataBaseAplus, chosen by device type. Every menu item carries its
 * selection object in Tag, and the Check* methods later compare those tags with a MeasNode to tick
 * the current choice. The Create* methods clear the menu first, so calling them again rebuilds the
 * menu rather than appending to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using RennoMex.Data;
using RennoMex.Cam;
using RennoMex.Aplus;
using RennoMex.CommonLib;
using RennoMex.Device;
using RennoMex.Interface;
using RennoMex.Language;
using RennoMex.AlsaRa;

namespace RennoMex.Analyzer
{
    /// <summary>
    /// Stateless helpers, apart from the shared ParentForm, so every member is static and is called
    /// directly on the class.
    /// </summary>
    public class AnalyzeUtils
    {
        /// <summary>
        /// Owner window for the help viewer; HelpEvent passes it to Help.ShowHelp, so it should be
        /// assigned before help is requested.
        /// </summary>
        public static MdiParent ParentForm { get; set; }

        #region Help
        /// <summary>
        /// Opens the help topic for helpID on a right mouse click; every other button is ignored.
        /// </summary>
        public static void HelpEvent(MouseEventArgs e, AnalyzeHelpID helpID)
        {
            if (e.Button == MouseButtons.Right)
            {
                string helpFile;

                // Only German, English and Dutch have their own file; any other language falls
                // back to the French file.
                switch (Sprache.LanguageType)
                {
                    case LanguageType.German:
                        helpFile = "Doku\\Help_GERMAN.chm";
                        break;
                    case LanguageType.English:
                        helpFile = @"Doku\Help_ENGLISH.chm";
                        break;
                    case LanguageType.Dutch:
                        helpFile = @"Doku\Help_DUTCH.chm";
                        break;
                    default:
                        helpFile = @"Doku\Help_FRENCH.chm";
                        break;
                }
                // The enum value is used as the topic id, so a helpID whose value is 42 opens
                // topic "42".
                int helpid = (int)helpID;
                // The path is relative, so it is resolved against the current working directory;
                // when the file is not there, nothing is shown and no error is raised.
                if (System.IO.File.Exists(helpFile))
                {
                    Help.ShowHelp(ParentForm, helpFile, HelpNavigator.TopicId, helpid.ToString());
                }
            }
        }
        #endregion Help

        /// <summary>
        /// Builds one DeviceInfo per distinct pair of DeviceType and Identification, in the order
        /// the pairs first appear in the table list.
        /// </summary>
        public static DeviceInfoList GetDeviceListFromDataBase(DataBase database)
        {
            int deviceIndex = 0;
            DeviceInfoList devList = new DeviceInfoList();
            TableInfo tableInfo = new TableInfo();

            // The TableInfo is passed with its fields left at their defaults.
            System.Data.DataTable dt = database.GetTableList(tableInfo);
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                bool found = false;
                // The columns are unboxed by direct cast, so each row must hold values whose
                // stored types match the casts.
                DeviceTypeEnum devType = (DeviceTypeEnum)dr["DeviceType"];
                int ident = (int)dr["Identification"];
                string fullName = dr["FullName"].ToString();

                // Linear search over the entries built so far, so the cost grows with rows times
                // distinct devices.
                foreach (DeviceInfo di in devList.DeviceList)
                {
                    if (di.DeviceId == devType && di.UniqueID == ident)
                    {
                        found = true;
                        break;
                    }
                }
                // On duplicate rows only the first row's FullName is kept as the description.
                if (!found)
                {
                    DeviceInfo di = new DeviceInfo();
                    di.DeviceId = devType;
                    di.UniqueID = ident;
                    // DeviceIndex counts only the distinct devices. For rows (CAM,5), (CAM,5),
                    // (APLUS,5), the result has CAM 5 at index 0 and APLUS 5 at index 1.
                    di.DeviceIndex = deviceIndex;
                    di.Addr = 0;
                    di.DeviceDescription = fullName;
                    deviceIndex += 1;
                    devList.Add(di);
                }
            }
            return devList;
        }

        /// <summary>
        /// Returns each DeviceType found in the table list once, in order of first appearance.
        /// </summary>
        public static List<DeviceTypeEnum> GetDeviceList(DataBase dataBase)
        {
            List<DeviceTypeEnum> list = new List<DeviceTypeEnum>();
            TableInfo tableInfo = new TableInfo();
            DataTable dt = dataBase.GetTableList(tableInfo);

            foreach (DataRow dr in dt.Rows)
            {
                bool found = false;
                DeviceTypeEnum deviceType = (DeviceTypeEnum)dr["DeviceType"];
                foreach (DeviceTypeEnum type in list)
                {
                    if (type == deviceType)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    list.Add(deviceType);
                }
            }

            return list;
        }

        /// <summary>
        /// Lists the distinct Identification values from the table list queried for DeviceType,
        /// each with the FullName of its first row.
        /// </summary>
        public static List<DeviceTypeAndId> GetUniqueIdList(DeviceTypeEnum DeviceType, DataBase database)
        {
            List<DeviceTypeAndId> list = new List<DeviceTypeAndId>();
            TableInfo tableInfo = new TableInfo();
            // Duplicates are then checked on the id alone, and DeviceType is stamped onto every
            // entry.
            tableInfo.DeviceType = DeviceType;
            DataTable dt = database.GetTableList(tableInfo);

            foreach (DataRow dr in dt.Rows)
            {
                int uniqueId = (int)dr["Identification"];
                string deviceDescription = dr["FullName"].ToString();
                bool found = false;

                foreach (DeviceTypeAndId dti in list)
                {
                    if ((int)dti.UniqueId == uniqueId)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    DeviceTypeAndId newDti = new DeviceTypeAndId();
                    newDti.DeviceType = DeviceType;
                    // The int column is stored as uint, and the comparison above casts it back to
                    // int so that both sides have the same type.
                    newDti.UniqueId = (uint)uniqueId;
                    newDti.DeviceDescription = deviceDescription;

                    list.Add(newDti);
                }
            }
            return list;
        }

        /// <summary>
        /// Ticks every id sub-item whose UniqueId equals the node's and unticks the rest, across
        /// the drop-downs of all device types.
        /// </summary>
        public static void CheckSelectedUniqueIdItem(ContextMenuStrip deviceMenu, MeasNode mNode)
        {
            foreach (ToolStripMenuItem topItem in deviceMenu.Items)
            {
                // The NONE entry has no drop-down items, so nothing happens for it; every sub-item
                // must be a ToolStripMenuItem tagged with a DeviceTypeAndId.
                ToolStripItemCollection subItems = topItem.DropDownItems;
                foreach (ToolStripMenuItem subItem in subItems)
                {
                    DeviceTypeAndId deviceTypeAnId = (DeviceTypeAndId)subItem.Tag;
                    // Only the id is compared, so if the same id sits under two device types, both
                    // items are ticked.
                    if (deviceTypeAnId.UniqueId == mNode.UniqueId)
                    {
                        subItem.CheckState = CheckState.Checked;
                    }
                    else
                    {
                        subItem.CheckState = CheckState.Unchecked;
                    }
                }
            }
        }

        /// <summary>
        /// Makes one menu item per distinct id of DeviceType, tagged with its DeviceTypeAndId, with
        /// Click attached to each item.
        /// </summary>
        public static ToolStripMenuItem[] CreateUniqueIdListitems(DeviceTypeEnum DeviceType, DataBase database, EventHandler Click)
        {
            List<DeviceTypeAndId> list = GetUniqueIdList(DeviceType, database);
            List<ToolStripMenuItem> itemlist = new List<ToolStripMenuItem>();

            foreach (DeviceTypeAndId dti in list)
            {
                string menuText = string.Empty;

                // When a device has no description, the numeric id is shown instead, for example
                // "5".
                if (string.IsNullOrEmpty(dti.DeviceDescription))
                {
                    menuText = dti.UniqueId.ToString();
                }
                else
                {
                    menuText = dti.DeviceDescription;
                }

                ToolStripMenuItem item = new ToolStripMenuItem(menuText);
                item.Tag = dti;
                item.Click += Click;
                itemlist.Add(item);
            }

            // Copies the list into the array that ToolStripItemCollection.AddRange takes.
            ToolStripMenuItem[] menuItems = new ToolStripMenuItem[itemlist.Count];
            for (int i = 0; i < itemlist.Count; i++)
            {
                menuItems[i] = itemlist[i];
            }

            return menuItems;
        }

        /// <summary>
        /// Rebuilds the device menu: one top-level entry per device type, each holding a drop-down
        /// of its unique ids.
        /// </summary>
        public static void CreateDeviceListMenu(ContextMenuStrip devicemenu, DataBase database, 
            EventHandler DeviceClick, EventHandler menuClick)
        {
            devicemenu.Items.Clear();

            List<DeviceTypeEnum> list = GetDeviceList(database);
            // NONE always comes first, so the user can clear the device choice; it gets no id
            // drop-down.
            list.Insert(0, DeviceTypeEnum.NONE);

            foreach (DeviceTypeEnum dt in list)
            {
                ToolStripMenuItem itemType = new ToolStripMenuItem(dt.ToString());
                itemType.Tag = dt;
                itemType.Click += DeviceClick;
                devicemenu.Items.Add(itemType);

                if (dt != DeviceTypeEnum.NONE)
                {
                    ToolStripMenuItem[] items = CreateUniqueIdListitems(dt, database, menuClick);
                    // The id items get menuClick. The type entries get DeviceClick.
                    itemType.DropDownItems.AddRange(items);
                }
            }
        }

        /// <summary>
        /// Fills the configuration menu with the ConfigRange list for the given device and
        /// parameter group, one item per range with the range in Tag.
        /// </summary>
        public static void CreateConfigListMenu(DeviceTypeEnum deviceType, uint uniqueId, ContextMenuStrip configmenu, DataBase database, 
            ParameterGroupEnum paramGroup, EventHandler configClick)
        {
            configmenu.Items.Clear();
            List<ConfigRange> list = null;

            // Only CAM and APLUS have a lookup; for any other type the menu stays empty after
            // clearing.
            switch (deviceType)
            {
                case DeviceTypeEnum.CAM:
                    list = DataBaseCam.GetConfigList(database, uniqueId, paramGroup);
                    break;
                case DeviceTypeEnum.APLUS:
                    list = DataBaseAplus.GetConfigList(database, uniqueId, paramGroup);
                    break;
            }

            if (list == null)
            {
                return;
            }

            foreach (ConfigRange cr in list)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(cr.ToString());
                item.Tag = cr;
                item.Click += configClick;
                configmenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Maps a parameter group to a localized label; the set of groups that gets a label depends
        /// on the device type.
        /// </summary>
        public static string GetSubTypeString(DeviceTypeEnum deviceType, ParameterGroupEnum parameterGroup)
        {
            switch (deviceType)
            {
                // CAM knows TEMP1 and TEMP2, for example TEMP1 gives the temperature word followed
                // by " t1", but it has no label for COOLING, TEMPERATURE or RAWDATA.
                case DeviceTypeEnum.CAM:
                    switch (parameterGroup)
                    {
                        case ParameterGroupEnum.NONE:
                            return "---";
                        case ParameterGroupEnum.METERS:
                            return Sprache.GetWord(LanguageIds.energymeter);
                        case ParameterGroupEnum.TEMP1:
                            return Sprache.GetWord(LanguageIds.TEMPERATURE) + " t1";
                        case ParameterGroupEnum.TEMP2:
                            return Sprache.GetWord(LanguageIds.TEMPERATURE) + " t2";
                        case ParameterGroupEnum.VOLUME:
                            return Sprache.GetWord(LanguageIds.volumemeter);
                        case ParameterGroupEnum.IMPULSEFREQUENCY:
                            return Sprache.GetWord(LanguageIds.impulses);
                        case ParameterGroupEnum.ANALOG:
                            return Sprache.GetWord(LanguageIds.analog);
                        default:
                            break;
                    }
                    break;
                // APLUS has a single TEMPERATURE group, plus COOLING and RAWDATA, and no TEMP1 or
                // TEMP2.
                case DeviceTypeEnum.APLUS:
                    switch (parameterGroup)
                    {
                        case ParameterGroupEnum.NONE:
                            return "---";
                        case ParameterGroupEnum.METERS:
                            return Sprache.GetWord(LanguageIds.energymeter);
                        case ParameterGroupEnum.COOLING:
                            return Sprache.GetWord(LanguageIds.cooling);
                        case ParameterGroupEnum.TEMPERATURE:
                            return Sprache.GetWord(LanguageIds.TEMPERATURE);
                        case ParameterGroupEnum.VOLUME:
                            return Sprache.GetWord(LanguageIds.volumemeter);
                        case ParameterGroupEnum.IMPULSEFREQUENCY:
                            return Sprache.GetWord(LanguageIds.impulses);
                        case ParameterGroupEnum.ANALOG:
                            return Sprache.GetWord(LanguageIds.analog);
                        case ParameterGroupEnum.RAWDATA:
                            return Sprache.GetWord(LanguageIds.rawdata);
                        default:
                            break;
                    }
                    break;
                // Other device types use the CAM labels plus RAWDATA.
                default:
                    switch (parameterGroup)
                    {
                        case ParameterGroupEnum.NONE:
                            return "---";
                        case ParameterGroupEnum.METERS:
                            return Sprache.GetWord(LanguageIds.energymeter);
                        case ParameterGroupEnum.TEMP1:
                            return Sprache.GetWord(LanguageIds.TEMPERATURE) + " t1";
                        case ParameterGroupEnum.TEMP2:
                            return Sprache.GetWord(LanguageIds.TEMPERATURE) + " t2";
                        case ParameterGroupEnum.VOLUME:
                            return Sprache.GetWord(LanguageIds.volumemeter);
                        case ParameterGroupEnum.IMPULSEFREQUENCY:
                            return Sprache.GetWord(LanguageIds.impulses);
                        case ParameterGroupEnum.ANALOG:
                            return Sprache.GetWord(LanguageIds.analog);
                        case ParameterGroupEnum.RAWDATA:
                            return Sprache.GetWord(LanguageIds.rawdata);
                        default:
                            break;
                    }
                    break;
            }

            // A group not listed for the device falls through to an empty label.
            return string.Empty;

        }

        /// <summary>
        /// Fills the menu with the parameter groups the device reports, each tagged with its
        /// ParameterGroupEnum and labelled by GetSubTypeString.
        /// </summary>
        public static void CreateSubTypeListMenu(DeviceTypeEnum deviceType, uint uniqueIdent, ContextMenuStrip configMenu, DataBase dataBase, EventHandler measgroupClick)
        {
            configMenu.Items.Clear();
            List<ParameterGroupEnum> list = null;

            switch (deviceType)
            {
                case DeviceTypeEnum.CAM:
                    list = DataBaseCam.GetParameterGroupList(dataBase, uniqueIdent);
                    break;
                case DeviceTypeEnum.APLUS:
                    list = DataBaseAplus.GetParameterGroupList(dataBase, uniqueIdent);
                    break;
            }

            if (list == null)
            {
                return;
            }

            // Because GetSubTypeString can return an empty string, an item may show no text.
            foreach (ParameterGroupEnum pg in list)
            {
                string subTypeString = string.Empty;
                subTypeString = GetSubTypeString(deviceType, pg);

                ToolStripMenuItem item = new ToolStripMenuItem(subTypeString);
                item.Tag = pg;
                item.Click += measgroupClick;
                configMenu.Items.Add(item);
            }

        }

        /// <summary>
        /// Reloads the configuration range of every device node below Root, so nodes hold the range
        /// objects from the current database.
        /// </summary>
        public static void UpdateConfigList(MeasNode Root, DataBase database)
        {
            foreach (MeasNode mNode in Root.GetNextNode())
            {
                // The root node and nodes without a device are left unchanged.
                if (mNode != Root && mNode.DeviceType != DeviceTypeEnum.NONE)
                {
                    // Aplus nodes use the aplus lookup; all other nodes use the cam lookup.
                    List<ConfigRange> rangeList = mNode.DeviceType == DeviceTypeEnum.APLUS
                        ? DataBaseAplus.GetConfigList(database, mNode.UniqueId, mNode.SubType)
                        : DataBaseCam.GetConfigList(database, mNode.UniqueId, mNode.SubType);
                    // The node keeps its position in the list: the range at the same Index in the
                    // freshly loaded list replaces the old one. The index must therefore be within
                    // the new list.
                    int index = mNode.UtcConfigRange.Index;
                    mNode.UtcConfigRange = rangeList[index];
                }
            }
        }

        /// <summary>
        /// Ticks the value-type item whose quantity code and sub-type both match the node; every
        /// item's Tag must be a MeasValueInfo.
        /// </summary>
        public static void CheckMeasuredTypeItem(ContextMenuStrip MeasuredTypeMenu, MeasNode mNode)
        {
            foreach (ToolStripMenuItem item in MeasuredTypeMenu.Items)
            {
                MeasValueInfo mValue = (MeasValueInfo)item.Tag;

                // Matching on the code alone is not enough, because the same quantity can be
                // offered under several sub-types.
                if (mValue.MeasuredQuantityType.MeasuredQuantityCode == mNode.MeasType && mValue.SubType == mNode.SubType)
                {
                    item.CheckState = CheckState.Checked;
                }
                else
                {
                    item.CheckState = CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Ticks the configuration item whose range EqualRange reports as the node's current range,
        /// and unticks all others.
        /// </summary>
        public static void CheckConfigurationItem(ContextMenuStrip configmenu, MeasNode mNode)
        {
            foreach (ToolStripMenuItem item in configmenu.Items)
            {
                ConfigRange config = (ConfigRange)item.Tag;

                if (config.EqualRange(mNode.UtcConfigRange))
                {
                    item.CheckState = CheckState.Checked;
                }
                else
                {
                    item.CheckState = CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Lists the energy-meter value types available for the device and configuration index,
        /// each item tagged with its MeasValueInfo.
        /// </summary>
        public static void CreateMeterListMenu(DeviceTypeEnum DeviceType, uint UniqueId, DataBase database, ContextMenuStrip metermenu,
            int ConfigIndex, EventHandler Click)
        {
            metermenu.Items.Clear();
            // Only CAM and APLUS load a list, and there is no null check as in
            // CreateDisturbListMenu, so DeviceType must be one of those two.
            List<MeasValueInfo> list = null;

            switch (DeviceType)
            {
                case DeviceTypeEnum.CAM:
                    list = DataBaseCam.GetAvailableEnergyTypes(database, UniqueId, ConfigIndex);
                    break;
                case DeviceTypeEnum.APLUS:
                    list = DataBaseAplus.GetAvailableEnergyTypes(database, UniqueId, ConfigIndex);
                    break;
                default:
                    break;
            }

            foreach (MeasValueInfo mValue in list)
            {
                // EnergyUnit is set to false before FullDescription is read for the label, and it
                // stays false on the object stored in Tag.
                mValue.MeasuredQuantityType.EnergyUnit = false;
                ToolStripMenuItem item = new ToolStripMenuItem(mValue.MeasuredQuantityType.FullDescription);
                mValue.MeasuredQuantityType.EnergyUnit = false;
                item.Tag = mValue;
                item.Click += Click;
                metermenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Lists the mean-value types for the device, sub-type and configuration index. As in the
        /// meter menu, only CAM and APLUS fill the list that the loop reads.
        /// </summary>
        public static void CreateMeanListMenu(DeviceTypeEnum DeviceType, uint UniqueId, DataBase database, ContextMenuStrip meanmenu,
        ParameterGroupEnum SubType, int ConfigIndex, EventHandler Click)
        {
            meanmenu.Items.Clear();
            List<MeasValueInfo> list = null;

            switch (DeviceType)
            {
                case DeviceTypeEnum.CAM:
                    list = DataBaseCam.GetAvailableMeanTypes(database, UniqueId, SubType, ConfigIndex);
                    break;
                case DeviceTypeEnum.APLUS:
                    list = DataBaseAplus.GetAvailableMeanTypes(database, UniqueId, SubType, ConfigIndex);
                    break;
                default:
                    break;
            }

            foreach (MeasValueInfo mValue in list)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(mValue.MeasuredQuantityType.FullDescription);
                item.Tag = mValue;
                item.Click += Click;
                meanmenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Lists disturbance value types; only APLUS provides them.
        /// </summary>
        public static void CreateDisturbListMenu(DeviceTypeEnum DeviceType, uint UniqueId, DataBase database, ContextMenuStrip meanmenu, int ConfigIndex, EventHandler Click)
        {
            meanmenu.Items.Clear();
            List<MeasValueInfo> list = null;

            // For CAM and any other type the list stays null, and the check below leaves the menu
            // empty instead of looping.
            switch (DeviceType)
            {
                case DeviceTypeEnum.APLUS:
                    list = DataBaseAplus.GetAvailableDisturbTypes(database, UniqueId, ConfigIndex);
                    break;
                case DeviceTypeEnum.CAM:
                    break;
                default:
                    break;
            }

            if (list == null)
            {
                return;
            }

            foreach (MeasValueInfo mValue in list)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(mValue.MeasuredQuantityType.FullDescription);
                item.Tag = mValue;
                item.Click += Click;
                meanmenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Lists the min/max value types for the device and configuration index. Only CAM and APLUS
        /// produce the list the loop needs.
        /// </summary>
        public static void CreateMinMaxListMenu(DeviceTypeEnum DeviceType, uint UniqueId, DataBase database,
            ContextMenuStrip minmaxmenu, int ConfigIndex, EventHandler menuClick)
        {
            minmaxmenu.Items.Clear();
            List<MeasValueInfo> list = null;

            switch (DeviceType)
            {
                case DeviceTypeEnum.CAM:
                    list = DataBaseCam.GetAvailableMinMaxTypes(database, UniqueId, ConfigIndex);
                    break;
                case DeviceTypeEnum.APLUS:
                    list = DataBaseAplus.GetAvailableMinMaxTypes(database, UniqueId, ConfigIndex);
                    break;
                default:
                    break;
            }

            foreach (MeasValueInfo mValue in list)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(mValue.MeasuredQuantityType.FullDescription);
                item.Tag = mValue;
                item.Click += menuClick;
                minmaxmenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Lists the event value types for the device, parameter group and configuration index,
        /// with the same CAM/APLUS-only lookup as the other value menus.
        /// </summary>
        public static void CreateEventListMenu(DeviceTypeEnum deviceType, uint UniqueId, DataBase database,
            ContextMenuStrip eventMenu, ParameterGroupEnum paramGroup, int configIndex, EventHandler menuClick)
        {
            eventMenu.Items.Clear();
            List<MeasValueInfo> list = null;

            switch (deviceType)
            {
                case DeviceTypeEnum.CAM:
                    list = DataBaseCam.GetAvailableEventTypes(database, UniqueId, paramGroup, configIndex);
                    break;
                case DeviceTypeEnum.APLUS:
                    list = DataBaseAplus.GetAvailableEventTypes(database, UniqueId, paramGroup, configIndex);
                    break;
                default:
                    break;
            }
            foreach (MeasValueInfo mValue in list)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(mValue.MeasuredQuantityType.FullDescription);
                item.Tag = mValue;
                item.Click += menuClick;
                eventMenu.Items.Add(item);
            }
        }

        /// <summary>
        /// Asks the user for a file to load, with XML files as the first filter; returns the chosen
        /// path, or null when the dialog is closed without OK.
        /// </summary>
        public static string SelectLoadFile(string initialDirectory)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            dlg.InitialDirectory = initialDirectory;
            dlg.Title = "Load File";

            // No owner window is passed, so the dialog is modal to the application's active
            // window.
            DialogResult result = dlg.ShowDialog();
            if (result != DialogResult.OK)
            {
                return null;
            }
            return dlg.FileName;
        }

        /// <summary>
        /// Asks for a path to save to, with the same filter as SelectLoadFile; returns null unless
        /// the user confirms with OK.
        /// </summary>
        public static string SelectSaveFile(string initialDirectory)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
            dlg.InitialDirectory = initialDirectory;
            dlg.Title = "Save File";

            // Any result other than OK, such as Cancel, yields null, so callers must check for
            // null before writing.
            DialogResult result = dlg.ShowDialog();
            if (result != DialogResult.OK)
            {
                return null;
            }

            return dlg.FileName;
        }



    }
}
