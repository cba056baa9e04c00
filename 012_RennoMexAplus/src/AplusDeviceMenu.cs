using System;
using System.Data;
using System.Windows.Forms;
using RennoMex.AlsaRa;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.Language;

namespace RennoMex.Aplus
{
    /// <summary>
    /// Context menu of an APLUS: read its logger files, import files, show one of its tables.
    /// </summary>
    public class AplusDeviceMenu : DeviceMenu
    {
        private DeviceAplus device;
        private ToolStripMenuItem readLoggerItem;
        private ToolStripMenuItem importFilesItem;
        private ToolStripMenuItem tablesItem;
        private Double percent;

        public AplusDeviceMenu(DeviceAplus Device)
        {
            this.device = Device;
            readLoggerItem = new ToolStripMenuItem();
            readLoggerItem.Click += new EventHandler(readLoggerItem_Click);
            importFilesItem = new ToolStripMenuItem();
            importFilesItem.Click += new EventHandler(importFilesItem_Click);
            tablesItem = new ToolStripMenuItem();
            foreach (ParameterGroupEnum group in DeviceTableAplus.LoggerGroups)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(group.ToString());
                item.Tag = group;
                item.Click += new EventHandler(tableItem_Click);
                tablesItem.DropDownItems.Add(item);
            }
            Items.Add(readLoggerItem);
            Items.Add(importFilesItem);
            Items.Add(tablesItem);
            UpdateLanguage();
        }

        public void UpdateLanguage()
        {
            readLoggerItem.Text = Sprache.GetWord(LanguageIds.DataLogger);
            importFilesItem.Text = Sprache.GetWord(LanguageIds.WORD_IMPORTFILES);
            tablesItem.Text = Sprache.GetWord(LanguageIds.Tables);
        }

        protected override void SetReadLoggerCheckedItems()
        {
            Boolean running = device.LoggerThread.IsRunning;
            SetChecked(running && !device.LoggerThread.ImportFiles, running && device.LoggerThread.ImportFiles);
        }

        protected override void SetChecked(Boolean readingChecked, Boolean importFiles)
        {
            readLoggerItem.Checked = readingChecked;
            importFilesItem.Checked = importFiles;
            readLoggerItem.Text = Sprache.GetWord(LanguageIds.DataLogger);
            importFilesItem.Text = Sprache.GetWord(LanguageIds.WORD_IMPORTFILES);
            ToolStripMenuItem item = readingChecked ? readLoggerItem : importFilesItem;
            if (readingChecked || importFiles)
            {
                item.Text += " (" + percent.ToString("0") + " %)";
            }
        }

        protected override void SetPercent(Double perventValue)
        {
            percent = perventValue;
            SetChecked(readLoggerItem.Checked, importFilesItem.Checked);
        }

        private void readLoggerItem_Click(object sender, EventArgs e)
        {
            if (!device.LoggerThread.IsRunning && device.ReadLoggerData != null)
            {
                device.ReadLoggerData(device, false);
            }
        }

        private void importFilesItem_Click(object sender, EventArgs e)
        {
            if (!device.LoggerThread.IsRunning)
            {
                device.ImportLoggerFiles();
            }
        }

        private void tableItem_Click(object sender, EventArgs e)
        {
            TableInfo tblInfo = device.GetTableInfo((ParameterGroupEnum)((ToolStripItem)sender).Tag, device.TableName);
            WhereClause whereClause = new WhereClause();
            whereClause.ProviderType = device.DataBase.ProviderType;
            TableSelectionForm form = new TableSelectionForm(device.DataBase, tblInfo, whereClause, ParentForm as MdiParent);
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
