namespace RennoMex.TellaRia
{
    partial class RootInfoForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RootInfoForm));
            this.selecttree = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.strTables2 = new System.Windows.Forms.Label();
            this.ok = new System.Windows.Forms.Button();
            this.strStopTime = new System.Windows.Forms.Label();
            this.strStartTime = new System.Windows.Forms.Label();
            this.stopDateTime = new System.Windows.Forms.DateTimePicker();
            this.startDateTime = new System.Windows.Forms.DateTimePicker();
            this.cmDelete = new System.Windows.Forms.Button();
            this.ChoiceGroup = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.strTimeSpan = new System.Windows.Forms.Label();
            this.strTables = new System.Windows.Forms.Label();
            this.cmDeleteTables = new System.Windows.Forms.Button();
            this.ChoiceGroup.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // selecttree
            // 
            this.selecttree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.selecttree.CheckBoxes = true;
            this.selecttree.ImageIndex = 1;
            this.selecttree.ImageList = this.imageList1;
            this.selecttree.Location = new System.Drawing.Point(34, 87);
            this.selecttree.Name = "selecttree";
            this.selecttree.SelectedImageIndex = 1;
            this.selecttree.Size = new System.Drawing.Size(722, 352);
            this.selecttree.TabIndex = 0;
            this.selecttree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.selecttree_AfterCheck);
            this.selecttree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.selecttree_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Folder");
            this.imageList1.Images.SetKeyName(1, "Data");
            this.imageList1.Images.SetKeyName(2, "V600.ICO");
            this.imageList1.Images.SetKeyName(3, "A200R.ICO");
            this.imageList1.Images.SetKeyName(4, "Cam.ico");
            this.imageList1.Images.SetKeyName(5, "Aplus.ico");
            // 
            // strTables2
            // 
            this.strTables2.AutoSize = true;
            this.strTables2.Location = new System.Drawing.Point(31, 96);
            this.strTables2.Name = "strTables2";
            this.strTables2.Size = new System.Drawing.Size(35, 13);
            this.strTables2.TabIndex = 1;
            this.strTables2.Text = "tables";
            // 
            // ok
            // 
            this.ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ok.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(204)))));
            this.ok.Location = new System.Drawing.Point(703, 463);
            this.ok.Name = "ok";
            this.ok.Size = new System.Drawing.Size(75, 23);
            this.ok.TabIndex = 2;
            this.ok.Text = "Ok";
            this.ok.UseVisualStyleBackColor = false;
            this.ok.Click += new System.EventHandler(this.ok_Click);
            // 
            // strStopTime
            // 
            this.strStopTime.AutoSize = true;
            this.strStopTime.Location = new System.Drawing.Point(14, 41);
            this.strStopTime.Name = "strStopTime";
            this.strStopTime.Size = new System.Drawing.Size(48, 13);
            this.strStopTime.TabIndex = 20;
            this.strStopTime.Text = "End time";
            // 
            // strStartTime
            // 
            this.strStartTime.AutoSize = true;
            this.strStartTime.Location = new System.Drawing.Point(14, 15);
            this.strStartTime.Name = "strStartTime";
            this.strStartTime.Size = new System.Drawing.Size(51, 13);
            this.strStartTime.TabIndex = 19;
            this.strStartTime.Text = "Start time";
            this.strStartTime.Click += new System.EventHandler(this.strStartTime_Click);
            // 
            // stopDateTime
            // 
            this.stopDateTime.CustomFormat = "dddd dd:MM:yyyy     HH.mm.ss";
            this.stopDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.stopDateTime.Location = new System.Drawing.Point(169, 37);
            this.stopDateTime.Name = "stopDateTime";
            this.stopDateTime.Size = new System.Drawing.Size(221, 20);
            this.stopDateTime.TabIndex = 18;
            this.stopDateTime.Value = new System.DateTime(2016, 5, 1, 10, 31, 0, 0);
            // 
            // startDateTime
            // 
            this.startDateTime.CustomFormat = "dddd dd:MM:yyyy     HH.mm.ss";
            this.startDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.startDateTime.Location = new System.Drawing.Point(169, 11);
            this.startDateTime.Name = "startDateTime";
            this.startDateTime.Size = new System.Drawing.Size(221, 20);
            this.startDateTime.TabIndex = 17;
            this.startDateTime.Value = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            // 
            // cmDelete
            // 
            this.cmDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmDelete.Location = new System.Drawing.Point(534, 55);
            this.cmDelete.Name = "cmDelete";
            this.cmDelete.Size = new System.Drawing.Size(75, 23);
            this.cmDelete.TabIndex = 21;
            this.cmDelete.Text = "delete";
            this.cmDelete.UseVisualStyleBackColor = true;
            this.cmDelete.Visible = false;
            this.cmDelete.Click += new System.EventHandler(this.cmDelete_Click);
            // 
            // ChoiceGroup
            // 
            this.ChoiceGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ChoiceGroup.Controls.Add(this.groupBox1);
            this.ChoiceGroup.Controls.Add(this.strTimeSpan);
            this.ChoiceGroup.Controls.Add(this.selecttree);
            this.ChoiceGroup.Controls.Add(this.cmDelete);
            this.ChoiceGroup.Controls.Add(this.strTables2);
            this.ChoiceGroup.Location = new System.Drawing.Point(22, 12);
            this.ChoiceGroup.Name = "ChoiceGroup";
            this.ChoiceGroup.Size = new System.Drawing.Size(771, 445);
            this.ChoiceGroup.TabIndex = 23;
            this.ChoiceGroup.TabStop = false;
            this.ChoiceGroup.Text = "select";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.strStartTime);
            this.groupBox1.Controls.Add(this.stopDateTime);
            this.groupBox1.Controls.Add(this.startDateTime);
            this.groupBox1.Controls.Add(this.strStopTime);
            this.groupBox1.Location = new System.Drawing.Point(34, 14);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(412, 67);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Visible = false;
            // 
            // strTimeSpan
            // 
            this.strTimeSpan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.strTimeSpan.AutoSize = true;
            this.strTimeSpan.Location = new System.Drawing.Point(531, 28);
            this.strTimeSpan.Name = "strTimeSpan";
            this.strTimeSpan.Size = new System.Drawing.Size(52, 13);
            this.strTimeSpan.TabIndex = 22;
            this.strTimeSpan.Text = "time span";
            this.strTimeSpan.Visible = false;
            // 
            // strTables
            // 
            this.strTables.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.strTables.AutoSize = true;
            this.strTables.Location = new System.Drawing.Point(364, 468);
            this.strTables.Name = "strTables";
            this.strTables.Size = new System.Drawing.Size(35, 13);
            this.strTables.TabIndex = 24;
            this.strTables.Text = "tables";
            // 
            // cmDeleteTables
            // 
            this.cmDeleteTables.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmDeleteTables.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(204)))));
            this.cmDeleteTables.Location = new System.Drawing.Point(425, 463);
            this.cmDeleteTables.Name = "cmDeleteTables";
            this.cmDeleteTables.Size = new System.Drawing.Size(75, 23);
            this.cmDeleteTables.TabIndex = 23;
            this.cmDeleteTables.Text = "delete";
            this.cmDeleteTables.UseVisualStyleBackColor = false;
            this.cmDeleteTables.Click += new System.EventHandler(this.cmDeleteTables_Click);
            // 
            // RootInfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(805, 498);
            this.Controls.Add(this.strTables);
            this.Controls.Add(this.ok);
            this.Controls.Add(this.cmDeleteTables);
            this.Controls.Add(this.ChoiceGroup);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "RootInfoForm";
            this.Text = "Select";
            this.Load += new System.EventHandler(this.RootInfoForm_Load);
            this.ChoiceGroup.ResumeLayout(false);
            this.ChoiceGroup.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.TreeView selecttree;
        private System.Windows.Forms.Label strTables2;
        private System.Windows.Forms.Button ok;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label strStopTime;
        private System.Windows.Forms.Label strStartTime;
        private System.Windows.Forms.DateTimePicker stopDateTime;
        private System.Windows.Forms.DateTimePicker startDateTime;
        private System.Windows.Forms.Button cmDelete;
        private System.Windows.Forms.GroupBox ChoiceGroup;
        private System.Windows.Forms.Label strTables;
        private System.Windows.Forms.Button cmDeleteTables;
        private System.Windows.Forms.Label strTimeSpan;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
