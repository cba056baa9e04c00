namespace RennoMex.Data
{
    #region Using
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    #endregion
    #region DataBaseSettingForm
    /// <summary>
    /// Edits the fields of the DataBaseSettings it is given (provider, server or data source,
    /// database, user, password). OK writes them into that same object and raises
    /// SettingsChangedNotification with it. Only one form is open at a time (FirstInstance).
    /// </summary>
    public class DataBaseSettingForm : Form
    {
        #region Fields
        /// <summary>
        /// This is static, so it is shared by all forms. It is set at the end of the constructor
        /// and cleared on FormClosed.
        /// </summary>
        private static DataBaseSettingForm firstinstance;

        private DataBaseSettings databasesettings;
        private ComboBox provider;
        private TextBox datasource;
        private TextBox database;
        private TextBox user;
        private TextBox password;
        private Button ok;
        private Button cancel;
        #endregion
        #region Properties / Events
        /// <summary>
        /// The open settings form, or null when none is open.
        /// </summary>
        public static DataBaseSettingForm FirstInstance
        {
            get { return firstinstance; }
        }

        /// <summary>
        /// Raised when the settings were changed with OK.
        /// </summary>
        public static event DataBaseSettingsChangedNotification SettingsChangedNotification;
        #endregion
        #region Construction
        /// <param name="owner">The main window</param>
        /// <param name="settings">The settings to edit</param>
        /// <param name="asmFactory">The MySql provider is offered only when its assemblies are present</param>
        public DataBaseSettingForm(Form owner, DataBaseSettings settings, MySqlAssemblyFactory asmFactory)
        {
            this.databasesettings = settings;
            this.Owner = owner;
            this.InitializeComponent();

            // Providers this machine can offer: MySql needs its wrapper assembly, OracleClient a
            // registered provider.
            foreach (ProviderTypeEnum providerType in Enum.GetValues(typeof(ProviderTypeEnum)))
            {
                // None is never offered.
                if (providerType == ProviderTypeEnum.None)
                    continue;
                if (providerType == ProviderTypeEnum.MySql && (asmFactory == null || !asmFactory.HasMySql))
                    continue;
                if (providerType == ProviderTypeEnum.OracleClient && !DataBaseFactory.HasOracleClient())
                    continue;
                this.provider.Items.Add(providerType);
            }
            // If the saved provider is not in the list, for example MySql without its assembly,
            // nothing is selected. OK then keeps the old provider.
            this.provider.SelectedItem = settings.ProviderType;

            // The settings give a single space for an empty field.
            this.datasource.Text = settings.DataSource.Trim();
            this.database.Text = settings.DataBaseName.Trim();
            this.user.Text = settings.User.Trim();
            this.password.Text = settings.PassWord.Trim();

            // The form is registered only once it is fully built.
            firstinstance = this;
        }

        private void InitializeComponent()
        {
            this.provider = new ComboBox();
            this.datasource = new TextBox();
            this.database = new TextBox();
            this.user = new TextBox();
            this.password = new TextBox();
            this.ok = new Button();
            this.cancel = new Button();

            this.provider.Name = "provider";
            this.provider.DropDownStyle = ComboBoxStyle.DropDownList;
            this.datasource.Name = "datasource";
            this.database.Name = "database";
            this.user.Name = "user";
            this.password.Name = "password";
            this.password.UseSystemPasswordChar = true;

            Control[] fields = { this.provider, this.datasource, this.database, this.user, this.password };
            string[] labels = { "Provider", "Server / data source", "Database", "User", "Password" };
            for (int i = 0; i < fields.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.Location = new Point(12, 15 + i * 30);
                label.Size = new Size(130, 20);
                fields[i].Location = new Point(150, 12 + i * 30);
                fields[i].Size = new Size(220, 20);
                this.Controls.Add(label);
                this.Controls.Add(fields[i]);
            }

            this.ok.Name = "ok";
            this.ok.Text = "OK";
            this.ok.Location = new Point(214, 165);
            this.ok.Click += new EventHandler(this.ok_Click);
            this.cancel.Name = "cancel";
            this.cancel.Text = "Cancel";
            this.cancel.Location = new Point(295, 165);
            this.cancel.Click += new EventHandler(this.cancel_Click);
            this.Controls.Add(this.ok);
            this.Controls.Add(this.cancel);

            this.AcceptButton = this.ok;
            this.CancelButton = this.cancel;
            this.ClientSize = new Size(384, 200);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Database";
            this.FormClosed += new FormClosedEventHandler(this.DataBaseSettingForm_FormClosed);
        }
        #endregion
        #region Events
        private void ok_Click(object sender, EventArgs e)
        {
            // With no selection the provider in the settings is left as it was.
            if (this.provider.SelectedItem != null)
            {
                this.databasesettings.ProviderType = (ProviderTypeEnum)this.provider.SelectedItem;
            }
            // The texts are stored as typed, without trimming; an empty box stores an empty
            // string.
            this.databasesettings.DataSource = this.datasource.Text;
            this.databasesettings.DataBaseName = this.database.Text;
            this.databasesettings.User = this.user.Text;
            this.databasesettings.PassWord = this.password.Text;

            // Subscribers receive the same object that was edited in place, not a copy.
            if (SettingsChangedNotification != null)
            {
                SettingsChangedNotification(this.databasesettings);
            }
            // Close raises FormClosed, which clears FirstInstance.
            this.Close();
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void DataBaseSettingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // This runs however the form closes: OK, Cancel, Escape or the close box.
            firstinstance = null;
        }
        #endregion
    }
    #endregion
}
