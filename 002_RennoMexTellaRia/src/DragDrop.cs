using System.Windows.Forms;

namespace RennoMex.TellaRia
{
    /// <summary>
    /// Lets files be dragged onto a form: it accepts a file drop, so the form's DragDrop event
    /// gets the files (MainUtils.GetDragPicture takes the picture from them).
    /// </summary>
    public class DragDrop
    {
        public DragDrop(Form form)
        {
            form.AllowDrop = true;
            form.DragEnter += new DragEventHandler(Form_DragEnter);
        }

        private void Form_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
    }
}
