using System;
using System.Drawing;
using System.Windows.Forms;

using RennoMex.Language;

namespace RennoMex.Startup
{
    /// <summary>
    /// Program information: shown as splash screen at start (closes itself) and from the Help
    /// menu (closed with OK).
    /// </summary>
    public class StartupForm : Form
    {
        private readonly Form parentform;
        private readonly bool startup;

        private PictureBox picture;
        private Label strProgram;
        private Label strVersion;
        private Button ok;
        private Timer closeTimer;

        public StartupForm(Form ParentForm, bool Startup)
        {
            parentform = ParentForm;
            startup = Startup;
            InitializeComponent();
        }

        /// <summary>
        /// Shows the program information
        /// </summary>
        public void Start()
        {
            Text = Sprache.GetWord(LanguageIds.WORD_PROGRAMMINFO);
            strVersion.Text = "Version " + SvnClass.FullVersion;
            // At start there is no OK button; only the timer closes the form.
            ok.Visible = !startup;
            if (startup)
            {
                FormBorderStyle = FormBorderStyle.None;
                // The timer interval is 3000 ms, so the splash closes after three seconds.
                closeTimer.Enabled = true;
            }
            // Shown modeless with the given owner.
            Show(parentform);
        }

        private void closeTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so it cannot tick again while the form closes.
            closeTimer.Enabled = false;
            Close();
        }

        private void ok_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.picture = new PictureBox();
            this.strProgram = new Label();
            this.strVersion = new Label();
            this.ok = new Button();
            this.closeTimer = new Timer();
            this.SuspendLayout();
            // 
            // picture
            // 
            this.picture.Image = global::RennoMex.TellaRia.Properties.Resources.Kopf;
            this.picture.Location = new Point(12, 12);
            this.picture.Size = new Size(360, 120);
            this.picture.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // strProgram
            // 
            this.strProgram.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            this.strProgram.Location = new Point(12, 140);
            this.strProgram.Size = new Size(360, 26);
            this.strProgram.Text = "TellaRia";
            // 
            // strVersion
            // 
            this.strVersion.Location = new Point(12, 170);
            this.strVersion.Size = new Size(360, 20);
            // 
            // ok
            // 
            this.ok.Location = new Point(297, 196);
            this.ok.Size = new Size(75, 23);
            this.ok.Text = "OK";
            this.ok.Click += new EventHandler(this.ok_Click);
            // 
            // closeTimer
            // 
            this.closeTimer.Interval = 3000;
            this.closeTimer.Tick += new EventHandler(this.closeTimer_Tick);
            // 
            // StartupForm
            // 
            this.AcceptButton = this.ok;
            this.ClientSize = new Size(384, 228);
            this.Controls.Add(this.picture);
            this.Controls.Add(this.strProgram);
            this.Controls.Add(this.strVersion);
            this.Controls.Add(this.ok);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
