/*
 * Tracks mouse drags on a user control and paints either a zoom rectangle or one or two crosshair
 * cursors with value labels. The MouseDown, MouseMove and MouseUp handlers record start and end
 * points, set drawingchanged and refresh the control, and Paint draws only between MouseDown and
 * MouseUp. Cursor labels come from the VerticalCursorInformation subscribers, which receive screen
 * coordinates and the format string. In VerticalCursor2 mode the first cursor's labels are
 * captured on the first paint after a left-button press and kept, so the moving second cursor can
 * be compared against them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace RennoMex.AlsaRa
{
	public class GraphEdit
	{
		private PointF startposition;
		private PointF endposition;
		private GraphEditMode mode;
		private bool mousemoving;
		private bool editingstarted;
    private bool drawingchanged;
		private UserControl usercontrol;
    private string formatstring = "0.000";
    private List<GraphCursorInformation> c1Infos;
    private List<GraphCursorInformation> c2Infos;
    private PointF Cursor1;


		#region  delegates
		private GetVerticalCursorInformation getverticalcursorinformation;

		public event GetVerticalCursorInformation VerticalCursorInformation
		{
			add{getverticalcursorinformation += value;}
			remove{getverticalcursorinformation -= value;}
		}
		#endregion 

		public PointF StartPosition
		{
			get {return startposition;}
			set {startposition = value;}
		}
		public PointF EndPosition
		{
			get {return endposition;}
			set {endposition = value;}
		}
		public GraphEditMode Mode
		{
			get {return mode;}
			set {mode = value;}
		}

    public bool DrawingChanged
    {
      get { return drawingchanged; }
      set { drawingchanged = value; }
    }

		public Rectangle ZoomRectangle
		{
			get {return GetRectangle();}
		}

    public string FormatString
    {
      get { return formatstring; }
      set { formatstring = value; }
    }
		public GraphEdit(UserControl userCtrl)
		{
			usercontrol = userCtrl;
      mousemoving = !mousemoving;
      mousemoving = !mousemoving;

		}
		/// <summary>
		/// Normalises the drag so width and height are never negative whichever way the mouse
		/// moved; start (50,40) and end (20,60) give x 20, y 40, width 30, height 20.
		/// </summary>
		private Rectangle GetRectangle()
		{
			int x1 = (int)startposition.X;
			int y1 = (int)startposition.Y;
			int x2 = (int)endposition.X;
			int y2 = (int)endposition.Y;
			int w  = x2 - x1;
			int h  = y2 - y1;
			if (w < 0)
			{
				x1 = x2;
				w = -w;
			}
			if (h < 0)
			{
				y1 = y2;
				h = -h;
			}
			Rectangle r = new Rectangle(x1, y1, w, h);
			return r;
		}
		private void UpdateControl()
		{
			usercontrol.Refresh();
		}
		public void GetStartPosition(MouseEventArgs e)
		{
			startposition = new PointF(e.X, e.Y);
		}
		public void GetEndPosition(MouseEventArgs e)
		{
			endposition = new PointF(e.X, e.Y);
		}
		/// <summary>
		/// Draws a dashed vertical and a dashed horizontal line through the cursor, each spanning
		/// the whole of R.
		/// </summary>
		private void DrawCursor(Graphics g, Rectangle R, PointF Cursor)
    {
      Pen p = new Pen(Brushes.Black);
      p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			Point p1 = new Point((int)Cursor.X, R.Bottom);
			Point p2 = new Point((int)Cursor.X, R.Top);
			Point p3 = new Point(R.Left, (int)Cursor.Y);
			Point p4 = new Point(R.Right, (int)Cursor.Y);
			g.DrawLine(p, p1, p2);
			g.DrawLine(p, p3, p4);
		}
		/// <summary>
		/// Each label sits on a white box with the given alpha (out of 255); a label that would
		/// pass R's right edge is shifted left by its own width.
		/// </summary>
		private void DrawInfos(Graphics g, Rectangle R, List<GraphCursorInformation> cInfos, int Alpha)
		{
      Font f = new Font(FontFamily.GenericSerif, 10);
      Brush b;
      PointF p;
      SizeF s;
      RectangleF r;
			Brush b2;
			foreach (GraphCursorInformation info in cInfos)
			{
        b = new SolidBrush(info.FontColor);
        p = new PointF(info.ScreenX, info.ScreenY);
        s = g.MeasureString(info.Description, f);
				if (s.Width + info.ScreenX > R.Right)
				    p.X = p.X - s.Width;
			  r = new RectangleF(p, s);
 				b2 = new SolidBrush(Color.FromArgb(Alpha, Color.White));
 				g.FillRectangle(b2, r);
        g.DrawString(info.Description, f, b, p);
				
      }
		}

		public void Paint(object sender, PaintEventArgs e)
		{
			// After MouseUp clears editingstarted, the following refresh paints nothing from this
			// class.
			if (!editingstarted) 
        return;
		  Graphics g = e.Graphics;
		  Rectangle r = e.ClipRectangle;
			Pen p = new Pen(Brushes.Black);
		  switch (mode)
		  {
		  case GraphEditMode.None:
		    break;
		  case GraphEditMode.WindowZoom:
			  r = GetRectangle();
				// Drags of 5 pixels or less in either direction draw no rectangle.
				if (r.Width > 5 && r.Height > 5)
				{
          p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
          g.DrawRectangle(p, r);
        }
			  break;
		  case GraphEditMode.VerticalCursor1:
	    	this.Cursor1 = endposition;
				DrawCursor(g, r, endposition);
				if (getverticalcursorinformation == null) 
					break;
				this.c1Infos = getverticalcursorinformation(endposition.X, endposition.Y, this.FormatString);
				DrawInfos(g, r, c1Infos, 220);
			  break;
		  case GraphEditMode.VerticalCursor2:
				if (getverticalcursorinformation == null)
					return;
				c2Infos = getverticalcursorinformation(endposition.X, endposition.Y, this.FormatString);
				// c1Infos is null only after a left-button MouseDown, so the first paint copies
				// the current readings and pins Cursor1 at the press point while the second cursor
				// follows the mouse.
				if (this.c1Infos == null)
				{
					this.Cursor1 = new PointF(endposition.X, endposition.Y);
          this.c1Infos = new List<GraphCursorInformation>();
          foreach (GraphCursorInformation info in c2Infos)
            this.c1Infos.Add(info);
                          
				}
			  
				DrawCursor(g, r, this.Cursor1);
				DrawInfos(g, r, this.c1Infos, 220);

				DrawCursor(g, r, endposition);
				DrawInfos(g, r, this.c2Infos, 220);
				int c1InfosCount = this.c1Infos.Count;
				int c2InfosCount = this.c2Infos.Count;
				// The last entry of each list is treated as the physical value and the
				// second-to-last as a time in milliseconds, so both lists need at least two
				// entries.
				if (c1InfosCount > 1 && c2InfosCount > 1)
				{
					double physicalvaluedifference =  c2Infos[c2InfosCount - 1].ScaledPhysY - c1Infos[c1InfosCount - 1].ScaledPhysY;
					long milliseconddifference = (long)(c2Infos[c2InfosCount - 2].ScaledPhysY - c1Infos[c1InfosCount - 2].ScaledPhysY);
					// Integer division drops the sub-second part: 2750 ms becomes 2000 ms, and
					// -2750 ms becomes -2000 ms.
					long timedifference = 1000L * (milliseconddifference / 1000L);


					double middleX = (c1Infos[c1InfosCount - 2].ScreenX + c2Infos[c2InfosCount - 2].ScreenX) / 2.0f;
					Brush brushToUse = new SolidBrush(c2Infos[c2InfosCount - 1].FontColor);
					PointF middleP = new PointF((float)middleX, r.Top);
					Font fontToUse = new Font(FontFamily.GenericSerif, 10);
					// A TimeSpan tick is 100 ns, so 10000 ticks make one millisecond; 2000 ms
					// shows as 00:00:02.
					TimeSpan time = new TimeSpan(10000 * timedifference);
					String drawstring = time.ToString() + " / " + physicalvaluedifference.ToString("0.000");
					SizeF s = g.MeasureString(drawstring, fontToUse);
					// The difference label is centred on the midpoint between the cursors,
					// left-aligned if centring would cross the left edge, and right-aligned if the
					// midpoint lies within one label width of the right edge.
					if (middleP.X - s.Width / 2 < r.Left)
					{
						middleP.X = r.Left;
					}
					else if (middleP.X > r.Right - s.Width)
					{
						middleP.X = r.Right - s.Width;
					}
					else
					{
						middleP.X = middleP.X - (s.Width / 2);
					}
					g.DrawString(drawstring, fontToUse, brushToUse, middleP);
				}
				break;
		  }
		}
		public void MouseDown(object sender, MouseEventArgs e)
		{
			editingstarted = true;
			GetStartPosition(e);
		  GetEndPosition(e);
      drawingchanged = true;
			// Only a left press discards the captured first cursor; other buttons keep it for the
			// next comparison.
			if (e.Button == MouseButtons.Left)
			{
			  if (c1Infos != null)
          c1Infos.Clear();
			  c1Infos = null;
      }
							
		  UpdateControl();
		}

		public void MouseMove(object sender, MouseEventArgs e) 
		{
			mousemoving = true;
			GetEndPosition(e);
      drawingchanged = true;
			UpdateControl();
		}
		public void MouseUp(object sender, MouseEventArgs e)
		{
			editingstarted = false;
			mousemoving = false;
      drawingchanged = true;
      UpdateControl();
		}
	}
}
