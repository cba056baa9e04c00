namespace RennoMex.AlsaRa
{
    partial class CbListDropDown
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.SelectedText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // SelectedText
            // 
            this.SelectedText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectedText.BackColor = System.Drawing.SystemColors.Window;
            this.SelectedText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.SelectedText.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectedText.Location = new System.Drawing.Point(5, 3);
            this.SelectedText.Name = "SelectedText";
            this.SelectedText.Size = new System.Drawing.Size(179, 16);
            this.SelectedText.TabIndex = 1;
            this.SelectedText.TextChanged += new System.EventHandler(this.SelectedText_TextChanged);
            this.SelectedText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SelectedText_KeyDown);
            this.SelectedText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SelectedText_KeyPress);
            // 
            // CbListDropDown
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.SelectedText);
            this.Name = "CbListDropDown";
            this.Size = new System.Drawing.Size(219, 21);
            this.Click += new System.EventHandler(this.CbListDropDown_Click);
            this.Leave += new System.EventHandler(this.CbListDropDown_Leave);
            this.FontChanged += new System.EventHandler(this.CbListDropDown_FontChanged);
            this.ForeColorChanged += new System.EventHandler(this.CbListDropDown_ForeColorChanged);
            this.Enter += new System.EventHandler(this.CbListDropDown_Enter);
            this.EnabledChanged += new System.EventHandler(this.CbListDropDown_EnabledChanged_1);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox SelectedText;
    }
}
