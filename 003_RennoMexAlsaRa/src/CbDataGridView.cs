/*
 * Draws 1-based row numbers in the row headers when DrawRowNumbers is set, then runs the normal
 * post-paint for the row.
 */
namespace RennoMex.AlsaRa {
  using System.Drawing;
  using System.Windows.Forms;

public class CbDataGridView : DataGridView{
   private bool  drawRowNumbers;

public bool DrawRowNumbers{
   get{
      return drawRowNumbers;
   }
   set{
      drawRowNumbers=value;
   }
}
protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e) {
   if (drawRowNumbers) {
      string row;
      int rownr=e.RowIndex+1;
      row=rownr.ToString();
      string maxrow;
      maxrow=RowCount.ToString();
      SizeF maxsize, size;
      maxsize=e.Graphics.MeasureString(maxrow,Font);
      size=e.Graphics.MeasureString(row,Font);
      // Measuring the string of RowCount gives the widest number, so the header only ever grows to
      // that width plus 20 and is never shrunk.
      if (RowHeadersWidth<(int)(maxsize.Width+20)) RowHeadersWidth=(int)(maxsize.Width+20);
      Brush b = SystemBrushes.ControlText;
      float dx;
      // Shifting by the width difference right-aligns the numbers, e.g. row "7" among 120 rows
      // starts further right so it ends where "120" ends.
      dx=maxsize.Width-size.Width;
      e.Graphics.DrawString(row, Font, b, (float)(e.RowBounds.Location.X+15+dx),
        (float)(e.RowBounds.Location.Y + ((float)e.RowBounds.Height - maxsize.Height) / 2)); 
   }
   base.OnRowPostPaint(e);
}

}
}
