/*
 * Adds an import-files item to the APLUS logger menu and keeps its check mark and text in step
 * with the logger thread. Which item is checked comes from whether the thread runs and whether the
 * device is importing. While importing, the import item's text carries the percent passed to
 * SetPercent.
 */
using System;
using System.Windows.Forms;
using RennoMex.Device;
using RennoMex.Language;

namespace RennoMex.Aplus
{
    /// <summary>
    /// Context menu of an APLUS: read its logger files, import files, show one of its tables.
    /// </summary>
    public class AplusDeviceMenu : LoggerDeviceMenu
    {
        /// <summary>
        /// Created before the base constructor runs, which sets the texts through UpdateLanguage.
        /// </summary>
        private ToolStripMenuItem importFilesItem = new ToolStripMenuItem();

        public AplusDeviceMenu(DeviceAplus Device)
            : base(Device, DeviceTableAplus.LoggerGroups)
        {
            importFilesItem.Click += new EventHandler(importFilesItem_Click);
            // Index 1 places the item directly after the base menu's first item.
            Items.Insert(1, importFilesItem);
        }

        public override void UpdateLanguage()
        {
            base.UpdateLanguage();
            importFilesItem.Text = Sprache.GetWord(LanguageIds.WORD_IMPORTFILES);
        }

        protected override void SetReadLoggerCheckedItems()
        {
            Boolean running = device.LoggerThread.IsRunning;
            // When the thread is not running, neither item is checked.
            SetChecked(running && !device.ImportLoggerData, running && device.ImportLoggerData);
        }

        protected override void SetChecked(Boolean readingChecked, Boolean importFiles)
        {
            base.SetChecked(readingChecked, importFiles);
            importFilesItem.Checked = importFiles;
            // The text is reset on every call, so an old percent never lingers.
            importFilesItem.Text = Sprache.GetWord(LanguageIds.WORD_IMPORTFILES);
            if (importFiles && !readingChecked)
            {
                // The "0" format rounds, so 42.6 shows as " (43 %)".
                importFilesItem.Text += " (" + percent.ToString("0") + " %)";
            }
        }

        protected override void SetPercent(Double perventValue)
        {
            percent = perventValue;
            // Reapplies the current check states so the import text picks up the new percent.
            SetChecked(readLoggerItem.Checked, importFilesItem.Checked);
        }

        private void importFilesItem_Click(object sender, EventArgs e)
        {
            // Clicks while the logger thread runs are ignored.
            if (!device.LoggerThread.IsRunning)
            {
                device.ImportLoggerFiles();
            }
        }
    }
}
