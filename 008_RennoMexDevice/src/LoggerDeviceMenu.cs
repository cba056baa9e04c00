/*
 * Builds the context menu of a logger device: a read item that starts reading the device's logger
 * through its ReadLoggerData delegate, and a tables item with one entry per logger group given to
 * the constructor. The read item's check mark follows the device's logger thread, and its text
 * shows the last value handed to SetPercent. A group entry first checks that the group's
 * LoggerData table exists. It then opens a TableSelectionForm, and ShowTable displays the chosen
 * range in a grid inside an MDI child window.
 */
using System;
using System.Data;
using System.Windows.Forms;
using RennoMex.AlsaRa;
using RennoMex.CommonLib;
using RennoMex.Data;
using RennoMex.Language;

namespace RennoMex.Device
{
    /// <summary>
    /// Context menu of a logger device: read its logger, show one of its tables.
    /// </summary>
    public class LoggerDeviceMenu : DeviceMenu
    {
        protected LoggerDevice device;
        protected ToolStripMenuItem readLoggerItem;
        private ToolStripMenuItem tablesItem;
        /// <summary>
        /// Last progress handed to SetPercent, shown only while the read item is checked and
        /// rounded by the "0" format, so 42.6 shows as "43 %".
        /// </summary>
        protected Double percent;

        public LoggerDeviceMenu(LoggerDevice Device, ParameterGroupEnum[] LoggerGroups)
        {
            this.device = Device;
            readLoggerItem = new ToolStripMenuItem();
            readLoggerItem.Click += new EventHandler(readLoggerItem_Click);
            tablesItem = new ToolStripMenuItem();
            foreach (ParameterGroupEnum group in LoggerGroups)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(group.ToString());
                // The group travels in the Tag, so the single handler tableItem_Click serves every
                // group entry and casts the Tag back.
                item.Tag = group;
                item.Click += new EventHandler(tableItem_Click);
                tablesItem.DropDownItems.Add(item);
            }
            Items.Add(readLoggerItem);
            Items.Add(tablesItem);
            UpdateLanguage();
        }

        public virtual void UpdateLanguage()
        {
            readLoggerItem.Text = Sprache.GetWord(LanguageIds.DataLogger);
            tablesItem.Text = Sprache.GetWord(LanguageIds.Tables);
        }

        protected override void SetReadLoggerCheckedItems()
        {
            // The check mark mirrors whether the device's logger thread is running; this menu
            // ignores the importFiles argument.
            SetChecked(device.LoggerThread.IsRunning, false);
        }

        protected override void SetChecked(Boolean readingChecked, Boolean importFiles)
        {
            readLoggerItem.Checked = readingChecked;
            // The text is rebuilt from the plain word each time, so repeated calls never stack up
            // percent suffixes.
            readLoggerItem.Text = Sprache.GetWord(LanguageIds.DataLogger);
            if (readingChecked)
            {
                readLoggerItem.Text += " (" + percent.ToString("0") + " %)";
            }
        }

        protected override void SetPercent(Double perventValue)
        {
            percent = perventValue;
            // Passing the current Checked state means a new percent only refreshes the text and
            // leaves the check mark as it is.
            SetChecked(readLoggerItem.Checked, false);
        }

        private void readLoggerItem_Click(object sender, EventArgs e)
        {
            // A click while the worker is still running, or while no ReadLoggerData handler is
            // set, does nothing.
            if (!device.LoggerThread.IsRunning && device.ReadLoggerData != null)
            {
                device.ReadLoggerData(device, false);
            }
        }

        private void tableItem_Click(object sender, EventArgs e)
        {
            TableInfo tblInfo = device.GetTableInfo((ParameterGroupEnum)((ToolStripItem)sender).Tag, LoggerDataBase.LoggerTableName);
            if (!device.DataBase.TableExists(tblInfo))
            {
                // A group not read yet has no table.
                MessageBox.Show(new DataBaseException(ErrorCode.InvalidTable, tblInfo.GetTableNameFromInfo()).Message, "Error");
                return;
            }
            WhereClause whereClause = new WhereClause();
            whereClause.ProviderType = device.DataBase.ProviderType;
            TableSelectionForm form = new TableSelectionForm(device.DataBase, tblInfo, whereClause, ParentForm as MdiParent);
            // The delegate captures tblInfo, so each selection the form reports is shown for this
            // same group's table.
            form.DisplayReport = delegate(WhereClause selection) { ShowTable(tblInfo, selection); };
            form.EditSelectionParameters();
        }

        /// <summary>
        /// Shows the rows of the chosen range in a grid window.
        /// </summary>
        private void ShowTable(TableInfo tblInfo, WhereClause whereClause)
        {
            DataTable table = new DataTable();
            device.ReadTableWithRestrictions(tblInfo, ref whereClause, table);
            MdiChild child = new MdiChild();
            CbDataGridView grid = new CbDataGridView();
            grid.Dock = DockStyle.Fill;
            grid.DrawRowNumbers = true;
            grid.DataSource = table;
            child.Controls.Add(grid);
            child.MdiChildInit(ParentForm as MdiParent);
            child.Text = tblInfo.GetTableNameFromInfo();
            child.Show();
        }
    }
}
