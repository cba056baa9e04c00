/*
 * Hosts a BitmapGraph whose bitmap is shown in a PictureBox, and turns mouse input into panning,
 * rectangle zoom and wheel zoom. Mouse down, move and up first do this control's own work for the
 * current GraphEdit mode, then forward to GraphEdit unless they return early. GraphEdit also
 * paints on the picture box. EditMode, stored on the graph, is set on press and cleared on
 * release, so moves only pan or zoom while the button is held. Every resize refits the bitmap to
 * the picture box, and Ctrl-C copies the image to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using RennoMex.CommonLib;

namespace RennoMex.AlsaRa
{
  [Serializable]
  [XmlRootAttribute("XmlDocRoot")]
	public class GraphControl : UserControl
	{
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.PictureBox graphPicture;

    /// <summary>
    /// Created in the constructor; the Graph setter ignores null, so it stays assigned afterwards.
    /// </summary>
    private BitmapGraph graph;
		/// <summary>
		/// Point a pan or zoom is measured from; it is set on press and, during panning, moved to
		/// the latest mouse position after each step.
		/// </summary>
		private PointF EditStartPoint;
		/// <summary>
		/// Latest mouse position, updated on every move before any mode check.
		/// </summary>
		private System.Drawing.PointF PanPosition;
		private bool mousemoving;
		/// <summary>
		/// Optional callback run when a pan starts and after each pan step.
		/// </summary>
		private GetPanInformation paninformation;

    /// <summary>
    /// Receives mouse and paint events after this control's own handling; its Mode selects which
    /// handling applies.
    /// </summary>
    private GraphEdit graphedit;

    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      this.graphPicture = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.graphPicture)).BeginInit();
      this.SuspendLayout();
      // 
      // graphPicture
      // 
      this.graphPicture.Anchor = System.Windows.Forms.AnchorStyles.Top |
                                System.Windows.Forms.AnchorStyles.Bottom |
                                System.Windows.Forms.AnchorStyles.Left |
                                System.Windows.Forms.AnchorStyles.Right;
      this.graphPicture.Location = new System.Drawing.Point(3, 3);
      this.graphPicture.Name = "graphPicture";
      this.graphPicture.Size = new System.Drawing.Size(555, 378);
      this.graphPicture.TabIndex = 0;
      this.graphPicture.TabStop = false;
      this.graphPicture.MouseMove += new System.Windows.Forms.MouseEventHandler(this.graphPicture_MouseMove);
      this.graphPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.graphPicture_MouseDown);
      this.graphPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.graphPicture_MouseUp);
      // 
      // GraphControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.graphPicture);
      this.Name = "GraphControl";
      this.Size = new System.Drawing.Size(561, 384);
      this.Load += new System.EventHandler(this.GraphControl_Load);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.GraphControl_Paint);
      this.Resize += new System.EventHandler(this.GraphControl_Resize);
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.GraphControl_KeyPress);
      this.SizeChanged += new System.EventHandler(this.GraphControl_SizeChanged);
      ((System.ComponentModel.ISupportInitialize)(this.graphPicture)).EndInit();
      this.ResumeLayout(false);
    }

    [Description("Graph-Einstellungen")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public BitmapGraph Graph {
      get {
        return graph;
      }
      set {
        // A null value is ignored and the current graph is kept.
        if(value != null)
          graph = value;
      }
    }

    public bool EditMode {
      get {
        if(Graph == null) return false;
        else return Graph.EditMode;
      }
      set {
        if(Graph != null)
          Graph.EditMode = value;
      }
    }

    public bool MouseMoving {
      get {
        return mousemoving;
      }
      set {
        mousemoving = value;
      }
    }

    public GetPanInformation PanInformation {
      get {
        return paninformation;
      }
      set {
        paninformation = value;
      }
    }

    public GraphEditMode  ControlEditMode {
      get {
        if(graphedit == null) return GraphEditMode.None;
        return graphedit.Mode;
      }
      set {
        if(graphedit != null)
          graphedit.Mode = value;
      }
    }

    public string GraphEditFormatstring {
      get {
        if(graphedit == null) return string.Empty;
        return graphedit.FormatString;
      }
      set {
        if(graphedit != null)
          graphedit.FormatString = value;
      }
    }

    
		public GraphControl()
		{
			this.InitializeComponent();
      // The 100 by 100 size is only a start; Load resizes the graph to the picture box.
      graph = new BitmapGraph(100,100,ControlInvalidateFunction);
      // Registered on both the control and the picture box, since the wheel event goes to
      // whichever of them has focus.
      this.MouseWheel += new MouseEventHandler(graphPicture_MouseWheel);
      this.graphPicture.MouseWheel += new MouseEventHandler(graphPicture_MouseWheel);
      this.graphPicture.Paint += new System.Windows.Forms.PaintEventHandler(this.Graphiques_Paint);

      graphedit = new GraphEdit(this);
      graphedit.VerticalCursorInformation += new GetVerticalCursorInformation(this.GetVerticalCursorInformation);
      StringPlot SP = new StringPlot();
		}

    public void SetDefaultCursor() 
    {
      // Modes not listed here leave the cursor unchanged.
      switch(graphedit.Mode) 
      {
        case GraphEditMode.None:
          Cursor=Cursors.Default;
          break;
        case GraphEditMode.PanHorizontal:
          Cursor=Cursors.Hand;
          break;
        case GraphEditMode.WindowZoom:
          Cursor=Cursors.Cross;
          break;
        case GraphEditMode.VerticalCursor1:
          Cursor=Cursors.VSplit;
          break;
      }
    }
		/******************************************************************
		 * 
		 * Methode: Einrichten der Funktion die von Graph genutzt wird, um 
		 * ein erases Update Event zu empfangen
		 * 
		 ******************************************************************/
		public void ControlInvalidateFunction()
		{
			// Passed to BitmapGraph in the constructor so the graph can request a repaint of this
			// control.
			this.Invalidate();
		}

		/******************************************************************
		 * 
		 * Methode: Neuzeichnung der aktuellen Graphik
		 * 
		 ******************************************************************/
		public void ReDraw()
		{
			// Renders the bitmap, hands it to the picture box and invalidates both so the new
			// image shows.
			graph.Draw();
			graphPicture.Image = graph.Image;
			graphPicture.Invalidate();
			this.Invalidate();
		}

		/******************************************************************
		 * 
		 * Methode: Verschiebung des graphisch dargestellten Bereiches
		 * durch Maus-Mouvements bei gedrˆckter linke Maustaste 
		 * 
		 ******************************************************************/
		private void PaintPan()
		{
			graphPicture.Update();
			// This is the movement since the last step: going from (100,50) to (110,45) pans the
			// graph by (10,-5), and EditStartPoint then becomes (110,45), so the next move is
			// measured from there.
			PointF TopLeft = new PointF(PanPosition.X-EditStartPoint.X,PanPosition.Y-EditStartPoint.Y);
			graph.Pan(TopLeft);
			if(paninformation != null)
				paninformation();
			graph.Draw();
			EditStartPoint = PanPosition;
			graphPicture.Invalidate();
		}
		/******************************************************************
		 * 
		 * Methode: Stellt den Bereich Rechteck ( physikalische Einheiten )
		 * den Ausschnitt aus dem Graph dar. Der Graph wird diesen 
		 * Auschttes auf die graphischen Ausmasse der Graphik 
		 * (in Pixel ausgedrueckt)
		 * skaliert. 
		 * 
		 ******************************************************************/
		private void PaintZoom( RectangleF Rect )
		{
			// Rejects tiny rectangles such as a click without a drag; a 2 by 2 rectangle sums to 4
			// and is skipped.
			if(Rect.Width + Rect.Height < 5) return;

			graphPicture.Update();
			graph.Zoom(Rect);
			graph.Draw();
			if(graph.EditingNotification != null) 
				graph.EditingNotification();
			graphPicture.Invalidate();
			graph.EditMode = false;
		}

		/******************************************************************
		 * 
		 * Initialisation der graphischen Darstellung 
		 * 
		 ******************************************************************/
		private void GraphControl_Load(object sender, System.EventArgs e)
		{
			// First real sizing of the graph; Load also routes picture box key presses to the same
			// Ctrl-C handler as the control.
			graph.Resize(graphPicture.Width,graphPicture.Height);
			graphPicture.Image = graph.Image;

			this.graphPicture.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.GraphControl_KeyPress);
    }

		/******************************************************************
		 * 
		 * Methode: Neugrˆsse der graphischen Darstellung
		 * 
		 ******************************************************************/
		private void GraphControl_Resize(object sender, System.EventArgs e)
		{
			// Returns while graph is not yet assigned, since the constructor creates it only after
			// InitializeComponent.
			if(graph == null) 
				return;

			graph.Resize(graphPicture.Width,graphPicture.Height);
			graphPicture.Image = graph.Image;
			return;
		}

		private void GraphControl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}

		private void graphPicture_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
      EditMode = true;
      graphPicture.Update();
      EditStartPoint = new PointF(e.X,e.Y);
			double s = 1;

			// Wheel down gives factor 1.1, wheel up 1/1.1 (about 0.909); a zero delta keeps 1.
			if(e.Delta < 0) s = 1.1; 
			if(e.Delta > 0) s = 1/1.1; 

      // Zoom um die Maus-Position
			graph.ZoomInOut(EditStartPoint, s, 1);

			graphPicture.Invalidate();

      if(graph.EditingNotification != null) 
        graph.EditingNotification();
      // A wheel zoom is a single step, so EditMode is cleared right after it.
      EditMode = false;
    }

		#region Auswertung Maus-Ereignisse für Zoom und Pan

		/// <summary>
		/// Start der Maus-Bewgung in der GraphControl Area.
    /// Specielle Behandlung für pan und zoom.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void graphPicture_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Recorded before the mode check, so it is set even when the None mode returns early.
			EditStartPoint = new PointF(e.X,e.Y);

      switch(graphedit.Mode)
      {
        case GraphEditMode.None:
          return;
        case GraphEditMode.PanHorizontal:
          EditMode = true;
          Cursor.Current = Cursors.Hand;
          // Focusing the picture box lets its KeyPress handler, added in Load, receive Ctrl-C.
          graphPicture.Focus();
          graph.Draw();
          EditMode = true;
          if( PanInformation != null) PanInformation();
          break;
        case GraphEditMode.WindowZoom:
          EditMode = true;
          break;

      }

      graphedit.MouseDown(sender, e);
      
		}

    /// <summary>
    /// Auswertung von Maus-Mouvements innerhalb der GraphControl Area.
    /// Behandlung von Pan und Zoom.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void graphPicture_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      PanPosition = new System.Drawing.PointF(e.X,e.Y);

      switch(graphedit.Mode)
      { 
        case GraphEditMode.None:
          return;
        case GraphEditMode.PanHorizontal:
          // Without a prior press in this mode EditMode is false, so hovering does not pan.
          if( !EditMode ) 
            return;
          this.mousemoving = true;

          PaintPan();

          if(graph.EditingNotification != null) 
            graph.EditingNotification();
          break;
        case GraphEditMode.WindowZoom:
          if( !EditMode ) 
            return;
          this.mousemoving = true;

          break;
      }
      
      graphedit.MouseMove(sender, e);
    }

    /// <summary>
    /// Ende des Mouse-Ereignisses für Pan oder Zoom.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void graphPicture_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{

			// Cleared first, so no further move pans or zooms, whatever the mode.
			EditMode = false;
			mousemoving = false;
      Cursor.Current = Cursors.Default;

      graphedit.MouseUp(sender, e);

      switch(graphedit.Mode)
      { 
        case GraphEditMode.None:
          break;
        case GraphEditMode.WindowZoom:
          // ZoomRectangle is read only after GraphEdit has handled the release.
          PaintZoom(graphedit.ZoomRectangle);
          break;
      }
    }
    #endregion
    
		/******************************************************************
		 * 
		 * Methode: Darstellen von Graph DrawingObjects
		 * 
		 ******************************************************************/
		private void Graphiques_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
      graphedit.Paint(sender, e);
    }

		private void GraphControl_SizeChanged(object sender, System.EventArgs e)
		{
			if(graph == null) return;
			graph.Resize(graphPicture.Width,graphPicture.Height);
			graphPicture.Image = graph.Image;
		}

		private void GraphControl_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Ctrl-c
			if(e.KeyChar == 0x03) 
			{
				graph.CopyImageToClipBoard();
			}
			// Every key, not only Ctrl-C, is marked handled.
			e.Handled = true;

		}

    /// <summary>
    /// Handed to GraphEdit as its VerticalCursorInformation delegate; it reads the values from the
    /// graph's object list.
    /// </summary>
    private List<GraphCursorInformation> GetVerticalCursorInformation(double ScreenX, double ScreenY, string FormatString)
    {
      List<GraphCursorInformation> gri = graph.GraphObjectList.GetVerticalCursorInformation(ScreenX, ScreenY, FormatString);
      return gri;
    }
    
  }
}
