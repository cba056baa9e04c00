/*
 * Shows logged errors for a chosen time span in a sortable grid inside the MDI parent. On load the
 * end picker is set to the current time, while the start picker keeps its designer value of the
 * start of 2000. A first click on the read button therefore covers everything from then until the
 * form was opened. Each click reads an overview list for the range, wraps it in a sortable binding
 * list and rebinds the grid.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RennoMex.AlsaRa;
using RennoMex.CommonLib;
using RennoMex.Language;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// show errors in a dialog
    /// </summary>
    public partial class ErrorsForm : MdiChild
    {
        public ErrorsForm(MdiParent ParentForm)
        {
            InitializeComponent();
            // Registers with the parent only after the controls have been created.
            MdiChildInit(ParentForm);
            
        }
        /// <summary>
        /// update language
        /// </summary>
        /// <param name="languageType">language type</param>
        public override void UpdateLanguage(LanguageType languageType)
        {
            // Without valid language data the designer texts stay in place.
            if(!Sprache.IsValid) return;
             strStart.Text = Sprache.GetWord(LanguageIds.idstart);
             strEnd.Text = Sprache.GetWord(LanguageIds.idend);
             cmReadErrors.Text = Sprache.GetWord(LanguageIds.idread2);


        }
        /// <summary>
        /// Update window title
        /// </summary>
        public override string DetermineWindowTitle()
        {
            return "Error Logger";
        }

              
        private void ErrorsForm_Load(object sender, EventArgs e)
        {
          
            dtEnd.Value = DateTime.Now;
            UpdateLanguage(Sprache.LanguageType);
        }
        /// <summary>
        /// event handler for reading errors from file
        /// </summary>
        private void cmReadErrors_Click(object sender, EventArgs e)
        {
            DateTime start = dtStart.Value;
            DateTime end = dtEnd.Value;
            var loggerList = ErrorLogger.ReadErrorsOverview(start, end, Sprache.ErrorLanguageId);
            // Copying into a sortable list lets header clicks sort the rows, which the Automatic
            // sort mode set below relies on.
            SortableBindingList<ErrorLoggerOverview> sortList = new SortableBindingList<ErrorLoggerOverview>();
            foreach (var el in loggerList)
            {
                sortList.Add(el);
            }

            dataGridView1.DataSource = sortList;

            // Formats the first column down to milliseconds; this only takes effect if that column
            // holds date values.
            dataGridView1.Columns[0].DefaultCellStyle.Format = "dd.MM.yyyy HH:mm:ss.fff";

            foreach(DataGridViewColumn dataView in dataGridView1.Columns)
            {
                dataView.SortMode = DataGridViewColumnSortMode.Automatic;
            }

            dataGridView1.AutoResizeColumns();
            
        }
    }
}
