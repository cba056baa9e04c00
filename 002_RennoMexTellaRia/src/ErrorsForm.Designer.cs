namespace RennoMex.TellaRia
{
    partial class ErrorsForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorsForm));
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.cmReadErrors = new System.Windows.Forms.Button();
            this.dtStart = new System.Windows.Forms.DateTimePicker();
            this.strStart = new System.Windows.Forms.Label();
            this.strEnd = new System.Windows.Forms.Label();
            this.dtEnd = new System.Windows.Forms.DateTimePicker();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(12, 71);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(816, 383);
            this.dataGridView1.TabIndex = 0;
            // 
            // cmReadErrors
            // 
            this.cmReadErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cmReadErrors.Location = new System.Drawing.Point(318, 460);
            this.cmReadErrors.Name = "cmReadErrors";
            this.cmReadErrors.Size = new System.Drawing.Size(188, 23);
            this.cmReadErrors.TabIndex = 1;
            this.cmReadErrors.Text = "display";
            this.cmReadErrors.UseVisualStyleBackColor = true;
            this.cmReadErrors.Click += new System.EventHandler(this.cmReadErrors_Click);
            // 
            // dtStart
            // 
            this.dtStart.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            this.dtStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtStart.Location = new System.Drawing.Point(16, 29);
            this.dtStart.Name = "dtStart";
            this.dtStart.Size = new System.Drawing.Size(200, 20);
            this.dtStart.TabIndex = 2;
            this.dtStart.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            // 
            // strStart
            // 
            this.strStart.AutoSize = true;
            this.strStart.Location = new System.Drawing.Point(13, 13);
            this.strStart.Name = "strStart";
            this.strStart.Size = new System.Drawing.Size(29, 13);
            this.strStart.TabIndex = 3;
            this.strStart.Text = "Start";
            // 
            // strEnd
            // 
            this.strEnd.AutoSize = true;
            this.strEnd.Location = new System.Drawing.Point(239, 13);
            this.strEnd.Name = "strEnd";
            this.strEnd.Size = new System.Drawing.Size(26, 13);
            this.strEnd.TabIndex = 5;
            this.strEnd.Text = "End";
            // 
            // dtEnd
            // 
            this.dtEnd.CustomFormat = "dd.MM.yyyy HH:mm:ss";
            this.dtEnd.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtEnd.Location = new System.Drawing.Point(242, 29);
            this.dtEnd.Name = "dtEnd";
            this.dtEnd.Size = new System.Drawing.Size(200, 20);
            this.dtEnd.TabIndex = 4;
            this.dtEnd.Value = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            // 
            // ErrorsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(840, 493);
            this.Controls.Add(this.strEnd);
            this.Controls.Add(this.dtEnd);
            this.Controls.Add(this.strStart);
            this.Controls.Add(this.dtStart);
            this.Controls.Add(this.cmReadErrors);
            this.Controls.Add(this.dataGridView1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ErrorsForm";
            this.Text = "ErrorsForm";
            this.Load += new System.EventHandler(this.ErrorsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button cmReadErrors;
        private System.Windows.Forms.DateTimePicker dtStart;
        private System.Windows.Forms.Label strStart;
        private System.Windows.Forms.Label strEnd;
        private System.Windows.Forms.DateTimePicker dtEnd;
    }
}
