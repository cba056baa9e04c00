/*
 * Edits a ServerSettings object in an MDI child window. SettingsToPanel copies the settings into
 * the controls; on OK, SettingsFromPanel writes them back, also sets the start time on
 * DeviceLoggerThread, and the same settings object goes to ChangedNotification. UpdateLanguage
 * rebuilds the mode list and adds the third mode only when the settings report an endless mode.
 * DisplayPanel therefore runs UpdateLanguage before SettingsToPanel, so the mode range check sees
 * the final list length. The cycle-time list is enabled only while the second mode is selected.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using RennoMex.CommonLib;
using RennoMex.DebugLib;
using RennoMex.Language;
using RennoMex.Device;
using RennoMex.Cam;

using RennoMex.AlsaRa;

namespace RennoMex.FenneVan
{
    public partial class ServerSettingsForm : MdiChild
    {
        private ServerSettings settings;

        /// <summary>
        /// Minutes for each CycleTime list entry, by position; the two must keep the same order and
        /// count, since the selected index reads this array directly.
        /// </summary>
        private int[] TimeList = new int[] {
            5,10,15,30,60,120,360,720,1440,2880,10080};

        public ServerSettingsForm()
        {
            InitializeComponent();
        }

        public ServerSettingsForm(MdiParent ParentForm, ServerSettings Settings)
        {
            InitializeComponent();
            // OK writes the edits into this object, and it is the one passed to
            // ChangedNotification.
            settings = Settings;
            this.MdiChildInit(ParentForm);
        }

        private void SettingsToPanel()
        {
            // A stored mode with no matching list entry is reset to STOP_ON_FIRST_READ before it
            // is selected, e.g. index 2 when only two modes were added.
            if ( ((int)settings.ServerMode) > (ServerMode.Items.Count - 1))
            {
                settings.ServerMode = ServerReadMode.STOP_ON_FIRST_READ;
            }

            BreakOnError.Checked = settings.StopOnCommunicationError;
            ServerMode.SelectedIndex = (int)settings.ServerMode;
            Port.Value = settings.Port;
            chkRoundMeanInterval.Checked = settings.RoundMeanIntervals;

            chkIgnoreWrongData.Checked = settings.IgnoreWrongData;

            dateStart.Value = settings.StartTime;

            // Selects the first entry at or above the stored minutes, so 20 minutes shows as 30
            // Min (index 3), and the early return stops at that first match.
            int i = 0;
            for (i=0;i<TimeList.Length;i++)
            {
                if (TimeList[i] >= settings.CycleTimeMinutes)
                { 
                    CycleTime.SelectedIndex = i; 
                    return;
                }
            }
        }

        private void SetVisible()
        { 
            // Only index 1, the second mode entry, enables the cycle time list.
            if (ServerMode.SelectedIndex == 1)
            { CycleTime.Enabled = true; }
            else
            { CycleTime.Enabled = false; }
        }

        private void SettingsFromPanel()
        {
            settings.StopOnCommunicationError = BreakOnError.Checked;
            // The selected index is stored directly as the mode, so the list order has to follow
            // ServerReadMode's numbering.
            settings.ServerMode = (ServerReadMode)ServerMode.SelectedIndex;
            // With no selection (index -1) the previous cycle time is kept.
            if (CycleTime.SelectedIndex >= 0)
            { settings.CycleTimeMinutes = TimeList[CycleTime.SelectedIndex]; }
            settings.Port = (int)Port.Value;
            settings.RoundMeanIntervals = chkRoundMeanInterval.Checked;

            settings.IgnoreWrongData = chkIgnoreWrongData.Checked;

            settings.StartTime = dateStart.Value;
            // The start time is also copied to a static on DeviceLoggerThread, so it is set there
            // even when no ChangedNotification handler is attached.
            DeviceLoggerThread.StartTime = settings.StartTime;

            SetVisible(); 
        }

        public override string DetermineWindowTitle()
        {
            return Sprache.GetWord(LanguageIds.WORD_DATASERVER);
        }

        public override void UpdateLanguage(LanguageType LangType)
        {
            // Without valid language data the texts set in the designer stay.
            if (!Sprache.IsValid) { return; }

            // Clearing and re-adding the items drops the current selection, so SettingsToPanel
            // must run afterwards, as DisplayPanel does.
            ServerMode.Items.Clear();
            ServerMode.Items.Add(Sprache.GetWord(LanguageIds.Single));

            ServerMode.Items.Add(Sprache.GetWord(LanguageIds.Periodically));

            // means / averages
            strMeans.Text = Sprache.GetWord(LanguageIds.Means);

            // endless
            if (settings.HasEndlessMode) 
            {
                ServerMode.Items.Add(Sprache.GetWord(LanguageIds.Endless));
            }

            // round to interval
            chkRoundMeanInterval.Text = Sprache.GetWord(LanguageIds.RoundTimestampToInterval);

            strMode.Text = Sprache.GetWord(LanguageIds.Mode);
            strCycleTime.Text = Sprache.GetWord(LanguageIds.CycleTime);
            cmCancel.Text = Sprache.GetWord(LanguageIds.Cancel);
            cmOK.Text = Sprache.GetWord(LanguageIds.OK);
            BreakOnError.Text = Sprache.GetWord(LanguageIds.StopCollectingWhenCommunicationErrorOccour);

            // wrong data
            chkIgnoreWrongData.Text = Sprache.GetWord(LanguageIds.IgnoreWrongData);

            this.Text = this.DetermineWindowTitle();
            

        }

        public void DisplayPanel()
        {
            this.UpdateLanguage(Sprache.LanguageType);
            SettingsToPanel();
            Show();
        }



        private void ServerSettingsForm_Load(object sender, EventArgs e)
        {
            SettingsToPanel();
        }

        private void cmCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cmOK_Click(object sender, EventArgs e)
        {
            SettingsFromPanel();
            // If no handler is assigned, the settings object is still updated but nothing is
            // notified.
            if (ChangedNotification != null)
            { ChangedNotification(settings); }
            this.Close();
        }

        public ServerSettingsChangedNotification ChangedNotification;

        private void ServerMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetVisible();
        }

        private void strMode_Click(object sender, EventArgs e)
        {

        }


    }
}
