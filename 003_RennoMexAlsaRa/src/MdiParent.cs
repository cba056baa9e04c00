/*
 * MDI container form that paints a horizontal Azure-to-White gradient behind itself and behind its
 * MdiClient area, and sizes an optional tab control to its row count. The IsMdiContainer
 * assignment in InitializeComponent runs the hidden property below, which finds the MdiClient,
 * turns on its double buffering through the non-public SetStyle, and hooks its Paint to
 * DrawBackground. OnPaintBackground is empty, so the form's background comes only from OnPaint,
 * drawn through a BufferGraphics when that can double buffer. IsClosing turns true once closing
 * starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Reflection;
using System.Security;
using RennoMex.CommonLib;

namespace RennoMex.AlsaRa
{
  public class MdiParent : Form
  {
    private IContainer components = null;
    private int childcount = 1;
    private bool isclosing = false;
    private int OldRowCount;
    private RennoMex.CommonLib.BufferGraphics memGraphics = new BufferGraphics();

    private TabControl tabcontrol;
    public int ChildCount 
    {
      get 
      {
        return childcount;
      }
      set {childcount = value;}
    }
    public TabControl Tabcontrol 
    {
      get 
      {
        return tabcontrol;
      }
      set {tabcontrol = value;}
    }

		public bool IsClosing
		{
			get { return isclosing;}
		}
    public MdiParent()
    {
      memGraphics = new BufferGraphics();
      InitializeComponent();
      SetStyle(ControlStyles.DoubleBuffer, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.UserPaint, true);
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
        memGraphics.Dispose();
      }
      base.Dispose( disposing );
    }     
    private void InitializeComponent()
    {
      // 
      // MdiParent
      // 
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(730, 473);
      this.IsMdiContainer = true;
      this.Name = "MdiParent";
      this.Text = "MdiParent";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MdiParent_FormClosed);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MdiParent_FormClosing);
      this.Resize += new System.EventHandler(this.MdiParent_Resize);
      this.ResumeLayout(false);

    }
    protected virtual void DrawBackground(Graphics gdiGraphics)
    {
      Rectangle r = this.ClientRectangle;
      // The fill extends 2 pixels past each client edge.
      r.Inflate(2,2);
      LinearGradientBrush lgBrush = new LinearGradientBrush(r, Color.Azure,
        Color.White, LinearGradientMode.Horizontal);
      gdiGraphics.FillRectangle(lgBrush, r);
    }
 
    [DefaultValue(false)]
    public new bool IsMdiContainer 
    {
      get {return base.IsMdiContainer;}
      set 
      {
        base.IsMdiContainer = value;      
        if (!value)
          return;
          // Find the MdiClient, so we can can turn on double-buffering
        for( int idx = 0; idx < this.Controls.Count; idx++ ) 
        {
          MdiClient client = this.Controls[idx] as MdiClient;
          if( client == null )
            continue;
          ControlStyles doubleBuffer = ControlStyles.DoubleBuffer;
          try 
          {
            Type t = typeof(MdiClient);
            BindingFlags f = BindingFlags.Instance | BindingFlags.NonPublic ;
            MethodInfo m = t.GetMethod( "SetStyle", f );
            // Only SecurityException is caught here, so the Paint hook below is still attached
            // when reflection is refused.
            m.Invoke( client, new object[] { doubleBuffer, true } );
          }
          catch (SecurityException)
          {
            // The app isn't running in an environment that allows this bit o' reflection
          }
          client.Paint += new PaintEventHandler( MdiClient_Paint);
          // Returning here hooks only the first MdiClient found.
          return;
        }
      }
    }
    public void SetTabcontrolHeight()
		{
      if (Tabcontrol == null)
        return;
      // Height changes only when the row count does; 3 rows give 75 pixels.
      if (OldRowCount == Tabcontrol.RowCount)
        return;
      OldRowCount = Tabcontrol.RowCount;
      Tabcontrol.Height = Tabcontrol.RowCount * 25;
		}


    private void MdiParent_Resize(object sender, System.EventArgs e)
    {
      SetTabcontrolHeight();
    }
    /// <summary>
    /// Left empty so the default background erase does not run before OnPaint draws the gradient.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }
    private void MdiClient_Paint(object sender, PaintEventArgs e)
    {
      this.DrawBackground(e.Graphics);
    }
    protected override void OnPaint(PaintEventArgs e)
    {
      Graphics g = e.Graphics;
      if (memGraphics.CanDoubleBuffer())
      {
        DrawBackground(memGraphics.MemoryGraphics);
        memGraphics.Render(e.Graphics);
      }
      else
        DrawBackground(g);
    }
    private void MdiParent_FormClosed(object sender, FormClosedEventArgs e)
    {
    }
    private void MdiParent_FormClosing(object sender, FormClosingEventArgs e)
    {
			// Set when closing begins, before FormClosed, and never reset, even if the close is
			// cancelled.
			isclosing = true;
    }
  }
}
