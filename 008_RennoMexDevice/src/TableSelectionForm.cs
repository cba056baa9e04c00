/*
 * Lets the user pick a start and end time for a table selection. EditSelectionParameters loads the
 * current bounds from the database into the pickers and shows the form without blocking. Pressing
 * OK writes the pickers back into the where-clause and passes it to the DisplayReport callback,
 * while Cancel closes without changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using RennoMex.Language;
using RennoMex.Data;
using RennoMex.Device;
using RennoMex.AlsaRa;
using RennoMex.CommonLib;
using RennoMex.Interface;


namespace RennoMex.Device
  {
  public class TableSelectionForm : MdiChild
    {
    /// <summary>
    /// Called from OK with the edited where-clause; when it is not set, OK only closes the form.
    /// </summary>
    public DisplayLoggerReport DisplayReport;
    private TableInfo tableinfo;
    private WhereClause whereclause;
    private DataBase database;

    private System.Windows.Forms.DateTimePicker startDateTime;
    private System.Windows.Forms.DateTimePicker stopDateTime;
    private System.Windows.Forms.Label strStartTime;
    private System.Windows.Forms.Label strStopTime;
    private System.Windows.Forms.Button cmCancel;
    private System.Windows.Forms.Button cmOk;
    private System.ComponentModel.Container components = null;

    #region Constructor

    public TableSelectionForm (DataBase DataBase, TableInfo TableInfo, WhereClause WhereClause, MdiParent ParentForm)
      {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      this.database = DataBase;
      this.tableinfo = TableInfo;
      this.whereclause = WhereClause;

      base.MdiChildInit (ParentForm);
      }
    #endregion

    private void SetSelectionInfoToForm()
      {
      startDateTime.Value = whereclause.StartTime;
      stopDateTime.Value = whereclause.EndTime;
      }

    private void GetSelectioninfoFromForm()
      {
      whereclause.StartTime = startDateTime.Value;
      whereclause.EndTime = stopDateTime.Value;
      }

    /// <summary>
    /// Show does not wait for the user, so the returned where-clause holds the database's bounds.
    /// The user's later edits reach the caller only through DisplayReport.
    /// </summary>
    public WhereClause EditSelectionParameters()
      {
      database.GetTableInfoForSelection (tableinfo, ref whereclause);
      SetSelectionInfoToForm();
      UpdateLanguage (Sprache.LanguageType);
      Show();
      return (whereclause);
      }

    public override string DetermineWindowTitle()
      {
      return (Sprache.GetWord (LanguageIds.Selected));
      }

    public override void UpdateLanguage (LanguageType LangType)
      {
      base.UpdateLanguage (LangType);
      strStartTime.Text = Sprache.GetWord (LanguageIds.StartTime);
      strStopTime.Text = Sprache.GetWord (LanguageIds.EndTime);
      cmCancel.Text = Sprache.GetWord (LanguageIds.Cancel);
      cmOk.Text = Sprache.GetWord (LanguageIds.OK);
      }

    private void cmCancel_Click (object sender, System.EventArgs e)
      {
      this.Close();
      }

    private void cmOk_Click (object sender, System.EventArgs e)
      {
      // Picker values are copied back only when a callback exists to receive them.
      if (DisplayReport != null)
        {
        GetSelectioninfoFromForm();
        DisplayReport (whereclause);
        }
      Close();
      }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    protected override void Dispose (bool disposing)
      {
      if (disposing)
        {
        if (components != null)
          {
          components.Dispose();
          }
        }
      base.Dispose (disposing);
      }

    /// <summary>
    /// Designer layout; SetSelectionInfoToForm replaces the pickers' initial values before the form
    /// is shown.
    /// </summary>
    private void InitializeComponent()
      {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (TableSelectionForm));
      this.startDateTime = new System.Windows.Forms.DateTimePicker();
      this.stopDateTime = new System.Windows.Forms.DateTimePicker();
      this.strStartTime = new System.Windows.Forms.Label();
      this.strStopTime = new System.Windows.Forms.Label();
      this.cmCancel = new System.Windows.Forms.Button();
      this.cmOk = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // startDateTime
      // 
      this.startDateTime.CustomFormat = "dddd dd:MM:yyyy     HH.mm.ss";
      this.startDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.startDateTime.Location = new System.Drawing.Point (206, 36);
      this.startDateTime.Name = "startDateTime";
      this.startDateTime.Size = new System.Drawing.Size (221, 20);
      this.startDateTime.TabIndex = 13;
      this.startDateTime.Value = new System.DateTime (1970, 1, 1, 0, 0, 0, 0);
      // 
      // stopDateTime
      // 
      this.stopDateTime.CustomFormat = "dddd dd:MM:yyyy     HH.mm.ss";
      this.stopDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.stopDateTime.Location = new System.Drawing.Point (206, 62);
      this.stopDateTime.Name = "stopDateTime";
      this.stopDateTime.Size = new System.Drawing.Size (221, 20);
      this.stopDateTime.TabIndex = 14;
      this.stopDateTime.Value = new System.DateTime (2016, 5, 1, 10, 31, 0, 0);
      // 
      // strStartTime
      // 
      this.strStartTime.AutoSize = true;
      this.strStartTime.Location = new System.Drawing.Point (20, 40);
      this.strStartTime.Name = "strStartTime";
      this.strStartTime.Size = new System.Drawing.Size (51, 13);
      this.strStartTime.TabIndex = 15;
      this.strStartTime.Text = "Start time";
      // 
      // strStopTime
      // 
      this.strStopTime.AutoSize = true;
      this.strStopTime.Location = new System.Drawing.Point (20, 66);
      this.strStopTime.Name = "strStopTime";
      this.strStopTime.Size = new System.Drawing.Size (48, 13);
      this.strStopTime.TabIndex = 16;
      this.strStopTime.Text = "End time";
      // 
      // cmCancel
      // 
      this.cmCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.cmCancel.BackColor = System.Drawing.Color.FromArgb (((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(204)))));
      this.cmCancel.Location = new System.Drawing.Point (100, 138);
      this.cmCancel.Name = "cmCancel";
      this.cmCancel.Size = new System.Drawing.Size (75, 23);
      this.cmCancel.TabIndex = 19;
      this.cmCancel.Text = "Cancel";
      this.cmCancel.UseVisualStyleBackColor = false;
      this.cmCancel.Click += new System.EventHandler (this.cmCancel_Click);
      // 
      // cmOk
      // 
      this.cmOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cmOk.BackColor = System.Drawing.Color.FromArgb (((int)(((byte)(204)))), ((int)(((byte)(255)))), ((int)(((byte)(204)))));
      this.cmOk.Location = new System.Drawing.Point (296, 138);
      this.cmOk.Name = "cmOk";
      this.cmOk.Size = new System.Drawing.Size (75, 23);
      this.cmOk.TabIndex = 20;
      this.cmOk.Text = "OK";
      this.cmOk.UseVisualStyleBackColor = false;
      this.cmOk.Click += new System.EventHandler (this.cmOk_Click);
      // 
      // TableSelectionForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size (487, 182);
      this.Controls.Add (this.cmOk);
      this.Controls.Add (this.cmCancel);
      this.Controls.Add (this.strStopTime);
      this.Controls.Add (this.strStartTime);
      this.Controls.Add (this.stopDateTime);
      this.Controls.Add (this.startDateTime);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject ("$this.Icon")));
      this.Name = "TableSelectionForm";
      this.Text = "Datenauswahl";
      this.ResumeLayout (false);
      this.PerformLayout();

      }
    #endregion
    }
  }
