namespace RennoMex.TellaRia
{
    partial class InstallForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallForm));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.strInstall = new System.Windows.Forms.Label();
            this.strDownload = new System.Windows.Forms.Label();
            this.btnDownload = new System.Windows.Forms.Button();
            this.btnInstall = new System.Windows.Forms.Button();
            this.btncancel = new System.Windows.Forms.Button();
            this.progress = new System.Windows.Forms.ProgressBar();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.strInstall);
            this.groupBox1.Controls.Add(this.strDownload);
            this.groupBox1.Location = new System.Drawing.Point(89, 44);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(384, 129);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // strInstall
            // 
            this.strInstall.AutoSize = true;
            this.strInstall.Location = new System.Drawing.Point(22, 32);
            this.strInstall.Name = "strInstall";
            this.strInstall.Size = new System.Drawing.Size(219, 13);
            this.strInstall.TabIndex = 1;
            this.strInstall.Text = "Die Software ist nun bereit für die Installation.";
            this.strInstall.Visible = false;
            // 
            // strDownload
            // 
            this.strDownload.AutoSize = true;
            this.strDownload.Location = new System.Drawing.Point(22, 31);
            this.strDownload.Name = "strDownload";
            this.strDownload.Size = new System.Drawing.Size(269, 13);
            this.strDownload.TabIndex = 0;
            this.strDownload.Text = "Eine neue Software-Version steht zum Download bereit.";
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new System.Drawing.Point(114, 256);
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(100, 23);
            this.btnDownload.TabIndex = 1;
            this.btnDownload.Text = "Download";
            this.btnDownload.UseVisualStyleBackColor = true;
            this.btnDownload.Click += new System.EventHandler(this.btnDownload_Click);
            // 
            // btnInstall
            // 
            this.btnInstall.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnInstall.Enabled = false;
            this.btnInstall.Location = new System.Drawing.Point(230, 256);
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.Size = new System.Drawing.Size(100, 23);
            this.btnInstall.TabIndex = 2;
            this.btnInstall.Text = "Install";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new System.EventHandler(this.btnInstall_Click);
            // 
            // btncancel
            // 
            this.btncancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btncancel.Location = new System.Drawing.Point(346, 256);
            this.btncancel.Name = "btncancel";
            this.btncancel.Size = new System.Drawing.Size(100, 23);
            this.btncancel.TabIndex = 3;
            this.btncancel.Text = "Cancel";
            this.btncancel.UseVisualStyleBackColor = true;
            this.btncancel.Click += new System.EventHandler(this.btncancel_Click);
            // 
            // progress
            // 
            this.progress.Location = new System.Drawing.Point(114, 206);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(332, 23);
            this.progress.TabIndex = 4;
            // 
            // InstallForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(569, 377);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.btncancel);
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "InstallForm";
            this.Text = "InstallForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label strDownload;
        private System.Windows.Forms.Label strInstall;
        private System.Windows.Forms.Button btnDownload;
        private System.Windows.Forms.Button btnInstall;
        private System.Windows.Forms.Button btncancel;
        private System.Windows.Forms.ProgressBar progress;
    }
}
