/*
 * Composes a tree of measurement nodes in a TreeView and opens the chosen set in a graph window
 * for a time range. Each node (a MeasNode kept in its TreeNode's Tag) is tied to a device, a
 * unique ID, a parameter group, a configuration range and a measured quantity. The nodes are
 * mirrored into a ValueTreeDataTable, which is saved and loaded as XML. Most edit handlers follow
 * the same order: change the MeasNode in CurrentNode.Tag, write its row with UpdateRowInTable,
 * rebuild the TreeView with CreateMeterTree, then refresh the right-hand panel and the button
 * states with TableToForm. Adding, deleting and shifting nodes change the tree's shape, so those
 * handlers rebuild GroupTable from rootnode with GetTable instead. The handlers share rootnode,
 * GroupTable, CurrentNode and parametergroup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RennoMex.CommonLib;
using RennoMex.Language;
using RennoMex.Data;
using RennoMex.AlsaRa;
using RennoMex.Interface;
using RennoMex.Device;
using RennoMex.Cam;
using RennoMex.Aplus;

namespace RennoMex.Analyzer
{
    /// <summary>
    /// Form to compose and edit a tree of meters for analysis
    /// </summary>
    public class EditMetersForm : MdiChild
    {
        private MeasGroupSet ds = new MeasGroupSet();
        /// <summary>
        /// Flat table that mirrors rootnode. Single nodes write into it through UpdateRowInTable,
        /// and GetTable rebuilds the whole table after a change to the tree's shape. Save writes it
        /// as XML, load reads it back, and it is also handed to GraphForm.
        /// </summary>
        private MeasGroupSet.ValueTreeDataTable GroupTable;
        /// <summary>
        /// TreeView node whose Tag holds the MeasNode being edited. While it is null, TableToForm
        /// disables the editing buttons, and every handler that edits a node returns early.
        /// </summary>
        private TreeNode CurrentNode;
        private RennoMex.Data.DataBase database;
        /// <summary>
        /// Both cmSave_Click and cmLoad_Click overwrite this with the file dialog's result before
        /// they use it. A null result stops either handler.
        /// </summary>
        private string FileName = @"D:\Projekte\CAM\CamEnergy\Analyzer\bin\Debug\meterGroup.Xml";


        /// <summary>
        /// Starts as the constructor's group and is then overwritten by TableToForm with the
        /// selected node's SubType. It chooses which menu cmChooseMeter_Click builds, which
        /// Get*Type helper meterMenu_Click calls, and which group AddMeasValType gives a new node.
        /// </summary>
        private ParameterGroupEnum parametergroup = ParameterGroupEnum.METERS;

        /// <summary>
        /// Root of the node tree. IsAllDataValid skips it, and cmLoad_Click replaces it with a root
        /// rebuilt from the loaded table.
        /// </summary>
        private MeasNode rootnode = MeasNode.CreateRoot(typeof(MeasNode), ParameterGroupEnum.METERS);

        public EditMetersForm(
            RennoMex.Data.DataBase DataBase,
            MdiParent ParentForm,
            ParameterGroupEnum sType
        )

        {
            try
            {
                // This is a static assignment on MeasuredQuantityType, so it affects every caller
                // of MeasuredQuantityType.Create, not only this form.
                MeasuredQuantityType.Create = new CreateMeasuredQuantityTypeDelegate(AnalyzeMeter.CreateMeasuredQuantityType);
                parametergroup = sType;

                MdiParentForm = ParentForm;
                database = DataBase;

                // The table is built from the still-empty root before the controls exist, so
                // GroupTable is never null in the handlers.
                GroupTable = MeasNode.GetTable(rootnode);

                this.InitializeComponent();

                MdiChildInit(ParentForm);

                // The device menu is built once, from the database. Items for device types call
                // deviceMenu_Click, and items for single devices call uniqueIdMenu_Click.
                AnalyzeUtils.CreateDeviceListMenu(deviceMenu, database,
                            new EventHandler(deviceMenu_Click),
                            new EventHandler(uniqueIdMenu_Click));
            }
            catch (System.Exception e)
            {
                // If setup fails, the form is closed before the exception is passed on to the
                // caller.
                Close();

                throw e;
            }
        }

        /// <summary>
        /// Update own language items according to dataBase
        /// </summary>
        /// <param name="LangType"></param>
        public override void UpdateLanguage(LanguageType LangType)
        {
            strTree.Text = Sprache.GetWord(LanguageIds.IDS_ANA_TEXT);
            strParameter.Text = Sprache.GetWord(LanguageIds.IDS_PARAMETER);
            strDescription.Text = Sprache.GetWord(LanguageIds.IDS_DESCRIPTION);
            strIdentification.Text = Sprache.GetWord(LanguageIds.IDS_IDENTIFICATION);
            strDevice.Text = Sprache.GetWord(LanguageIds.IDS_DEVICE);
            // This label is a fixed string rather than a looked-up word.
            strUniqueId.Text = "ID";
            cmReport.Text = Sprache.GetWord(LanguageIds.IDS_ANALYZE_REPORT_FORMAT);
            strMeasType.Text = Sprache.GetWord(LanguageIds.IDS_ANA_TEXT);
            strAnalyze.Text = Sprache.GetWord(LanguageIds.IDS_ANALYZE);
            strStartTime.Text = Sprache.GetWord(LanguageIds.StartTime);
            strStopTime.Text = Sprache.GetWord(LanguageIds.EndTime);
            cmGraph.Text = Sprache.GetWord(LanguageIds.IDS_SHOW_GRAPH);
            cmLoad.Text = Sprache.GetWord(LanguageIds.IDS_LOAD);
            cmSave.Text = Sprache.GetWord(LanguageIds.IDS_SAVE);
            strConfig.Text = Sprache.GetWord(LanguageIds.IDS_CONFIG_NAME);

            // Refreshes the data-dependent texts and button states after the labels change.
            TableToForm();
        }
        /// <summary>
        /// Update displayed times according to the time zone
        /// </summary>
        public override void UpdateTimeZone()
        {
            TableToForm();
        }

        /// <summary>
        /// Determine window title so topLevel Window menu can find it
        /// </summary>
        /// <returns>window title string</returns>
        public override string DetermineWindowTitle()
        {
            string retString = Sprache.GetWord(LanguageIds.IDS_ANALYZE);

            return (retString);
        }

        /// <summary>
        /// Sets the node's subtype and asks the database for its configurations. A null list
        /// (unknown device type or a failed lookup) disables the range. Exactly one configuration
        /// is assigned directly. With several, the existing range is only enabled and kept.
        /// Example: a list with one entry replaces UtcConfigRange with crList[0] and enables it.
        /// </summary>
        private void UpdateConfigList(MeasNode mNode, ParameterGroupEnum parametergroup)
        {
            mNode.MeasValueType.SubType = parametergroup;

            List<ConfigRange> crList = GetConfigList(mNode);
            if (crList == null)
            {
                mNode.UtcConfigRange.Enabled = false;
            }
            else if (crList.Count == 1)

            {
                // Both callers take mNode from CurrentNode.Tag, so here this is the same node as
                // mNode. The new range object is the one enabled just below.
                MeasNode mNode1 = (MeasNode)CurrentNode.Tag;
                mNode1.UtcConfigRange =  crList[0];

                // With a single configuration there is nothing to choose, so the range counts as
                // chosen.
                mNode.UtcConfigRange.Enabled = true;
            }
            else
            {
                mNode.UtcConfigRange.Enabled = true;
            }
        }


        /// <summary>
        /// Changes only the device type. The old configuration no longer matches, so its range is
        /// disabled, which keeps cmGraph and cmChooseMeter disabled until a new configuration is
        /// picked.
        /// </summary>
        private void deviceMenu_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }

            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            mNode.DeviceType = (DeviceTypeEnum)item.Tag;

            mNode.UpdateRowInTable(GroupTable);

            mNode.UtcConfigRange.Enabled = false;

            CreateMeterTree(mNode);
            TableToForm();
        }

        /// <summary>
        /// Binds the node to one concrete device from the menu item's DeviceTypeAndId.
        /// </summary>
        private void uniqueIdMenu_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }

            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            DeviceTypeAndId typeAndId = (DeviceTypeAndId)item.Tag;

            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            mNode.DeviceType = typeAndId.DeviceType;
            mNode.UniqueId = typeAndId.UniqueId;
            // Clears the quantity and the subtype, so nothing chosen for the previous device
            // carries over. IsAllDataValid then reports the node incomplete until a new quantity
            // is chosen.
            mNode.MeasType = 0;
            mNode.MeasValueType.SubType = ParameterGroupEnum.NONE;

            mNode.DeviceDescription = typeAndId.DeviceDescription;
            // This loop keeps incrementing the new description until no node of another device or
            // quantity shares it; it only ends once IncrementDescription produces a free name.
            while (rootnode.GetNumOfIdenticalDescriptions(mNode) > 0)
            {
                mNode.IncrementDescription();
            }

            mNode.UpdateRowInTable(GroupTable);

            CreateMeterTree(mNode);
            TableToForm();
        }

        /// <summary>
        /// Menu clicked: Analyze selection
        /// </summary>
        /// <param name="sender"></param>
        private MeasNode GetEnergyType(object sender)
        {
            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            MeasValueInfo measValueInfo = (MeasValueInfo)item.Tag;

            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            // MeasType holds the numeric quantity code. A value of 0 means no quantity is chosen:
            // IsAllDataValid tests for it, and TableToForm shows "---". The whole MeasValueInfo is
            // stored as well, for unit and description text.
            mNode.MeasType = (uint)measValueInfo.MeasuredQuantityType.MeasuredQuantityCode;
            mNode.MeasValueType = measValueInfo;

            return mNode;
        }

        /// <summary>
        /// Menu clicked: Analyze selection
        /// </summary>
        /// <param name="sender"></param>
        private MeasNode GetmeanType(object sender)
        {
            // Same steps as GetEnergyType. meterMenu_Click uses this for MEAN1 and MEAN2.
            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            MeasValueInfo measValueInfo = (MeasValueInfo)item.Tag;

            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            mNode.MeasType = (uint)measValueInfo.MeasuredQuantityType.MeasuredQuantityCode;
            mNode.MeasValueType = measValueInfo;

            return mNode;
        }

        /// <summary>
        /// Menu clicked: Analyze selection
        /// </summary>
        /// <param name="sender"></param>
        private MeasNode GetDisturbType(object sender)
        {
            // Same steps as GetEnergyType, used for DISTURB.
            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            MeasValueInfo measValueInfo = (MeasValueInfo)item.Tag;

            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            mNode.MeasType = (uint)measValueInfo.MeasuredQuantityType.MeasuredQuantityCode;
            mNode.MeasValueType = measValueInfo;

            return mNode;
        }
        /// <summary>
        /// Menu clicked: Analyze selection
        /// </summary>
        /// <param name="sender"></param>
        private MeasNode GetEventType(object sender)
        {
            // Same steps as GetEnergyType, used for EVENTS and ALARMS.
            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            MeasValueInfo measValueInfo = (MeasValueInfo)item.Tag;

            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            mNode.MeasType = (uint)measValueInfo.MeasuredQuantityType.MeasuredQuantityCode;
            mNode.MeasValueType = measValueInfo;

            return mNode;
        }

        /// <summary>
        /// Menu clicked: Analyze selection
        /// </summary>
        /// <param name="sender"></param>
        private MeasNode GetMinMaxType(object sender)
        {
            // Same steps as GetEnergyType, used for MINMAX.
            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            MeasValueInfo measValueInfo = (MeasValueInfo)item.Tag;

            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            mNode.MeasType = (uint)measValueInfo.MeasuredQuantityType.MeasuredQuantityCode;
            mNode.MeasValueType = measValueInfo;

            return mNode;
        }
        /// <summary>
        /// Menu clicked: configuration selection
        /// </summary>
        /// <param name="sender"></param>
        private MeasNode GetConfigRange(object sender)
        {
            // Replaces the node's range with the chosen ConfigRange. If the index changes, for
            // example from 2 to 3, MeasType is cleared to 0 and a quantity must be picked again.
            // Choosing the same index keeps the quantity.
            ToolStripDropDownItem item = (ToolStripDropDownItem)sender;
            ConfigRange crange = (ConfigRange)item.Tag;

            MeasNode mNode = (MeasNode)CurrentNode.Tag;
            int index = mNode.UtcConfigRange.Index;

            mNode.UtcConfigRange = crange;
            if (index != crange.Index)
            {
                mNode.MeasType = 0;
            }

            return mNode;
        }

        /// <summary>
        /// Only the CAM and APLUS device types have a configuration lookup. Every other type, and
        /// any exception from a lookup, returns null, which UpdateConfigList treats as "no usable
        /// configuration".
        /// </summary>
        private List<ConfigRange> GetConfigList(MeasNode mNode)
        {
            List<ConfigRange> crList = null;

            try
            {
                switch (mNode.DeviceType)
                {
                    case DeviceTypeEnum.CAM:
                        crList = DataBaseCam.GetConfigList(database, mNode.UniqueId, mNode.MeasValueType.SubType);
                        break;
                    case DeviceTypeEnum.APLUS:
                        crList = DataBaseAplus.GetConfigList(database, mNode.UniqueId, mNode.MeasValueType.SubType);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
            }

            return (crList);
        }

        /// <summary>
        /// Exceptions from the database refresh are swallowed, so a failed lookup does not stop
        /// CreateMeterTree or TableToForm. The node keeps whatever range it had.
        /// </summary>
        private void UpdateConfigRange(MeasNode mNode)
        {
            try
            {
                mNode.UpdateConfigRange(database);
            }
            catch
            {
            }
        }

        private void meterMenu_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }

            MeasNode mNode = null;

            // The current parameter group decides how the chosen item is applied. The PROBE,
            // BINARY and DIGITAL groups, and any unlisted group, leave the node untouched and skip
            // the refresh.
            switch (parametergroup)
            {
                case ParameterGroupEnum.METERS:
                    mNode = GetEnergyType(sender);
                    break;
                case ParameterGroupEnum.MEAN2:
                case ParameterGroupEnum.MEAN1:
                    mNode = GetmeanType(sender);
                    break;
                case ParameterGroupEnum.MINMAX:
                    mNode = GetMinMaxType(sender);
                    break;
                case ParameterGroupEnum.DISTURB:
                    mNode = GetDisturbType(sender);
                    break;
                case ParameterGroupEnum.EVENTS:
                case ParameterGroupEnum.ALARMS:
                    mNode = GetEventType(sender);
                    break;
                case ParameterGroupEnum.PROBE:
                case ParameterGroupEnum.BINARY:
                case ParameterGroupEnum.DIGITAL:
                    return;
                default:
                    return;
            }

            mNode.UpdateRowInTable(GroupTable);

            // Recomputes the configuration list for the new quantity, which may auto-assign a
            // single configuration.
            UpdateConfigList(mNode,parametergroup);

            CreateMeterTree(mNode);
            TableToForm();
        }

        private void configMenu_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }

            MeasNode mNode = null;

            mNode = GetConfigRange(sender);

            // Parent ranges are recomputed from the root down after the child's range changes,
            // before the node's row is written.
            MeasNode.UpdateParentConfigRange(rootnode);

            mNode.UpdateRowInTable(GroupTable);
            CreateMeterTree(mNode);
            TableToForm();
        }

        /// <summary>
        /// Changes the node's subtype and clears its quantity code. Parent ranges and the node's
        /// own range are then refreshed from the database. The tree is not rebuilt, but TableToForm
        /// copies the new SubType into parametergroup, so the next meter menu follows it.
        /// </summary>
        private void subtypeMenu_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item1 = (ToolStripMenuItem)sender;
            ParameterGroupEnum subtype = (ParameterGroupEnum)item1.Tag;

            if (CurrentNode == null)
            {
                return;
            }

            MeasNode mNode = null;

            mNode = (MeasNode)CurrentNode.Tag;
            mNode.SubType = subtype;
            mNode.MeasValueType.MeasuredQuantityType.MeasuredQuantityCode = 0;

            MeasNode.UpdateParentConfigRange(rootnode);

            mNode.UpdateConfigRange(database);
            mNode.UpdateRowInTable(GroupTable);
            TableToForm();
        }

        private void cmSave_Click(object sender, EventArgs e)
        {
            FileName = AnalyzeUtils.SelectSaveFile(AnalyzerPath.SoftwarePath);
            if (FileName == null)
            {
                return;
            }
            // Every node is written into the table first, so the file holds the whole current tree
            // and not only the rows that were edited.
            MeasNode.UpdateAllRowsInTable(rootnode, GroupTable);
            GroupTable.WriteXml(FileName);
        }

        /// <summary>
        /// Clears the selection and the table rows before the file dialog is shown. On success it
        /// reads the table, rebuilds rootnode from it, fetches logger intervals, and rebuilds the
        /// tree with no node preselected. Any exception is only shown in a message box.
        /// </summary>
        private void cmLoad_Click(object sender, EventArgs e)
        {
            CurrentNode = null;
            GroupTable.Rows.Clear();

            FileName = AnalyzeUtils.SelectLoadFile(AnalyzerPath.SoftwarePath);
            if (FileName == null)
            {
                return;
            }

            try
            {
                GroupTable.ReadXml(FileName);
                rootnode = MeasNode.CreateMeterRoot(GroupTable, typeof(MeasNode));

                MeasNode.GetLoggerIntervals(rootnode, database);

                // With null, CurrentNode becomes whatever CreateTreeNodes returns for no node. If
                // that is null, TableToForm disables the editing buttons.
                CreateMeterTree(null);
                TableToForm();
            }
            catch (System.Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.Message);
            }
        }

        private void cmAddMeter_Click(object sender, EventArgs e)
        {

            AddMeasValType();
        }

        private void meterList_SelectedIndexChanged(object sender, EventArgs e)
        {
            TableToForm();
 
         }

        /// <summary>
        /// Passes both bounds by reference so that MeasNode.GetUtcDateTimeRange can narrow the
        /// caller's defaults to the tree's data.
        /// </summary>
        private void GetUtcDateTimeRange(ref DateTime MinDateTime, ref DateTime MaxDateTime)
        {
            MeasNode.GetUtcDateTimeRange(rootnode,database, ref MinDateTime, ref MaxDateTime);
        }

        private void cmChooseDevice_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }
            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            Point c = MousePosition;
            Point p = new Point(c.X, MousePosition.Y);
            // Marks the item for the node's current device before the menu opens at the mouse
            // position.
            AnalyzeUtils.CheckSelectedUniqueIdItem(deviceMenu,mNode);
            deviceMenu.Show(p);

        }


        /// <summary>
        /// Runs CheckValidity on the whole tree, rebuilds the TreeView, and gets back the TreeNode
        /// that stands for CurrentMeterNode. It then refreshes every node's configuration range;
        /// errors are ignored node by node, so one failure does not skip the rest. Setting
        /// SelectedNode can raise AfterSelect, which runs TableToForm before the caller's own
        /// TableToForm call.
        /// </summary>
        private void CreateMeterTree(MeasNode CurrentMeterNode)
        {
            MeasNode.CheckValidity(rootnode, database);

            CurrentNode = rootnode.CreateTreeNodes(meterTree,CurrentMeterNode);

            foreach (MeasNode mNode in rootnode.GetNextNode())
            {
                try
                {
                    UpdateConfigRange(mNode);
                }
                catch
                {
                }
            }

            // Null when the tree is empty or the node was not found. The tree is then left
            // collapsed with no selection.
            if (CurrentNode == null)
            {
                return;
            }

            meterTree.ExpandAll();
            meterTree.SelectedNode = CurrentNode;
        }

        /// <summary>
        /// Returns false for an empty tree. Otherwise each non-root node must have an enabled
        /// range. Each node that has a device must also have a nonzero MeasType, unless its SubType
        /// is EVENTS or ALARMS. Example: a CAM node with SubType MEAN1 and MeasType 0 fails, while
        /// the same node with SubType EVENTS passes. A node with DeviceType NONE still needs an
        /// enabled range.
        /// </summary>
        private bool IsAllDataValid()

        {
            if (meterTree.Nodes.Count == 0)
            {
                return (false);
            }
            foreach (MeasNode mNode in rootnode.GetNextNode())
            {

                if (mNode == rootnode) continue; // root nicht testen

                if (!mNode.UtcConfigRange.Enabled)
                {
                    return (false);
                }
                if ((mNode.SubType != ParameterGroupEnum.EVENTS &&
                     mNode.SubType != ParameterGroupEnum.ALARMS) &&
                    (mNode.DeviceType != DeviceTypeEnum.NONE && mNode.MeasType == 0))
                {
                    return (false);
                }
            }

            return (true);
        }

        private void SetGraphValidAttribute()
        {
            bool valid = IsAllDataValid();
            if (valid)
            {
                cmGraph.Enabled = true;
            }
            else
            {
                cmGraph.Enabled = false;
            }
        }

        private string GetSubTypeString()
        {
            switch (parametergroup)
            {
                case ParameterGroupEnum.MEAN2:
                case ParameterGroupEnum.MEAN1:
                    return (Sprache.GetWord(LanguageIds.IDS_ALL_MEANS));
                case ParameterGroupEnum.METERS:
                    return (Sprache.GetWord(LanguageIds.IDS_MIN_MAX));
                default:
                    return (string.Empty);
            }
        }

        /// <summary>
        /// Used when nothing is selected. cmLoad and cmAddMeter stay usable, so a tree can still be
        /// loaded or started.
        /// </summary>
        void DisableAll()        
        {
            cmChooseDevice.Enabled = false;
            cmDescription.Enabled = false;
            cmClear.Enabled = false;
            cmShiftLeft.Enabled = false;
            cmShiftRight.Enabled = false;
            cmChooseConfig.Enabled = false;
            cmChooseMeter.Enabled = false;
            cmGraph.Enabled = false;
            cmSave.Enabled = false;
        }
        private void ShowEnabled(MeasNode mNode)
        {
            cmChooseDevice.Enabled = true;
            cmDescription.Enabled = true;
            cmClear.Enabled = true;
            cmShiftLeft.Enabled = true;
            cmShiftRight.Enabled = true;
            cmSave.Enabled = true;

            // Subtype and configuration can only be chosen once a device type is set. Choosing a
            // meter also needs an enabled configuration range.
            bool enabled = mNode.DeviceType != DeviceTypeEnum.NONE;

            cmChooseSubType.Enabled = enabled;
            cmChooseConfig.Enabled = enabled;

            if (!mNode.UtcConfigRange.Enabled)
            {
                enabled = false;
            }

            cmGraph.Enabled = enabled;
            cmChooseMeter.Enabled = enabled;

            // This overrides the cmGraph value set just above with the whole-tree check. One
            // incomplete node anywhere disables cmGraph, even if the selected node is complete.
            SetGraphValidAttribute();
        }

        /// <summary>
        /// Central refresh of the right-hand panel from the selected node. Min/max types and parent
        /// ranges are propagated from the root first, so the values read below are current.
        /// </summary>
        private void TableToForm()
        {
            if (CurrentNode == null)
            {
                DisableAll();
                return;
            }
            MeasNode.UpdateMinMaxTypes(rootnode);
            MeasNode.UpdateParentConfigRange(rootnode);

            MeasNode mNode = (MeasNode)CurrentNode.Tag;
            if (mNode == null)
            {
                return;
            }

            // The selected node's SubType becomes the form's parameter group, so the menus and
            // handlers follow whichever node is selected.
            parametergroup = mNode.SubType;
            UpdateConfigRange(mNode);

            SubTypeString.Text = AnalyzeUtils.GetSubTypeString(mNode.DeviceType, mNode.SubType);

            // Analyze time
            DateTime mindt = TimeZoneClass.DateTime1970;
            // Both pickers show the combined range of all nodes, clamped to the span from
            // DateTime1970 to the local now. Example: a range that ends tomorrow is cut to now,
            // and a start before 1970 is raised to 1970. Both ends are then converted to local
            // time for the pickers.
            ConfigRange crange = MeasNode.GetMinMaxRange(rootnode);
            DateTime localMaxRange = TimeZoneClass.DetermineLocalNow();

            if (crange.End > localMaxRange)
            {
                crange.End = localMaxRange;
            }
            if (crange.Start < mindt)
            {
                crange.Start = mindt;
            }
            startDateTime.Value = TimeZoneClass.GetLocalTime(crange.Start);
            stopDateTime.Value = TimeZoneClass.GetLocalTime(crange.End);

            if (CurrentNode == null)
            {
                return;
            }

            cmReport.Tag = mNode;
            cmDescription.Tag = mNode;

            ConfigString.Text = mNode.UtcConfigRange.ToString();
            DeviceTypeEnum devicetype = mNode.DeviceType;

            cmDescription.Text = mNode.Description;

            DeviceString.Text = devicetype.ToString() + ":  " + mNode.DeviceDescription;

            uniqueID.Text = mNode.UniqueId.ToString();
            cmReport.Checked = mNode.Report;

            MeasuredQuantityType measuredQuantityType = mNode.MeasValueType.MeasuredQuantityType;
            // EnergyUnit is switched on for CAM meter types only while the quantity text is built,
            // and switched back off below. The setting therefore only affects the UnitString read
            // in between.
            if (measuredQuantityType.IsMeter &&
                measuredQuantityType.DeviceType == RennoMex.CommonLib.DeviceTypeEnum.CAM)
            {
                measuredQuantityType.EnergyUnit = true;
            }
            
            // A zero quantity code shows "---" instead of a description and unit.
            if (mNode.MeasValueType.MeasuredQuantityType.MeasuredQuantityCode == 0)
            {
                cmMeterType.Text = "---";
            }
            else
            {
                cmMeterType.Text = mNode.MeasValueType.MeasuredQuantityType.FullDescription +
                                      "  [" + mNode.MeasValueType.MeasuredQuantityType.UnitString + "]";
            }
            measuredQuantityType.EnergyUnit = false;

            ShowEnabled(mNode);
        }

        /// <summary>
        /// The new node's RowID is the root's MaxID plus one; for example, MaxID 4 gives RowID 5
        /// and the description "Meter 5". The node is inserted into the selected node, or into the
        /// root if nothing is selected. The table is then rebuilt, and the new node is selected.
        /// </summary>
        private void AddMeasValType()
        {
			int modified = 0;
			modified = rootnode.MaxID;

            MeasNode mNode = new MeasNode(parametergroup);
			mNode.RowID = modified + 1;

            mNode.Description = "Meter " + mNode.RowID .ToString();

            MeasNode mNodeCurrent;
            if (CurrentNode == null)
            {
                mNodeCurrent = rootnode;
            }
            else
            {
                mNodeCurrent = (MeasNode)CurrentNode.Tag;
            }
            mNodeCurrent.Insert(mNode);

            GroupTable = MeasNode.GetTable(rootnode);
            CreateMeterTree(mNode);

            TableToForm();
        }

        /// <summary>
        /// PrevNode is saved before Delete so the selection can move there afterwards. The table is
        /// rebuilt through the deleted node's Root. Returns null if nothing is selected.
        /// </summary>
        private MeasNode ClearNode()
        {
            if (CurrentNode == null)
            {
                return null;
            }

            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            MeasNode mNodePrev = mNode.PrevNode;
            mNode.Delete();

            GroupTable = MeasNode.GetTable(mNode.Root);

            return (mNodePrev);
        }

        private void meterTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // A null selection keeps the previous CurrentNode.
            if (meterTree.SelectedNode != null)
            {
                CurrentNode = meterTree.SelectedNode;
            }
            TableToForm();

        }

        /// <summary>
        /// Moves the node one level down in the tree. CurrentNode is cleared because
        /// CreateMeterTree replaces every TreeNode; the moved node is then selected again through
        /// its MeasNode.
        /// </summary>
        private void cmShiftRight_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }
            MeasNode mNode = (MeasNode)CurrentNode.Tag;
            mNode.MoveToChild();
            CurrentNode = null;

            GroupTable = MeasNode.GetTable(rootnode);

            CreateMeterTree(mNode);
            TableToForm();
        }

        /// <summary>
        /// Mirror of cmShiftRight_Click that moves the node one level up with MoveToParent.
        /// </summary>
        private void cmShiftLeft_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }
            MeasNode mNode = (MeasNode)CurrentNode.Tag;
            mNode.MoveToParent();
            CurrentNode = null;
            GroupTable = MeasNode.GetTable(rootnode);

            CreateMeterTree(mNode);
            TableToForm();
        }

        private void cmReport_CheckedChanged(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }

            MeasNode mNode = (MeasNode)CurrentNode.Tag;
            // The checkbox state is stored in the node and its row at once.
            mNode.Report = cmReport.Checked;
            mNode.UpdateRowInTable(GroupTable);

        }

        private void cmDescription_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the Enter key commits the typed description. It then gets the same
            // duplicate-name increment loop as uniqueIdMenu_Click; other keys only change the text
            // box.
            if (e.KeyChar == '\r')
            {
                if (CurrentNode == null)
                {
                    return;
                }

                MeasNode mNode = (MeasNode)CurrentNode.Tag;
                mNode.Description = cmDescription.Text;

                while (rootnode.GetNumOfIdenticalDescriptions(mNode) > 0)
                {
                    mNode.IncrementDescription();
                }

                mNode.UpdateRowInTable(GroupTable);
                CreateMeterTree(mNode);
                TableToForm();

            }
        }

        private void cmChooseMeter_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }
            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            if (mNode == null)
            {
                return;
            }

            Point c = MousePosition;
            Point p = new Point(c.X, MousePosition.Y); 

            // The meter menu is rebuilt from the database on each click for the current group. The
            // configuration index is passed so the items match the chosen configuration. PROBE,
            // BINARY and DIGITAL build no menu here.
            switch (parametergroup)
            {
                case ParameterGroupEnum.METERS:
                    AnalyzeUtils.CreateMeterListMenu(mNode.DeviceType, mNode.UniqueId, database, meterMenu, mNode.UtcConfigRange.Index, new EventHandler(meterMenu_Click));
                    break;
                case ParameterGroupEnum.MEAN2:
                case ParameterGroupEnum.MEAN1:
                    AnalyzeUtils.CreateMeanListMenu(mNode.DeviceType, mNode.UniqueId, database, meterMenu, parametergroup, mNode.UtcConfigRange.Index, new EventHandler(meterMenu_Click));
                    break;
                case ParameterGroupEnum.MINMAX:
                    AnalyzeUtils.CreateMinMaxListMenu(mNode.DeviceType, mNode.UniqueId, database, meterMenu, mNode.UtcConfigRange.Index, new EventHandler(meterMenu_Click));
                    break;
                case ParameterGroupEnum.DISTURB:
                    AnalyzeUtils.CreateDisturbListMenu(mNode.DeviceType, mNode.UniqueId, database, meterMenu, mNode.UtcConfigRange.Index, new EventHandler(meterMenu_Click));
                    break;
                case ParameterGroupEnum.EVENTS:
                case ParameterGroupEnum.ALARMS:
                    AnalyzeUtils.CreateEventListMenu(mNode.DeviceType, mNode.UniqueId, database, meterMenu, parametergroup, mNode.UtcConfigRange.Index, new EventHandler(meterMenu_Click));
                    break;
                case ParameterGroupEnum.PROBE:
                    break;
                case ParameterGroupEnum.BINARY:
                    break;
                case ParameterGroupEnum.DIGITAL:
                    break;
            }

            AnalyzeUtils.CheckMeasuredTypeItem(meterMenu,mNode);
            meterMenu.Show(p); 
       }

        private void EditMetersForm_Load(object sender, EventArgs e)
        {
            // Set before UpdateLanguage, whose TableToForm overwrites the picker whenever a node
            // is selected.
            stopDateTime.Value = System.DateTime.Now;

            UpdateLanguage(Sprache.LanguageType);
        }

        private void cmClear_Click(object sender, EventArgs e)
        {
            // With nothing selected, ClearNode returns null and the tree is only rebuilt.
            MeasNode mNode = ClearNode();

            CreateMeterTree(mNode);
            TableToForm();
        }

        private void cmGraph_Click(object sender, EventArgs e)
        {
            // Refreshes every node's range first. The bounds start at 1970 and the UTC now, and
            // GetUtcDateTimeRange narrows them to the tree's data. The picker values are converted
            // to UTC and clamped into those bounds; for example, a start picked before the
            // earliest data is raised to mindt. GraphForm gets the table, the tree and both
            // bounds.
            MeasNode.UpdateAllConfigRanges(rootnode, database);
            DateTime mindt = TimeZoneClass.DateTime1970;
            DateTime maxdt = TimeZoneClass.GetUniversalTime(DateTime.Now);

            GetUtcDateTimeRange(ref mindt, ref maxdt);

            Cursor = Cursors.WaitCursor;
            DateTime stdt = TimeZoneClass.GetUniversalTime(startDateTime.Value);
            DateTime endt = TimeZoneClass.GetUniversalTime(stopDateTime.Value);

            if (stdt < mindt)
            {
                stdt = mindt;
            }
            if (endt > maxdt)
            {
                endt = maxdt;
            }

            GraphForm gf = new GraphForm(MdiParentForm, stdt, endt,GroupTable,database,parametergroup,rootnode);
            gf.MinUtcDateTime = mindt;
            gf.MaxUtcDateTime = maxdt;

            gf.Show();
            Cursor = Cursors.Default;
        }

        private void cmChooseConfig_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }
            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            if (mNode == null)
            {
                return;
            }

            Point c = MousePosition;
            Point p = new Point(c.X, MousePosition.Y);

            // The configuration menu depends on the node's device, its unique ID and the current
            // parameter group. The node's current configuration is checked before the menu is
            // shown.
            AnalyzeUtils.CreateConfigListMenu(mNode.DeviceType, mNode.UniqueId, configMenu,database,parametergroup, new EventHandler(configMenu_Click));
            AnalyzeUtils.CheckConfigurationItem(configMenu, mNode);
            configMenu.Show(p);
        }

        private void cmCheckHelp(object sender, MouseEventArgs e)
        {
            // Every control that wires this to MouseDown opens the same help entry.
            AnalyzeUtils.HelpEvent(e,AnalyzeHelpID.IDH_TELLARIA_GRAPH);
        }

        private void cmChooseSubType_Click(object sender, EventArgs e)
        {
            if (CurrentNode == null)
            {
                return;
            }
            MeasNode mNode = (MeasNode)CurrentNode.Tag;

            if (mNode == null)
            {
                return;
            }

            Point c = MousePosition;
            Point p = new Point(c.X, MousePosition.Y); 

            // The subtype menu depends on the node's device type and unique ID, and its items call
            // subtypeMenu_Click.
            AnalyzeUtils.CreateSubTypeListMenu(mNode.DeviceType, mNode.UniqueId, subtypeMenu, database, new EventHandler(subtypeMenu_Click));
            subtypeMenu.Show(p);

        }

        #region Designer

        /// <summary>
        /// Owns the context menus and the image list, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox cmDescription;
        private System.Windows.Forms.Label strDescription;
        private System.Windows.Forms.Label strDevice;
        private System.Windows.Forms.Button cmChooseDevice;
        private System.Windows.Forms.ContextMenuStrip deviceMenu;
        private System.Windows.Forms.TextBox DeviceString;
        private System.Windows.Forms.Label strTree;
        private System.Windows.Forms.Button cmLoad;
        private System.Windows.Forms.Button cmSave;
        private System.Windows.Forms.Label strUniqueId;
        private System.Windows.Forms.Button cmAddMeter;
        private System.Windows.Forms.TreeView meterTree;
        private System.Windows.Forms.Button cmShiftRight;
        private System.Windows.Forms.Button cmShiftLeft;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.GroupBox strIdentification;
        private System.Windows.Forms.CheckBox cmReport;
        private System.Windows.Forms.ContextMenuStrip meterMenu;
        private System.Windows.Forms.TextBox cmMeterType;
        private System.Windows.Forms.Label strMeasType;
        private System.Windows.Forms.Button cmChooseMeter;
        private System.Windows.Forms.Label strStartTime;
        private System.Windows.Forms.DateTimePicker startDateTime;
        private System.Windows.Forms.Label strStopTime;
        private System.Windows.Forms.DateTimePicker stopDateTime;
        private System.Windows.Forms.GroupBox strParameter;
        private System.Windows.Forms.GroupBox strAnalyze;
        private System.Windows.Forms.Button cmClear;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox uniqueID;
        private System.Windows.Forms.Button cmGraph;
        private System.Windows.Forms.Label strConfig;
        private System.Windows.Forms.TextBox ConfigString;
        private System.Windows.Forms.Button cmChooseConfig;
        private System.Windows.Forms.ContextMenuStrip configMenu;
        private System.Windows.Forms.TextBox SubTypeString;
        private System.Windows.Forms.Button cmChooseSubType;
        private System.Windows.Forms.ContextMenuStrip subtypeMenu;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the tree and its add, delete and shift buttons in the left split
        /// panel, the parameter and analyze groups in the right one. Most edit buttons start
        /// disabled until ShowEnabled turns them on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditMetersForm));
            this.cmDescription = new System.Windows.Forms.TextBox();
            this.strDescription = new System.Windows.Forms.Label();
            this.strDevice = new System.Windows.Forms.Label();
            this.cmChooseDevice = new System.Windows.Forms.Button();
            this.deviceMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeviceString = new System.Windows.Forms.TextBox();
            this.strTree = new System.Windows.Forms.Label();
            this.cmLoad = new System.Windows.Forms.Button();
            this.cmSave = new System.Windows.Forms.Button();
            this.strUniqueId = new System.Windows.Forms.Label();
            this.cmAddMeter = new System.Windows.Forms.Button();
            this.meterTree = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.cmShiftRight = new System.Windows.Forms.Button();
            this.cmShiftLeft = new System.Windows.Forms.Button();
            this.strIdentification = new System.Windows.Forms.GroupBox();
            this.uniqueID = new System.Windows.Forms.TextBox();
            this.ConfigString = new System.Windows.Forms.TextBox();
            this.cmChooseConfig = new System.Windows.Forms.Button();
            this.strConfig = new System.Windows.Forms.Label();
            this.cmReport = new System.Windows.Forms.CheckBox();
            this.meterMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmMeterType = new System.Windows.Forms.TextBox();
            this.strMeasType = new System.Windows.Forms.Label();
            this.cmChooseMeter = new System.Windows.Forms.Button();
            this.strStartTime = new System.Windows.Forms.Label();
            this.startDateTime = new System.Windows.Forms.DateTimePicker();
            this.strStopTime = new System.Windows.Forms.Label();
            this.stopDateTime = new System.Windows.Forms.DateTimePicker();
            this.strParameter = new System.Windows.Forms.GroupBox();
            this.SubTypeString = new System.Windows.Forms.TextBox();
            this.cmChooseSubType = new System.Windows.Forms.Button();
            this.strAnalyze = new System.Windows.Forms.GroupBox();
            this.cmGraph = new System.Windows.Forms.Button();
            this.cmClear = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.configMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.subtypeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.strIdentification.SuspendLayout();
            this.strParameter.SuspendLayout();
            this.strAnalyze.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmDescription
            // 
            this.cmDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmDescription.Enabled = false;
            this.cmDescription.Location = new System.Drawing.Point(114, 140);
            this.cmDescription.Name = "cmDescription";
            this.cmDescription.Size = new System.Drawing.Size(272, 20);
            this.cmDescription.TabIndex = 0;
            this.cmDescription.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmDescription_KeyPress);
            this.cmDescription.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strDescription
            // 
            this.strDescription.AutoSize = true;
            this.strDescription.Location = new System.Drawing.Point(15, 143);
            this.strDescription.Name = "strDescription";
            this.strDescription.Size = new System.Drawing.Size(60, 13);
            this.strDescription.TabIndex = 1;
            this.strDescription.Text = "Description";
            // 
            // strDevice
            // 
            this.strDevice.AutoSize = true;
            this.strDevice.Location = new System.Drawing.Point(6, 24);
            this.strDevice.Name = "strDevice";
            this.strDevice.Size = new System.Drawing.Size(41, 13);
            this.strDevice.TabIndex = 3;
            this.strDevice.Text = "Device";
            // 
            // cmChooseDevice
            // 
            this.cmChooseDevice.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cmChooseDevice.Enabled = false;
            this.cmChooseDevice.Location = new System.Drawing.Point(343, 18);
            this.cmChooseDevice.Name = "cmChooseDevice";
            this.cmChooseDevice.Size = new System.Drawing.Size(34, 24);
            this.cmChooseDevice.TabIndex = 4;
            this.cmChooseDevice.Text = "...";
            this.cmChooseDevice.UseVisualStyleBackColor = true;
            this.cmChooseDevice.Click += new System.EventHandler(this.cmChooseDevice_Click);
            this.cmChooseDevice.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // deviceMenu
            // 
            this.deviceMenu.Name = "deviceMenu";
            this.deviceMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // DeviceString
            // 
            this.DeviceString.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.DeviceString.Location = new System.Drawing.Point(105, 21);
            this.DeviceString.Name = "DeviceString";
            this.DeviceString.ReadOnly = true;
            this.DeviceString.Size = new System.Drawing.Size(232, 20);
            this.DeviceString.TabIndex = 6;
            this.DeviceString.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strTree
            // 
            this.strTree.AutoSize = true;
            this.strTree.Location = new System.Drawing.Point(8, 4);
            this.strTree.Name = "strTree";
            this.strTree.Size = new System.Drawing.Size(75, 13);
            this.strTree.TabIndex = 8;
            this.strTree.Text = "Messgroessen";
            // 
            // cmLoad
            // 
            this.cmLoad.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmLoad.BackColor = System.Drawing.Color.FromArgb(204, 255, 204);
            this.cmLoad.Location = new System.Drawing.Point(236, 118);
            this.cmLoad.Name = "cmLoad";
            this.cmLoad.Size = new System.Drawing.Size(75, 23);
            this.cmLoad.TabIndex = 9;
            this.cmLoad.Text = "Load";
            this.cmLoad.UseVisualStyleBackColor = false;
            this.cmLoad.Click += new System.EventHandler(this.cmLoad_Click);
            this.cmLoad.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // cmSave
            // 
            this.cmSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cmSave.BackColor = System.Drawing.Color.FromArgb(204, 255, 204);
            this.cmSave.Enabled = false;
            this.cmSave.Location = new System.Drawing.Point(317, 118);
            this.cmSave.Name = "cmSave";
            this.cmSave.Size = new System.Drawing.Size(75, 23);
            this.cmSave.TabIndex = 10;
            this.cmSave.Text = "Save";
            this.cmSave.UseVisualStyleBackColor = false;
            this.cmSave.Click += new System.EventHandler(this.cmSave_Click);
            this.cmSave.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strUniqueId
            // 
            this.strUniqueId.AutoSize = true;
            this.strUniqueId.Location = new System.Drawing.Point(6, 51);
            this.strUniqueId.Name = "strUniqueId";
            this.strUniqueId.Size = new System.Drawing.Size(55, 13);
            this.strUniqueId.TabIndex = 12;
            this.strUniqueId.Text = "Unique ID";
            // 
            // cmAddMeter
            // 
            this.cmAddMeter.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmAddMeter.BackColor = System.Drawing.Color.FromArgb(204, 255, 204);
            this.cmAddMeter.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmAddMeter.Location = new System.Drawing.Point(8, 453);
            this.cmAddMeter.Name = "cmAddMeter";
            this.cmAddMeter.Size = new System.Drawing.Size(36, 36);
            this.cmAddMeter.TabIndex = 14;
            this.cmAddMeter.Text = "+";
            this.cmAddMeter.UseVisualStyleBackColor = false;
            this.cmAddMeter.Click += new System.EventHandler(this.cmAddMeter_Click);
            this.cmAddMeter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // meterTree
            // 
            this.meterTree.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.meterTree.FullRowSelect = true;
            this.meterTree.HideSelection = false;
            this.meterTree.ImageIndex = 0;
            this.meterTree.ImageList = this.imageList1;
            this.meterTree.Location = new System.Drawing.Point(8, 20);
            this.meterTree.Name = "meterTree";
            this.meterTree.SelectedImageIndex = 0;
            this.meterTree.Size = new System.Drawing.Size(358, 427);
            this.meterTree.TabIndex = 16;
            this.meterTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.meterTree_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Virtual.ICO");
            this.imageList1.Images.SetKeyName(1, "Summe.ICO");
            this.imageList1.Images.SetKeyName(2, "Differenz.ICO");
            this.imageList1.Images.SetKeyName(3, "V600.ICO");
            this.imageList1.Images.SetKeyName(4, "A200R.ICO");
            this.imageList1.Images.SetKeyName(5, "Cam.ico");
            this.imageList1.Images.SetKeyName(6, "Aplus.ico");
            // 
            // cmShiftRight
            // 
            this.cmShiftRight.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmShiftRight.BackColor = System.Drawing.Color.FromArgb(204, 255, 204);
            this.cmShiftRight.Enabled = false;
            this.cmShiftRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmShiftRight.Location = new System.Drawing.Point(146, 453);
            this.cmShiftRight.Name = "cmShiftRight";
            this.cmShiftRight.Size = new System.Drawing.Size(46, 36);
            this.cmShiftRight.TabIndex = 17;
            this.cmShiftRight.Text = "=>";
            this.cmShiftRight.UseVisualStyleBackColor = false;
            this.cmShiftRight.Click += new System.EventHandler(this.cmShiftRight_Click);
            this.cmShiftRight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // cmShiftLeft
            // 
            this.cmShiftLeft.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmShiftLeft.BackColor = System.Drawing.Color.FromArgb(204, 255, 204);
            this.cmShiftLeft.Enabled = false;
            this.cmShiftLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmShiftLeft.Location = new System.Drawing.Point(94, 452);
            this.cmShiftLeft.Name = "cmShiftLeft";
            this.cmShiftLeft.Size = new System.Drawing.Size(46, 36);
            this.cmShiftLeft.TabIndex = 18;
            this.cmShiftLeft.Text = "<=";
            this.cmShiftLeft.UseVisualStyleBackColor = false;
            this.cmShiftLeft.Click += new System.EventHandler(this.cmShiftLeft_Click);
            this.cmShiftLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strIdentification
            // 
            this.strIdentification.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.strIdentification.Controls.Add(this.uniqueID);
            this.strIdentification.Controls.Add(this.strUniqueId);
            this.strIdentification.Controls.Add(this.DeviceString);
            this.strIdentification.Controls.Add(this.strDevice);
            this.strIdentification.Controls.Add(this.cmChooseDevice);
            this.strIdentification.Location = new System.Drawing.Point(9, 29);
            this.strIdentification.Name = "strIdentification";
            this.strIdentification.Size = new System.Drawing.Size(383, 84);
            this.strIdentification.TabIndex = 19;
            this.strIdentification.TabStop = false;
            this.strIdentification.Text = "Identification";
            // 
            // uniqueID
            // 
            this.uniqueID.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.uniqueID.Location = new System.Drawing.Point(105, 48);
            this.uniqueID.Name = "uniqueID";
            this.uniqueID.ReadOnly = true;
            this.uniqueID.Size = new System.Drawing.Size(232, 20);
            this.uniqueID.TabIndex = 13;
            this.uniqueID.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // ConfigString
            // 
            this.ConfigString.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.ConfigString.Location = new System.Drawing.Point(114, 227);
            this.ConfigString.Name = "ConfigString";
            this.ConfigString.ReadOnly = true;
            this.ConfigString.Size = new System.Drawing.Size(232, 20);
            this.ConfigString.TabIndex = 16;
            this.ConfigString.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // cmChooseConfig
            // 
            this.cmChooseConfig.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cmChooseConfig.Enabled = false;
            this.cmChooseConfig.Location = new System.Drawing.Point(352, 224);
            this.cmChooseConfig.Name = "cmChooseConfig";
            this.cmChooseConfig.Size = new System.Drawing.Size(34, 24);
            this.cmChooseConfig.TabIndex = 15;
            this.cmChooseConfig.Text = "...";
            this.cmChooseConfig.UseVisualStyleBackColor = true;
            this.cmChooseConfig.Click += new System.EventHandler(this.cmChooseConfig_Click);
            this.cmChooseConfig.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strConfig
            // 
            this.strConfig.AutoSize = true;
            this.strConfig.Location = new System.Drawing.Point(15, 230);
            this.strConfig.Name = "strConfig";
            this.strConfig.Size = new System.Drawing.Size(69, 13);
            this.strConfig.TabIndex = 14;
            this.strConfig.Text = "Konfiguration";
            // 
            // cmReport
            // 
            this.cmReport.AutoSize = true;
            this.cmReport.Checked = true;
            this.cmReport.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cmReport.Location = new System.Drawing.Point(35, 299);
            this.cmReport.Name = "cmReport";
            this.cmReport.Size = new System.Drawing.Size(92, 17);
            this.cmReport.TabIndex = 20;
            this.cmReport.Text = "Create Report";
            this.cmReport.UseVisualStyleBackColor = true;
            this.cmReport.Visible = false;
            this.cmReport.CheckedChanged += new System.EventHandler(this.cmReport_CheckedChanged);
            this.cmReport.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // meterMenu
            // 
            this.meterMenu.Name = "meterMenu";
            this.meterMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // cmMeterType
            // 
            this.cmMeterType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmMeterType.Location = new System.Drawing.Point(114, 268);
            this.cmMeterType.Name = "cmMeterType";
            this.cmMeterType.ReadOnly = true;
            this.cmMeterType.Size = new System.Drawing.Size(235, 20);
            this.cmMeterType.TabIndex = 24;
            this.cmMeterType.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strMeasType
            // 
            this.strMeasType.AutoSize = true;
            this.strMeasType.Location = new System.Drawing.Point(15, 270);
            this.strMeasType.Name = "strMeasType";
            this.strMeasType.Size = new System.Drawing.Size(69, 13);
            this.strMeasType.TabIndex = 22;
            this.strMeasType.Text = "Messgroesse";
            // 
            // cmChooseMeter
            // 
            this.cmChooseMeter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cmChooseMeter.Enabled = false;
            this.cmChooseMeter.Location = new System.Drawing.Point(352, 264);
            this.cmChooseMeter.Name = "cmChooseMeter";
            this.cmChooseMeter.Size = new System.Drawing.Size(34, 24);
            this.cmChooseMeter.TabIndex = 23;
            this.cmChooseMeter.Text = "...";
            this.cmChooseMeter.UseVisualStyleBackColor = true;
            this.cmChooseMeter.Click += new System.EventHandler(this.cmChooseMeter_Click);
            this.cmChooseMeter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strStartTime
            // 
            this.strStartTime.AutoSize = true;
            this.strStartTime.Location = new System.Drawing.Point(6, 24);
            this.strStartTime.Name = "strStartTime";
            this.strStartTime.Size = new System.Drawing.Size(51, 13);
            this.strStartTime.TabIndex = 26;
            this.strStartTime.Text = "Start time";
            // 
            // startDateTime
            // 
            this.startDateTime.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.startDateTime.CustomFormat = "dddd dd:MM:yyyy     HH.mm.ss";
            this.startDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startDateTime.Location = new System.Drawing.Point(137, 20);
            this.startDateTime.Name = "startDateTime";
            this.startDateTime.Size = new System.Drawing.Size(255, 20);
            this.startDateTime.TabIndex = 25;
            this.startDateTime.Value = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            this.startDateTime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strStopTime
            // 
            this.strStopTime.AutoSize = true;
            this.strStopTime.Location = new System.Drawing.Point(6, 50);
            this.strStopTime.Name = "strStopTime";
            this.strStopTime.Size = new System.Drawing.Size(48, 13);
            this.strStopTime.TabIndex = 28;
            this.strStopTime.Text = "End time";
            // 
            // stopDateTime
            // 
            this.stopDateTime.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.stopDateTime.CustomFormat = "dddd dd:MM:yyyy     HH.mm.ss";
            this.stopDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.stopDateTime.Location = new System.Drawing.Point(137, 46);
            this.stopDateTime.Name = "stopDateTime";
            this.stopDateTime.Size = new System.Drawing.Size(255, 20);
            this.stopDateTime.TabIndex = 27;
            this.stopDateTime.Value = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            this.stopDateTime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // strParameter
            // 
            this.strParameter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.strParameter.Controls.Add(this.SubTypeString);
            this.strParameter.Controls.Add(this.cmChooseSubType);
            this.strParameter.Controls.Add(this.ConfigString);
            this.strParameter.Controls.Add(this.cmChooseConfig);
            this.strParameter.Controls.Add(this.strConfig);
            this.strParameter.Controls.Add(this.cmMeterType);
            this.strParameter.Controls.Add(this.strMeasType);
            this.strParameter.Controls.Add(this.cmChooseMeter);
            this.strParameter.Controls.Add(this.strIdentification);
            this.strParameter.Controls.Add(this.cmReport);
            this.strParameter.Controls.Add(this.strDescription);
            this.strParameter.Controls.Add(this.cmDescription);
            this.strParameter.Location = new System.Drawing.Point(16, 7);
            this.strParameter.Name = "strParameter";
            this.strParameter.Size = new System.Drawing.Size(393, 322);
            this.strParameter.TabIndex = 29;
            this.strParameter.TabStop = false;
            this.strParameter.Text = "Parameter";
            // 
            // SubTypeString
            // 
            this.SubTypeString.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.SubTypeString.Location = new System.Drawing.Point(114, 185);
            this.SubTypeString.Name = "SubTypeString";
            this.SubTypeString.ReadOnly = true;
            this.SubTypeString.Size = new System.Drawing.Size(232, 20);
            this.SubTypeString.TabIndex = 27;
            // 
            // cmChooseSubType
            // 
            this.cmChooseSubType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cmChooseSubType.Enabled = false;
            this.cmChooseSubType.Location = new System.Drawing.Point(352, 181);
            this.cmChooseSubType.Name = "cmChooseSubType";
            this.cmChooseSubType.Size = new System.Drawing.Size(34, 24);
            this.cmChooseSubType.TabIndex = 26;
            this.cmChooseSubType.Text = "...";
            this.cmChooseSubType.UseVisualStyleBackColor = true;
            this.cmChooseSubType.Click += new System.EventHandler(this.cmChooseSubType_Click);
            // 
            // strAnalyze
            // 
            this.strAnalyze.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.strAnalyze.Controls.Add(this.cmGraph);
            this.strAnalyze.Controls.Add(this.strStopTime);
            this.strAnalyze.Controls.Add(this.stopDateTime);
            this.strAnalyze.Controls.Add(this.strStartTime);
            this.strAnalyze.Controls.Add(this.startDateTime);
            this.strAnalyze.Controls.Add(this.cmSave);
            this.strAnalyze.Controls.Add(this.cmLoad);
            this.strAnalyze.Location = new System.Drawing.Point(16, 334);
            this.strAnalyze.Name = "strAnalyze";
            this.strAnalyze.Size = new System.Drawing.Size(393, 154);
            this.strAnalyze.TabIndex = 30;
            this.strAnalyze.TabStop = false;
            this.strAnalyze.Text = "Analyze";
            // 
            // cmGraph
            // 
            this.cmGraph.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmGraph.BackColor = System.Drawing.Color.FromArgb(204, 255, 204);
            this.cmGraph.Enabled = false;
            this.cmGraph.Location = new System.Drawing.Point(9, 118);
            this.cmGraph.Name = "cmGraph";
            this.cmGraph.Size = new System.Drawing.Size(75, 23);
            this.cmGraph.TabIndex = 30;
            this.cmGraph.Text = "Anzeigen";
            this.cmGraph.UseVisualStyleBackColor = false;
            this.cmGraph.Click += new System.EventHandler(this.cmGraph_Click);
            this.cmGraph.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // cmClear
            // 
            this.cmClear.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.cmClear.BackColor = System.Drawing.Color.FromArgb(204, 255, 204);
            this.cmClear.Enabled = false;
            this.cmClear.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmClear.Location = new System.Drawing.Point(50, 452);
            this.cmClear.Name = "cmClear";
            this.cmClear.Size = new System.Drawing.Size(36, 36);
            this.cmClear.TabIndex = 31;
            this.cmClear.Text = "X";
            this.cmClear.UseVisualStyleBackColor = false;
            this.cmClear.Click += new System.EventHandler(this.cmClear_Click);
            this.cmClear.MouseDown += new System.Windows.Forms.MouseEventHandler(this.cmCheckHelp);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.splitContainer1.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.splitContainer1.Location = new System.Drawing.Point(4, 5);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel1.Controls.Add(this.meterTree);
            this.splitContainer1.Panel1.Controls.Add(this.cmShiftLeft);
            this.splitContainer1.Panel1.Controls.Add(this.cmAddMeter);
            this.splitContainer1.Panel1.Controls.Add(this.cmShiftRight);
            this.splitContainer1.Panel1.Controls.Add(this.strTree);
            this.splitContainer1.Panel1.Controls.Add(this.cmClear);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer1.Panel2.Controls.Add(this.strParameter);
            this.splitContainer1.Panel2.Controls.Add(this.strAnalyze);
            this.splitContainer1.Size = new System.Drawing.Size(823, 500);
            this.splitContainer1.SplitterDistance = 377;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 32;
            // 
            // configMenu
            // 
            this.configMenu.Name = "configMenu";
            this.configMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // subtypeMenu
            // 
            this.subtypeMenu.Name = "subtypeMenu";
            this.subtypeMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // EditMetersForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(839, 517);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "EditMetersForm";
            this.Text = "EditMetersForm";
            this.Load += new System.EventHandler(this.EditMetersForm_Load);
            this.strIdentification.ResumeLayout(false);
            this.strIdentification.PerformLayout();
            this.strParameter.ResumeLayout(false);
            this.strParameter.PerformLayout();
            this.strAnalyze.ResumeLayout(false);
            this.strAnalyze.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
