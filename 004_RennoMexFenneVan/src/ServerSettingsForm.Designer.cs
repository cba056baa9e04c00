namespace RennoMex.FenneVan
{
    partial class ServerSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerSettingsForm));
            this.ServerMode = new System.Windows.Forms.ListBox();
            this.strMode = new System.Windows.Forms.Label();
            this.CycleTime = new System.Windows.Forms.ListBox();
            this.strCycleTime = new System.Windows.Forms.Label();
            this.cmOK = new System.Windows.Forms.Button();
            this.cmCancel = new System.Windows.Forms.Button();
            this.BreakOnError = new System.Windows.Forms.CheckBox();
            this.Port = new System.Windows.Forms.NumericUpDown();
            this.strPort = new System.Windows.Forms.Label();
            this.strMeans = new System.Windows.Forms.GroupBox();
            this.chkRoundMeanInterval = new System.Windows.Forms.CheckBox();
            this.chkIgnoreWrongData = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dateStart = new System.Windows.Forms.DateTimePicker();
            ((System.ComponentModel.ISupportInitialize)(this.Port)).BeginInit();
            this.strMeans.SuspendLayout();
            this.SuspendLayout();
            // 
            // ServerMode
            // 
            this.ServerMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ServerMode.FormattingEnabled = true;
            this.ServerMode.ItemHeight = 24;
            this.ServerMode.Items.AddRange(new object[] {
            "Single",
            "Periodically",
            "Endless"});
            this.ServerMode.Location = new System.Drawing.Point(53, 36);
            this.ServerMode.Name = "ServerMode";
            this.ServerMode.Size = new System.Drawing.Size(148, 28);
            this.ServerMode.TabIndex = 0;
            this.ServerMode.SelectedIndexChanged += new System.EventHandler(this.ServerMode_SelectedIndexChanged);
            // 
            // strMode
            // 
            this.strMode.AutoSize = true;
            this.strMode.Location = new System.Drawing.Point(53, 17);
            this.strMode.Name = "strMode";
            this.strMode.Size = new System.Drawing.Size(34, 13);
            this.strMode.TabIndex = 1;
            this.strMode.Text = "Mode";
            this.strMode.Click += new System.EventHandler(this.strMode_Click);
            // 
            // CycleTime
            // 
            this.CycleTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CycleTime.FormattingEnabled = true;
            this.CycleTime.ItemHeight = 24;
            this.CycleTime.Items.AddRange(new object[] {
            "5 Min",
            "10 Min",
            "15 Min",
            "30 Min",
            "1 Hour",
            "2 Hour",
            "6 Hour",
            "12 Hour",
            "1 Day",
            "2 Days",
            "7 Days"});
            this.CycleTime.Location = new System.Drawing.Point(53, 95);
            this.CycleTime.Name = "CycleTime";
            this.CycleTime.Size = new System.Drawing.Size(148, 28);
            this.CycleTime.TabIndex = 2;
            // 
            // strCycleTime
            // 
            this.strCycleTime.AutoSize = true;
            this.strCycleTime.Location = new System.Drawing.Point(53, 76);
            this.strCycleTime.Name = "strCycleTime";
            this.strCycleTime.Size = new System.Drawing.Size(59, 13);
            this.strCycleTime.TabIndex = 3;
            this.strCycleTime.Text = "Cycle Time";
            // 
            // cmOK
            // 
            this.cmOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmOK.Location = new System.Drawing.Point(237, 381);
            this.cmOK.Name = "cmOK";
            this.cmOK.Size = new System.Drawing.Size(75, 23);
            this.cmOK.TabIndex = 4;
            this.cmOK.Text = "OK";
            this.cmOK.UseVisualStyleBackColor = true;
            this.cmOK.Click += new System.EventHandler(this.cmOK_Click);
            // 
            // cmCancel
            // 
            this.cmCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmCancel.Location = new System.Drawing.Point(72, 381);
            this.cmCancel.Name = "cmCancel";
            this.cmCancel.Size = new System.Drawing.Size(75, 23);
            this.cmCancel.TabIndex = 5;
            this.cmCancel.Text = "Cancel";
            this.cmCancel.UseVisualStyleBackColor = true;
            this.cmCancel.Click += new System.EventHandler(this.cmCancel_Click);
            // 
            // BreakOnError
            // 
            this.BreakOnError.AutoSize = true;
            this.BreakOnError.Location = new System.Drawing.Point(53, 226);
            this.BreakOnError.Name = "BreakOnError";
            this.BreakOnError.Size = new System.Drawing.Size(185, 17);
            this.BreakOnError.TabIndex = 10;
            this.BreakOnError.Text = "Break after a communication error";
            this.BreakOnError.UseVisualStyleBackColor = true;
            // 
            // Port
            // 
            this.Port.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Port.Location = new System.Drawing.Point(53, 156);
            this.Port.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.Port.Name = "Port";
            this.Port.Size = new System.Drawing.Size(148, 29);
            this.Port.TabIndex = 11;
            this.Port.Visible = false;
            // 
            // strPort
            // 
            this.strPort.AutoSize = true;
            this.strPort.Location = new System.Drawing.Point(53, 140);
            this.strPort.Name = "strPort";
            this.strPort.Size = new System.Drawing.Size(26, 13);
            this.strPort.TabIndex = 12;
            this.strPort.Text = "Port";
            this.strPort.Visible = false;
            // 
            // strMeans
            // 
            this.strMeans.Controls.Add(this.chkRoundMeanInterval);
            this.strMeans.Location = new System.Drawing.Point(53, 261);
            this.strMeans.Name = "strMeans";
            this.strMeans.Size = new System.Drawing.Size(324, 49);
            this.strMeans.TabIndex = 13;
            this.strMeans.TabStop = false;
            this.strMeans.Text = "Mean Values";
            // 
            // chkRoundMeanInterval
            // 
            this.chkRoundMeanInterval.AutoSize = true;
            this.chkRoundMeanInterval.Location = new System.Drawing.Point(19, 19);
            this.chkRoundMeanInterval.Name = "chkRoundMeanInterval";
            this.chkRoundMeanInterval.Size = new System.Drawing.Size(108, 17);
            this.chkRoundMeanInterval.TabIndex = 14;
            this.chkRoundMeanInterval.Text = "Round to Interval";
            this.chkRoundMeanInterval.UseVisualStyleBackColor = true;
            // 
            // chkIgnoreWrongData
            // 
            this.chkIgnoreWrongData.AutoSize = true;
            this.chkIgnoreWrongData.Location = new System.Drawing.Point(53, 196);
            this.chkIgnoreWrongData.Name = "chkIgnoreWrongData";
            this.chkIgnoreWrongData.Size = new System.Drawing.Size(117, 17);
            this.chkIgnoreWrongData.TabIndex = 14;
            this.chkIgnoreWrongData.Text = "Ignore Wrong Data";
            this.chkIgnoreWrongData.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(53, 313);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "Start";
            // 
            // dateStart
            // 
            this.dateStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateStart.Location = new System.Drawing.Point(56, 330);
            this.dateStart.Name = "dateStart";
            this.dateStart.Size = new System.Drawing.Size(321, 20);
            this.dateStart.TabIndex = 16;
            this.dateStart.Value = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // 
            // ServerSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(440, 422);
            this.Controls.Add(this.dateStart);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkIgnoreWrongData);
            this.Controls.Add(this.strMeans);
            this.Controls.Add(this.strPort);
            this.Controls.Add(this.Port);
            this.Controls.Add(this.BreakOnError);
            this.Controls.Add(this.cmCancel);
            this.Controls.Add(this.cmOK);
            this.Controls.Add(this.strCycleTime);
            this.Controls.Add(this.CycleTime);
            this.Controls.Add(this.strMode);
            this.Controls.Add(this.ServerMode);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ServerSettingsForm";
            this.Text = "Dataserver Settings";
            this.Load += new System.EventHandler(this.ServerSettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.Port)).EndInit();
            this.strMeans.ResumeLayout(false);
            this.strMeans.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListBox ServerMode;
        private System.Windows.Forms.Label strMode;
        private System.Windows.Forms.ListBox CycleTime;
        private System.Windows.Forms.Label strCycleTime;
        private System.Windows.Forms.Button cmOK;
        private System.Windows.Forms.Button cmCancel;
        private System.Windows.Forms.CheckBox BreakOnError;
        private System.Windows.Forms.NumericUpDown Port;
        private System.Windows.Forms.Label strPort;
        private System.Windows.Forms.GroupBox strMeans;
        private System.Windows.Forms.CheckBox chkRoundMeanInterval;
        private System.Windows.Forms.CheckBox chkIgnoreWrongData;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker dateStart;
    }
}
