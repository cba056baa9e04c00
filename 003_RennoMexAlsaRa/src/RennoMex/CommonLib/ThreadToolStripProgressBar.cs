/*
 * Draws a progress bar inside a status strip label and lets worker threads update it. Every setter
 * that changes what is shown calls ThreadInvalidate. ThreadInvalidate finds the containing form
 * and, when called off the UI thread, runs itself again there through Invoke. It then copies
 * StatusMessage into the optional Info label and requests a repaint. While Running, OnPaint draws
 * a two-part striped bar with a value label; otherwise it draws a plain gradient.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace RennoMex.CommonLib
{
	/// <summary>
	/// Description of ThreadToolStripProgressBar.
	/// </summary>
	public class ThreadToolStripProgressBar : ToolStripStatusLabel
	{
	  double min;
	  double max = 100.0;
	  Form parentform;
	  Color progresscolor = Color.LawnGreen;
	  Color emptycolor = Color.White;
	  Font txtfont;
	  int progresstransparent = 255;
	  int emptyTransparent = 255;
	  bool running = false;
	  double progressvalue;
	  string statusmessage = string.Empty;
	  /// <summary>
	  /// Once set, ThreadInvalidate returns at once, so no repaint or cross-thread Invoke is
	  /// attempted.
	  /// </summary>
	  bool closing;

	  ToolStripStatusLabel info;

	  public bool Closing
	  {
	    get { return closing; }
	    set { closing = value; }
	  }

	  public double Min
	  {
	    get { return min; }
	    set
	    {
	      min = value;
	      // Min is kept below Max: with Max 100, setting Min to 150 leaves Min at 99.
	      if (min >= max)
	      {
	        min = max-1.0;
	      }
	        
	    }
	  }

	  public double Max
	  {
	    get { return max; }
	    set
	    {
	      max = value;
	      if (max <= min)
	      {
	        max = min+1;
	      }
	    }
	  }

	  public double Value
	  {
	    get { return progressvalue; }
	    set
	      {
	        progressvalue = value;
	        // The value is clamped only when set, so a later change to Min or Max does not clamp
	        // it again.
	        if (progressvalue < min)
	          progressvalue = min;
	        else if (progressvalue > max)
	          progressvalue = max;

	        ThreadInvalidate();
	    }
	  }

	  public Color ProgressColor
	  {
	    get {return progresscolor;}
	    set
	      {
	        progresscolor = value;
	        ThreadInvalidate();
	    }
	  }

	  public Color EmptyColor
	  {
	    get { return emptycolor;}
	    set 
	      {
	        emptycolor = value;
	        ThreadInvalidate();
	    }
	  }

	  public int ProgressTransparent
	  {
	    get{return progresstransparent;}
	    set 
	      {
	        progresstransparent = value;
	        ThreadInvalidate();
	    }
	  }

	  public int EmptyTransparent
	  {
	    get {return emptyTransparent;}
	    set 
	      {
	        emptyTransparent = value;
	        ThreadInvalidate();
	      }
	  }

	  public bool Running
	  {
	    get {return running;}
	    set 
	      {
	        running = value;
	        // Stopping clears the message, and StatusMessage ignores new text until Running is
	        // true again.
	        if (!running)
	          statusmessage = string.Empty;
	        ThreadInvalidate();
	      }
	  }

	  public ToolStripStatusLabel Info
	  {
	    get {return info;}
	    set{info = value;}
	  }

	  public string StatusMessage
	  {
	    get {return statusmessage;}
	    set
	      {
	        if (running) 
	        {
	        statusmessage = value;
	        ThreadInvalidate();
	        }
	      }
	  }

	  
	  public ThreadToolStripProgressBar()
	  {
	    txtfont = new Font("Arial", 10.0F);
	  }

	  private System.Windows.Forms.Form GetParentForm()
	  {	   
	    // The form found is cached in parentform, so a strip with no parent still reports the last
	    // form it found.
	    ToolStrip ts = GetCurrentParent();
	    if (ts != null)
	    {
	      Control c = ts.Parent;
	      // The containing form is searched up the parent chain, so the strip may sit inside a
	      // panel or other container; without one the cached form is kept.
	      if (c != null)
	        parentform = c.FindForm() ?? parentform;
	  }
	    return parentform;
	  }

	  private delegate void InvalidateDelegate ( );
	  private void ThreadInvalidate()
	  {
	    GetParentForm();
	    if (parentform == null) return;
	    if (closing) return;
	    
	    if (!parentform.InvokeRequired) // Test ob aus dem Thread (InvokeRequired = TRUE) zugegriffen wird
	    {
	      if (info!=null)
	      {
	        info.Text = statusmessage;
	      }
	      Invalidate();
	    }
	    else
	    {
	      // Invoke blocks the worker until the UI thread has run this method again, where
	      // InvokeRequired is false, so the label update and repaint happen there.
	      parentform.Invoke(new InvalidateDelegate(ThreadInvalidate)); // Übergabe an Super-Thread
	    }  
	  }

	  protected override void OnPaint(PaintEventArgs e)
	  {
	  // Setup some Rectangle instances
	  int bheight = this.Size.Height-1;
	  // The bar is drawn from the top edge and is at most 20 pixels high.
	  if (bheight>20) bheight = 20;
	  Rectangle rALL = new Rectangle(0, 0, this.Size.Width, bheight);
	  Rectangle rectangle1 = new Rectangle(0, 0, this.Size.Width-1, bheight);
	  PointF tp = new PointF((float) this.Size.Width/2,0);
	  // This is the pixel width of the filled part: width 200, Min 0, Max 100 and Value 25 give
	  // 50.
	  double x_progress = (double) this.Size.Width*(progressvalue-min)/(max-min);
	  Rectangle rLeft = new Rectangle(1, 1, (int) x_progress, bheight);
	  Rectangle rRight = new Rectangle((int) x_progress, 1, this.Size.Width-(int) x_progress-1, bheight);
	  
	  Color gcolor = Color.FromArgb(progresstransparent, progresscolor);  
	  Color emcolor = Color.FromArgb(emptyTransparent, emptycolor);				
	  
	  // Paint and calculate gradient
	  Brush backBrush = new LinearGradientBrush(rALL, emcolor, gcolor, 10);
	  Brush backBrush1 = new SolidBrush(gcolor);
	  Brush backBrush2 = new SolidBrush(emcolor);
	  Pen drawBrush = new Pen(Color.Blue);
	  drawBrush.Width = 1;
	  // With partial alpha, the back color is painted first so the translucent fills blend over it
	  // rather than over stale pixels.
	  if ((emptyTransparent < 255) || (progresstransparent < 255))
	    {  	
	      Brush backBrush3 = new SolidBrush(BackColor);
	      e.Graphics.FillRectangle(backBrush3, rALL);
	      backBrush3.Dispose();
	    }
	  
	  
	  if (running) // Wenn das Programm im Thread läuft wird das andere Design verwendet
	  {
	    e.Graphics.FillRectangle(backBrush1, rLeft);
	    e.Graphics.FillRectangle(backBrush2, rRight);
	    Pen dp = new Pen(emcolor);
	    // Lines in the empty color every 5 pixels across the filled part give it a striped look.
	    for (int i =0; i < x_progress-2; i +=5)
	    {
	      Point p1 = new Point(i,0);
	      Point p2 = new Point(i,bheight);
	      e.Graphics.DrawLine(dp,p1,p2);
	    }
	    dp.Dispose();
	    Brush b = new SolidBrush(Color.Black);
	    // The raw Value is shown with a percent sign, so the label is a true percentage only when
	    // Min is 0 and Max is 100; the text starts at the horizontal middle.
	    string txt = progressvalue.ToString("##0.#", System.Globalization.CultureInfo.CurrentCulture) + " %";
	    e.Graphics.DrawString(txt, txtfont, b, tp);
	    b.Dispose();
	  } //if
	  else
	  {
	    e.Graphics.FillRectangle(backBrush, rALL);
	  }
	  e.Graphics.DrawRectangle(drawBrush, rectangle1);
	  // Dispose of our instances
	  backBrush1.Dispose();
	  backBrush2.Dispose();
	  backBrush.Dispose();
	  drawBrush.Dispose();
	  }

	}



}
