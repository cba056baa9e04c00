using System;
using System.Windows.Forms;
using RennoMex.AlsaRa;
using RennoMex.CommonLib;
using RennoMex.Language;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// put a newer version to install if available
    /// </summary>
    public partial class InstallForm : Form
    {

        public InstallForm()
        {
            InitializeComponent();
            UpdateLanguage();
        }

        private void UpdateLanguage()
        {
            btnDownload.Text = Sprache.GetWord(LanguageIds.pushdownload);
            btnInstall.Text = Sprache.GetWord(LanguageIds.pushinstall);
            btncancel.Text = Sprache.GetWord(LanguageIds.Cancel);

            strDownload.Text = Sprache.GetWord(LanguageIds.download);
            strInstall.Text = Sprache.GetWord(LanguageIds.install);
        }

        private void btnDownload_Click(object sender, EventArgs e)
        {          

            Cursor = Cursors.WaitCursor;

            SoftwareUpdater.Progress += SoftwareUpdater_Progress;
            if (SoftwareUpdater.TryDownloadFile(SoftwareUpdater.InstallFileName))
            {
                btnDownload.Enabled = false;
                btnInstall.Enabled = true;
                strDownload.Visible = false;
                strInstall.Visible = true;
            }
            SoftwareUpdater.Progress -= SoftwareUpdater_Progress;

            Cursor = Cursors.Default;
        }
        private delegate void ProgressDelegate(object sender, EventArgs e);

        private void SoftwareUpdater_Progress(object sender, EventArgs e)
        {

            if (InvokeRequired)
            {
                ProgressDelegate pro = new ProgressDelegate(SoftwareUpdater_Progress);
                this.Invoke(pro, sender, e);
                return;
            }
            double percent = (double)sender;
            progress.Value = (int)percent;


        }

        private void btnInstall_Click(object sender, EventArgs e)
        {

            if (!SoftwareUpdater.StartProcessAsAdmin()) SoftwareUpdater.Install();
        }

        private void btncancel_Click(object sender, EventArgs e)
        {

        }
    }
}
