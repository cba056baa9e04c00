using System;
using System.Windows.Forms;

using RennoMex.AlsaRa;
using RennoMex.CommonLib;
using RennoMex.Language;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// Shows the rights of the current user that UserRights checks
    /// </summary>
    public class UserRightsForm : MdiChild
    {
        private ListView rightsList;
        private ColumnHeader colRight;
        private ColumnHeader colValue;

        public UserRightsForm(MdiParent ParentForm)
        {
            InitializeComponent();
            MdiChildInit(ParentForm);
            // The rights are read once when the form opens and are not refreshed.
            ShowRights(new UserRights());
        }

        public override string DetermineWindowTitle()
        {
            return Sprache.GetWord(LanguageIds.WORD_USERRIGHTS);
        }

        private void ShowRights(UserRights rights)
        {
            rightsList.Items.Clear();
            // Each check is passed as a delegate so AddRight can catch an exception from that
            // check alone. One failing check does not stop the rest of the list.
            AddRight("Name", delegate { return rights.Name; });
            AddRight("Administrator", delegate { return rights.IsAdmin; });
            AddRight("Power User", delegate { return rights.IsPowerUser; });
            AddRight("User", delegate { return rights.IsUser; });
            AddRight("Guest", delegate { return rights.IsGuest; });
            AddRight("Replicator", delegate { return rights.IsReplicator; });
            AddRight("System Operator", delegate { return rights.IsSystemOperator; });
            AddRight("Program folder: read", delegate { return rights.HasApplicationFileReadAccess; });
            AddRight("Program folder: write", delegate { return rights.HasApplicationFileWriteAccess; });
            AddRight("Program folder: create directory", delegate { return rights.HasApplicationCreateDirectoryAccess; });
            AddRight("Settings folder: read", delegate { return rights.HasSettingFileReadAccess; });
            AddRight("Settings folder: write", delegate { return rights.HasSettingFileWriteAccess; });
            AddRight("Settings folder: create directory", delegate { return rights.HasSettingCreateDirectoryAccess; });
            AddRight("Registry: read", delegate { return rights.HasRegistryReadAccess; });
            AddRight("Registry: write", delegate { return rights.HasRegistryWriteAccess; });
            AddRight("Registry: create key", delegate { return rights.HasRegistryCreateKeyAccess; });
            AddRight("Rights OK", delegate { return rights.IsRightOK(); });
        }

        /// <summary>
        /// A check that cannot be made on this system shows its error instead of a value.
        /// </summary>
        private void AddRight(string right, Func<object> check)
        {
            string value;
            try
            {
                // Booleans show as "True" or "False"; a null result shows as an empty string.
                value = Convert.ToString(check());
            }
            catch (Exception ex)
            {
                // The exception message takes the place of the value.
                value = ex.Message;
            }
            rightsList.Items.Add(new ListViewItem(new string[] { right, value }));
        }

        private void InitializeComponent()
        {
            this.rightsList = new ListView();
            this.colRight = new ColumnHeader();
            this.colValue = new ColumnHeader();
            this.SuspendLayout();
            // 
            // rightsList
            // 
            this.colRight.Text = "Right";
            this.colRight.Width = 220;
            this.colValue.Text = "Value";
            this.colValue.Width = 220;
            this.rightsList.Columns.AddRange(new ColumnHeader[] { this.colRight, this.colValue });
            this.rightsList.Dock = DockStyle.Fill;
            this.rightsList.FullRowSelect = true;
            this.rightsList.View = View.Details;
            // 
            // UserRightsForm
            // 
            this.ClientSize = new System.Drawing.Size(460, 400);
            this.Controls.Add(this.rightsList);
            this.Name = "UserRightsForm";
            this.ResumeLayout(false);
        }
    }
}
